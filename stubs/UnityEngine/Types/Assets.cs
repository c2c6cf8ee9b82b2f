// Stand-in for the UnityEngine asset types: Texture, Texture2D, RenderTexture, Sprite, Material, Shader,
// MaterialPropertyBlock, Font, TextAsset, ScreenCapture. Blank placeholders that keep what is set on them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }

    public class Texture : Object
    {
        internal int widthValue, heightValue;
        public virtual int width { get => widthValue; set => widthValue = value; }
        public virtual int height { get => heightValue; set => heightValue = value; }
    }

    // Pixels are kept (bottom row first, as in Unity); nothing is ever drawn into them by the stand-in renderer.
    public class Texture2D : Texture
    {
        Color32[] pixels;
        int pixelsOwner;

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        public Texture2D() { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            widthValue = width;
            heightValue = height;
            format = textureFormat;
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }

        Color32[] Pixels
        {
            get
            {
                int n = Math.Max(0, width * height);
                if (pixels == null || pixels.Length != n || pixelsOwner != instanceId)
                {
                    var p = new Color32[n];
                    if (pixels != null) Array.Copy(pixels, p, Math.Min(n, pixels.Length));
                    pixels = p;
                    pixelsOwner = instanceId;
                }
                return pixels;
            }
        }

        public Color32[] GetPixels32() => (Color32[])Pixels.Clone();
        public Color32[] GetPixels32(int miplevel) => GetPixels32();

        public void SetPixels32(Color32[] colors)
        {
            var p = Pixels;
            if (colors == null || colors.Length != p.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, p, p.Length);
        }

        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < width && y < height ? (Color)Pixels[y * width + x] : Color.clear;
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) Pixels[y * width + x] = color; }

        // Reads from the screen, which the stand-in never draws: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public void Compress(bool highQuality) { }

        // An RGBA PNG of the kept pixels.
        public byte[] EncodeToPNG()
        {
            int w = width, h = height;
            var p = Pixels;
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + w * 4];
                for (int y = h - 1; y >= 0; y--)
                {
                    for (int x = 0; x < w; x++)
                    {
                        var c = p[y * w + x];
                        int o = 1 + x * 4;
                        row[o] = c.r; row[o + 1] = c.g; row[o + 2] = c.b; row[o + 3] = c.a;
                    }
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            var ihdr = new byte[13];
            Png.BE(ihdr, 0, (uint)w);
            Png.BE(ihdr, 4, (uint)h);
            ihdr[8] = 8; ihdr[9] = 6;
            Png.Chunk(png, "IHDR", ihdr);
            Png.Chunk(png, "IDAT", raw.ToArray());
            Png.Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
    }

    static class Png
    {
        static uint[] table;

        internal static void BE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        internal static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = Crc(Crc(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            BE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(uint c, byte[] b, int off, int len)
        {
            if (table == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint v = n;
                    for (int k = 0; k < 8; k++) v = (v & 1) != 0 ? 0xEDB88320u ^ (v >> 1) : v >> 1;
                    t[n] = v;
                }
                table = t;
            }
            for (int i = off; i < off + len; i++) c = table[(c ^ b[i]) & 0xFF] ^ (c >> 8);
            return c;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        public int depth { get; set; }

        public RenderTexture() { }
        public RenderTexture(int width, int height, int depth)
        {
            widthValue = width;
            heightValue = height;
            this.depth = depth;
        }

        public bool Create() => true;
        public void Release() { }
    }

    public static class ScreenCapture
    {
        // The stand-in renderer has no screen to capture: nothing is written.
        public static void CaptureScreenshot(string filename) { }
        public static void CaptureScreenshot(string filename, int superSize) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;
        public Vector4 border { get; set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        // pivot is normalized in Create and in pixels on the sprite, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite
        {
            texture = texture,
            rect = rect,
            pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
            pixelsPerUnit = pixelsPerUnit,
            name = ""
        };
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> names = new List<string>();

        public static Shader Find(string name) => new Shader { name = name };

        public static int PropertyToID(string name)
        {
            name ??= "";
            if (!ids.TryGetValue(name, out int id))
            {
                id = names.Count;
                ids[name] = id;
                names.Add(name);
            }
            return id;
        }

        internal static string IdToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    // Named properties; a property exists once something set it. A missing color reads white.
    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        int propsOwner;

        public Shader shader { get; set; }

        public Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            props = new Dictionary<string, object>(source.Props);
        }

        // A copy made by Instantiate gets its own properties on first use.
        Dictionary<string, object> Props
        {
            get
            {
                if (propsOwner != instanceId) { props = new Dictionary<string, object>(props); propsOwner = instanceId; }
                return props;
            }
        }

        T Get<T>(string name, T missing) => Props.TryGetValue(name, out var v) && v is T t ? t : missing;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public bool HasProperty(string name) => Props.ContainsKey(name);
        public bool HasProperty(int nameID) => HasProperty(Shader.IdToName(nameID));

        public Color GetColor(string name) => Get(name, Color.white);
        public Color GetColor(int nameID) => GetColor(Shader.IdToName(nameID));
        public void SetColor(string name, Color value) => Props[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.IdToName(nameID), value);

        public float GetFloat(string name) => Get(name, 0f);
        public float GetFloat(int nameID) => GetFloat(Shader.IdToName(nameID));
        public void SetFloat(string name, float value) => Props[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.IdToName(nameID), value);

        public int GetInt(string name) => (int)GetFloat(name);
        public void SetInt(string name, int value) => SetFloat(name, value);

        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTexture(string name, Texture value) => Props[name] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public bool isEmpty => props.Count == 0;
        public void Clear() => props.Clear();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (var kv in other.props) props[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.IdToName(nameID), value);
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public float GetFloat(int nameID) => GetFloat(Shader.IdToName(nameID));
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.IdToName(nameID), value);
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
        public Color GetColor(int nameID) => GetColor(Shader.IdToName(nameID));
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    // Text or bytes, set by the Resources loader or the caller.
    public class TextAsset : Object
    {
        string textValue;
        byte[] bytesValue;

        public TextAsset() { }
        public TextAsset(string text) { textValue = text; }

        public string text
        {
            get => textValue ?? (bytesValue != null ? Encoding.UTF8.GetString(bytesValue) : "");
            set { textValue = value; bytesValue = null; }
        }

        public byte[] bytes
        {
            get => bytesValue ?? Encoding.UTF8.GetBytes(textValue ?? "");
            set { bytesValue = value; textValue = null; }
        }

        public override string ToString() => text;
    }
}
