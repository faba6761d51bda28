// Stand-in for the Unity engine (UnityEngine.Graphics, ComputeShader, ComputeBuffer, ScreenCapture,
// UnityEngine.Rendering.ShadowCastingMode): compute-shader values are stored; draws, blits and
// dispatches do nothing; a screen capture writes a blank PNG of the screen's size.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}

namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Both Blit overloads copy nothing in this stub, so dest keeps its contents; Unity copies
        /// source into dest, through mat's shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }

        public static void DrawMeshInstancedProcedural(Mesh mesh, int submeshIndex, Material material, Bounds bounds, int count,
            MaterialPropertyBlock properties = null, ShadowCastingMode castShadows = ShadowCastingMode.On,
            bool receiveShadows = true, int layer = 0)
        {
            // Nothing is drawn in this stub, and only a negative count is rejected; Unity queues
            // the instances for rendering.
            if (count < 0)
            {
                throw new ArgumentException("The instance count must not be negative.");
            }
        }
    }

    public sealed class ComputeBuffer : IDisposable
    {
        public ComputeBuffer(int count, int stride)
        {
            if (count <= 0 || stride <= 0)
            {
                throw new ArgumentException("A compute buffer needs a positive count and stride.");
            }
            this.count = count;
            this.stride = stride;
        }

        public int count { get; }

        public int stride { get; }

        /// <summary>
        /// The data is dropped in this stub; Unity's SetData copies it into the GPU buffer.
        /// </summary>
        public void SetData(Array data)
        {
        }

        /// <summary>
        /// Release frees nothing in this stub; Unity frees the buffer's GPU memory.
        /// </summary>
        public void Release()
        {
        }

        public void Dispose() => Release();
    }

    public sealed class ComputeShader : Object
    {
        internal List<string> kernels = new List<string>();
        internal ShaderProperties properties = new ShaderProperties();
        internal Dictionary<(int, int), ComputeBuffer> kernelBuffers = new Dictionary<(int, int), ComputeBuffer>();

        public ComputeShader()
        {
            name = "";
        }

        /// <summary>Without compiled kernels each new name gets the next index.</summary>
        public int FindKernel(string name)
        {
            int index = kernels.IndexOf(name);
            if (index < 0)
            {
                kernels.Add(name);
                index = kernels.Count - 1;
            }
            return index;
        }

        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer) => SetBuffer(kernelIndex, Shader.PropertyToID(name), buffer);

        public void SetBuffer(int kernelIndex, int nameID, ComputeBuffer buffer) => kernelBuffers[(kernelIndex, nameID)] = buffer;

        public void SetFloat(string name, float val) => SetFloat(Shader.PropertyToID(name), val);

        public void SetFloat(int nameID, float val) => properties.floats[nameID] = val;

        public void SetInt(string name, int val) => SetInt(Shader.PropertyToID(name), val);

        public void SetInt(int nameID, int val) => properties.floats[nameID] = val;

        public void SetVectorArray(string name, Vector4[] values) => SetVectorArray(Shader.PropertyToID(name), values);

        public void SetVectorArray(int nameID, Vector4[] values) => properties.vectorArrays[nameID] = ShaderProperties.CopyArray(values);

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
        {
            // No kernel runs in this stub, so the bound buffers never change; Unity runs the
            // kernel on the GPU.
            if (threadGroupsX < 0 || threadGroupsY < 0 || threadGroupsZ < 0)
            {
                throw new ArgumentException("Thread group counts must not be negative.");
            }
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank (opaque black) PNG of the screen's size to the path.</summary>
        public static void CaptureScreenshot(string filename) => CaptureScreenshot(filename, 1);

        public static void CaptureScreenshot(string filename, int superSize)
        {
            int scale = Math.Max(1, superSize);
            // In this stub the file is written at once, before the method returns; Unity takes the
            // capture at the end of the frame.
            int w = Math.Max(1, Screen.width * scale), h = Math.Max(1, Screen.height * scale);
            var pixels = new Color32[w * h];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color32(0, 0, 0, 255);
            }
            File.WriteAllBytes(filename, ImageConversion.EncodePng(w, h, pixels, false));
        }
    }
}
