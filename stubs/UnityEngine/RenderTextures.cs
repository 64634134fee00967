// Stand-in for the Unity engine's textures (UnityEngine), not the engine itself.
// No pixels are drawn: textures stay blank and EncodeToPNG writes that blank image.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat _format;

        /// <summary>
        /// mipChain is ignored here, unlike Unity, which gives the texture mipmap levels when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _format = textureFormat;
        }

        /// <summary>The screen and render textures are blank, so the read pixels are blank too.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>
        /// An empty body here; in Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>An 8-bit RGB (RGB24) or RGBA PNG of the blank pixels.</summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = _format != TextureFormat.RGB24;
            int rowLength = 1 + width * (alpha ? 4 : 3);
            byte[] header = new byte[13];
            WriteBigEndian(header, 0, (uint)width);
            WriteBigEndian(header, 4, (uint)height);
            header[8] = 8;
            header[9] = (byte)(alpha ? 6 : 2);

            using MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                byte[] row = new byte[rowLength];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }

            using MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
            {
                chunk[4 + i] = (byte)type[i];
            }
            data.CopyTo(chunk, 8);
            WriteBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, data.Length + 4));
            stream.Write(chunk);
        }

        private static uint Crc32(byte[] bytes, int start, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = start; i < start + count; i++)
            {
                crc ^= bytes[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            return ~crc;
        }

        private static void WriteBigEndian(byte[] buffer, int offset, uint value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// depth is ignored here, unlike Unity, where it sets the bit count of the depth buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only stored here; in Unity setting it also makes that texture the current render target.
        /// </summary>
        public static RenderTexture active { get; set; }

        public void Release()
        {
        }
    }
}
