// Stand-in for Unity's GameObject, Transform and RectTransform (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool active = true, dontDestroy, prefab;
        internal int sceneIndex;
        internal Transform tf;
        public string tag = "Untagged";
        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tf = new Transform { go = this };
            comps.Add(tf);
            World.Register(this);
            foreach (var t in components) AddComponent(t);
        }
        public Transform transform => tf;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && !tf.root.go.prefab && (tf.par == null || tf.par.go.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(tf.root.go.dontDestroy || tf.root.go.prefab ? -1 : tf.root.go.sceneIndex);
        public bool CompareTag(string t) => tag == t;
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            World.ActivationChanged(this, was);
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            if (c is Transform nt)
            {
                nt.par = tf.par; nt.kids.AddRange(tf.kids); nt.lp = tf.lp; nt.localScale = tf.localScale;
                foreach (var k in nt.kids) k.par = nt;
                if (nt.par) nt.par.kids[nt.par.kids.IndexOf(tf)] = nt;
                comps[0] = tf = nt;
                return c;
            }
            comps.Add(c);
            if (activeInHierarchy) World.Wake(c);
            return c;
        }
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public void SendMessage(string method, object arg = null)
        {
            // Nothing is reported here when no component has the method, whereas Unity's default
            // options log an error in that case.
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, method, arg);
        }
    }

    public class Transform : Component
    {
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp;
        public Vector3 localScale = Vector3.one;
        public Vector3 localPosition { get => lp; set => lp = value; }
        /// <summary>
        /// Parent rotation and scale are ignored here, so world position is just the parent's
        /// position plus localPosition, whereas Unity transforms localPosition by the parent's
        /// scale and rotation.
        /// </summary>
        public Vector3 position { get => par ? par.position + lp : lp; set => lp = par ? value - par.position : value; }
        public Transform parent { get => par; set => SetParent(value); }
        public Transform root => par ? par.root : this;
        public int childCount => kids.Count;
        public Transform GetChild(int i) => kids[i];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || p == par) return;
            bool was = go.activeInHierarchy;
            var world = position;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (worldPositionStays) position = world;
            World.ActivationChanged(go, was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMax, anchoredPosition, sizeDelta;
    }
}
