// Stand-in for Unity's UnityWebRequest, reading file:// URLs only (Unity is not on this machine).
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation { }

    public class UnityWebRequest
    {
        string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        /// <summary>
        /// Only an existing file URL is read, and synchronously. Any other leaves text null, where
        /// Unity would fetch it.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var uri = new System.Uri(url);
            if (uri.IsFile && File.Exists(uri.LocalPath)) downloadHandler.text = File.ReadAllText(uri.LocalPath);
            return new UnityWebRequestAsyncOperation();
        }
    }
}
