// Stand-in for the engine's assets and their loading: Resources (a prefab path
// gives a content object holding the script class of its name; a texture, sprite, material, font or
// audio path a blank asset; a text asset the data file the project ships), AssetBundle, and the
// blank asset types. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] internal int m_Width = 2, m_Height = 2;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public Vector2 texelSize => new Vector2(1f / width, 1f / height);
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ETC2_RGB = 45, ETC2_RGBA8 = 47, ASTC_4x4 = 48, ASTC_RGB_4x4 = 48, ASTC_6x6 = 50, ASTC_RGB_6x6 = 50, ASTC_RGBA_4x4 = 54, ASTC_RGBA_6x6 = 56 }

    public class Texture2D : Texture
    {
        byte[] m_Data;
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>
        /// Unity hands back one shared 4×4 texture, but this stub makes a new one on each access.
        /// blackTexture reads as white through GetPixel and GetPixels, like every texture here.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);
        /// <summary>Keeps the bytes; a PNG's size is read from its header.</summary>
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null) return false;
            m_Data = data;
            // Unity decodes PNG or JPG and returns false on bytes it cannot read. This stub
            // accepts any non-null bytes and decodes nothing. Only a PNG changes the size: bytes
            // 16–19 and 20–23 of its IHDR chunk are read big-endian as width and height, so a JPG
            // keeps the old size.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
        public void LoadRawTextureData(byte[] data) => m_Data = data;
        public byte[] GetRawTextureData() => m_Data ?? new byte[0];
        /// <summary>
        /// Returns the bytes last given to LoadImage or LoadRawTextureData unchanged, where Unity
        /// encodes the texture's pixels.
        /// </summary>
        public byte[] EncodeToPNG() => m_Data ?? new byte[0];
        public byte[] EncodeToJPG() => m_Data ?? new byte[0];
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { m_Width = w; m_Height = h; return true; }
        /// <summary>
        /// No pixels are kept, unlike Unity: reads give white and writes are dropped.
        /// </summary>
        public Color GetPixel(int x, int y) => Color.white;
        public Color[] GetPixels() => Enumerable.Repeat(Color.white, width * height).ToArray();
        public Color32[] GetPixels32() => Enumerable.Repeat((Color32)Color.white, width * height).ToArray();
        public void SetPixel(int x, int y, Color c) { }
        public void SetPixels(Color[] c) { }
        public void SetPixels32(Color32[] c) { }
        public void ReadPixels(Rect source, int x, int y) { }
        public void Compress(bool highQuality) { }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public Rect textureRect => rect;
        public Vector4 border => Vector4.zero;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
        internal static Sprite Blank(string name) { var t = new Texture2D(2, 2) { name = name }; var s = Create(t, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)); s.name = name; return s; }
    }
    public enum SpriteMeshType { FullRect, Tight }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { if (source != null) { shader = source.shader; color = source.color; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; } }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public string[] shaderKeywords { get; set; } = new string[0];
        /// <summary>
        /// Always true, where Unity answers false for a property the shader lacks.
        /// </summary>
        public bool HasProperty(string name) => true;
        public bool HasProperty(int id) => true;
        public void SetFloat(string name, float v) => m_Props[name] = v;
        public void SetFloat(int id, float v) => m_Props[id.ToString()] = v;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public float GetFloat(int id) => GetFloat(id.ToString());
        public void SetInt(string name, int v) => m_Props[name] = v;
        public int GetInt(string name) => m_Props.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetColor(string name, Color c) => m_Props[name] = c;
        public void SetColor(int id, Color c) => m_Props[id.ToString()] = c;
        public Color GetColor(string name) => m_Props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public void SetVector(string name, Vector4 v) => m_Props[name] = v;
        public void SetVector(int id, Vector4 v) => m_Props[id.ToString()] = v;
        public Vector4 GetVector(string name) => m_Props.TryGetValue(name, out var v) && v is Vector4 x ? x : Vector4.zero;
        public void SetTexture(string name, Texture t) => m_Props[name] = t;
        public void SetTexture(int id, Texture t) => m_Props[id.ToString()] = t;
        public Texture GetTexture(string name) => m_Props.TryGetValue(name, out var v) ? v as Texture : null;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
        public void SetPass(int pass) { }
        /// <summary>
        /// Copies nothing, unlike Unity.
        /// </summary>
        public void CopyPropertiesFromMaterial(Material m) { }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public bool dynamic => true;
        public int fontSize => 14;
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal) { info = new CharacterInfo { advance = size > 0 ? size : 14 }; return true; }
    }
    public struct CharacterInfo { public int advance; public int index; public int size; public int glyphWidth, glyphHeight, minX, maxX, minY, maxY; }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;
        public int samples => (int)(length * frequency);
        public int frequency => 44100;
        public int channels => 2;
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => Encoding.UTF8.GetString(m_Bytes);
        public byte[] bytes => m_Bytes;
        public override string ToString() => text;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public void Clear() { }
        public void RecalculateBounds() { }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        internal static void ResetAssets() => s_Assets.Clear();

        /// <summary>The folder that holds the data files the project ships for Resources.Load of a text
        /// asset: the setting STANDIN_RESOURCES, else Resources beside the program.</summary>
        public static string DataFolder => Environment.GetEnvironmentVariable("STANDIN_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, GuessType(path));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// A path with no asset behind it still gives an object here for a prefab, sprite, texture,
        /// material, font or audio clip type, where Unity's Resources.Load returns null. Of these,
        /// only a text asset with no data file gives null. A made asset is cached under its type
        /// name and path, so later loads return the same object.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (type == null || type == typeof(Object)) type = GuessType(path);
            var key = type.Name + ":" + path;
            if (s_Assets.TryGetValue(key, out var cached) && cached != null) return cached;
            var asset = Make(path, type);
            if (asset != null) s_Assets[key] = asset;
            return asset;
        }
        public static ResourceRequest LoadAsync(string path) { var r = new ResourceRequest { asset = Load(path) }; r.Complete(); return r; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { var r = new ResourceRequest { asset = Load<T>(path) }; r.Complete(); return r; }
        /// <summary>
        /// Always empty, where Unity returns every asset under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static Object[] LoadAll(string path) => new Object[0];
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static void UnloadAsset(Object asset) { }

        static Type GuessType(string path)
        {
            var first = path.Split('/')[0].ToLowerInvariant();
            if (first.Contains("texture") || first.Contains("image")) return typeof(Texture2D);
            if (first.Contains("sprite")) return typeof(Sprite);
            if (first.Contains("material")) return typeof(Material);
            if (first.Contains("font")) return typeof(Font);
            if (first.Contains("sound") || first.Contains("audio")) return typeof(AudioClip);
            if (DataFile(path) != null) return typeof(TextAsset);
            return typeof(GameObject);
        }

        static string DataFile(string path)
        {
            var dir = Path.Combine(DataFolder, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
        }

        internal static Object Make(string path, Type type)
        {
            var name = path.Split('/').Last();
            if (type == typeof(GameObject)) return Prefab(name);
            if (type == typeof(TextAsset)) { var f = DataFile(path); return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = name }; }
            if (type == typeof(Sprite)) return Sprite.Blank(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(Font)) return new Font(name);
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (typeof(Component).IsAssignableFrom(type)) return Prefab(name).GetComponent(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            return null;
        }

        /// <summary>A prefab: a content asset named after the path's last part, holding the script class of that name.</summary>
        internal static GameObject Prefab(string name)
        {
            var go = new GameObject(name, true) { m_IsContent = true };
            var script = Engine.ScriptAssemblies.SelectMany(Engine.SafeTypes).FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
            if (script != null) go.AddComponent(script);
            return go;
        }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        string m_Path;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            var b = new AssetBundle { m_Path = path, name = Path.GetFileName(path) };
            s_Loaded.Add(b);
            return b;
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { var b = new AssetBundle(); s_Loaded.Add(b); return b; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) { var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) }; r.Complete(); return r; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in s_Loaded.ToArray()) b.Unload(unloadAllObjects); }
        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.ToArray();
        public bool isStreamedSceneAssetBundle => false;
        public Object LoadAsset(string name) => LoadAsset(name, typeof(GameObject));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        /// <summary>
        /// Makes an asset from the name as Resources does, without reading the bundle file. Unity
        /// returns null for a name that is not in the bundle, and Contains below answers true for
        /// any name.
        /// </summary>
        public Object LoadAsset(string name, Type type) => Resources.Make(name, type);
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { var r = new AssetBundleRequest { asset = LoadAsset<T>(name) }; r.Complete(); return r; }
        public Object[] LoadAllAssets() => new Object[0];
        public T[] LoadAllAssets<T>() where T : Object => new T[0];
        public string[] GetAllAssetNames() => new string[0];
        public bool Contains(string name) => true;
        public void Unload(bool unloadAllLoadedObjects) { s_Loaded.Remove(this); m_Destroyed = true; }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public class AssetBundleRequest : AsyncOperation { public Object asset { get; internal set; } }
}
