// Stand-in for Unity's TextAsset, Resources, PlayerPrefs, JsonUtility, Debug and SerializeField (Unity is not on this machine).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        static TextAsset() => System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        public byte[] bytes { get; private set; }
        public string text => new StreamReader(new MemoryStream(bytes)).ReadToEnd();
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(System.AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath => Path.Combine(Host.PrefsFolder, "PlayerPrefs.json");

        static Dictionary<string, object> Prefs => prefs ??= File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();

        public static void Reload() => prefs = null;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = (long)value;

        /// <summary>
        /// Changes reach the disk only through Save here. By default Unity also writes preferences
        /// when the application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Host.PrefsFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft also fills public properties, whereas Unity's JsonUtility reads only
        /// serializable fields.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());
        public static void LogWarning(object message) => Host.Print("warning: " + message);
        public static void LogError(object message) => Host.Print("error: " + message);
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }
}
