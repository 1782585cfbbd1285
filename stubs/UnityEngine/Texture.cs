// Stand-in for UnityEngine (the engine is not rebuilt): textures as pixel arrays (row 0 at the bottom), PNG in and out, materials.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        internal Color[] pixels;

        public int width { get; private set; }
        public int height { get; private set; }

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored here; Unity uses it for the size of the texture's depth
        /// buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { Resize(width, height); }

        /// <summary>The texture ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { Resize(width, height); }

        /// <summary>
        /// Format, mip chain and linear flags are ignored, and pixels are always Color values,
        /// whereas Unity allocates the texture in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) { Resize(width, height); }

        public Color[] GetPixels() => (Color[])pixels.Clone();

        /// <summary>Copies the source rect of RenderTexture.active to (destX, destY); parts outside either texture are skipped.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            RenderTexture src = RenderTexture.active;
            // With no active RenderTexture this stub copies nothing, whereas Unity then reads from
            // the screen.
            if (src == null) return;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < src.width && sy < src.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
                        pixels[dy * width + dx] = src.pixels[sy * src.width + sx];
                }
        }

        /// <summary>Uploads to the GPU in Unity; there is none here.</summary>
        public void Apply()
        {
        }

        /// <summary>Decodes an 8-bit non-interlaced grey, grey+alpha, RGB or RGBA PNG and takes its size; false if it cannot.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 8 || BinaryPrimitives.ReadUInt64BigEndian(data) != 0x89504E470D0A1A0A) return false;
            int w = 0, h = 0, ch = 0;
            MemoryStream idat = new MemoryStream();
            for (int pos = 8; pos + 8 <= data.Length;)
            {
                int len = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos));
                string type = Encoding.ASCII.GetString(data, pos + 4, 4);
                int d = pos + 8;
                if (len < 0 || d + len > data.Length) return false;
                if (type == "IHDR")
                {
                    w = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(d));
                    h = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(d + 4));
                    if (data[d + 8] != 8 || data[d + 12] != 0) return false;
                    ch = data[d + 9] switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
                }
                else if (type == "IDAT") idat.Write(data, d, len);
                else if (type == "IEND") break;
                pos = d + len + 4;
            }
            if (ch == 0 || w <= 0 || h <= 0) return false;
            int stride = w * ch;
            byte[] raw = new byte[h * (stride + 1)];
            idat.Position = 0;
            try
            {
                using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress)) z.ReadExactly(raw);
            }
            catch (Exception)
            {
                return false;
            }
            for (int r = 0; r < h; r++)
            {
                int row = r * (stride + 1) + 1, filter = raw[row - 1];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= ch ? raw[row + i - ch] : 0, b = r > 0 ? raw[row + i - stride - 1] : 0;
                    int c = i >= ch && r > 0 ? raw[row + i - ch - stride - 1] : 0;
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    raw[row + i] += (byte)(filter switch
                    {
                        1 => a,
                        2 => b,
                        3 => (a + b) / 2,
                        4 => pa <= pb && pa <= pc ? a : pb <= pc ? b : c,
                        _ => 0
                    });
                }
            }
            Resize(w, h);
            for (int r = 0; r < h; r++)
                for (int x = 0; x < w; x++)
                {
                    int i = r * (stride + 1) + 1 + x * ch;
                    float g = raw[i] / 255f;
                    pixels[(h - 1 - r) * w + x] = ch < 3
                        ? new Color(g, g, g, ch == 2 ? raw[i + 1] / 255f : 1f)
                        : new Color(g, raw[i + 1] / 255f, raw[i + 2] / 255f, ch == 4 ? raw[i + 3] / 255f : 1f);
                }
            return true;
        }

        /// <summary>An 8-bit RGBA PNG of the pixels.</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[height * (width * 4 + 1)];
            for (int r = 0; r < height; r++)
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[(height - 1 - r) * width + x];
                    int i = r * (width * 4 + 1) + 1 + x * 4;
                    raw[i] = Byte(c.r);
                    raw[i + 1] = Byte(c.g);
                    raw[i + 2] = Byte(c.b);
                    raw[i + 3] = Byte(c.a);
                }
            MemoryStream zipped = new MemoryStream();
            using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true)) z.Write(raw);
            byte[] ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255);

        static void Chunk(Stream s, string type, byte[] body)
        {
            byte[] buf = new byte[body.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(buf, body.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, buf, 4);
            body.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < buf.Length - 4; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(buf.AsSpan(buf.Length - 4), ~crc);
            s.Write(buf);
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader in this stub, whereas Unity returns null when it finds no
        /// shader of that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        /// <summary>
        /// The shader is dropped in this stub, whereas Unity's Material keeps it as its shader.
        /// </summary>
        public Material(Shader shader) { }

        public Texture mainTexture { get; set; }
    }
}
