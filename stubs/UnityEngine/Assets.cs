// Stand-in for Unity's assets and engine components (no Unity here): textures, sprites, audio, animator, canvas, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        internal int w, h;
        public virtual int width { get { return w; } set { w = value; } }
        public virtual int height { get { return h; } set { h = value; } }
    }

    // A texture keeps its encoded bytes only; LoadImage reads the size from a PNG or JPEG header.
    public class Texture2D : Texture
    {
        byte[] encoded;

        public Texture2D(int width, int height) { w = width; h = height; }

        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            int iw, ih;
            if (!ReadSize(data, out iw, out ih)) return false;
            encoded = (byte[])data.Clone();
            w = iw;
            h = ih;
            return true;
        }

        /// <summary>
        /// Returns the bytes last given to LoadImage unchanged, so a loaded JPEG comes back as JPEG
        /// data, while Unity encodes the texture's pixels as PNG. With nothing loaded it gives a
        /// fixed 1x1 PNG whatever width and height were set.
        /// </summary>
        public byte[] EncodeToPNG() { return encoded != null ? (byte[])encoded.Clone() : BlankPng(); }

        internal static bool ReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // A 1x1 transparent PNG.
        static byte[] BlankPng()
        {
            return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture.name };
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader, where Unity's Shader.Find returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(Shader shader) { name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.properties) properties[kv.Key] = kv.Value;
        }

        /// <summary>
        /// The value is only recorded, and nothing here reads it back to affect drawing.
        /// </summary>
        public void SetInt(string name, int value) { properties[name] = value; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        double playingUntil = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        // Plays for the clip's length in game time (forever when looping).
        public bool isPlaying
        {
            get { return playingUntil >= 0 && isActiveAndEnabled && (loop || Time.timeAsDouble < playingUntil); }
        }

        public void Play() { playingUntil = Time.timeAsDouble + (clip != null ? clip.length : 0f); }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    // Nothing is drawn here, so playing a state changes nothing that the code reads.
    public sealed class Animator : Behaviour
    {
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    // Resources: files in Resources.directory (when set) by name; otherwise a blank asset of the asked type, or null.
    public static class Resources
    {
        public static string directory { get; set; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// When no file matches, textures, sprites, audio clips, text assets and materials come
        /// back as blank assets named after the last path segment, where Unity returns null for a
        /// missing resource.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found = FromFile(path, systemTypeInstance);
            if (found != null) return found;
            Object blank = Blank(systemTypeInstance);
            if (blank != null) blank.name = Path.GetFileName(path);
            return blank;
        }

        public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            Engine.Post(() => { request.loaded = Load(path, type); request.Complete(); });
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            Engine.Post(op.Complete);
            return op;
        }

        static Object FromFile(string path, Type type)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory)) return null;
            string dir = Path.Combine(directory, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                byte[] bytes = File.ReadAllBytes(file);
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset = null;
                if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                    asset = type == typeof(Sprite) ? (Object)Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
                }
                else if (ext == ".txt" || ext == ".json" || ext == ".bytes" || ext == ".csv" || ext == ".xml") asset = new TextAsset(bytes);
                if (asset != null && type.IsInstanceOfType(asset)) { asset.name = Path.GetFileName(path); return asset; }
            }
            return null;
        }

        static Object Blank(Type type)
        {
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1);
            if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            if (type == typeof(AudioClip)) return new AudioClip();
            if (type == typeof(TextAsset)) return new TextAsset("");
            if (type == typeof(Material)) return new Material((Shader)null);
            return null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
}
