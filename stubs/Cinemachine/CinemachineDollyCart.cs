// Stand-in for Cinemachine's CinemachineDollyCart: each frame (in the chosen update) it moves
// m_Position by m_Speed and puts its transform on m_Path at m_Position in m_PositionUnits.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineDollyCart : MonoBehaviour
    {
        public enum UpdateMethod
        {
            Update,
            FixedUpdate,
            LateUpdate
        }

        public CinemachinePathBase m_Path;
        public UpdateMethod m_UpdateMethod = UpdateMethod.Update;
        public CinemachinePathBase.PositionUnits m_PositionUnits = CinemachinePathBase.PositionUnits.Distance;
        public float m_Speed;
        public float m_Position;

        void FixedUpdate()
        {
            if (m_UpdateMethod == UpdateMethod.FixedUpdate)
            {
                SetCartPosition(m_Position + m_Speed * Time.deltaTime);
            }
        }

        void Update()
        {
            if (m_UpdateMethod == UpdateMethod.Update)
            {
                SetCartPosition(m_Position + m_Speed * Time.deltaTime);
            }
        }

        void LateUpdate()
        {
            if (m_UpdateMethod == UpdateMethod.LateUpdate)
            {
                SetCartPosition(m_Position + m_Speed * Time.deltaTime);
            }
        }

        void SetCartPosition(float distanceAlongPath)
        {
            if (m_Path != null)
            {
                m_Position = m_Path.StandardizeUnit(distanceAlongPath, m_PositionUnits);
                transform.position = m_Path.EvaluatePositionAtUnit(m_Position, m_PositionUnits);
                transform.rotation = m_Path.EvaluateOrientationAtUnit(m_Position, m_PositionUnits);
            }
        }
    }
}
