// Stand-in for Shapes (vector shape renderers): plain value holders; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Shapes
{
    /// <summary>
    /// Only Pixels is defined here, while Shapes also has Meters and Noots.
    /// </summary>
    public enum ThicknessSpace
    {
        Pixels
    }

    public enum RectPivot
    {
        Center
    }

    public class ShapeRenderer : MonoBehaviour
    {
        public Color Color = Color.white;
    }

    public class Disc : ShapeRenderer
    {
        public float Radius = 1f;
        public float Thickness = 0.5f;
        public float AngRadiansEnd = Mathf.PI * 2f;
    }

    public class Line : ShapeRenderer
    {
    }

    public class Rectangle : ShapeRenderer
    {
        public float Width = 1f;
        public float Height = 1f;
        public float CornerRadius;
    }

    public class Polygon : ShapeRenderer
    {
        public List<Vector2> points = new List<Vector2>();
    }

    // Immediate-mode drawing (gizmos): nothing is drawn.
    public static class Draw
    {
        public static ThicknessSpace RingThicknessSpace { get; set; }

        public static void Ring(Vector3 pos, Vector3 normal, float radius, float thickness, Color color)
        {
        }

        public static void RectangleBorder(Vector3 pos, Vector3 normal, Vector2 size, RectPivot pivot, float thickness, Color color)
        {
        }
    }
}
