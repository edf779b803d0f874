// Stand-in for Unity's 2D physics: overlap messages and point raycasts, no forces (Unity is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Hit tests use only the transform position and the raw size or radius. Scale, rotation and
    /// offset are ignored, unlike Unity's colliders, which apply them.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        [NonSerialized] internal readonly int id = ++Physics2D.ids;
        public bool isTrigger;
        internal abstract (float hx, float hy, float r) Shape();
        internal Rigidbody2D Body() { for (var t = transform; t; t = t.parent) if (t.GetComponent<Rigidbody2D>() is Rigidbody2D b) return b; return null; }
        internal float Distance(Vector2 p, float phx = 0, float phy = 0, float pr = 0)
        {
            var (hx, hy, r) = Shape();
            var c = transform.position;
            float dx = Math.Max(0, Math.Abs(p.x - c.x) - hx - phx), dy = Math.Max(0, Math.Abs(p.y - c.y) - hy - phy);
            return (float)Math.Sqrt(dx * dx + dy * dy) - r - pr;
        }
        internal bool Overlaps(Collider2D o) { var (hx, hy, r) = o.Shape(); return Distance(o.transform.position, hx, hy, r) < 0; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override (float, float, float) Shape() => (size.x / 2, size.y / 2, 0);
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override (float, float, float) Shape() => (0, 0, radius);
    }
    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(0.5f, 1);
        internal override (float, float, float) Shape() =>
            size.y >= size.x ? (0, (size.y - size.x) / 2, size.x / 2) : ((size.x - size.y) / 2, 0, size.y / 2);
    }
    public class Rigidbody2D : Component { }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
    }
    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        internal static int ids;
        internal static readonly Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>();
        /// <summary>
        /// The direction argument is ignored here. Only non-trigger colliders that contain the
        /// origin are hit, lowest z first. Unity's Raycast instead casts along the direction.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D
        {
            collider = World.Enabled<Collider2D>().Where(c => !c.isTrigger && c.Distance(origin) <= 0).OrderBy(c => c.transform.position.z).FirstOrDefault()
        };
        internal static void Step()
        {
            var all = World.Enabled<Collider2D>().OrderBy(c => c.id).ToList();
            var bodies = all.Select(c => c.Body()).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((bodies[i] || bodies[j]) && bodies[i] != bodies[j] && all[i].Overlaps(all[j]))
                        now[(all[i], all[j])] = all[i].isTrigger || all[j].isTrigger;
            foreach (var p in now.Where(p => !contacts.ContainsKey(p.Key)).ToList())
            {
                var (a, b) = p.Key;
                if (p.Value) { Tell(a, "OnTriggerEnter2D", b); Tell(b, "OnTriggerEnter2D", a); }
                else { Tell(a, "OnCollisionEnter2D", new Collision2D { collider = b }); Tell(b, "OnCollisionEnter2D", new Collision2D { collider = a }); }
            }
            foreach (var p in contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
            {
                var (a, b) = p.Key;
                var msg = p.Value ? "OnTriggerExit2D" : "OnCollisionExit2D";
                Tell(a, msg, p.Value ? b : new Collision2D { collider = b });
                Tell(b, msg, p.Value ? a : new Collision2D { collider = a });
            }
            contacts.Clear();
            foreach (var p in now) contacts[p.Key] = p.Value;
        }
        static void Tell(Collider2D self, string msg, object arg)
        {
            if (!self.gameObject.activeInHierarchy) return;
            self.gameObject.SendMessage(msg, arg);
            var body = self.Body();
            if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage(msg, arg);
        }
    }
}
