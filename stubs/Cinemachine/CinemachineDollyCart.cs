// Stand-in for Cinemachine's CinemachineDollyCart: each frame it moves m_Position by m_Speed and
// puts its transform on m_Path at m_Position (a distance along the path).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineDollyCart : MonoBehaviour
    {
        public CinemachinePathBase m_Path;
        public float m_Speed;
        public float m_Position;

        void Update()
        {
            SetCartPosition(m_Position + m_Speed * Time.deltaTime);
        }

        void SetCartPosition(float distanceAlongPath)
        {
            if (m_Path != null)
            {
                m_Position = m_Path.StandardizeUnit(distanceAlongPath);
                transform.position = m_Path.EvaluatePositionAtUnit(m_Position);
                transform.rotation = m_Path.EvaluateOrientationAtUnit(m_Position);
            }
        }
    }
}
