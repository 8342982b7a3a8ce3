// Stand-in for the engine's 2D physics: circle and box trigger colliders, Rigidbody2D routing,
// layers by name with pairs turned off, trigger enter/stay/exit each fixed step, and Raycast.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal Vector2 Center { get { return transform.TransformPoint(offset); } }

        internal virtual float Reach { get { return 0f; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override float Reach { get { return WorldRadius; } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal Vector2 HalfExtents
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); }
        }

        internal override float Reach { get { return HalfExtents.magnitude; } }
    }

    /// <summary>Marks the body whose object gets its colliders' trigger messages too.</summary>
    public class Rigidbody2D : Component { }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        public static int NameToLayer(string layerName) { return Physics2D.LayerIndex(layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int i = Physics2D.LayerIndex(n);
                if (i >= 0) mask |= 1 << i;
            }
            return mask;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// Unity has a fixed set of 32 layer slots named in the project settings; here AddLayer
        /// appends names without that limit, and Reset trims the list back to these six.
        /// </summary>
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>The index of a named layer; the host names new ones with AddLayer.</summary>
        internal static int LayerIndex(string name) { return layers.IndexOf(name); }

        public static int AddLayer(string name)
        {
            int i = layers.IndexOf(name);
            if (i >= 0) return i;
            layers.Add(name);
            return layers.Count - 1;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2)));
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
            layers.RemoveRange(6, layers.Count - 6);
        }

        static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Engine.Objects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider2D col && col.enabled && !col.destroyed) list.Add(col);
            return list;
        }

        /// <summary>One fixed step: trigger enter, stay and exit between overlapping colliders.</summary>
        internal static void Simulate()
        {
            // Every overlapping pair gets trigger messages, because colliders have no isTrigger
            // flag and no pair needs a Rigidbody2D. Unity sends trigger messages only when at
            // least one collider is a trigger and at least one has a Rigidbody2D, and it sends
            // collision messages for other contacts.
            List<Collider2D> colliders = LiveColliders();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    if (SameBody(a, b) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                }
            HashSet<(Collider2D, Collider2D)> before = touching;
            touching = now;
            foreach (var pair in before)
                if (!now.Contains(pair)) Notify(pair.Item1, pair.Item2, "OnTriggerExit2D");
            foreach (var pair in now)
                Notify(pair.Item1, pair.Item2, before.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        static bool SameBody(Collider2D a, Collider2D b)
        {
            Rigidbody2D ra = a.attachedRigidbody;
            return ra != null && ra == b.attachedRigidbody;
        }

        static void Notify(Collider2D a, Collider2D b, string message)
        {
            if (message != "OnTriggerExit2D" && (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)) return;
            Deliver(a, b, message);
            Deliver(b, a, message);
        }

        static void Deliver(Collider2D self, Collider2D other, string message)
        {
            if (self.destroyed || self.gameObject.destroyed) return;
            Engine.SendToObject(self.gameObject, message, other);
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject && !body.destroyed) Engine.SendToObject(body.gameObject, message, other);
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            if (Vector2.Distance(a.Center, b.Center) > a.Reach + b.Reach) return false;
            if (a is CircleCollider2D ca && b is CircleCollider2D cb) return true;
            if (a is BoxCollider2D ba && b is CircleCollider2D cb2) return BoxCircle(ba, cb2.Center, cb2.WorldRadius);
            if (a is CircleCollider2D ca2 && b is BoxCollider2D bb) return BoxCircle(bb, ca2.Center, ca2.WorldRadius);
            if (a is BoxCollider2D b1 && b is BoxCollider2D b2) return BoxBox(b1, b2);
            return false;
        }

        static Vector2 ToBoxLocal(BoxCollider2D box, Vector2 p)
        {
            Vector3 d = Quaternion.Inverse(box.transform.rotation) * (Vector3)(p - box.Center);
            return new Vector2(d.x, d.y);
        }

        static bool BoxCircle(BoxCollider2D box, Vector2 center, float radius)
        {
            Vector2 local = ToBoxLocal(box, center);
            Vector2 h = box.HalfExtents;
            var nearest = new Vector2(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y));
            return (local - nearest).magnitude <= radius;
        }

        static Vector2[] Corners(BoxCollider2D box)
        {
            Vector2 h = box.HalfExtents, c = box.Center;
            Quaternion r = box.transform.rotation;
            var corners = new Vector2[4];
            int k = 0;
            for (int sx = -1; sx <= 1; sx += 2)
                for (int sy = -1; sy <= 1; sy += 2)
                    corners[k++] = c + (Vector2)(r * new Vector3(sx * h.x, sy * h.y, 0f));
            return corners;
        }

        static bool BoxBox(BoxCollider2D a, BoxCollider2D b)
        {
            Vector2[] ca = Corners(a), cb = Corners(b);
            foreach (BoxCollider2D box in new[] { a, b })
            {
                Quaternion r = box.transform.rotation;
                foreach (Vector2 axis in new[] { (Vector2)(r * Vector3.right), (Vector2)(r * Vector3.up) })
                {
                    float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                    foreach (Vector2 p in ca) { float d = p.x * axis.x + p.y * axis.y; minA = Math.Min(minA, d); maxA = Math.Max(maxA, d); }
                    foreach (Vector2 p in cb) { float d = p.x * axis.x + p.y * axis.y; minB = Math.Min(minB, d); maxB = Math.Max(maxB, d); }
                    if (maxA < minB || maxB < minA) return false;
                }
            }
            return true;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            var best = new RaycastHit2D();
            float bestDistance = float.MaxValue;
            const float step = 0.005f;
            foreach (Collider2D col in LiveColliders())
            {
                if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
                // The ray is marched in steps of 0.005, so the reported point can lie up to one
                // step inside the collider, unlike Unity's exact hit. A ray that starts inside a
                // collider hits at its origin, as with Unity's default setting.
                for (float t = 0f; t <= distance && t < bestDistance; t += step)
                {
                    Vector2 p = origin + dir * t;
                    bool inside = col is CircleCollider2D c ? Vector2.Distance(p, c.Center) <= c.WorldRadius : BoxCircle((BoxCollider2D)col, p, 0f);
                    if (inside) { bestDistance = t; best = new RaycastHit2D { collider = col, point = p }; break; }
                }
            }
            return best;
        }
    }
}
