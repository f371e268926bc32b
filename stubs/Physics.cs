// Stand-in for the engine's physics: colliders tested as world axis-aligned boxes, trigger and
// collision messages, raycasts against those boxes, and rigidbodies that move by their velocity under
// gravity and stand on the ground.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool enabledValue = true;
        public bool isTrigger;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // The world box of a local box, as the engine's bounds of a rotated collider.
        protected Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            var b = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
            var half = localSize * 0.5f;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                b.Encapsulate(transform.TransformPoint(localCenter + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return WorldBox(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                var size = Vector3.one * (2f * radius);
                size[direction] = Mathf.Max(height, 2f * radius);
                return WorldBox(center, size);
            }
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        /// <summary>
        /// This is never set here, so it stays zero, while Unity reports the impulse that resolved
        /// the contact.
        /// </summary>
        public Vector3 impulse { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

        internal static void Reset() { touching.Clear(); }

        static Collider[] Live()
        {
            return Engine.FindActive(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToArray();
        }

        // One physics step: pairs of overlapping boxes get Enter, Stay and Exit messages.
        internal static void Step()
        {
            var live = Live();
            var bodies = live.Select(c => c.attachedRigidbody).ToArray();
            Move(live, bodies);
            var boxes = live.Select(c => c.bounds).ToArray();
            var now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    Rigidbody a = bodies[i], b = bodies[j];
                    if ((a == null && b == null) || (a != null && a == b)) continue;
                    // Overlap is tested on world axis-aligned boxes, so spheres, capsules and
                    // rotated colliders touch sooner than in Unity, which tests the real shapes.
                    if (!boxes[i].Intersects(boxes[j])) continue;
                    bool trigger = live[i].isTrigger || live[j].isTrigger;
                    if (!trigger && !((a != null && !a.isKinematic) || (b != null && !b.isKinematic))) continue;
                    var key = (live[i], live[j]);
                    if (!touching.ContainsKey(key) && touching.ContainsKey((live[j], live[i]))) key = (live[j], live[i]);
                    now[key] = trigger;
                }
            }
            var before = touching;
            touching = now;
            foreach (var pair in now)
            {
                bool stay;
                string phase = before.TryGetValue(pair.Key, out stay) && stay == pair.Value ? "Stay" : "Enter";
                Notify(pair.Key.Item1, pair.Key.Item2, pair.Value, phase);
            }
            foreach (var pair in before)
            {
                if (now.ContainsKey(pair.Key)) continue;
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                if (Gone(a) || Gone(b)) continue;
                Notify(a, b, pair.Value, "Exit");
            }
        }

        // Bodies that are not kinematic fall and move by their velocity, then stand on the top of a
        // ground (a solid collider without a body) that their box overlaps, if their centre is not below it.
        static void Move(Collider[] live, Rigidbody[] bodies)
        {
            var grounds = live.Where((c, i) => !c.isTrigger && bodies[i] == null).Select(c => c.bounds).ToArray();
            var solids = Enumerable.Range(0, live.Length).Where(i => !live[i].isTrigger && bodies[i] != null).ToLookup(i => bodies[i], i => live[i]);
            // Unity pushes bodies out of whatever they hit. Here a body is only lifted onto the
            // top of a static solid collider. It is never pushed out sideways or from below, and
            // bodies pass through each other.
            foreach (var body in Engine.FindActive(typeof(Rigidbody)).Cast<Rigidbody>())
            {
                if (body.isKinematic) continue;
                // Gravity is fixed at -9.81 on y here, while in Unity it comes from the physics
                // settings and can be changed.
                if (body.useGravity) body.velocity += Vector3.up * (-9.81f * Time.fixedDeltaTime);
                body.transform.position += body.velocity * Time.fixedDeltaTime;
                var own = solids[body].Select(c => c.bounds).ToArray();
                if (own.Length == 0) continue;
                var box = own[0];
                foreach (var b in own) { box.Encapsulate(b.min); box.Encapsulate(b.max); }
                foreach (var ground in grounds)
                {
                    if (!box.Intersects(ground) || box.center.y < ground.max.y) continue;
                    var lift = Vector3.up * (ground.max.y - box.min.y);
                    body.transform.position += lift;
                    box.center += lift;
                    if (body.velocity.y < 0) body.velocity = new Vector3(body.velocity.x, 0, body.velocity.z);
                }
            }
        }

        static bool Gone(Collider c) { return !c || !c.enabled || !c.gameObject.activeInHierarchy; }

        static void Notify(Collider a, Collider b, bool trigger, string phase)
        {
            Deliver(a, b, trigger, phase);
            if (!Gone(a) && !Gone(b)) Deliver(b, a, trigger, phase);
        }

        static void Deliver(Collider self, Collider other, bool trigger, string phase)
        {
            object arg = other;
            if (!trigger)
            {
                var body = other.attachedRigidbody;
                arg = new Collision { collider = other, gameObject = body != null ? body.gameObject : other.gameObject };
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            Engine.SendMessage(self.gameObject, message, arg);
            var own = self.attachedRigidbody;
            if (own != null && own.gameObject != self.gameObject && own.gameObject.activeInHierarchy)
                Engine.SendMessage(own.gameObject, message, arg);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            var dir = direction.normalized;
            float best = float.PositiveInfinity;
            foreach (var c in Live())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                // The ray meets the collider's axis-aligned box, not its shape, so hit points and
                // normals on spheres and capsules differ from Unity's.
                var b = c.bounds;
                // With tmin starting at 0, a ray that starts inside a box hits it at distance 0
                // with a zero normal. Unity ignores colliders that contain the ray's origin.
                float tmin = 0f, tmax = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    float o = origin[k], d = dir[k], lo = b.min[k], hi = b.max[k];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        miss = o < lo || o > hi;
                        continue;
                    }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                    if (t1 > tmin) { tmin = t1; axis = k; }
                    tmax = Mathf.Min(tmax, t2);
                    miss = tmin > tmax;
                }
                if (miss || tmin > maxDistance || tmin >= best) continue;
                best = tmin;
                var normal = Vector3.zero;
                if (axis >= 0) normal[axis] = dir[axis] > 0 ? -1f : 1f;
                hitInfo = new RaycastHit { collider = c, distance = tmin, point = origin + dir * tmin, normal = normal };
            }
            return hitInfo.collider != null;
        }
    }
}
