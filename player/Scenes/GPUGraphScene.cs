using UnityEngine;

namespace GamePlayer
{
    /// <summary>
    /// The GPU graph sample: a graph cycling through the function library in front of the camera.
    /// </summary>
    public static class GPUGraphScene
    {
        public static void Build()
        {
            Common.MainCamera(new Vector3(0, 3, -6), Quaternion.Euler(25, 0, 0));
            Wire.Add<GPUGraph>("GPU Graph")
                .Set("computeShader", new ComputeShader())
                .Set("material", new Material((Shader)null))
                .Set("mesh", new Mesh());
        }
    }
}
