// Stand-in for the UnityEngine asset types: Texture, Texture2D, RenderTexture, Sprite, Material, Shader,
// MaterialPropertyBlock, TextAsset, ScreenCapture. Blank placeholders that keep what is set on them.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32 }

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

        public void SetPixels32(Color32[] colors)
        {
            var p = Pixels;
            if (colors == null || colors.Length != p.Length) throw new ArgumentException("Array size must be at least width*height");
            Array.Copy(colors, p, p.Length);
        }

        // Reads from the screen, which the stand-in never draws: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
        public void Compress(bool highQuality) { }

        // The kept pixels as raw RGBA bytes: nothing reads them as an image.
        public byte[] EncodeToPNG()
        {
            var p = Pixels;
            var bytes = new byte[p.Length * 4];
            for (int i = 0; i < p.Length; i++) { bytes[4 * i] = p[i].r; bytes[4 * i + 1] = p[i].g; bytes[4 * i + 2] = p[i].b; bytes[4 * i + 3] = p[i].a; }
            return bytes;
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
    }

    public static class ScreenCapture
    {
        // The stand-in renderer has no screen to capture: nothing is written.
        public static void CaptureScreenshot(string filename) { }
    }

    public class Sprite : Object
    {
        // pivot is normalized in Create and in pixels on the sprite, as in Unity.
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly List<string> names = new List<string>();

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

        public bool HasProperty(string name) => Props.ContainsKey(name);

        public Color GetColor(string name) => Get(name, Color.white);
        public void SetColor(string name, Color value) => Props[name] = value;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            foreach (var kv in other.props) props[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float value) => props[name] = value;
        public void SetFloat(int nameID, float value) => SetFloat(Shader.IdToName(nameID), value);
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetColor(int nameID, Color value) => SetColor(Shader.IdToName(nameID), value);
    }

    // Text or bytes, set by the Resources loader or the caller.
    public class TextAsset : Object
    {
        string textValue;
        byte[] bytesValue;

        public TextAsset() { }

        public string text
        {
            get => textValue ?? (bytesValue != null ? Encoding.UTF8.GetString(bytesValue) : "");
            set { textValue = value; bytesValue = null; }
        }

        public override string ToString() => text;
    }
}
