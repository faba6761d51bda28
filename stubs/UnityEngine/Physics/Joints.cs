// Stand-in for Unity's joints (UnityEngine.Joint, ConfigurableJoint): no solver; the joint holds
// its settings.
namespace UnityEngine
{
    public class Joint : Component
    {
        Vector3 m_Anchor;

        public Vector3 anchor
        {
            get { return m_Anchor; }
            set { m_Anchor = value; }
        }
    }

    public class ConfigurableJoint : Joint
    {
    }
}
