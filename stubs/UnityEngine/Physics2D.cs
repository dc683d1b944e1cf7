// Part of the stand-in for the Unity engine (2D physics): Collider2D and its shapes, Rigidbody2D, holding only members the game's scripts call.
// Plain physics, run once a frame from Engine.OnFixedUpdate: each Rigidbody2D moves its object by velocity * Time.deltaTime,
// then every two enabled colliders on active objects whose world shapes overlap get OnTriggerEnter2D on the first frame,
// OnTriggerStay2D on the frames after and OnTriggerExit2D when they part (or one is disabled, deactivated or destroyed),
// on the MonoBehaviours of both objects (and of the Rigidbody2D's object above a child collider).
// No scene or prefab sets isTrigger or a shape's size, so colliders start as triggers (every contact handler in the
// scripts is a trigger handler) and a shape that the scripts have not sized takes the size of its object's rectangle.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Collider2D() { Physics2DWorld.EnsureHooked(); }
        public bool isTrigger { get; set; } = true;

        /// <summary>World axis-aligned box: centre and half extents.</summary>
        internal virtual void WorldBox(out Vector2 centre, out Vector2 half)
        {
            Vector2 s = Scale(), z = RectSize();
            centre = transform.position;
            half = new Vector2(Math.Abs(z.x) * s.x / 2, Math.Abs(z.y) * s.y / 2);
        }

        internal Vector2 Scale()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal Vector2 RectSize()
        {
            return transform is RectTransform rt ? rt.sizeDelta : new Vector2(1, 1);
        }

        internal Rigidbody2D attachedBody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.components.OfType<Rigidbody2D>().FirstOrDefault(b => !b.destroyed);
                    if (rb != null) return rb;
                }
                return null;
            }
        }
    }

    /// <summary>A collider sized by a box (the box and, plainly, the capsule): its own size, else its object's rect.</summary>
    public abstract class SizedCollider2D : Collider2D
    {
        Vector2 sizeValue;
        bool sized;
        public Vector2 size
        {
            get { return sized ? sizeValue : RectSize(); }
            set { sizeValue = value; sized = true; }
        }
        internal override void WorldBox(out Vector2 centre, out Vector2 half)
        {
            Vector2 s = Scale(), z = size;
            centre = transform.position;
            half = new Vector2(Math.Abs(z.x) * s.x / 2, Math.Abs(z.y) * s.y / 2);
        }
    }

    public class BoxCollider2D : SizedCollider2D { }

    public class CapsuleCollider2D : SizedCollider2D { }

    public class CircleCollider2D : Collider2D
    {
        float radiusValue;
        bool sized;
        public float radius
        {
            get { if (sized) return radiusValue; Vector2 r = RectSize(); return Math.Min(r.x, r.y) / 2; }
            set { radiusValue = value; sized = true; }
        }
        internal float WorldRadius() { Vector2 s = Scale(); return Math.Abs(radius) * Math.Max(s.x, s.y); }
        internal override void WorldBox(out Vector2 centre, out Vector2 half)
        {
            float r = WorldRadius();
            centre = transform.position;
            half = new Vector2(r, r);
        }
    }

    public class Rigidbody2D : Component
    {
        public Rigidbody2D() { Physics2DWorld.EnsureHooked(); }
        public Vector2 velocity { get; set; }
        public float drag;   // linear drag, as the prefab's inspector holds it: slows the velocity each step
    }

    static class Physics2DWorld
    {
        sealed class Contact { public Collider2D a, b; }
        static readonly List<Contact> contacts = new List<Contact>();

        // hooked when the first collider or body is made
        static bool hooked;
        internal static void EnsureHooked()
        {
            if (hooked) return;
            hooked = true;
            Engine.OnFixedUpdate += Step;
        }

        static bool Live(Collider2D c)
        {
            return !ReferenceEquals(c, null) && !c.destroyed && c.enabledValue && c.go != null && c.go.activeInHierarchy;
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (Rigidbody2D rb in Engine.FindObjectsOfType(typeof(Rigidbody2D)).Cast<Rigidbody2D>().ToList())
            {
                Vector2 v = rb.velocity;
                if (rb.drag > 0) rb.velocity = v = v * (1 / (1 + dt * rb.drag));
                if (v.x == 0 && v.y == 0) continue;
                rb.transform.position = rb.transform.position + new Vector3(v.x * dt, v.y * dt, 0);
            }

            List<Collider2D> cols = Engine.FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>().Where(Live).ToList();
            var bodies = cols.ToDictionary(c => c, c => c.attachedBody, ReferenceEqualityComparer.Instance);
            var overlapping = new List<Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    if (a.go == b.go) continue;
                    object ra = bodies[a];
                    if (ra != null && ReferenceEquals(ra, bodies[b])) continue;
                    if (Overlap(a, b)) overlapping.Add(new Contact { a = a, b = b });
                }

            // parted pairs first, then new and lasting ones
            foreach (Contact c in contacts.ToArray())
                if (!overlapping.Any(o => Same(o, c)))
                {
                    contacts.Remove(c);
                    Send(c, "OnTriggerExit2D");
                }
            foreach (Contact o in overlapping)
            {
                if (!Live(o.a) || !Live(o.b)) continue;   // a handler earlier this frame took one away
                bool lasting = contacts.Any(c => Same(o, c));
                if (!lasting) contacts.Add(o);
                if (o.a.isTrigger || o.b.isTrigger) Send(o, lasting ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
        }

        static bool Same(Contact x, Contact y) { return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b); }

        static void Send(Contact c, string message)
        {
            if (!(c.a.isTrigger || c.b.isTrigger)) return;
            Tell(c.a, c.b, message);
            Tell(c.b, c.a, message);
        }

        /// <summary>Calls the message on the MonoBehaviours of the collider's object (and of its Rigidbody2D's object).</summary>
        static void Tell(Collider2D self, Collider2D other, string message)
        {
            if (ReferenceEquals(self, null) || self.destroyed || self.go == null || !self.go.activeInHierarchy) return;
            var targets = new List<GameObject> { self.go };
            Rigidbody2D rb = self.attachedBody;
            if (rb != null && rb.go != self.go) targets.Add(rb.go);
            foreach (GameObject g in targets)
                foreach (Component comp in g.components.ToArray())
                    if (comp is MonoBehaviour mb && !mb.destroyed && g.activeInHierarchy)
                        Engine.CallByName(mb, message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                Vector2 d = (Vector2)ca.transform.position - (Vector2)cb.transform.position;
                float r = ca.WorldRadius() + cb.WorldRadius();
                return d.x * d.x + d.y * d.y < r * r;
            }
            if (a is CircleCollider2D c1) return CircleBox(c1, b);
            if (b is CircleCollider2D c2) return CircleBox(c2, a);
            a.WorldBox(out Vector2 pa, out Vector2 ha);
            b.WorldBox(out Vector2 pb, out Vector2 hb);
            return Math.Abs(pa.x - pb.x) < ha.x + hb.x && Math.Abs(pa.y - pb.y) < ha.y + hb.y;
        }

        static bool CircleBox(CircleCollider2D c, Collider2D box)
        {
            Vector2 p = c.transform.position;
            float r = c.WorldRadius();
            box.WorldBox(out Vector2 q, out Vector2 h);
            float dx = Math.Max(Math.Abs(p.x - q.x) - h.x, 0), dy = Math.Max(Math.Abs(p.y - q.y) - h.y, 0);
            return dx * dx + dy * dy < r * r;
        }
    }
}
