// Stand-in for the Unity engine: Resources (text files beside the program, or assets the host registered),
// TextAsset, Texture/Texture2D, Sprite and WWW (reads a local file, done on the next frame; a PNG gives a texture of its size).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes" };

        /// <summary>A text file Application.dataPath/Resources/PATH(.txt|.xml|.json|.bytes) as a TextAsset; else the asset
        /// registered under PATH with Engine.RegisterAsset; else null.</summary>
        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path is null) return null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in textExtensions)
                {
                    string file = Path.Combine(Application.dataPath ?? "", "Resources", path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                }
            }
            return Runtime.assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset) && asset ? asset : null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text
        {
            get
            {
                int bom = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_bytes, bom, m_bytes.Length - bom);
            }
        }

        public override string ToString() => text;
    }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public virtual int width { get => m_width; }
        public virtual int height { get => m_height; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { m_width = width; m_height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture is not null ? texture.name : "" };

        /// <summary>A blank placeholder sprite (used by Engine.BlankSprite).</summary>
        internal static Sprite Blank(string name) => Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
    }

    /// <summary>Reads a local file, done on the next frame: url is "file://" + path or a path.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly byte[] m_bytes;
        readonly Texture2D m_texture;
        readonly long m_frame = Time.s_frame;

        public WWW(string url)
        {
            string path = url ?? "";
            if (path.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(5).TrimStart('/');
                if (!(path.Length > 1 && path[1] == ':')) path = "/" + path;
            }
            try { m_bytes = File.ReadAllBytes(path); }
            catch (Exception) { m_bytes = new byte[0]; }
            string n = Path.GetFileNameWithoutExtension(path);
            // A PNG keeps its width and height big-endian at bytes 16..23.
            bool png = m_bytes.Length >= 24 && m_bytes[1] == 'P' && m_bytes[2] == 'N' && m_bytes[3] == 'G';
            m_texture = new Texture2D(png ? BigEndian(16) : 0, png ? BigEndian(20) : 0) { name = n };
        }

        int BigEndian(int i) => (m_bytes[i] << 24) | (m_bytes[i + 1] << 16) | (m_bytes[i + 2] << 8) | m_bytes[i + 3];

        public bool isDone => Time.s_frame > m_frame;
        public override bool keepWaiting => !isDone;

        /// <summary>An 8x8 placeholder until the request is done.</summary>
        public Texture2D texture => isDone ? m_texture : new Texture2D(8, 8);

        /// <summary>Nothing native is held here.</summary>
        public void Dispose() { }
    }
}
