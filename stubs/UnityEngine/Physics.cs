// Stand-in for the Unity engine's physics: Rigidbody, box, sphere and capsule colliders, the step that moves
// bodies, lands and rolls them on colliders and sends trigger and collision messages, Physics.Raycast and Camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float drag, angularDrag = 0.05f, mass = 1;
        public bool useGravity = true, isKinematic;
        internal Vector3 pushV, pushW;

        public Rigidbody() { Physics.Hook(); }

        // Forces wait for the next physics step, as in the engine.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { pushV += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { pushW += Change(new Vector3(x, y, z), mode, Inertia); }

        static Vector3 Change(Vector3 f, ForceMode mode, float m) =>
            mode == ForceMode.Force ? f / m * EngineLoop.FrameTime : mode == ForceMode.Acceleration ? f * EngineLoop.FrameTime : mode == ForceMode.Impulse ? f / m : f;

        // A solid ball's moment of inertia, 2/5 m r², with its sphere's radius (0.5 without one).
        float Inertia => 0.4f * mass * (float)Math.Pow(GetComponent<SphereCollider>()?.radius ?? 0.5f, 2);
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        internal Rigidbody body;

        protected Collider() { Physics.Hook(); }

        internal Vector3 World(Vector3 local) => transform.position + transform.rotation * Vector3.Scale(transform.lossyScale, local);

        // Sphere and capsule: a segment a-b with radius r. Boxes override the queries below.
        internal virtual void Segment(out Vector3 a, out Vector3 b, out float r) { a = b = Vector3.zero; r = 0; }

        internal virtual Vector3 Center
        {
            get { Segment(out Vector3 a, out Vector3 b, out float r); return (a + b) / 2; }
        }

        // Radius of a ball around Center that holds the shape.
        internal virtual float Extent
        {
            get { Segment(out Vector3 a, out Vector3 b, out float r); return (b - a).magnitude / 2 + r; }
        }

        // The point of the solid nearest to p (p itself when inside).
        internal virtual Vector3 Closest(Vector3 p)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            Vector3 s = Physics.OnSegment(a, b, p), d = p - s;
            return d.magnitude <= r ? p : s + d.normalized * r;
        }

        // For p inside: the outward direction to the nearest surface and how far it is.
        internal virtual Vector3 OutOf(Vector3 p, out float depth)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            Vector3 d = p - Physics.OnSegment(a, b, p);
            depth = r - d.magnitude;
            return d.sqrMagnitude > 1e-12f ? d.normalized : Vector3.up;
        }

        // Where a ray from outside first meets the solid: the two end balls and the cylinder between them.
        internal virtual bool Hit(Ray ray, out float distance)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            distance = float.PositiveInfinity;
            HitBall(ray, a, r, ref distance);
            HitBall(ray, b, r, ref distance);
            float len = (b - a).magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = (b - a) / len, w = ray.origin - a, d = ray.direction;
                Vector3 dp = d - u * Vector3.Dot(d, u), wp = w - u * Vector3.Dot(w, u);
                float qa = Vector3.Dot(dp, dp), qb = 2 * Vector3.Dot(wp, dp), qc = Vector3.Dot(wp, wp) - r * r, disc = qb * qb - 4 * qa * qc;
                if (qa > 1e-12f && disc >= 0)
                {
                    float t = (-qb - (float)Math.Sqrt(disc)) / (2 * qa), s = Vector3.Dot(w + d * t, u);
                    if (t >= 0 && s >= 0 && s <= len) distance = Math.Min(distance, t);
                }
            }
            return distance < float.PositiveInfinity;
        }

        static void HitBall(Ray ray, Vector3 c, float r, ref float distance)
        {
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - (Vector3.Dot(oc, oc) - r * r);
            if (disc < 0) return;
            float t = -b - (float)Math.Sqrt(disc);
            if (t >= 0) distance = Math.Min(distance, t);
        }

        internal static float MaxScale(float x, float y) => Math.Max(Math.Abs(x), Math.Abs(y));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            a = b = World(center);
            r = radius * MaxScale(s.x, MaxScale(s.y, s.z));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        public int direction = 1;

        internal override void Segment(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            float along = Math.Abs(Physics.At(s, direction));
            r = radius * MaxScale(Physics.At(s, (direction + 1) % 3), Physics.At(s, (direction + 2) % 3));
            Vector3 axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            Vector3 c = World(center), half = transform.rotation * axis * Math.Max(height * along / 2 - r, 0);
            a = c - half;
            b = c + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Half
        {
            get
            {
                Vector3 h = Vector3.Scale(size, transform.lossyScale) / 2;
                return new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z));
            }
        }

        Vector3 Local(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - Center);
        internal override Vector3 Center => World(center);
        internal override float Extent => Half.magnitude;

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 l = Local(p), h = Half;
            return Center + transform.rotation * new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
        }

        internal override Vector3 OutOf(Vector3 p, out float depth)
        {
            Vector3 l = Local(p), h = Half;
            int axis = 0;
            depth = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float d = Physics.At(h, i) - Math.Abs(Physics.At(l, i));
                if (d < depth) { depth = d; axis = i; }
            }
            float sign = Physics.At(l, axis) < 0 ? -1 : 1;
            return transform.rotation * new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
        }

        internal override bool Hit(Ray ray, out float distance)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - Center), d = inverse * ray.direction, h = Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = Physics.At(o, i), di = Physics.At(d, i), hi = Physics.At(h, i);
                if (Math.Abs(di) < 1e-9f)
                {
                    if (Math.Abs(oi) > hi) { distance = 0; return false; }
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far && near >= 0;
        }

        // The world-aligned box around this one.
        internal Vector3 WorldHalf
        {
            get
            {
                Vector3 h = Half, x = transform.rotation * Vector3.right, y = transform.rotation * Vector3.up, z = transform.rotation * Vector3.forward;
                return new Vector3(Math.Abs(x.x) * h.x + Math.Abs(y.x) * h.y + Math.Abs(z.x) * h.z,
                    Math.Abs(x.y) * h.x + Math.Abs(y.y) * h.y + Math.Abs(z.y) * h.z,
                    Math.Abs(x.z) * h.x + Math.Abs(y.z) * h.y + Math.Abs(z.z) * h.z);
            }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point, normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        // The first active camera tagged MainCamera, else the first active camera.
        public static Camera main
        {
            get
            {
                Camera[] all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // Unity's Camera.main gives null when no enabled camera is tagged MainCamera, but
                // this stub falls back to the first enabled camera.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault();
            }
        }

        // A perspective ray from the camera through a screen point (pixels, origin at the bottom left).
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2), aspect = (float)Screen.width / Screen.height;
            Vector3 d = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            // The ray starts at the camera's position, whereas Unity starts it on the near clip
            // plane. The screen size comes from the fixed Screen values, not from the camera's
            // pixel rectangle.
            return new Ray(transform.position, transform.rotation * d);
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        const float Skin = 0.01f, MaxAngularSpeed = 7, SleepSpeed = 0.1f;
        static Dictionary<long, (Collider a, Collider b)> overlaps = new Dictionary<long, (Collider, Collider)>();
        static Dictionary<long, (Collider a, Collider b)> touches = new Dictionary<long, (Collider, Collider)>();

        internal static void Hook()
        {
            if (EngineLoop.PhysicsStep != null) return;
            EngineLoop.PhysicsStep = Simulate;
            EngineLoop.Resetting += () =>
            {
                overlaps.Clear();
                touches.Clear();
            };
        }

        internal static float At(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) | y : (y << 32) | x;
        }

        static bool Live(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        static List<Collider> Colliders()
        {
            List<Collider> list = EngineLoop.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider>()).Where(Live).ToList();
            foreach (Collider c in list) c.body = c.GetComponentInParent<Rigidbody>();
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, ~(1 << 2));

        // The nearest collider on the ray within maxDistance whose layer is in the mask; triggers count too.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Hit(ray, out float t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
                }
            return hitInfo.collider != null;
        }

        // Contact of a sphere or capsule a with any collider b: b's outward normal, how deep a is in, and where.
        static bool Touch(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            a.Segment(out Vector3 a0, out Vector3 a1, out float r);
            Vector3 p = OnSegment(a0, a1, b.Center), q = b.Closest(p);
            p = OnSegment(a0, a1, q);
            q = b.Closest(p);
            float dist = (p - q).magnitude;
            if (dist > 1e-5f)
            {
                normal = (p - q) / dist;
                depth = r - dist;
                point = q;
            }
            else
            {
                normal = b.OutOf(p, out float inside);
                depth = r + inside;
                point = p + normal * inside;
            }
            return depth > -Skin;
        }

        static bool Near(Collider a, Collider b) => (a.Center - b.Center).magnitude <= a.Extent + b.Extent + Skin;

        static bool Overlap(Collider a, Collider b)
        {
            if (!Near(a, b)) return false;
            if (!(a is BoxCollider)) return Touch(a, b, out _, out float d, out _) && d > 0;
            if (!(b is BoxCollider)) return Touch(b, a, out _, out float d, out _) && d > 0;
            // Two boxes are tested by their world-aligned bounds, so rotated boxes can report a
            // trigger overlap where Unity's exact test would not.
            Vector3 gap = a.Center - b.Center, reach = ((BoxCollider)a).WorldHalf + ((BoxCollider)b).WorldHalf;
            return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
        }

        // One frame: move the bodies and land them on colliders, then send collision and trigger messages.
        static void Simulate()
        {
            float dt = EngineLoop.FrameTime;
            List<Collider> colliders = Colliders();
            var touching = new Dictionary<long, (Collider, Collider)>();
            var hits = new List<(Collider a, Collider b, Vector3 rel, Vector3 n, Vector3 p)>();
            foreach (Rigidbody body in EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
                Move(body, colliders, dt, touching, hits);
            touches = touching;
            // Only OnCollisionEnter is sent, once per new contact; unlike Unity, this stub never
            // sends OnCollisionStay or OnCollisionExit.
            foreach (var h in hits)
            {
                Send(h.a, "OnCollisionEnter", new Collision { collider = h.b, relativeVelocity = h.rel, contacts = new[] { new ContactPoint { point = h.p, normal = h.n } } });
                Send(h.b, "OnCollisionEnter", new Collision { collider = h.a, relativeVelocity = h.rel, contacts = new[] { new ContactPoint { point = h.p, normal = -h.n } } });
            }

            var now = new Dictionary<long, (Collider a, Collider b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && (a.body != null || b.body != null) && (a.body == null || a.body != b.body) && Overlap(a, b))
                        now[Key(a, b)] = (a, b);
                }
            var before = overlaps;
            overlaps = now;
            // Unlike Unity, no OnTriggerStay is ever sent.
            foreach (var pair in now.Where(p => !before.ContainsKey(p.Key)).Select(p => p.Value))
            {
                Send(pair.a, "OnTriggerEnter", pair.b);
                Send(pair.b, "OnTriggerEnter", pair.a);
            }
            foreach (var pair in before.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value))
                if (Live(pair.a) && Live(pair.b))
                {
                    Send(pair.a, "OnTriggerExit", pair.b);
                    Send(pair.b, "OnTriggerExit", pair.a);
                }
        }

        static void Move(Rigidbody body, List<Collider> colliders, float dt, Dictionary<long, (Collider, Collider)> touching,
            List<(Collider, Collider, Vector3, Vector3, Vector3)> hits)
        {
            Vector3 v = body.velocity + body.pushV, w = body.angularVelocity + body.pushW;
            body.pushV = body.pushW = Vector3.zero;
            if (body.isKinematic) return;
            if (body.useGravity) v += gravity * dt;
            v *= 1 / (1 + body.drag * dt);
            w *= 1 / (1 + body.angularDrag * dt);
            // Unlike Unity, a BoxCollider on a moving body is never pushed out of other colliders;
            // only the body's spheres and capsules collide.
            List<Collider> own = colliders.Where(c => c.body == body && !c.isTrigger && !(c is BoxCollider)).ToList();
            float size = own.Select(c => c.Extent).DefaultIfEmpty(1).Min();
            int steps = Mathf.Clamp((int)Math.Ceiling(v.magnitude * dt * 2 / size), 1, 8);
            Vector3 surface = Vector3.zero;
            float rollRadius = 0;
            for (int s = 0; s < steps; s++)
            {
                body.transform.position += v * (dt / steps);
                foreach (Collider a in own)
                    foreach (Collider b in colliders)
                    {
                        if (b.isTrigger || b.body == body || !Near(a, b) || !Touch(a, b, out Vector3 n, out float depth, out Vector3 point)) continue;
                        Vector3 rel = v - (b.body != null && !b.body.isKinematic ? b.body.velocity : Vector3.zero);
                        // Only this body is pushed out and has its velocity changed. The other
                        // body keeps its own even when it is a non-kinematic Rigidbody, whereas
                        // Unity's solver moves both.
                        if (depth > 0) body.transform.position += n * depth;
                        float vn = Vector3.Dot(rel, n);
                        if (vn < 0) v -= n * vn;
                        long key = Key(a, b);
                        if (!touching.ContainsKey(key))
                        {
                            touching[key] = (a, b);
                            if (!touches.ContainsKey(key)) hits.Add((a, b, rel, n, point));
                        }
                        if (a is SphereCollider)
                        {
                            surface = n;
                            a.Segment(out _, out _, out rollRadius);
                        }
                    }
            }
            // A ball on a surface rolls: its spin follows its speed, and angular drag slows the roll
            // (by 2/7 of its rate, a solid ball's share of spin energy). Slow enough, it comes to rest.
            if (rollRadius > 0)
            {
                Vector3 vn = surface * Vector3.Dot(v, surface), vt = (v - vn) / (1 + body.angularDrag * dt * 2 / 7);
                v = vn + vt;
                w = Vector3.Cross(surface, vt) / rollRadius + surface * Vector3.Dot(w, surface);
                if (v.magnitude < SleepSpeed) v = w = Vector3.zero;
            }
            if (w.magnitude > MaxAngularSpeed) w = w.normalized * MaxAngularSpeed;
            body.velocity = v;
            body.angularVelocity = w;
            if (w.sqrMagnitude > 0)
            {
                Quaternion q = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * body.transform.rotation;
                body.transform.rotation = Quaternion.Lerp(q, q, 0); // renormalised
            }
        }

        // To the collider's object and its rigidbody's, every MonoBehaviour, as the engine does.
        static void Send(Collider to, string message, object argument)
        {
            var targets = new List<GameObject> { to.gameObject };
            if (to.body != null && to.body.gameObject != to.gameObject) targets.Add(to.body.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
                    if (!m.destroyed) EngineLoop.Call(m, message, new[] { argument });
        }
    }
}
