// Stand-in for Unity's Input, Screen, Application, Handheld and EventSystem, fed by the host (Unity is not on this machine).
using System.IO;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static (bool down, bool back, Vector3 pos, bool overUI) next, now;
        public static Vector3 mousePosition => now.pos;
        public static bool GetMouseButtonDown(int button) => button == 0 && now.down;
        public static bool GetKeyUp(KeyCode key) => key == KeyCode.Escape && now.back;
        internal static bool OverUI => now.overUI;
        internal static void Begin() { now = next; next = (false, false, now.pos, false); }
        internal static void End() => now = (false, false, now.pos, false);
        internal static void Reset() => next = now = default;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string streamingAssetsPath => Path.Combine(System.AppContext.BaseDirectory, "StreamingAssets");
        public static void Quit() { Host.Print("quit"); Host.QuitRequested = true; }
        /// <summary>
        /// This only prints the URL, which Unity would open in the browser.
        /// </summary>
        public static void OpenURL(string url) => Host.Print(url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Host.Print("vibrate");
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>
        /// This is never null here, unlike Unity when no EventSystem exists.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public bool IsPointerOverGameObject() => Input.OverUI;
        public bool IsPointerOverGameObject(int pointerId) => Input.OverUI;
    }
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}
