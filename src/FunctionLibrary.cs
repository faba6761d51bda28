using UnityEngine;
using static UnityEngine.Mathf;

/// <summary>
/// Surfaces for the GPU graph: each maps (u, v) in -1..1 and time t to a point. The graph's
/// compute shader holds one kernel per function in this order.
/// </summary>
public static class FunctionLibrary
{
    public delegate Vector3 Function(float u, float v, float t);

    public enum FunctionName
    {
        Wave,
        MultiWave,
        Ripple,
        Sphere,
        Torus
    }

    private static readonly Function[] functions = { Wave, MultiWave, Ripple, Sphere, Torus };

    public static int FunctionCount => functions.Length;

    public static Function GetFunction(FunctionName name)
    {
        return functions[(int)name];
    }

    /// <summary>
    /// The next function in order, wrapping to the first after the last.
    /// </summary>
    public static FunctionName GetNextFunctionName(FunctionName name)
    {
        return (FunctionName)(((int)name + 1) % FunctionCount);
    }

    /// <summary>
    /// A random function other than name.
    /// </summary>
    public static FunctionName GetRandomFunctionNameOtherThan(FunctionName name)
    {
        int pick = Random.Range(0, FunctionCount - 1);
        if (pick >= (int)name)
        {
            pick++;
        }
        return (FunctionName)pick;
    }

    /// <summary>
    /// A sine wave travelling along u + v.
    /// </summary>
    public static Vector3 Wave(float u, float v, float t)
    {
        return new Vector3(u, Sin(PI * (u + v + t)), v);
    }

    /// <summary>
    /// Three summed waves of different speed and direction, scaled back into -1..1.
    /// </summary>
    public static Vector3 MultiWave(float u, float v, float t)
    {
        float y = Sin(PI * (u + 0.5f * t));
        y += 0.5f * Sin(2f * PI * (v + t));
        y += Sin(PI * (u + v + 0.25f * t));
        return new Vector3(u, y / 2.5f, v);
    }

    /// <summary>
    /// Rings spreading from the centre and fading with distance.
    /// </summary>
    public static Vector3 Ripple(float u, float v, float t)
    {
        float d = Sqrt(u * u + v * v);
        float y = Sin(PI * (4f * d - t)) / (1f + 10f * d);
        return new Vector3(u, y, v);
    }

    /// <summary>
    /// A sphere whose radius ripples with bands over time.
    /// </summary>
    public static Vector3 Sphere(float u, float v, float t)
    {
        float r = 0.9f + 0.1f * Sin(PI * (6f * u + 4f * v + t));
        float s = r * Cos(0.5f * PI * v);
        return new Vector3(s * Sin(PI * u), r * Sin(0.5f * PI * v), s * Cos(PI * u));
    }

    /// <summary>
    /// A twisting torus: u runs around the ring, v around the tube.
    /// </summary>
    public static Vector3 Torus(float u, float v, float t)
    {
        float majorRadius = 0.7f + 0.1f * Sin(PI * (6f * u + 0.5f * t));
        float minorRadius = 0.15f + 0.05f * Sin(PI * (8f * u + 4f * v + 2f * t));
        float s = majorRadius + minorRadius * Cos(PI * v);
        return new Vector3(s * Sin(PI * u), minorRadius * Sin(PI * v), s * Cos(PI * u));
    }
}
