// Stand-in for Unity's physics value types (UnityEngine): hit and contact records, the collision
// report passed to OnCollisionEnter/Stay/Exit, physic materials and the physics enums.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only Force and Impulse exist in this stub; Unity's ForceMode also has Acceleration and
    /// VelocityChange.
    /// </summary>
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }

    /// <summary>
    /// This stub has no None, FreezePosition or FreezeRotation members; Unity defines those as 0,
    /// 14 and 112.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeAll = 126
    }

    /// <summary>
    /// This stub gives the enum no members, so only its default value of 0 can be held; Unity names
    /// Discrete, Continuous, ContinuousDynamic and ContinuousSpeculative.
    /// </summary>
    public enum CollisionDetectionMode
    {
    }

    /// <summary>
    /// This stub has no Collide member, which Unity's QueryTriggerInteraction has.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial()
        {
        }
    }

    public struct RaycastHit
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;
        internal float m_Distance;
        internal Collider m_Collider;

        public Vector3 point
        {
            get { return m_Point; }
        }

        public Vector3 normal
        {
            get { return m_Normal; }
        }

        public float distance
        {
            get { return m_Distance; }
        }

        public Collider collider => m_Collider;

        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        internal Vector3 m_Point;
        internal Vector3 m_Normal;

        public Vector3 point => m_Point;

        public Vector3 normal => m_Normal;
    }

    /// <summary>What a receiver of OnCollisionEnter/Stay/Exit learns about the other collider.</summary>
    public class Collision
    {
        readonly Collider m_Collider;
        readonly Rigidbody m_Rigidbody;
        readonly Vector3 m_RelativeVelocity;
        readonly ContactPoint[] m_Contacts;

        internal Collision(Collider other, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            m_Collider = other;
            m_Rigidbody = other != null ? other.attachedRigidbody : null;
            m_RelativeVelocity = relativeVelocity;
            m_Contacts = contacts ?? new ContactPoint[0];
        }

        public Collider collider => m_Collider;

        public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : (m_Collider != null ? m_Collider.gameObject : null);

        public Vector3 relativeVelocity => m_RelativeVelocity;

        public ContactPoint GetContact(int index)
        {
            if (index < 0 || index >= m_Contacts.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Index out of bounds.");
            }
            return m_Contacts[index];
        }
    }
}
