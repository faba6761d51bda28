using System.IO;
using UnityEngine;

namespace Mai.Runtime.Render
{
    /// <summary>
    /// Reading camera images into textures and writing them to disk.
    /// </summary>
    public static class Screenshot
    {
        /// <summary>
        /// Renders camera into renderTexture and copies the result into a new readable texture
        /// of the same size.
        /// </summary>
        public static Texture2D CaptureRenderTextureLinear(RenderTexture renderTexture, Camera camera)
        {
            var previous = RenderTexture.active;
            RenderTexture.active = renderTexture;
            camera.Render();

            var texture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGBA32, false, true);
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            texture.Apply();

            RenderTexture.active = previous;
            return texture;
        }

        /// <summary>
        /// Writes texture as a PNG file at path, creating its folder when missing.
        /// </summary>
        public static void SaveToFile(Texture2D texture, string path)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }
    }
}
