using UnityEngine;

/// <summary>
/// Line and plane geometry.
/// </summary>
public static class Math3D
{
    /// <summary>
    /// Where the infinite line through linePoint along lineDirection meets the plane through
    /// planePoint with planeNormal. False, with intersection zero, when the line is parallel to
    /// the plane.
    /// </summary>
    public static bool LinePlaneIntersection(out Vector3 intersection, Vector3 linePoint, Vector3 lineDirection, Vector3 planeNormal, Vector3 planePoint)
    {
        intersection = Vector3.zero;
        float denominator = Vector3.Dot(lineDirection, planeNormal);
        if (Mathf.Abs(denominator) < 1e-6f)
        {
            return false;
        }

        float distance = Vector3.Dot(planePoint - linePoint, planeNormal) / denominator;
        intersection = linePoint + lineDirection * distance;
        return true;
    }
}
