// Stand-in for Unity's physics (Unity engine): rigidbodies moved by velocity (no gravity), box/sphere/capsule overlap with trigger and collision messages, raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation { None }
    public enum ForceMode { VelocityChange = 2 }
    [Flags]
    public enum RigidbodyConstraints { FreezePositionY = 4, FreezeRotation = 112 }

    // Every body has mass 1, no drag and never spins (the game's bodies freeze rotation).
    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        // AddForce takes effect in the next simulation step, as in Unity
        Vector3 pendingDv;

        public void AddForce(Vector3 f, ForceMode mode)
        {
            if (!isKinematic) pendingDv += f; // VelocityChange
        }

        internal Vector3 Constrain(Vector3 v)
        {
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            return v;
        }

        internal void Integrate(float step)
        {
            Vector3 v = velocity + pendingDv;
            pendingDv = Vector3.zero;
            if (isKinematic) return;
            velocity = v = Constrain(v);
            if (v != Vector3.zero) transform.position += v * step;
        }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool Live => this != null && enabled && gameObject.activeInHierarchy;
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public partial class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public partial class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1; // 0 X, 1 Y, 2 Z
    }

    // Describes the other side of a contact (its collider's own object, so tags of child colliders read as set).
    public partial class Collision
    {
        public Collider collider { get; internal set; }
        /// <summary>
        /// Unity's Collision.gameObject and transform give the rigidbody's object when the other
        /// collider has a rigidbody; here they always give the collider's own object, even for a
        /// collider on a child of the body.
        /// </summary>
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public partial struct RaycastHit
    {
        public Vector3 normal { get; set; }
        public Collider collider { get; set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        // Unity: the rigidbody's transform when there is one, else the collider's
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public static partial class Physics
    {
        // World-space shape: an oriented box, or a capsule (segment p0-p1 swept by r; a sphere when p0 == p1)
        class Shape
        {
            public Collider c; public Rigidbody rb; public bool box;
            public Vector3 center, half, p0, p1, min, max; public Vector3[] u; public float r;
            public bool Dynamic => rb != null && !rb.isKinematic;
            public Vector3 Local(Vector3 p) { Vector3 d = p - center; return new Vector3(Vector3.Dot(d, u[0]), Vector3.Dot(d, u[1]), Vector3.Dot(d, u[2])); }
            public Vector3 World(Vector3 l) => u[0] * l.x + u[1] * l.y + u[2] * l.z;
            public void Shift(Vector3 d) { center += d; p0 += d; p1 += d; min += d; max += d; }
        }

        static Shape Make(Collider c)
        {
            Matrix4x4 m = c.transform.localToWorldMatrix;
            Vector3[] ax = { m.MultiplyVector(Vector3.right), m.MultiplyVector(Vector3.up), m.MultiplyVector(Vector3.forward) };
            float[] len = { ax[0].magnitude, ax[1].magnitude, ax[2].magnitude };
            Shape s = new Shape { c = c, rb = c.attachedRigidbody, u = new Vector3[3] };
            for (int i = 0; i < 3; i++) s.u[i] = len[i] > 1e-6f ? ax[i] / len[i] : (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward);
            if (c is BoxCollider b)
            {
                s.box = true;
                s.center = m.MultiplyPoint3x4(b.center);
                s.half = new Vector3(Math.Abs(b.size.x) * len[0], Math.Abs(b.size.y) * len[1], Math.Abs(b.size.z) * len[2]) * 0.5f;
                Vector3 e = Vector3.zero;
                for (int i = 0; i < 3; i++) e += new Vector3(Math.Abs(s.u[i].x), Math.Abs(s.u[i].y), Math.Abs(s.u[i].z)) * s.half[i];
                s.min = s.center - e; s.max = s.center + e;
                return s;
            }
            if (c is SphereCollider sp)
            {
                s.p0 = s.p1 = s.center = m.MultiplyPoint3x4(sp.center);
                s.r = Math.Abs(sp.radius) * Math.Max(len[0], Math.Max(len[1], len[2]));
            }
            else if (c is CapsuleCollider cc)
            {
                int d = Mathf.Clamp(cc.direction, 0, 2);
                s.center = m.MultiplyPoint3x4(cc.center);
                s.r = Math.Abs(cc.radius) * Math.Max(len[(d + 1) % 3], len[(d + 2) % 3]);
                float h = Math.Max(0f, Math.Abs(cc.height) * 0.5f * len[d] - s.r);
                s.p0 = s.center - s.u[d] * h; s.p1 = s.center + s.u[d] * h;
            }
            else return null;
            Vector3 rr = new Vector3(s.r, s.r, s.r);
            s.min = Vector3.Min(s.p0, s.p1) - rr; s.max = Vector3.Max(s.p0, s.p1) + rr;
            return s;
        }

        static List<Shape> Shapes()
        {
            var list = new List<Shape>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live) { Shape s = Make(c); if (s != null) list.Add(s); }
            return list;
        }

        static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a; float l = Vector3.Dot(ab, ab);
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        static Vector3 ClampBox(Vector3 q, Vector3 h) =>
            new Vector3(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y), Mathf.Clamp(q.z, -h.z, h.z));

        // Minimises a convex function of t in [0, 1]
        static float Ternary(Func<float, float> f)
        {
            float lo = 0f, hi = 1f;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (f(m1) <= f(m2)) hi = m2; else lo = m1;
            }
            return (lo + hi) * 0.5f;
        }

        // Overlap test; n is the direction to push a out of b, depth the penetration (>= 0 when touching)
        static bool Overlap(Shape a, Shape b, out Vector3 n, out float depth)
        {
            if (!a.box && b.box) { bool r = Overlap(b, a, out n, out depth); n = -n; return r; }
            n = Vector3.up; depth = 0f;
            if (a.box && b.box) return BoxBox(a, b, out n, out depth);
            if (a.box) // capsule b against box a: push b out of a, then flip
            {
                Vector3 l0 = a.Local(b.p0), l1 = a.Local(b.p1);
                float t = l0 == l1 ? 0f : Ternary(x => (Vector3.LerpUnclamped(l0, l1, x) - ClampBox(Vector3.LerpUnclamped(l0, l1, x), a.half)).sqrMagnitude);
                Vector3 q = Vector3.LerpUnclamped(l0, l1, t), cq = ClampBox(q, a.half), ln;
                float d = (q - cq).magnitude;
                if (d > 1e-6f) { ln = (q - cq) / d; depth = b.r - d; }
                else
                {
                    int k = 0; float best = float.MaxValue;
                    for (int i = 0; i < 3; i++) { float p = a.half[i] - Math.Abs(q[i]); if (p < best) { best = p; k = i; } }
                    ln = Vector3.zero; ln[k] = q[k] >= 0f ? 1f : -1f; depth = b.r + best;
                }
                n = -a.World(ln);
                return depth >= 0f;
            }
            float s = Ternary(x => (Vector3.LerpUnclamped(a.p0, a.p1, x) - ClosestOnSegment(b.p0, b.p1, Vector3.LerpUnclamped(a.p0, a.p1, x))).sqrMagnitude);
            Vector3 pa = Vector3.LerpUnclamped(a.p0, a.p1, s), pb = ClosestOnSegment(b.p0, b.p1, pa);
            float dist = (pa - pb).magnitude;
            n = dist > 1e-6f ? (pa - pb) / dist : Vector3.up;
            depth = a.r + b.r - dist;
            return depth >= 0f;
        }

        // Separating axis test of two oriented boxes
        static bool BoxBox(Shape a, Shape b, out Vector3 n, out float depth)
        {
            n = Vector3.up; depth = float.MaxValue;
            Vector3 d = b.center - a.center;
            for (int i = 0; i < 15; i++)
            {
                Vector3 l = i < 3 ? a.u[i] : i < 6 ? b.u[i - 3] : Vector3.Cross(a.u[(i - 6) / 3], b.u[(i - 6) % 3]);
                float len = l.magnitude;
                if (len < 1e-5f) continue;
                l /= len;
                float ra = 0f, rb = 0f;
                for (int k = 0; k < 3; k++) { ra += Math.Abs(Vector3.Dot(a.u[k], l)) * a.half[k]; rb += Math.Abs(Vector3.Dot(b.u[k], l)) * b.half[k]; }
                float dl = Vector3.Dot(d, l), o = ra + rb - Math.Abs(dl);
                if (o < 0f) return false;
                if (o < depth - 1e-5f) { depth = o; n = dl > 0f ? -l : l; }
            }
            return true;
        }

        class Contact { public Collider a, b; public bool trigger; }
        static Dictionary<long, Contact> s_contacts = new Dictionary<long, Contact>();

        public static void Simulate(float step)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            if (bodies.Length == 0) { s_contacts.Clear(); return; } // no contact can exist without a body
            foreach (Rigidbody rb in bodies) rb.Integrate(step);
            List<Shape> shapes = Shapes();
            var now = new Dictionary<long, Contact>();
            var order = new List<long>();
            for (int i = 0; i < shapes.Count; i++)
            {
                if (shapes[i].rb == null) continue;
                for (int j = 0; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (a.rb == b.rb || b.rb != null && j < i) continue; // body pairs once
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    if (!trigger && !a.Dynamic && !b.Dynamic) continue;
                    if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) continue;
                    if (!Overlap(a, b, out Vector3 n, out float depth)) continue;
                    if (!trigger && depth > 0f) Separate(shapes, a, b, n, depth);
                    int ia = a.c.GetHashCode(), ib = b.c.GetHashCode();
                    long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
                    if (!now.ContainsKey(key)) { now[key] = new Contact { a = a.c, b = b.c, trigger = trigger }; order.Add(key); }
                }
            }
            var prev = s_contacts;
            s_contacts = now;
            // Triggers get only Enter and Stay and solid contacts only Enter; unlike Unity,
            // OnTriggerExit, OnCollisionStay and OnCollisionExit are never sent, so a contact that
            // ends passes silently.
            foreach (long key in order)
            {
                Contact c = now[key];
                bool stay = prev.TryGetValue(key, out Contact old) && old.trigger == c.trigger;
                if (c.trigger) Dispatch(c, stay ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!stay) Dispatch(c, "OnCollisionEnter");
            }
        }

        // Equal masses: two dynamic bodies each move half the depth
        static void Separate(List<Shape> shapes, Shape a, Shape b, Vector3 n, float depth)
        {
            if (a.Dynamic && b.Dynamic) depth *= 0.5f;
            if (a.Dynamic) Push(shapes, a.rb, n, depth);
            if (b.Dynamic) Push(shapes, b.rb, -n, depth);
        }

        static void Push(List<Shape> shapes, Rigidbody rb, Vector3 n, float depth)
        {
            Vector3 d = rb.Constrain(n * depth);
            rb.transform.position += d;
            foreach (Shape s in shapes) if (s.rb == rb) s.Shift(d);
            // Only the velocity component pointing into the contact is removed, with no friction
            // or bounce, whereas Unity's solver also applies the physic material's friction and
            // bounciness.
            float into = Vector3.Dot(rb.velocity, n);
            if (into < 0f) rb.velocity = rb.Constrain(rb.velocity - n * into);
        }

        static void Dispatch(Contact c, string message)
        {
            Send(c.a, c.b, message, c.trigger);
            Send(c.b, c.a, message, c.trigger);
        }

        // Sends to the collider's object and, if different, its rigidbody's object
        static void Send(Collider self, Collider other, string message, bool trigger)
        {
            if (!self.Live || !other.Live) return;
            object arg = other;
            if (!trigger) arg = new Collision { collider = other };
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject != null) rb.gameObject.SendMessage(message, arg);
        }

        // First solid collider along the ray; one the ray starts inside is ignored
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (Shape s in Shapes())
            {
                // Triggers are always skipped, and there is no layer mask or trigger option;
                // Unity's default query settings let raycasts hit triggers.
                if (s.c.isTrigger) continue;
                if (RayShape(s, origin, dir, best, out float t, out Vector3 n))
                {
                    best = t; found = true;
                    hitInfo = new RaycastHit { collider = s.c, normal = n };
                }
            }
            return found;
        }

        static bool RayShape(Shape s, Vector3 o, Vector3 dir, float maxDist, out float t, out Vector3 n)
        {
            t = 0f; n = Vector3.up;
            if (s.box)
            {
                Vector3 lo = s.Local(o), ld = new Vector3(Vector3.Dot(dir, s.u[0]), Vector3.Dot(dir, s.u[1]), Vector3.Dot(dir, s.u[2]));
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(ld[i]) < 1e-9f) { if (Math.Abs(lo[i]) > s.half[i]) return false; continue; }
                    float t1 = (-s.half[i] - lo[i]) / ld[i], t2 = (s.half[i] - lo[i]) / ld[i];
                    if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    tmax = Math.Min(tmax, t2);
                }
                if (axis < 0 || tmin > tmax || tmin < 0f || tmin > maxDist) return false; // tmin < 0: starts inside or behind
                Vector3 ln = Vector3.zero; ln[axis] = ld[axis] > 0f ? -1f : 1f;
                t = tmin; n = s.World(ln);
                return true;
            }
            // capsule/sphere: sphere tracing on the distance to the segment
            float dist = (o - ClosestOnSegment(s.p0, s.p1, o)).magnitude - s.r;
            if (dist <= 0f) return false;
            for (int i = 0; i < 128 && t <= maxDist; i++)
            {
                Vector3 p = o + dir * t, c = ClosestOnSegment(s.p0, s.p1, p);
                dist = (p - c).magnitude - s.r;
                if (dist < 1e-4f) { n = (p - c).normalized; return true; }
                t += dist;
            }
            return false;
        }

        // Every live collider (triggers included) touching the sphere
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            Shape probe = new Shape { p0 = position, p1 = position, r = radius, center = position };
            var hits = new List<Collider>();
            foreach (Shape s in Shapes())
                if (Overlap(probe, s, out Vector3 _, out float _)) hits.Add(s.c);
            return hits.ToArray();
        }
    }
}
