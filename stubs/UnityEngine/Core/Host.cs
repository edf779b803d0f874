// Stand-in for Unity's player loop, scenes and Time, driven by the host program (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static string prefs, cloud;
        public static Action<string> Print = Console.WriteLine;
        public static string PrefsFolder
        {
            get => prefs ??= Environment.GetEnvironmentVariable("GAME_PREFS_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "prefs");
            set => prefs = value;
        }
        public static string CloudFolder
        {
            get => cloud ??= Environment.GetEnvironmentVariable("GAME_CLOUD_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "cloud");
            set => cloud = value;
        }
        public static bool QuitRequested { get; internal set; }
        public static void Reset()
        {
            foreach (var g in World.objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            World.objects.Clear(); World.builders.Clear(); World.invokes.Clear(); World.doomed.Clear();
            Coroutines.all.Clear(); Physics2D.contacts.Clear();
            World.scene = -1; World.nextScene = null; World.depth = World.hold = 0;
            Time.Reset(); Input.Reset(); Camera.current = null; QuitRequested = false;
            PlayerPrefs.Reload();
        }
        public static void RegisterScene(int buildIndex, Action builder) => World.builders[buildIndex] = builder;
        public static GameObject NewPrefab(string name) { var g = new GameObject(name); g.prefab = true; return g; }
        public static void Frame(float deltaTime = 1f / 60f) => World.Frame(deltaTime);
        public static void Tap(Vector3 screenPoint, bool overUI) => Input.next = (true, Input.next.back, screenPoint, overUI);
        public static void Back() => Input.next.back = true;
        public static void Pause(bool paused)
        {
            World.depth++;
            foreach (var mb in World.Behaviours()) Messages.Call(mb, "OnApplicationPause", paused);
            foreach (var mb in World.Behaviours()) Messages.Call(mb, "OnApplicationFocus", !paused);
            World.depth--;
            World.Flush();
        }
        public static IEnumerable<GameObject> Roots() => World.Live().Where(g => g.tf.par == null).ToList();
    }

    public static class Time
    {
        internal static double now, realtime;
        public static float deltaTime { get; private set; }
        public static float time => (float)now;
        /// <summary>
        /// This advances only by the dt passed to each host frame and ignores timeScale, whereas
        /// Unity's realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)realtime;
        public static float timeScale = 1;
        public static int frameCount { get; private set; }
        internal static void Reset() { now = realtime = 0; deltaTime = 0; timeScale = 1; frameCount = 0; }
        internal static void Advance(float dt) { frameCount++; deltaTime = dt * timeScale; now += deltaTime; realtime += dt; }
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour mb, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static int scene = -1, depth, hold;
        internal static int? nextScene;

        internal static void Register(GameObject g) { objects.Add(g); g.sceneIndex = scene; }
        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.tf.root.go.prefab);
        internal static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.tf.kids.ToList().SelectMany(k => Tree(k.go)));
        internal static List<MonoBehaviour> Behaviours() =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<MonoBehaviour>().Where(m => m.live).ToList();
        internal static IEnumerable<T> Enabled<T>() where T : Behaviour =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().Where(b => b.enabled).ToList();

        internal static void Wake(Component c)
        {
            if (hold > 0 || c.destroyed || !c.go.activeInHierarchy) return;
            if (!(c is MonoBehaviour mb)) { c.Activated(true); return; }
            if (!mb.awoken) { mb.awoken = true; Messages.Call(mb, "Awake"); }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.go.activeInHierarchy) { mb.live = true; Messages.Call(mb, "OnEnable"); }
        }
        internal static void ActivationChanged(GameObject g, bool was)
        {
            if (hold > 0 || was == g.activeInHierarchy) return;
            if (!was) { foreach (var x in Tree(g).ToList()) foreach (var c in x.comps.ToList()) Wake(c); return; }
            foreach (var x in Tree(g).ToList())
                foreach (var c in x.comps.ToList())
                {
                    if (!(c is MonoBehaviour mb)) { c.Activated(false); continue; }
                    Coroutines.Stop(r => r.owner == mb);
                    if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable"); }
                }
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (hold > 0) return;
            if (mb.enabled) Wake(mb);
            else if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable"); }
        }

        internal static void Destroy(Object o)
        {
            if (!o || doomed.Contains(o)) return;
            doomed.Add(o);
            // Outside a frame or other counted callback, destruction happens at once here; inside
            // one, doomed objects wait until the end of the frame, after LateUpdate, rendering
            // messages and end-of-frame coroutines, whereas Unity always delays Destroy until
            // after the current Update loop and completes it before rendering.
            if (depth == 0) Flush();
        }
        internal static void Flush()
        {
            while (doomed.Count > 0) { var o = doomed[0]; doomed.RemoveAt(0); Kill(o); }
        }
        static void Kill(Object o)
        {
            if (!o) return;
            if (o is Component c)
            {
                if (c is Transform) return;
                Retire(c);
                c.destroyed = true; c.go.comps.Remove(c);
                return;
            }
            var g = (GameObject)o;
            var tree = Tree(g).ToList();
            if (g.activeInHierarchy) ActivationChanged(g, true);
            foreach (var x in tree) foreach (var k in x.comps.ToList()) Retire(k);
            g.tf.par?.kids.Remove(g.tf);
            foreach (var x in tree) { x.destroyed = true; x.comps.ForEach(k => k.destroyed = true); objects.Remove(x); }
        }
        static void Retire(Component c)
        {
            invokes.RemoveAll(i => i.mb == c);
            if (!(c is MonoBehaviour mb)) { c.Activated(false); return; }
            Coroutines.Stop(r => r.owner == mb);
            if (mb.live) { mb.live = false; Messages.Call(mb, "OnDisable"); }
            if (mb.awoken) { mb.awoken = false; Messages.Call(mb, "OnDestroy"); }
        }

        internal static void LoadScene(int i) { if (depth > 0) nextScene = i; else Load(i); }
        static void Load(int i)
        {
            if (!builders.TryGetValue(i, out var build)) throw new ArgumentException("no scene registered for build index " + i);
            depth++;
            foreach (var g in Live().Where(g => g.tf.par == null && !g.dontDestroy).ToList()) Kill(g);
            scene = i;
            int start = objects.Count;
            hold++;
            try { build(); } finally { hold--; }
            foreach (var g in objects.Skip(start).ToList()) if (g.activeInHierarchy) foreach (var c in g.comps.ToList()) Wake(c);
            depth--;
            if (depth == 0) Flush();
        }

        internal static void Frame(float dt)
        {
            depth++;
            try
            {
                Time.Advance(dt);
                Input.Begin();
                foreach (var mb in Behaviours())
                    if (!mb.started && mb.live)
                    {
                        mb.started = true;
                        if (Messages.Call(mb, "Start") is System.Collections.IEnumerator e) Coroutines.Start(mb, e, null);
                    }
                Send("Update");
                Coroutines.Tick(false);
                foreach (var inv in invokes.Where(i => i.at <= Time.time).OrderBy(i => i.at).ToList())
                    if (invokes.Remove(inv) && inv.mb) Messages.Call(inv.mb, inv.method);
                foreach (var a in Enabled<Animator>()) a.Tick(Time.deltaTime);
                // Physics steps once per frame here, after Update, coroutines and Invoke calls,
                // and only when timeScale is positive, whereas Unity runs fixed-timestep physics
                // before Update, zero or more times per frame.
                if (Time.timeScale > 0) Physics2D.Step();
                Send("LateUpdate");
                foreach (var cam in Enabled<Camera>())
                {
                    Camera.current = cam;
                    // This is sent to every live behaviour for each enabled camera, whereas Unity
                    // sends OnWillRenderObject only to objects with a renderer visible to that
                    // camera.
                    Send("OnWillRenderObject");
                    Send("OnRenderObject");
                }
                Camera.current = null;
                Coroutines.Tick(true);
                Flush();
                if (nextScene is int n) { nextScene = null; depth--; Load(n); depth++; }
                Flush();
            }
            finally { depth--; Input.End(); }
        }
        static void Send(string message)
        {
            foreach (var mb in Behaviours()) if (mb.live && !mb.destroyed) Messages.Call(mb, message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(int index) => buildIndex = index;
        public int buildIndex { get; }
    }
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => World.LoadScene(sceneBuildIndex);
    }
}
