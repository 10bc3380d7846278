// Stand-in for Unity's Renderer, MeshRenderer, SpriteRenderer, Material, Shader, Texture, Texture2D, RenderTexture,
// TextureFormat and Font: written from this project's callers, not from Unity's code. Nothing is drawn; materials keep
// their values by property name, and a texture is a blank image of its size.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] internal Material m_Material;
        [SerializeField] internal bool m_Enabled = true;
        [NonSerialized] bool ownsMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>The material as assigned, shared with whatever else uses it.</summary>
        public Material sharedMaterial
        {
            get { return m_Material; }
            set { m_Material = value; ownsMaterial = false; }
        }

        /// <summary>This renderer's own copy: the first read clones the assigned material, later reads give that copy.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) : new Material("Default-Material");
                    ownsMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; ownsMaterial = false; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Material : Object
    {
        [NonSerialized] readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        [NonSerialized] readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        [NonSerialized] readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        [NonSerialized] readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        /// <summary>A new material with no values set (the host builds its materials with this).</summary>
        public Material(string name) { this.name = name; }

        /// <summary>A copy of source with all its values.</summary>
        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.colors) colors[pair.Key] = pair.Value;
            foreach (var pair in source.offsets) offsets[pair.Key] = pair.Value;
            foreach (var pair in source.scales) scales[pair.Key] = pair.Value;
            foreach (var pair in source.textures) textures[pair.Key] = pair.Value;
        }

        /// <summary>The "_MainTex" texture.</summary>
        public Texture mainTexture
        {
            get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }

        public void SetColor(string name, Color value) { colors[name] = value; }

        /// <summary>The colour set under name; all zero if none was set.</summary>
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }

        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

        public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f); }

        public void SetTextureScale(string name, Vector2 value) { scales[name] = value; }

        public Vector2 GetTextureScale(string name) { Vector2 v; return scales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f); }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, float> globalFloats = new Dictionary<string, float>();

        public static void SetGlobalFloat(string name, float value) { globalFloats[name] = value; }

        internal static void Reset() { globalFloats.Clear(); }
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank image of its size: pixels are never kept, so every pixel is black.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Copies from RenderTexture.active; what is rendered is blank, so the image stays blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        /// <summary>A real PNG file of the image: 8-bit RGB, width x height, all black.</summary>
        public byte[] EncodeToPNG()
        {
            var file = new MemoryStream();
            file.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            var header = new byte[13];
            PutBigEndian(header, 0, (uint)width);
            PutBigEndian(header, 4, (uint)height);
            header[8] = 8;   // bits per sample
            header[9] = 2;   // colour type: RGB
            header[10] = 0;  // deflate
            header[11] = 0;  // adaptive filtering
            header[12] = 0;  // no interlace
            WriteChunk(file, "IHDR", header);

            var data = new MemoryStream();
            using (var zlib = new ZLibStream(data, CompressionLevel.Optimal, true))
            {
                // Each row: filter byte 0, then 3 bytes a pixel.
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) zlib.Write(row, 0, row.Length);
            }
            WriteChunk(file, "IDAT", data.ToArray());
            WriteChunk(file, "IEND", new byte[0]);
            return file.ToArray();
        }

        static void PutBigEndian(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        static void WriteChunk(Stream file, string type, byte[] content)
        {
            var length = new byte[4];
            PutBigEndian(length, 0, (uint)content.Length);
            file.Write(length, 0, 4);
            var typed = new byte[4 + content.Length];
            for (int i = 0; i < 4; i++) typed[i] = (byte)type[i];
            Buffer.BlockCopy(content, 0, typed, 4, content.Length);
            file.Write(typed, 0, typed.Length);
            var crc = new byte[4];
            PutBigEndian(crc, 0, Crc32(typed));
            file.Write(crc, 0, 4);
        }

        static uint[] crcTable;

        /// <summary>The CRC-32 that PNG chunks carry (polynomial 0xEDB88320, reflected).</summary>
        static uint Crc32(byte[] bytes)
        {
            if (crcTable == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in bytes) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The render texture that ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
}
