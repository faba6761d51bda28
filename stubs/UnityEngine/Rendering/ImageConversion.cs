// Stand-in for the Unity engine (UnityEngine.ImageConversion): EncodeToPNG and LoadImage write and read
// real PNG files (8-bit, non-interlaced; zlib through System.IO.Compression, CRC32 per chunk).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class ImageConversion
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        /// <summary>RGBA; the top row of the file is the texture's last row.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            // This stub always writes four channels, whatever the texture's format; Unity leaves
            // out the alpha channel for RGB24 textures.
            return EncodePng(tex.width, tex.height, tex.pixels, true);
        }

        /// <summary>Replaces size and pixels with the PNG's; false (texture unchanged) when the data is not a readable PNG.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            // Only PNG data is read in this stub, and only at bit depth 8 without interlacing;
            // Unity's LoadImage also reads JPG data.
            if (!TryDecodePng(data, out int width, out int height, out Color32[] pixels))
            {
                Debug.LogError("LoadImage: the data is not a PNG that can be read (8-bit, non-interlaced).");
                return false;
            }
            tex.Allocate(width, height);
            Array.Copy(pixels, tex.pixels, pixels.Length);
            return true;
        }

        internal static byte[] EncodePng(int width, int height, Color32[] pixels, bool alpha)
        {
            int channels = alpha ? 4 : 3;
            int stride = width * channels;
            var raw = new byte[(stride + 1) * height];
            for (int row = 0; row < height; row++)
            {
                int y = height - 1 - row;
                int o = row * (stride + 1);
                raw[o++] = 0;
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[y * width + x];
                    raw[o++] = c.r;
                    raw[o++] = c.g;
                    raw[o++] = c.b;
                    if (alpha)
                    {
                        raw[o++] = c.a;
                    }
                }
            }

            var output = new MemoryStream();
            output.Write(Signature, 0, Signature.Length);
            var header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);
            WriteChunk(output, "IHDR", header);
            var compressed = new MemoryStream();
            using (var z = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                z.Write(raw, 0, raw.Length);
            }
            WriteChunk(output, "IDAT", compressed.ToArray());
            WriteChunk(output, "IEND", new byte[0]);
            return output.ToArray();
        }

        internal static bool TryDecodePng(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = height = 0;
            pixels = null;
            if (data == null || data.Length < Signature.Length + 12)
            {
                return false;
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (data[i] != Signature[i])
                {
                    return false;
                }
            }

            int bitDepth = 0, colorType = -1, interlace = 0;
            byte[] palette = null, paletteAlpha = null;
            var idat = new MemoryStream();
            int pos = Signature.Length;
            while (pos + 12 <= data.Length)
            {
                int length = (int)ReadBigEndian(data, pos);
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int start = pos + 8;
                if (length < 0 || (long)start + length + 4 > data.Length)
                {
                    return false;
                }
                if (Crc(data, pos + 4, length + 4) != ReadBigEndian(data, start + length))
                {
                    return false;
                }
                switch (type)
                {
                    case "IHDR":
                        width = (int)ReadBigEndian(data, start);
                        height = (int)ReadBigEndian(data, start + 4);
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                        break;
                    case "PLTE":
                        palette = new byte[length];
                        Array.Copy(data, start, palette, 0, length);
                        break;
                    case "tRNS":
                        paletteAlpha = new byte[length];
                        Array.Copy(data, start, paletteAlpha, 0, length);
                        break;
                    case "IDAT":
                        idat.Write(data, start, length);
                        break;
                }
                pos = start + length + 4;
                if (type == "IEND")
                {
                    break;
                }
            }

            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (bitDepth != 8 || channels == 0 || interlace != 0 || width <= 0 || height <= 0 || (colorType == 3 && palette == null))
            {
                return false;
            }

            int stride = width * channels;
            var raw = new byte[(long)(stride + 1) * height];
            try
            {
                idat.Position = 0;
                using var z = new ZLibStream(idat, CompressionMode.Decompress);
                int read = 0;
                while (read < raw.Length)
                {
                    int n = z.Read(raw, read, raw.Length - read);
                    if (n <= 0)
                    {
                        return false;
                    }
                    read += n;
                }
            }
            catch (InvalidDataException)
            {
                return false;
            }

            var previous = new byte[stride];
            var current = new byte[stride];
            pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int o = row * (stride + 1);
                int filter = raw[o];
                Array.Copy(raw, o + 1, current, 0, stride);
                if (!Unfilter(filter, current, previous, channels))
                {
                    return false;
                }
                int y = height - 1 - row;
                for (int x = 0; x < width; x++)
                {
                    int i = x * channels;
                    Color32 c;
                    switch (colorType)
                    {
                        case 0:
                            c = new Color32(current[i], current[i], current[i], 255);
                            break;
                        case 2:
                            c = new Color32(current[i], current[i + 1], current[i + 2], 255);
                            break;
                        case 3:
                            int p = current[i];
                            if (p * 3 + 2 >= palette.Length)
                            {
                                return false;
                            }
                            byte a = paletteAlpha != null && p < paletteAlpha.Length ? paletteAlpha[p] : (byte)255;
                            c = new Color32(palette[p * 3], palette[p * 3 + 1], palette[p * 3 + 2], a);
                            break;
                        case 4:
                            c = new Color32(current[i], current[i], current[i], current[i + 1]);
                            break;
                        default:
                            c = new Color32(current[i], current[i + 1], current[i + 2], current[i + 3]);
                            break;
                    }
                    pixels[y * width + x] = c;
                }
                var swap = previous;
                previous = current;
                current = swap;
            }
            return true;
        }

        static bool Unfilter(int filter, byte[] line, byte[] prior, int bpp)
        {
            for (int i = 0; i < line.Length; i++)
            {
                int left = i >= bpp ? line[i - bpp] : 0;
                int up = prior[i];
                int upLeft = i >= bpp ? prior[i - bpp] : 0;
                int add;
                switch (filter)
                {
                    case 0:
                        add = 0;
                        break;
                    case 1:
                        add = left;
                        break;
                    case 2:
                        add = up;
                        break;
                    case 3:
                        add = (left + up) / 2;
                        break;
                    case 4:
                        int pa = Math.Abs(up - upLeft), pb = Math.Abs(left - upLeft), pc = Math.Abs(left + up - 2 * upLeft);
                        add = pa <= pb && pa <= pc ? left : pb <= pc ? up : upLeft;
                        break;
                    default:
                        return false;
                }
                line[i] = (byte)(line[i] + add);
            }
            return true;
        }

        static void WriteChunk(Stream output, string type, byte[] body)
        {
            var buffer = new byte[body.Length + 12];
            WriteBigEndian(buffer, 0, (uint)body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buffer, 4);
            Array.Copy(body, 0, buffer, 8, body.Length);
            WriteBigEndian(buffer, 8 + body.Length, Crc(buffer, 4, body.Length + 4));
            output.Write(buffer, 0, buffer.Length);
        }

        static uint Crc(byte[] bytes, int offset, int count)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = crcTable[(crc ^ bytes[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }

        static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static uint ReadBigEndian(byte[] buffer, int offset)
            => (uint)(buffer[offset] << 24 | buffer[offset + 1] << 16 | buffer[offset + 2] << 8 | buffer[offset + 3]);
    }
}
