// Stand-in for Unity's 2D colliders (UnityEngine.Collider2D, PolygonCollider2D, BoxCollider2D,
// CircleCollider2D): shape holders only; nothing in the game queries 2D physics.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }

    public class PolygonCollider2D : Collider2D
    {
        Vector2[] m_Points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])m_Points.Clone(); }
            set { m_Points = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }
    }
}
