// Stand-in for the Unity engine: layers, colliders, rigidbodies and scene queries (ray, sphere and capsule casts, overlaps).
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> builtIn = new Dictionary<string, int>
            { { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        static Dictionary<string, int> names;

        // The project's layers come from Resources/Layers.json: {"name": number, ...}.
        static Dictionary<string, int> Names()
        {
            if (names != null) return names;
            var map = new Dictionary<string, int>(builtIn);
            var asset = Resources.Load<TextAsset>("Layers");
            if (asset == null) return map;
            var data = JsonMapper.ToObject(asset.text);
            foreach (string key in data.Keys) map[key] = (int)data[key];
            return names = map;
        }

        public static int NameToLayer(string layerName)
        {
            int layer;
            return layerName != null && Names().TryGetValue(layerName, out layer) ? layer : -1;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        // The rigidbody on this object or its nearest ancestor, as Unity attaches colliders.
        internal Rigidbody AttachedRigidbody()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var rb = t.gameObject.GetComponent<Rigidbody>();
                if (rb != null) return rb;
            }
            return null;
        }

        internal virtual Physics.Shape WorldShape() { return null; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override Physics.Shape WorldShape()
        {
            var s = Abs(transform.lossyScale);
            return new Physics.Shape { kind = Physics.Shape.Box, c = transform.TransformPoint(center), rot = transform.rotation,
                e = new Vector3(s.x * Math.Abs(size.x), s.y * Math.Abs(size.y), s.z * Math.Abs(size.z)) * 0.5f };
        }
        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override Physics.Shape WorldShape()
        {
            var s = BoxCollider.Abs(transform.lossyScale);
            return new Physics.Shape { kind = Physics.Shape.Sphere, c = transform.TransformPoint(center), R = radius * Math.Max(s.x, Math.Max(s.y, s.z)) };
        }
    }

    // An upright capsule round the transform; Move shifts the transform by the motion asked for.
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        /// <summary>
        /// Unity's CharacterController.Move sweeps the capsule, stops and slides on colliders in
        /// the way, and returns collision flags. This stub passes through any collider and returns
        /// nothing.
        /// </summary>
        public void Move(Vector3 motion) { transform.position += motion; }

        internal override Physics.Shape WorldShape()
        {
            var s = BoxCollider.Abs(transform.lossyScale);
            float r = radius * Math.Max(s.x, s.z), half = Math.Max(0f, height * s.y * 0.5f - r);
            var c = transform.TransformPoint(center);
            return new Physics.Shape { kind = Physics.Shape.Capsule, a = c - Vector3.up * half, b = c + Vector3.up * half, R = r };
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    // Keeps the forces it is given as velocity changes; each fixed step it falls under gravity and moves
    // by its velocity, and stops on a collider that it reaches below it.
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return f / mass;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * Time.fixedDeltaTime / mass;
            }
        }

        /// <summary>
        /// angularVelocity is never applied to the rotation here. Unity turns the body by its
        /// angular velocity on every physics step.
        /// </summary>
        internal void Simulate(float dt)
        {
            if (isKinematic || !gameObject.activeInHierarchy) return;
            velocity += new Vector3(0, -9.81f, 0) * dt;
            var move = velocity * dt;
            RaycastHit hit;
            if (move.y < 0 && Physics.Raycast(transform.position, move, out hit, move.magnitude) && hit.normal.y > 0)
            {
                // Just off the surface: a ray that starts inside a collider skips it, and the body would sink.
                transform.position = hit.point + hit.normal * 0.001f;
                velocity = Vector3.zero;
            }
            else transform.position += move;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var dir = transform.position - explosionPosition;
            float dist = dir.magnitude;
            // With an explosionRadius of 0, only a body exactly at the explosion point gets pushed
            // here. Unity applies the full force at any distance when the radius is 0.
            if (dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 1e-6f ? dir / dist : Vector3.up) * explosionForce * falloff);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Change divides Force and Impulse torques by mass, as it does for a linear push.
            // Unity scales torque by the inverse inertia tensor, so the resulting turn rates
            // differ from Unity's.
            angularVelocity = Vector3.ClampMagnitude(angularVelocity + Change(transform.rotation * torque, mode), maxAngularVelocity);
        }
    }

    // Physics sends this to OnCollisionEnter; no contacts are simulated here.
    public class Collision { }

    public struct RaycastHit
    {
        internal Collider hitCollider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;

        public Collider collider { get { return hitCollider; } }
        public Transform transform
        {
            get
            {
                if (hitCollider == null) return null;
                var rb = hitCollider.AttachedRigidbody();
                return rb != null ? rb.transform : hitCollider.transform;
            }
        }
    }

    public static class Physics
    {
        internal const int IgnoreRaycastLayer = 1 << 2;
        internal const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        internal static readonly bool[,] ignoredPairs = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) { Debug.LogError("Layer numbers must be between 0 and 31"); return; }
            ignoredPairs[layer1, layer2] = ignoredPairs[layer2, layer1] = ignore;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(new[] { origin }, 0f, direction, maxDistance, layerMask, false);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = Cast(new[] { origin }, radius, direction, maxDistance, layerMask, false);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // The capsule is swept as the spheres along its axis, close enough to leave no gap.
        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            float len = (point2 - point1).magnitude;
            int n = radius > 0 ? Math.Max(1, (int)Math.Ceiling(len / (radius * 0.5f))) : Math.Max(1, (int)Math.Ceiling(len / 0.01f));
            var origins = new Vector3[n + 1];
            for (int i = 0; i <= n; i++) origins[i] = Vector3.Lerp(point1, point2, (float)i / n);
            return Cast(origins, radius, direction, maxDistance, layerMask, true).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => c.WorldShape().Distance(position) <= radius).ToArray();
        }

        static IEnumerable<Collider> Colliders(int mask)
        {
            foreach (var comp in Engine.AllComponents())
                if (comp is Collider c && c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & mask) != 0
                    && c.WorldShape() != null) yield return c;
        }

        // Sweeps a sphere of radius r (0: a ray) from each origin; one hit per collider, nearest first.
        // A collider the sweep starts in is skipped, or reported at distance 0 when startOverlaps.
        static List<RaycastHit> Cast(Vector3[] origins, float r, Vector3 direction, float maxDistance, int mask, bool startOverlaps)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            var d = direction.normalized;
            foreach (var c in Colliders(mask))
            {
                var s = c.WorldShape();
                bool inside = false;
                float best = float.PositiveInfinity;
                Vector3 bestN = Vector3.zero, bestCenter = Vector3.zero;
                foreach (var o in origins)
                {
                    if (s.Distance(o) <= r) { inside = true; break; }
                    Vector3 n;
                    float t = s.Sweep(o, d, r, out n);
                    if (t >= 0 && t <= maxDistance && t < best) { best = t; bestN = n; bestCenter = o + d * t; }
                }
                if (inside)
                {
                    if (startOverlaps) hits.Add(new RaycastHit { hitCollider = c, point = Vector3.zero, normal = -d, distance = 0f });
                }
                else if (best < float.PositiveInfinity)
                    hits.Add(new RaycastHit { hitCollider = c, point = bestCenter - bestN * r, normal = bestN, distance = best });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        // A collider in world space: a sphere (c, R), a capsule (segment a-b, R) or an oriented box (c, rot, half extents e).
        internal sealed class Shape
        {
            internal const int Sphere = 0, Capsule = 1, Box = 2;
            internal int kind;
            internal Vector3 c, a, b, e;
            internal float R;
            internal Quaternion rot = Quaternion.identity;

            internal float Distance(Vector3 p)
            {
                if (kind == Sphere) return (p - c).magnitude - R;
                if (kind == Capsule) return (p - ClosestOnSegment(p, a, b)).magnitude - R;
                var q = Quaternion.Inverse(rot) * (p - c);
                var k = new Vector3(Mathf.Clamp(q.x, -e.x, e.x), Mathf.Clamp(q.y, -e.y, e.y), Mathf.Clamp(q.z, -e.z, e.z));
                return (q - k).magnitude;
            }

            // Distance along unit d at which a sphere of radius r from o (outside) first touches; -1 if never.
            internal float Sweep(Vector3 o, Vector3 d, float r, out Vector3 n)
            {
                if (kind == Sphere) return RaySphere(o, d, c, R + r, out n);
                if (kind == Capsule) return RayCapsule(o, d, a, b, R + r, out n);
                var inv = Quaternion.Inverse(rot);
                Vector3 ln;
                float t = RayRoundedBox(inv * (o - c), inv * d, e, r, out ln);
                n = rot * ln;
                return t;
            }
        }

        static Vector3 ClosestOnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            var ab = b - a;
            float l2 = ab.sqrMagnitude;
            return l2 < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l2);
        }

        static float RaySphere(Vector3 o, Vector3 d, Vector3 c, float R, out Vector3 n)
        {
            n = Vector3.zero;
            var oc = o - c;
            float bq = Vector3.Dot(oc, d), disc = bq * bq - (oc.sqrMagnitude - R * R);
            if (disc < 0) return -1f;
            float t = -bq - (float)Math.Sqrt(disc);
            if (t < 0) return -1f;
            n = (oc + d * t).normalized;
            return t;
        }

        static float RayCylinder(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float R, out Vector3 n)
        {
            n = Vector3.zero;
            var axis = b - a;
            float len = axis.magnitude;
            if (len < 1e-6f) return -1f;
            var u = axis / len;
            var ao = o - a;
            var dp = d - u * Vector3.Dot(d, u);
            var op = ao - u * Vector3.Dot(ao, u);
            float A = dp.sqrMagnitude, B = Vector3.Dot(op, dp), C = op.sqrMagnitude - R * R;
            if (A < 1e-12f) return -1f;
            float disc = B * B - A * C;
            if (disc < 0) return -1f;
            float t = (-B - (float)Math.Sqrt(disc)) / A;
            if (t < 0) return -1f;
            float along = Vector3.Dot(ao + d * t, u);
            if (along < 0 || along > len) return -1f;
            n = (op + dp * t).normalized;
            return t;
        }

        static float RayCapsule(Vector3 o, Vector3 d, Vector3 a, Vector3 b, float R, out Vector3 n)
        {
            float best = RayCylinder(o, d, a, b, R, out n);
            foreach (var end in new[] { a, b })
            {
                Vector3 en;
                float t = RaySphere(o, d, end, R, out en);
                if (t >= 0 && (best < 0 || t < best)) { best = t; n = en; }
            }
            return best;
        }

        static float RayBox(Vector3 o, Vector3 d, Vector3 e, out Vector3 n)
        {
            n = Vector3.zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > e[i]) return -1f; continue; }
                float t1 = (-e[i] - o[i]) / d[i], t2 = (e[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); axis = i; sign = d[i] > 0 ? -1f : 1f; }
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (axis < 0 || tmin > tmax || tmin < 0) return -1f;
            n[axis] = sign;
            return tmin;
        }

        // The box grown by r: three boxes each grown along one axis, and a capsule round each of the 12 edges.
        static float RayRoundedBox(Vector3 o, Vector3 d, Vector3 e, float r, out Vector3 n)
        {
            if (r <= 0) return RayBox(o, d, e, out n);
            float best = -1f;
            n = Vector3.zero;
            Vector3 cn;
            for (int i = 0; i < 3; i++)
            {
                var grown = e;
                grown[i] += r;
                float t = RayBox(o, d, grown, out cn);
                if (t >= 0 && (best < 0 || t < best)) { best = t; n = cn; }
                int j = (i + 1) % 3, k = (i + 2) % 3;
                for (int sj = -1; sj <= 1; sj += 2)
                    for (int sk = -1; sk <= 1; sk += 2)
                    {
                        Vector3 p = Vector3.zero, q;
                        p[j] = sj * e[j];
                        p[k] = sk * e[k];
                        q = p;
                        p[i] = -e[i];
                        q[i] = e[i];
                        t = RayCapsule(o, d, p, q, r, out cn);
                        if (t >= 0 && (best < 0 || t < best)) { best = t; n = cn; }
                    }
            }
            return best;
        }
    }
}
