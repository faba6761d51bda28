// Stand-in for Unity's 3D colliders (UnityEngine.Collider, BoxCollider, SphereCollider,
// MeshCollider): no physics engine; each collider is a box (or a true sphere) in its transform's
// space, giving world bounds, closest points, its reach along a direction and ray tests to Physics.
using System;

namespace UnityEngine
{
    /// <summary>A collider's pose in the world: position, rotation and lossy scale.</summary>
    internal struct ShapePose
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;

        public ShapePose(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            this.position = position;
            this.rotation = rotation;
            this.scale = new Vector3(NonZero(scale.x), NonZero(scale.y), NonZero(scale.z));
        }

        static float NonZero(float v) => Math.Abs(v) < 1e-9f ? (v < 0 ? -1e-9f : 1e-9f) : v;

        public Vector3 ToWorld(Vector3 local) => position + rotation * Vector3.Scale(scale, local);

        public Vector3 ToLocal(Vector3 world) => DirToLocal(world - position);

        public Vector3 DirToLocal(Vector3 dir)
        {
            Vector3 v = Quaternion.Inverse(rotation) * dir;
            return new Vector3(v.x / scale.x, v.y / scale.y, v.z / scale.z);
        }

        /// <summary>World normal of a local face normal (inverse transpose of the local-to-world map).</summary>
        public Vector3 NormalToWorld(Vector3 localNormal)
        {
            Vector3 n = new Vector3(localNormal.x / scale.x, localNormal.y / scale.y, localNormal.z / scale.z);
            return (rotation * n).normalized;
        }

        public float MaxScale => Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;
        PhysicMaterial m_Material;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public PhysicMaterial material
        {
            // Returns the stored reference; Unity's getter first clones a shared material into an
            // instance owned by this collider.
            get { return m_Material; }
            set { m_Material = value; }
        }

        public Rigidbody attachedRigidbody => gameObject != null ? GetComponentInParent<Rigidbody>() : null;

        /// <summary>
        /// Computed even for a disabled collider or an inactive GameObject, whereas Unity returns
        /// an empty bounding box in those cases.
        /// </summary>
        public Bounds bounds => WorldBounds(CurrentPose);

        public Vector3 ClosestPoint(Vector3 position) => ClosestPointAt(CurrentPose, position);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!IsLive)
            {
                return false;
            }
            Vector3 dir = ray.direction.normalized;
            if (!RayAt(CurrentPose, ray.origin, dir, out float t, out Vector3 normal) || t > maxDistance)
            {
                return false;
            }
            hitInfo.m_Point = ray.origin + dir * t;
            hitInfo.m_Normal = normal;
            hitInfo.m_Distance = t;
            hitInfo.m_Collider = this;
            return true;
        }

        /// <summary>Enabled, not destroyed, on an active GameObject.</summary>
        internal bool IsLive => this != null && m_Enabled && gameObject != null && gameObject.activeInHierarchy;

        internal ShapePose CurrentPose
        {
            get
            {
                Transform t = transform;
                return new ShapePose(t.position, t.rotation, t.lossyScale);
            }
        }

        internal ShapePose PoseAt(Vector3 position, Quaternion rotation) => new ShapePose(position, rotation, transform.lossyScale);

        /// <summary>The box this collider fills in its transform's space.</summary>
        internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }

        internal virtual bool IsSphere => false;

        internal virtual void GetWorldSphere(ShapePose pose, out Vector3 center, out float radius)
        {
            GetLocalBox(out Vector3 c, out Vector3 s);
            center = pose.ToWorld(c);
            radius = 0.5f * Math.Max(s.x, Math.Max(s.y, s.z)) * pose.MaxScale;
        }

        internal Vector3 Centre(ShapePose pose)
        {
            GetLocalBox(out Vector3 c, out _);
            return pose.ToWorld(IsSphere ? Vector3.zero : c);
        }

        /// <summary>How far the shape reaches from its centre along a unit direction.</summary>
        internal float Reach(ShapePose pose, Vector3 direction)
        {
            if (IsSphere)
            {
                GetWorldSphere(pose, out _, out float radius);
                return radius;
            }
            GetLocalBox(out _, out Vector3 s);
            Vector3 d = Quaternion.Inverse(pose.rotation) * direction;
            return 0.5f * (Math.Abs(s.x * pose.scale.x * d.x) + Math.Abs(s.y * pose.scale.y * d.y) + Math.Abs(s.z * pose.scale.z * d.z));
        }

        internal Bounds WorldBounds(ShapePose pose)
        {
            if (IsSphere)
            {
                GetWorldSphere(pose, out Vector3 center, out float radius);
                return new Bounds(center, Vector3.one * (2f * radius));
            }
            GetLocalBox(out Vector3 c, out Vector3 s);
            Vector3 h = s * 0.5f;
            Vector3 min = Vector3.positiveInfinity;
            Vector3 max = Vector3.negativeInfinity;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                Vector3 w = pose.ToWorld(c + corner);
                min = Vector3.Min(min, w);
                max = Vector3.Max(max, w);
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }

        internal Vector3 ClosestPointAt(ShapePose pose, Vector3 point)
        {
            if (IsSphere)
            {
                GetWorldSphere(pose, out Vector3 center, out float radius);
                Vector3 d = point - center;
                float m = d.magnitude;
                return m <= radius ? point : center + d * (radius / m);
            }
            GetLocalBox(out Vector3 c, out Vector3 s);
            Vector3 local = pose.ToLocal(point);
            Vector3 h = s * 0.5f;
            Vector3 clamped = new Vector3(
                Mathf.Clamp(local.x, c.x - h.x, c.x + h.x),
                Mathf.Clamp(local.y, c.y - h.y, c.y + h.y),
                Mathf.Clamp(local.z, c.z - h.z, c.z + h.z));
            if (clamped.x == local.x && clamped.y == local.y && clamped.z == local.z)
            {
                return point;
            }
            return pose.ToWorld(clamped);
        }

        /// <summary>Ray (unit direction) against the shape; a ray starting inside misses, as in Unity.</summary>
        internal bool RayAt(ShapePose pose, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            if (IsSphere)
            {
                GetWorldSphere(pose, out Vector3 center, out float radius);
                Vector3 oc = origin - center;
                float b = Vector3.Dot(oc, dir);
                float cc = Vector3.Dot(oc, oc) - radius * radius;
                if (cc <= 0)
                {
                    return false;
                }
                float disc = b * b - cc;
                if (disc < 0 || b > 0)
                {
                    return false;
                }
                distance = -b - (float)Math.Sqrt(disc);
                normal = (origin + dir * distance - center).normalized;
                return true;
            }
            GetLocalBox(out Vector3 c, out Vector3 s);
            Vector3 h = s * 0.5f;
            Vector3 o = pose.ToLocal(origin);
            Vector3 d = pose.DirToLocal(dir);
            if (!PhysicsMath.Slab(o, d, c - h, c + h, out float tEnter, out float tExit, out int axis) || tEnter < 0)
            {
                return false;
            }
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1f : 1f;
            distance = tEnter;
            normal = pose.NormalToWorld(n);
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = m_Center;
            size = new Vector3(Math.Abs(m_Size.x), Math.Abs(m_Size.y), Math.Abs(m_Size.z));
        }
    }

    /// <summary>Centred on its transform.</summary>
    public class SphereCollider : Collider
    {
        float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override bool IsSphere => true;

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one * (2f * Math.Abs(m_Radius));
        }

        internal override void GetWorldSphere(ShapePose pose, out Vector3 center, out float radius)
        {
            center = pose.ToWorld(Vector3.zero);
            radius = Math.Abs(m_Radius) * pose.MaxScale;
        }
    }

    /// <summary>Tested as the bounds of its mesh (the MeshFilter's when none is set; a unit box
    /// when there is no mesh or it is empty).</summary>
    public class MeshCollider : Collider
    {
        Mesh m_SharedMesh;
        bool m_Convex;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }

        public bool convex
        {
            get { return m_Convex; }
            set { m_Convex = value; }
        }

        internal override void GetLocalBox(out Vector3 center, out Vector3 size)
        {
            Mesh mesh = m_SharedMesh;
            if (mesh == null)
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                mesh = filter != null ? filter.sharedMesh : null;
            }
            if (mesh != null)
            {
                Bounds b = mesh.bounds;
                if (b.size.sqrMagnitude > 0)
                {
                    center = b.center;
                    size = b.size;
                    return;
                }
            }
            center = Vector3.zero;
            size = Vector3.one;
        }
    }

    /// <summary>Shared geometry for the physics stand-in.</summary>
    internal static class PhysicsMath
    {
        /// <summary>Ray o + t d against the box [min, max]: entry and exit parameters and the entry axis.</summary>
        public static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out float tExit, out int axis)
        {
            tEnter = float.NegativeInfinity;
            tExit = float.PositiveInfinity;
            axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    axis = i;
                }
                if (t2 < tExit)
                {
                    tExit = t2;
                }
                if (tEnter > tExit)
                {
                    return false;
                }
            }
            return tExit >= 0;
        }
    }
}
