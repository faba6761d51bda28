/*
 * Sizes a 2D collider on this GameObject to match its shape renderer: polygons copy their points,
 * rectangles set a box size, discs set a circle radius.
 */
using Shapes;
using Mai;
using Mai.Extensions;
using UnityEngine;
using Object = System.Object;

namespace Mai
{
    /// <summary>
    /// Builds a replica of shape for collider
    /// </summary>
    public class ShapeColliderBuilder : MonoBehaviour
    {
        private void Setup()
        {
            var shape = GetComponent<ShapeRenderer>();
            
            if (shape is Polygon polygon)
            {
                var polygonCollider =  GetComponent<PolygonCollider2D>();
                if (polygonCollider == null)
                    polygonCollider = gameObject.AddComponent<PolygonCollider2D>();
                // Replaces the collider's outline with the polygon's points.
                polygonCollider.points = polygon.points.ToArray();
            }
            else if (shape is Rectangle rectangle)
            {
                var boxCollider = gameObject.GetComponentSafely<BoxCollider2D>();
                var cornerRadius = rectangle.CornerRadius;
                // The box covers the rectangle minus its rounded corners on each side: width 4
                // with radius 0.5 gives 3.
                boxCollider.size = new Vector2(rectangle.Width - 2 * cornerRadius, rectangle.Height - 2 * cornerRadius);
            }
            else if (shape is Disc disc)
            {
                var circleCollider = gameObject.GetComponentSafely<CircleCollider2D>();
                // Any other shape type leaves the colliders unchanged.
                circleCollider.radius = disc.Radius;
            }
        }
    }
}
