// Stand-in for the Unity engine: Physics (rays against the scene's colliders, trigger and collision messages), colliders, Rigidbody.
//
// Rays: every enabled collider of an active object whose layer is in the mask (by default all but layer 2, Ignore Raycast)
// computes its own hit (Collider.Raycast): a sphere, an oriented box, a mesh (hit.triangleIndex, barycentricCoordinate, and
// textureCoord from the mesh's uv), the terrain's height field (textureCoord: the point over the terrain's size). As in Unity 3
// triggers are hit too, and a ray starting inside a sphere or box does not hit it. RaycastAll gives the hits nearest first.
// Messages (Engine.Frame calls Physics.Step before Update): a mover is a collider with a Rigidbody on its object or a parent.
// When a mover's bounds begin to overlap another collider's (the terrain's: when its bottom gets to
// the ground), both objects get OnTriggerEnter(the other collider) if either is a trigger; else, if either has a Rigidbody
// that is not kinematic, both get OnCollisionEnter(Collision), relativeVelocity from their moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point, normal, barycentricCoordinate;
        public Vector2 textureCoord;
        public float distance;
        public int triangleIndex;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(new Ray(origin, direction), distance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(new Ray(origin, direction), Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction == Vector3.zero) return hits.ToArray();
            foreach (Collider c in Colliders())
            {
                RaycastHit hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance)) hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (Component c in Engine.components)
                if (c is Collider && !c.destroyed && c.gameObject.active && ((Collider)c).enabled) all.Add((Collider)c);
            return all;
        }

        // ---- messages ----
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static Dictionary<Collider, Vector3> lastPositions = new Dictionary<Collider, Vector3>();

        internal static void Reset() { touching.Clear(); lastPositions.Clear(); }

        /// <summary>
        /// Only enter messages come from here. A pair that stops overlapping just drops out of
        /// touching, with no OnTriggerExit or OnCollisionExit, and no Stay messages are sent each
        /// frame, unlike Unity, which sends all of these.
        /// </summary>
        internal static void Step(float dt)
        {
            List<Collider> all = Colliders();
            Dictionary<Collider, Vector3> velocities = new Dictionary<Collider, Vector3>();
            foreach (Collider c in all)
            {
                Vector3 last, now = c.transform.position;
                velocities[c] = lastPositions.TryGetValue(c, out last) ? (now - last) / dt : Vector3.zero;
                lastPositions[c] = now;
            }
            HashSet<(Collider, Collider)> now2 = new HashSet<(Collider, Collider)>();
            foreach (Collider a in all)
            {
                if (!a.IsMover) continue;
                foreach (Collider b in all)
                {
                    if (a == b || (b.IsMover && b.GetInstanceOrder() < a.GetInstanceOrder()) || !a.Overlaps(b)) continue;
                    now2.Add((a, b));
                    if (!touching.Contains((a, b))) Enter(a, b, velocities[a] - velocities[b]);
                }
            }
            touching = now2;
        }

        static void Enter(Collider a, Collider b, Vector3 relative)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Engine.Notify(a.gameObject, "OnTriggerEnter", b);
                Engine.Notify(b.gameObject, "OnTriggerEnter", a);
                return;
            }
            Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) return;
            Engine.Notify(a.gameObject, "OnCollisionEnter", new Collision { collider = b, relativeVelocity = relative });
            Engine.Notify(b.gameObject, "OnCollisionEnter", new Collision { collider = a, relativeVelocity = -relative });
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        internal bool IsMover { get { return attachedRigidbody != null; } }
        internal int GetInstanceOrder() { return Engine.components.IndexOf(this); }

        // World-space box around the collider.
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        internal virtual bool Overlaps(Collider other)
        {
            if (other is TerrainCollider) return other.Overlaps(this);
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
        }

        protected bool Hit(Ray ray, float t, Vector3 normal, float distance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal.normalized, distance = t, collider = this };
            return t >= 0f && t <= distance;
        }

        // Corners of a local box, in world space.
        internal Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius); } }

        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
            float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            hitInfo = new RaycastHit();
            if (q <= 0f || disc < 0f) return false;
            float t = -b - Mathf.Sqrt(disc);
            return Hit(ray, t, ray.GetPoint(t) - c, distance, out hitInfo);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        public override Bounds bounds { get { return WorldBounds(center, size); } }

        // Slabs in the box's own space.
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center, d = transform.InverseTransformDirection(ray.direction);
            Vector3 s = transform.lossyScale, h = size * 0.5f;
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            float tMin = float.MinValue, tMax = float.MaxValue;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < -h[i] || o[i] > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Mathf.Min(tMax, t2);
            }
            if (tMin > tMax || tMin < 0f) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1f : 1f;
            Vector3 local = o + d * tMin + center;
            Vector3 point = transform.TransformPoint(local);
            float t = Vector3.Distance(ray.origin, point);
            return Hit(ray, t, transform.TransformDirection(n), distance, out hitInfo);
        }
    }

    // Its mesh: sharedMesh, or else the SkinnedMeshRenderer's of its object; vertices are in the object's space.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        Mesh UsedMesh
        {
            get
            {
                if (sharedMesh != null) return sharedMesh;
                SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
                return smr != null ? smr.sharedMesh : null;
            }
        }

        public override Bounds bounds
        {
            get
            {
                Mesh m = UsedMesh;
                if (m == null || m.vertices.Length == 0) return base.bounds;
                Vector3 min = m.vertices[0], max = m.vertices[0];
                foreach (Vector3 v in m.vertices)
                {
                    min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                    max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
                }
                return WorldBounds((min + max) * 0.5f, max - min);
            }
        }

        // Nearest triangle crossed, either face.
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Mesh m = UsedMesh;
            if (m == null) return false;
            Vector3[] w = new Vector3[m.vertices.Length];
            for (int i = 0; i < w.Length; i++) w[i] = transform.TransformPoint(m.vertices[i]);
            bool found = false;
            for (int tri = 0; tri + 2 < m.triangles.Length; tri += 3)
            {
                Vector3 a = w[m.triangles[tri]], b = w[m.triangles[tri + 1]], c = w[m.triangles[tri + 2]];
                Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(ray.direction, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-12f) continue;
                Vector3 s = ray.origin - a, q = Vector3.Cross(s, e1);
                float u = Vector3.Dot(s, p) / det, v = Vector3.Dot(ray.direction, q) / det, t = Vector3.Dot(e2, q) / det;
                if (u < 0f || v < 0f || u + v > 1f || t < 0f || t > distance || (found && t >= hitInfo.distance)) continue;
                // Back faces are hit as well, with the normal turned toward the ray's origin,
                // whereas Unity's raycasts skip the back faces of a mesh collider by default.
                Vector3 n = Vector3.Cross(e1, e2).normalized;
                found = Hit(ray, t, Vector3.Dot(n, ray.direction) > 0 ? -n : n, distance, out hitInfo);
                hitInfo.triangleIndex = tri / 3;
                hitInfo.barycentricCoordinate = new Vector3(1f - u - v, u, v);
                if (m.uv.Length == m.vertices.Length)
                    hitInfo.textureCoord = m.uv[m.triangles[tri]] * (1f - u - v) + m.uv[m.triangles[tri + 1]] * u + m.uv[m.triangles[tri + 2]] * v;
            }
            return found;
        }
    }

    // The height field of terrainData, its corner at the object's position.
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData;

        float Ground(float x, float z) { return transform.position.y + terrainData.GetInterpolatedHeight(x / terrainData.size.x, z / terrainData.size.z); }

        public override Bounds bounds { get { return new Bounds(transform.position + terrainData.size * 0.5f, terrainData.size); } }

        internal override bool Overlaps(Collider other)
        {
            Bounds b = other.bounds;
            Vector3 l = b.center - transform.position, s = terrainData.size;
            return l.x >= 0 && l.x <= s.x && l.z >= 0 && l.z <= s.z && b.min.y <= Ground(l.x, l.z);
        }

        // Marches along the part of the ray above the terrain's square, then bisects the first step that goes below ground.
        public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            Vector3 o = ray.origin - transform.position, d = ray.direction, s = terrainData.size;
            float t0 = 0f, t1 = Mathf.Min(distance, 1e6f);
            for (int i = 0; i < 3; i++)
            {
                float lo = i == 1 ? -1e3f : 0f, hi = i == 1 ? s.y + 1e3f : s[i];
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < lo || o[i] > hi) return false; continue; }
                float a = (lo - o[i]) / d[i], b = (hi - o[i]) / d[i];
                t0 = Mathf.Max(t0, Mathf.Min(a, b));
                t1 = Mathf.Min(t1, Mathf.Max(a, b));
            }
            if (t0 > t1) return false;
            float cell = Mathf.Min(s.x, s.z) / Mathf.Max(1, terrainData.heightmapResolution - 1) * 0.5f;
            float horizontal = new Vector2(d.x, d.z).magnitude;
            int steps = horizontal < 1e-6f ? 1 : Mathf.Max(1, (int)Mathf.Ceil((t1 - t0) * horizontal / cell));
            float prev = t0;
            if (Above(o, d, prev) <= 0f) return false;
            for (int k = 1; k <= steps; k++)
            {
                float t = t0 + (t1 - t0) * k / steps;
                if (Above(o, d, t) > 0f) { prev = t; continue; }
                float lo = prev, hi = t;
                for (int j = 0; j < 30; j++) { float mid = (lo + hi) * 0.5f; if (Above(o, d, mid) > 0f) lo = mid; else hi = mid; }
                Vector3 p = o + d * hi;
                float e = cell;
                Vector3 n = new Vector3(Ground(p.x - e, p.z) - Ground(p.x + e, p.z), 2f * e, Ground(p.x, p.z - e) - Ground(p.x, p.z + e));
                bool ok = Hit(ray, hi, n, distance, out hitInfo);
                hitInfo.textureCoord = new Vector2(p.x / s.x, p.z / s.z);
                return ok;
            }
            return false;
        }

        float Above(Vector3 o, Vector3 d, float t) { Vector3 p = o + d * t; return transform.position.y + p.y - Ground(p.x, p.z); }
    }

    /// <summary>
    /// Only isKinematic is kept and nothing moves the body: unlike Unity, there is no mass,
    /// velocity, gravity or collision response, so a mover goes only where its transform is set.
    /// </summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    /// <summary>
    /// Holds only the other collider and relativeVelocity, while Unity's Collision also carries
    /// contact points, rigidbody and transform.
    /// </summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }
}
