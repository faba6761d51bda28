// Stand-in for Unity's Physics queries (UnityEngine.Physics): ray, sphere and box casts, overlaps
// and penetration tests against the active, enabled colliders' shapes (boxes in their transform's
// space, true spheres; box sweeps against world bounds), with layer masks and trigger rules; hits are
// sorted by distance. The physics step (Simulate) is in PhysicsStep.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // ---- Raycast ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = RayHits(origin, direction, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return RayHits(origin, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
        }

        // ---- SphereCast ----

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = SphereHits(origin, radius, direction, maxDistance, layerMask, queryTriggerInteraction, false);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return SphereHits(origin, radius, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, true).ToArray();
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask);
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(SphereHits(origin, radius, direction, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, true), results);
        }

        // ---- BoxCast (orientation default(Quaternion) stands for identity) ----

        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hitInfo,
            Quaternion orientation = default, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = BoxHits(center, halfExtents, direction, orientation, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, false);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return BoxHits(center, halfExtents, direction, orientation, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal, true).ToArray();
        }

        // ---- Overlaps ----

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return SphereOverlaps(position, radius, layerMask, QueryTriggerInteraction.UseGlobal).ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers)
        {
            List<Collider> found = SphereOverlaps(position, radius, layerMask, QueryTriggerInteraction.UseGlobal);
            int n = Math.Min(found.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = found[i];
            }
            return n;
        }

        /// <summary>Pushes colliderA out of colliderB (both at the given poses): boxes by their world
        /// bounds, spheres exactly.</summary>
        public static bool ComputePenetration(Collider colliderA, Vector3 positionA, Quaternion rotationA,
            Collider colliderB, Vector3 positionB, Quaternion rotationB, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero;
            distance = 0;
            if (colliderA == null || colliderB == null)
            {
                return false;
            }
            ShapePose pa = colliderA.PoseAt(positionA, rotationA);
            ShapePose pb = colliderB.PoseAt(positionB, rotationB);
            return Penetration(colliderA, pa, colliderB, pb, out direction, out distance);
        }

        // ---- Collision ignoring ----

        static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();

        /// <summary>
        /// Takes no third argument, so a layer pair, once ignored, stays ignored until Reset.
        /// Unity's IgnoreLayerCollision has an ignore flag (default true) that can turn the pair
        /// back on.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayerPairs.Add(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        /// <summary>Clears the ignore settings and the touching pairs (EngineHost.Reset).</summary>
        internal static void Reset()
        {
            ignoredLayerPairs.Clear();
            touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        // ---- Shared query code ----

        /// <summary>The colliders a query may hit: live, on a layer in the mask, triggers per the rule.</summary>
        static List<Collider> Candidates(int layerMask, QueryTriggerInteraction query)
        {
            // Only UseGlobal lets triggers through. Collide drops them just as Ignore does,
            // whereas Unity's Collide always reports triggers. Unity's UseGlobal also follows
            // Physics.queriesHitTriggers; here it always includes triggers.
            bool triggers = query == QueryTriggerInteraction.UseGlobal;
            var list = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.IsLive || ((1 << c.gameObject.layer) & layerMask) == 0 || (c.isTrigger && !triggers))
                {
                    continue;
                }
                list.Add(c);
            }
            return list;
        }

        static List<RaycastHit> RayHits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0)
            {
                return hits;
            }
            foreach (Collider c in Candidates(layerMask, query))
            {
                if (c.RayAt(c.CurrentPose, origin, dir, out float t, out Vector3 normal) && t <= maxDistance)
                {
                    hits.Add(MakeHit(c, origin + dir * t, normal, t));
                }
            }
            SortHits(hits);
            return hits;
        }

        /// <summary>Sweeps a sphere; a collider already touching it at the start is reported (distance 0,
        /// point zero, normal against the sweep) only when includeStartOverlaps, as Unity's *All forms do.</summary>
        static List<RaycastHit> SphereHits(Vector3 origin, float radius, Vector3 direction, float maxDistance,
            int layerMask, QueryTriggerInteraction query, bool includeStartOverlaps)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0)
            {
                return hits;
            }
            foreach (Collider c in Candidates(layerMask, query))
            {
                ShapePose pose = c.CurrentPose;
                Bounds b = c.WorldBounds(pose);
                Vector3 grow = Vector3.one * radius;
                if (!PhysicsMath.Slab(origin, dir, b.min - grow, b.max + grow, out float tEnter, out float tExit, out _))
                {
                    continue;
                }
                float end = Math.Min(tExit, maxDistance);
                float t = Math.Max(0f, tEnter);
                bool hit = false;
                Vector3 surface = Vector3.zero;
                for (int i = 0; i < 64 && t <= end; i++)
                {
                    Vector3 centre = origin + dir * t;
                    surface = c.ClosestPointAt(pose, centre);
                    float gap = (centre - surface).magnitude - radius;
                    if (gap <= 1e-4f)
                    {
                        hit = true;
                        break;
                    }
                    t += gap;
                }
                if (!hit || t > maxDistance)
                {
                    continue;
                }
                if (t <= 0f)
                {
                    if (includeStartOverlaps)
                    {
                        hits.Add(MakeHit(c, Vector3.zero, -dir, 0f));
                    }
                    continue;
                }
                Vector3 n = origin + dir * t - surface;
                hits.Add(MakeHit(c, surface, n.sqrMagnitude > 0 ? n.normalized : -dir, t));
            }
            SortHits(hits);
            return hits;
        }

        /// <summary>Sweeps the world bounds of the oriented box against the colliders' world bounds.</summary>
        static List<RaycastHit> BoxHits(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation,
            float maxDistance, int layerMask, QueryTriggerInteraction query, bool includeStartOverlaps)
        {
            var hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir.sqrMagnitude == 0)
            {
                return hits;
            }
            Vector3 e = WorldExtents(halfExtents, orientation);
            foreach (Collider c in Candidates(layerMask, query))
            {
                Bounds b = c.bounds;
                if (!PhysicsMath.Slab(center, dir, b.min - e, b.max + e, out float tEnter, out float tExit, out int axis)
                    || tEnter > maxDistance)
                {
                    continue;
                }
                if (tEnter <= 0f)
                {
                    if (includeStartOverlaps)
                    {
                        hits.Add(MakeHit(c, Vector3.zero, -dir, 0f));
                    }
                    continue;
                }
                Vector3 moved = center + dir * tEnter;
                Vector3 point = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    float lo = Math.Max(moved[i] - e[i], b.min[i]);
                    float hi = Math.Min(moved[i] + e[i], b.max[i]);
                    point[i] = (lo + hi) * 0.5f;
                }
                Vector3 n = Vector3.zero;
                n[axis] = dir[axis] > 0 ? -1f : 1f;
                point[axis] = dir[axis] > 0 ? b.min[axis] : b.max[axis];
                hits.Add(MakeHit(c, point, n, tEnter));
            }
            SortHits(hits);
            return hits;
        }

        static List<Collider> SphereOverlaps(Vector3 position, float radius, int layerMask, QueryTriggerInteraction query)
        {
            var found = new List<Collider>();
            foreach (Collider c in Candidates(layerMask, query))
            {
                if ((c.ClosestPoint(position) - position).sqrMagnitude <= radius * radius)
                {
                    found.Add(c);
                }
            }
            return found;
        }

        static RaycastHit MakeHit(Collider c, Vector3 point, Vector3 normal, float distance)
        {
            var hit = new RaycastHit();
            hit.m_Collider = c;
            hit.m_Point = point;
            hit.m_Normal = normal;
            hit.m_Distance = distance;
            return hit;
        }

        /// <summary>
        /// Every multi-hit result here comes back sorted by distance, while Unity's RaycastAll,
        /// SphereCastAll, BoxCastAll and NonAlloc forms give their hits in no guaranteed order.
        /// </summary>
        static void SortHits(List<RaycastHit> hits)
        {
            // Stable, so equal distances keep the scene order.
            RaycastHit[] sorted = hits.OrderBy(x => x.m_Distance).ToArray();
            hits.Clear();
            hits.AddRange(sorted);
        }

        static int Fill(List<RaycastHit> hits, RaycastHit[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++)
            {
                results[i] = hits[i];
            }
            return n;
        }

        /// <summary>Half size of the world bounds of a box with these half extents and orientation.</summary>
        static Vector3 WorldExtents(Vector3 halfExtents, Quaternion orientation)
        {
            Quaternion q = IsZero(orientation) ? Quaternion.identity : orientation;
            Vector3 ax = q * new Vector3(halfExtents.x, 0, 0);
            Vector3 ay = q * new Vector3(0, halfExtents.y, 0);
            Vector3 az = q * new Vector3(0, 0, halfExtents.z);
            return new Vector3(
                Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
        }

        static bool IsZero(Quaternion q) => q.x == 0 && q.y == 0 && q.z == 0 && q.w == 0;

        static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, float margin)
        {
            for (int i = 0; i < 3; i++)
            {
                if (aMin[i] > bMax[i] + margin || bMin[i] > aMax[i] + margin)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>Smallest move of A (along direction, by distance) that separates it from B.</summary>
        static bool Penetration(Collider a, ShapePose pa, Collider b, ShapePose pb, out Vector3 direction, out float distance)
        {
            direction = Vector3.zero;
            distance = 0;
            if (a.IsSphere && b.IsSphere)
            {
                a.GetWorldSphere(pa, out Vector3 ca, out float ra);
                b.GetWorldSphere(pb, out Vector3 cb, out float rb);
                Vector3 between = ca - cb;
                float m = between.magnitude;
                if (m >= ra + rb)
                {
                    return false;
                }
                direction = m > 1e-6f ? between / m : Vector3.up;
                distance = ra + rb - m;
                return true;
            }
            if (a.IsSphere || b.IsSphere)
            {
                bool aIsSphere = a.IsSphere;
                Collider sphere = aIsSphere ? a : b;
                Collider other = aIsSphere ? b : a;
                sphere.GetWorldSphere(aIsSphere ? pa : pb, out Vector3 sc, out float sr);
                Vector3 d = sc - other.ClosestPointAt(aIsSphere ? pb : pa, sc);
                float m = d.magnitude;
                if (m >= sr)
                {
                    return false;
                }
                if (m > 1e-6f)
                {
                    direction = aIsSphere ? d / m : -d / m;
                    distance = sr - m;
                    return true;
                }
                // The sphere's centre is inside the other shape: fall back to the bounds.
            }
            Bounds ba = a.WorldBounds(pa);
            Bounds bb = b.WorldBounds(pb);
            float best = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Math.Min(ba.max[i], bb.max[i]) - Math.Max(ba.min[i], bb.min[i]);
                if (o <= 0)
                {
                    direction = Vector3.zero;
                    return false;
                }
                // Room to leave on either side: the smaller one is the way out.
                float up = bb.max[i] - ba.min[i];
                float down = ba.max[i] - bb.min[i];
                float way = Math.Min(up, down);
                if (way < best)
                {
                    best = way;
                    direction = Vector3.zero;
                    direction[i] = up <= down ? 1f : -1f;
                }
            }
            distance = best;
            return true;
        }
    }
}
