// Stand-in for Unity's Rigidbody (UnityEngine): it holds its values, maps position and rotation to
// the transform, and each physics step moves a non-kinematic body by its velocity, with
// Physics.gravity added when useGravity, and its angular velocity (constraints and drag honoured);
// the step then pushes it out of what it overlaps (PhysicsStep.cs).
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        float m_Mass = 1f;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        bool m_UseGravity = true;
        bool m_IsKinematic;
        bool m_DetectCollisions = true;
        RigidbodyConstraints m_Constraints;
        CollisionDetectionMode m_CollisionDetectionMode;
        float m_SleepThreshold = 0.005f;
        float m_MaxDepenetrationVelocity = 10f;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value; }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value; }
        }

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        public bool detectCollisions
        {
            get { return m_DetectCollisions; }
            set { m_DetectCollisions = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public CollisionDetectionMode collisionDetectionMode
        {
            get { return m_CollisionDetectionMode; }
            set { m_CollisionDetectionMode = value; }
        }

        public float sleepThreshold
        {
            get { return m_SleepThreshold; }
            set { m_SleepThreshold = value; }
        }

        public float maxDepenetrationVelocity
        {
            get { return m_MaxDepenetrationVelocity; }
            set { m_MaxDepenetrationVelocity = value; }
        }

        /// <summary>
        /// This property is read-only in this stub and reads the transform; Unity's
        /// Rigidbody.position and rotation also have setters.
        /// </summary>
        public Vector3 position
        {
            get { return transform.position; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
        }

        /// <summary>
        /// MovePosition and MoveRotation set the transform at once in this stub; Unity applies the
        /// move during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            m_Velocity += Change(force, mode);
        }

        /// <summary>
        /// WakeUp is empty in this stub; Unity's WakeUp wakes a sleeping body.
        /// </summary>
        public void WakeUp()
        {
        }

        Vector3 Change(Vector3 amount, ForceMode mode)
        {
            float m = m_Mass > 0 ? m_Mass : 1f;
            switch (mode)
            {
                case ForceMode.Force:
                    return amount * (Time.fixedDeltaTime / m);
                case ForceMode.Impulse:
                    return amount / m;
                default:
                    return amount;
            }
        }

        /// <summary>One physics step: falls, moves by the velocities, then applies drag.</summary>
        internal void Integrate(float step)
        {
            if (m_IsKinematic)
            {
                return;
            }
            Vector3 v = m_UseGravity ? m_Velocity + Physics.gravity * step : m_Velocity;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
            m_Velocity = v;
            if (v.sqrMagnitude > 0)
            {
                transform.position += v * step;
            }
            Vector3 w = m_AngularVelocity;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
            float speed = w.magnitude;
            if (speed > 0)
            {
                transform.rotation = Quaternion.AngleAxis(speed * step * Mathf.Rad2Deg, w / speed) * transform.rotation;
            }
            m_Velocity *= 1f / (1f + Math.Max(0f, m_Drag) * step);
            m_AngularVelocity *= 1f / (1f + Math.Max(0f, m_AngularDrag) * step);
        }
    }
}
