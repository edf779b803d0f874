// Stand-in for Unity's message dispatch, coroutine scheduler and Instantiate (Unity is not on this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();
        static MethodInfo Find(Type type, string name, bool withArg)
        {
            if (cache.TryGetValue((type, name, withArg), out var m)) return m;
            var found = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found.AddRange(t.GetMethods(All).Where(x => x.Name == name && x.GetParameters().Length <= 1));
            m = found.FirstOrDefault(x => x.GetParameters().Length == (withArg ? 1 : 0)) ?? found.FirstOrDefault();
            return cache[(type, name, withArg)] = m;
        }
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name, arg != null);
            if (m == null) return null;
            var ps = m.GetParameters();
            var args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }
        internal static void Send(MonoBehaviour mb, string name, object arg) => Call(mb, name, arg);
        internal static void Report(Exception e) => Host.Print("exception: " + e);
    }

    internal static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal static Coroutine Start(MonoBehaviour mb, IEnumerator body, string method)
        {
            if (body == null) return null;
            if (!mb.go.activeInHierarchy)
            {
                Host.Print($"error: Coroutine couldn't be started because the the game object '{mb.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, method = method, body = body };
            all.Add(c);
            Step(c);
            return c;
        }
        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (var c in all.Where(x => which(x)).ToList()) { c.done = true; all.Remove(c); }
        }
        static void Step(Coroutine c)
        {
            c.frame = Time.frameCount;
            c.wait = null;
            bool more;
            try { more = c.body.MoveNext(); }
            catch (Exception e) { Messages.Report(e); more = false; }
            if (c.done) return;
            if (!more)
            {
                c.done = true; all.Remove(c);
                foreach (var w in all.Where(x => x.wait == c).ToList()) if (!w.done) Step(w);
                return;
            }
            var y = c.body.Current;
            if (y is WaitForSeconds s) c.until = Time.now + s.t;
            else if (y is CustomYieldInstruction ci) _ = ci.keepWaiting;
            else if (y is IEnumerator e) y = Start(c.owner, e, null);
            c.wait = y;
        }
        internal static void Tick(bool endOfFrame)
        {
            foreach (var c in all.ToList())
            {
                if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && c.frame == Time.frameCount)) continue;
                if (endOfFrame || c.wait switch
                {
                    WaitForSeconds _ => Time.now >= c.until,
                    CustomYieldInstruction ci => !ci.keepWaiting,
                    Coroutine inner => inner.done,
                    _ => true
                }) Step(c);
            }
        }
    }

    internal static class Cloner
    {
        const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects and components can be copied here, and anything else throws,
            // whereas Unity also instantiates other Object types such as ScriptableObject.
            var src = original as GameObject ?? (original as Component)?.gameObject ?? throw new ArgumentException("cannot instantiate " + original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            World.hold++;
            GameObject copy;
            try
            {
                copy = Tree(src, map);
                foreach (var (o, c) in map.Where(p => p.Key is Component).ToList()) Fill((Component)o, (Component)c, map);
            }
            finally { World.hold--; }
            copy.name = src.name + "(Clone)";
            if (copy.activeInHierarchy) World.ActivationChanged(copy, false);
            return (T)map[original];
        }
        static GameObject Tree(GameObject g, Dictionary<object, object> map)
        {
            var c = new GameObject(g.name) { tag = g.tag, active = g.active };
            if (g.tf.GetType() != typeof(Transform)) c.AddComponent(g.tf.GetType());
            foreach (var k in g.comps)
            {
                if (k is Transform) { map[k] = c.tf; continue; }
                var n = (Component)Activator.CreateInstance(k.GetType(), true);
                n.go = c; c.comps.Add(n); map[k] = n;
            }
            map[g] = c;
            foreach (var kid in g.tf.kids) { var kc = Tree(kid.go, map); kc.tf.par = c.tf; c.tf.kids.Add(kc.tf); }
            return c;
        }
        static void Fill(Component o, Component c, Dictionary<object, object> map)
        {
            if (o is Behaviour b) ((Behaviour)c).on = b.on;
            if (o is Transform t) { var ct = (Transform)c; ct.lp = t.lp; ct.localScale = t.localScale; }
            for (var type = o.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component) && type != typeof(Transform); type = type.BaseType)
                foreach (var f in type.GetFields(All)) if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(c, Clone(f.GetValue(o), map));
        }
        static object Clone(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out var m)) return m;
            var t = v.GetType();
            if (v is Object || t.IsValueType || v is string || v is Type) return v;
            // Delegates are kept here, with targets inside the copied tree rebound to their
            // copies, whereas Unity does not serialize plain delegate fields.
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object o && map.TryGetValue(o, out var n)
                    ? Delegate.CreateDelegate(d.GetType(), n, x.Method) : x).ToArray());
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(Clone(a.GetValue(i), map), i);
                return na;
            }
            // Dictionaries are deep-copied here too, though Unity does not serialize them.
            if (t.IsGenericType && (v is IList || v is IDictionary))
            {
                var n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IList l) foreach (var e in l) ((IList)n).Add(Clone(e, map));
                else foreach (DictionaryEntry e in (IDictionary)v) ((IDictionary)n)[Clone(e.Key, map)] = Clone(e.Value, map);
                return n;
            }
            if ((t.Namespace ?? "").StartsWith("System")) return v;
            var copy = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            for (var x = t; x != null; x = x.BaseType) foreach (var f in x.GetFields(All)) f.SetValue(copy, Clone(f.GetValue(v), map));
            return copy;
        }
    }
}
