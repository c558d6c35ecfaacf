// Stand-in for the Unity engine's physics queries: rays, spheres and boxes tested against the world
// bounds of the enabled colliders of active objects, honouring layer masks. No simulation: trigger and
// collision messages are sent by the host, as the physics engine would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Colliders(int mask)
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && (mask & (1 << g.layer)) != 0)
                .SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
        }

        // Slab test of a ray against a box; the distance along the ray, or -1.
        static float Intersect(Vector3 o, Vector3 d, Bounds b)
        {
            // Because tmin starts at 0, a ray whose origin lies inside a box hits it at distance
            // 0. Unity's raycasts do not report a collider that the ray starts inside.
            float tmin = 0, tmax = float.MaxValue;
            Vector3 lo = b.min, hi = b.max;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, ll = { lo.x, lo.y, lo.z }, hh = { hi.x, hi.y, hi.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f)
                {
                    if (oo[i] < ll[i] || oo[i] > hh[i]) return -1;
                    continue;
                }
                float t1 = (ll[i] - oo[i]) / dd[i], t2 = (hh[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
                if (tmin > tmax) return -1;
            }
            return tmin;
        }

        static RaycastHit Hit(Ray ray, Collider c, float t)
        {
            Vector3 p = ray.GetPoint(t);
            Bounds b = c.bounds;
            Vector3 n = Vector3.up;
            float best = float.MaxValue;
            Vector3[] normals = { Vector3.right, -Vector3.right, Vector3.up, -Vector3.up, Vector3.forward, Vector3.back };
            float[] gaps = { Math.Abs(p.x - b.max.x), Math.Abs(p.x - b.min.x), Math.Abs(p.y - b.max.y), Math.Abs(p.y - b.min.y), Math.Abs(p.z - b.max.z), Math.Abs(p.z - b.min.z) };
            for (int i = 0; i < 6; i++) if (gaps[i] < best) { best = gaps[i]; n = normals[i]; }
            return new RaycastHit { point = p, normal = n, distance = t, collider = c };
        }

        // A sphere of the given radius swept along the ray hits the colliders' bounds grown by that radius.
        static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                b.size += Vector3.one * (2 * radius);
                float t = Intersect(ray.origin, ray.direction, b);
                // For a sphere cast, the hit point lies on the swept sphere's centre line. In
                // Unity's SphereCast, it is where the sphere touches the collider.
                if (t >= 0 && t <= maxDistance) hits.Add(Hit(ray, c, t));
            }
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Cast(ray, 0, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask).OrderBy(h => h.distance).ToArray();
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.MaxValue, DefaultRaycastLayers); }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            return Cast(new Ray(origin, direction), radius, maxDistance, layerMask);
        }

        static float DistanceToBox(Vector3 p, Bounds b)
        {
            Vector3 lo = b.min, hi = b.max;
            Vector3 q = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
            return Vector3.Distance(p, q);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => DistanceToBox(position, c.bounds) <= radius).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, ~0); }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return OverlapSphere(position, radius, layerMask).Length > 0; }
        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            // The orientation is ignored here, so the box is always axis-aligned; Unity rotates
            // the box by it.
            Vector3 lo = center - halfExtents, hi = center + halfExtents;
            return Colliders(layerMask).Any(c =>
            {
                Bounds b = c.bounds;
                return b.min.x <= hi.x && b.max.x >= lo.x && b.min.y <= hi.y && b.max.y >= lo.y && b.min.z <= hi.z && b.max.z >= lo.z;
            });
        }
    }
}
