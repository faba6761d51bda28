// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Sprite): textures keep
// their size; a Texture2D keeps its pixels (RGBA8, row 0 at the bottom as in Unity); nothing is drawn.
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public enum RenderTextureFormat
    {
        Default = 7,
        R8 = 16
    }

    public class Texture : Object
    {
        internal int texWidth;
        internal int texHeight;

        protected Texture()
        {
            name = "";
        }

        public virtual int width
        {
            get => texWidth;
            set => throw new NotSupportedException("This texture's width cannot be set.");
        }

        public virtual int height
        {
            get => texHeight;
            set => throw new NotSupportedException("This texture's height cannot be set.");
        }
    }

    public sealed class Texture2D : Texture
    {
        internal Color32[] pixels;

        Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format, mip chain and linear flag are ignored, and every texture keeps one level
            // of RGBA8 pixels. Unity honours the format and builds mip levels.
            Allocate(width, height);
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
            : this(width, height, textureFormat, mipChain)
        {
        }

        internal void Allocate(int width, int height)
        {
            if (width < 0 || height < 0)
            {
                throw new ArgumentException("Texture size must not be negative.");
            }
            texWidth = width;
            texHeight = height;
            pixels = new Color32[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < texWidth && y < texHeight)
            {
                pixels[y * texWidth + x] = color;
            }
        }

        /// <summary>
        /// This does nothing here, because SetPixel already writes straight into the stored pixels.
        /// In Unity, Apply is needed to upload those changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>Reads the active render texture; it holds no picture here, so the area becomes opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 1f));
                }
            }
        }
    }

    public class RenderTexture : Texture
    {
        RenderTexture() : this(0, 0, 0)
        {
        }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            texWidth = width;
            texHeight = height;
        }

        public static RenderTexture active { get; set; }

        public override int width
        {
            get => texWidth;
            set => texWidth = value;
        }

        public override int height
        {
            get => texHeight;
            set => texHeight = value;
        }
    }

    public sealed class Sprite : Object
    {
        public Sprite()
        {
            name = "";
        }
    }
}
