// Stand-in for Unity's Object, Component and Behaviour (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;
        public virtual string name { get => objName; set => objName = value; }
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o is Object b && !b && !this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// This gives only the name, whereas Unity appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? b is Object && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static void Destroy(Object o) => World.Destroy(o);
        public static void DontDestroyOnLoad(Object o)
        {
            var go = o as GameObject ?? (o as Component)?.gameObject;
            // A child marks its root here, whereas Unity warns and skips objects that are not
            // roots.
            if (go) go.transform.root.gameObject.dontDestroy = true;
        }
        public static T[] FindObjectsOfType<T>() where T : Object =>
            World.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        internal virtual void Activated(bool on) { }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (this is MonoBehaviour mb) World.EnabledChanged(mb); }
        }
    }
}
