// Stand-in for Unity's assets and their loading: Texture/Texture2D/Sprite/Material/Shader/Font/AudioClip/
// TextAsset/Mesh, Resources (text assets from the output's Resources folder, prefabs from the host's table,
// a blank placeholder for missing art), AssetBundle (none).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's texture, sprite, material, font, audio, text and mesh assets, plus
    /// Resources and AssetBundle, with no GPU or audio device. Texture2D keeps its pixels in a
    /// managed array. LoadImage hands the bytes to the host's ImageDecoder hook and otherwise only
    /// reads the size from a PNG or JPEG header. Resources.Load asks PrefabProvider for prefabs and
    /// reads text files under Folder. For art types it returns blank placeholders cached by type
    /// and path.
    /// </summary>
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14, RGBA = 4, RGB = 3 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        /// <summary>The encoded image last loaded (PNG/JPEG), kept as it was given.</summary>
        public byte[] EncodedBytes { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color32[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { this.format = format; }
        /// <summary>
        /// Builds a new 4x4 white texture on every access, where Unity hands back one shared
        /// built-in texture.
        /// </summary>
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Enumerable.Repeat(new Color32(255, 255, 255, 255), 16).ToArray()); return t; } }
        public static Texture2D blackTexture => new Texture2D(4, 4);
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public Color[] GetPixels() => pixels.Select(p => (Color)p).ToArray();
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public void SetPixels32(Color32[] colors) { if (colors.Length != width * height) throw new ArgumentException("Array size must be at least width*height"); pixels = (Color32[])colors.Clone(); }
        public void SetPixels(Color[] colors) => SetPixels32(colors.Select(c => (Color32)c).ToArray());
        /// <summary>
        /// Does nothing here, since the pixels live only in the managed array; in Unity, Apply
        /// uploads pending pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; return true; }
        public bool Reinitialize(int w, int h) => Resize(w, h);
        /// <summary>
        /// Ignores its arguments and copies nothing, where Unity reads pixels from the active
        /// render target into this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>Takes an encoded image. Its size is read from a PNG or JPEG header; the pixels are decoded
        /// by ImageDecoder when the host installs one (else they stay blank).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            EncodedBytes = data;
            var decoded = ImageDecoder?.Invoke(data);
            if (decoded != null) { width = decoded.Value.width; height = decoded.Value.height; pixels = decoded.Value.pixels; return true; }
            // Without a decoder the stub only takes width and height from the header and leaves
            // every pixel blank, whereas Unity decodes the image itself.
            if (data[0] == 0x89 && data[1] == 0x50)
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            else if (data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    int marker = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3) { height = data[i + 5] << 8 | data[i + 6]; width = data[i + 7] << 8 | data[i + 8]; break; }
                    i += 2 + len;
                }
            }
            else return false;
            pixels = new Color32[Math.Max(0, width * height)];
            return true;
        }
        public bool LoadImage(byte[] data, bool markNonReadable) => LoadImage(data);
        /// <summary>
        /// Ignores the data and reports success, where Unity copies the raw bytes into the texture.
        /// </summary>
        public bool LoadRawTextureData(byte[] data) => true;
        /// <summary>Host hook: decodes an encoded image into pixels (bottom row first, as Unity keeps them).</summary>
        public static Func<byte[], (int width, int height, Color32[] pixels)?> ImageDecoder;
        /// <summary>
        /// Returns the bytes last given to LoadImage when there are any, so pixel edits made
        /// afterwards do not show; Unity encodes the current pixels.
        /// </summary>
        public byte[] EncodeToPNG() => EncodedBytes ?? Png.Encode(width, height, pixels);
        /// <summary>
        /// Gives PNG bytes, not the JPEG that Unity produces.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();
        public byte[] EncodeToJPG(int quality) => EncodeToPNG();
    }

    /// <summary>A minimal PNG writer (uncompressed deflate blocks) for EncodeToPNG.</summary>
    static class Png
    {
        public static byte[] Encode(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--) { raw.WriteByte(0); for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); } }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13]; BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr); Chunk(ms, "IDAT", z.ToArray()); Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; BE(len, 0, data.Length); s.Write(len);
            var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray(); s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (var b in td) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            crc ^= 0xFFFFFFFF; var c = new byte[4]; BE(c, 0, (int)crc); s.Write(c);
        }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable) => tex.LoadImage(data);
        public static byte[] EncodeToPNG(this Texture2D tex, int unused) => tex.EncodeToPNG();
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public struct WebCamDevice { public string name { get; set; } public bool isFrontFacing { get; set; } }
    /// <summary>The device camera: frames come from a picture file that the host names (FramesFile).</summary>
    public class WebCamTexture : Texture
    {
        public static Func<Texture2D> FrameSource;
        /// <summary>
        /// One fixed device named Camera, whatever hardware exists, where Unity lists the real
        /// cameras.
        /// </summary>
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera" } };
        public bool isPlaying { get; private set; }
        public string deviceName { get; set; }
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;
        public bool didUpdateThisFrame => isPlaying;
        public float requestedFPS { get; set; }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        Texture2D frame;
        int frameNumber = -1;
        public WebCamTexture() { }
        public WebCamTexture(string deviceName) : this() { this.deviceName = deviceName; }
        public WebCamTexture(int w, int h) : this() { requestedWidth = w; requestedHeight = h; }
        public WebCamTexture(string deviceName, int w, int h) : this(deviceName) { requestedWidth = w; requestedHeight = h; }
        public WebCamTexture(string deviceName, int w, int h, int fps) : this(deviceName, w, h) { }
        /// <summary>The camera's picture of this engine frame: width, height and pixels all come from it.</summary>
        Texture2D Frame()
        {
            if (isPlaying && frameNumber != Time.frameCount) { frame = FrameSource?.Invoke() ?? frame; frameNumber = Time.frameCount; }
            return frame;
        }
        public override int width { get => Frame()?.width ?? 16; set { } }
        public override int height { get => Frame()?.height ?? 16; set { } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public Color32[] GetPixels32() => Frame()?.GetPixels32() ?? new Color32[width * height];
        /// <summary>
        /// Ignores the passed array and returns a new one, where Unity fills the given array.
        /// </summary>
        public Color32[] GetPixels32(Color32[] colors) => GetPixels32();
        public Color[] GetPixels() => GetPixels32().Select(c => (Color)c).ToArray();
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
            => Create(texture, rect, pivot, pixelsPerUnit);
    }
    public enum SpriteMeshType { FullRect, Tight }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; if (source != null) foreach (var kv in source.props) props[kv.Key] = kv.Value; }
        public Material() { }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        public void SetColor(string n, Color c) => props[n] = c;
        public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
        public void SetFloat(string n, float f) => props[n] = f;
        /// <summary>
        /// Stores the value under the ID's decimal text, so GetFloat with the property's name does
        /// not find it; in Unity the ID and the name reach the same property.
        /// </summary>
        public void SetFloat(int id, float f) => props[id.ToString()] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) && v is float f ? f : 0f;
        public void SetInt(string n, int i) => props[n] = (float)i;
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Texture GetTexture(string n) => props.TryGetValue(n, out var v) ? v as Texture : null;
        public void SetVector(string n, Vector4 v) => props[n] = v;
        /// <summary>
        /// Sets mainTextureOffset whatever name is passed, where Unity sets the offset of the named
        /// texture property.
        /// </summary>
        public void SetTextureOffset(string n, Vector2 v) => mainTextureOffset = v;
        public void SetMatrix(string n, Matrix4x4 m) => props[n] = m;
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public class Font : Object
    {
        public Material material { get; set; }
        public bool dynamic => true;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public static event Action<Font> textureRebuilt { add { } remove { } }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        public int samples { get; set; }
        public int channels { get; set; } = 1;
        public int frequency { get; set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
        public bool LoadAudioData() => true;
    }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        public TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Bounds bounds { get; set; }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        /// <summary>The controller's transitions that a trigger takes: trigger -> the state it plays (a clip of that name).
        /// The host declares them with the scene content.</summary>
        public Dictionary<string, string> TriggerStates { get; set; } = new Dictionary<string, string>();
    }
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }
    public class AnimationEvent { public string functionName { get; set; } }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public static class Resources
    {
        /// <summary>Host hook: builds the prefab stored at a Resources path (the host's prefab table).</summary>
        public static Func<string, GameObject> PrefabProvider;
        /// <summary>Where Resources' text assets are read from (the build output's Resources folder).</summary>
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt", ".md" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                var prefab = LoadPrefab(path);
                if (prefab != null) return type == typeof(GameObject) || type == typeof(Object) ? prefab : (Object)prefab.GetComponent(type);
                if (type != typeof(Object)) return null;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                var text = LoadText(path);
                if (text != null || type == typeof(TextAsset)) return text;
                // An untyped load takes the asset's type from its file: a placeholder file stands for art.
                var file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Folder, path)))
                    ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Folder, path)), Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                if (file == null) return null;
                type = AssetTypeOf(Path.GetExtension(file).ToLowerInvariant());
                if (type == null) return null;
            }
            // Art types give a cached blank placeholder even when no file exists at the path,
            // while Unity's Resources.Load returns null for a missing asset.
            if (type == typeof(Sprite)) return Blank<Sprite>(path, () => Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f)));
            if (type == typeof(Texture2D) || type == typeof(Texture)) return Blank(path, () => new Texture2D(4, 4));
            if (type == typeof(Font)) return Blank(path, () => new Font());
            if (type == typeof(Material)) return Blank(path, () => new Material());
            if (type == typeof(AudioClip)) return Blank(path, () => new AudioClip { length = 1f });
            if (type == typeof(RuntimeAnimatorController)) return Blank(path, () => new RuntimeAnimatorController());
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return null;
            return null;
        }
        static Type AssetTypeOf(string extension)
        {
            switch (extension)
            {
                case ".ttf": case ".otf": case ".fontsettings": return typeof(Font);
                case ".png": case ".jpg": case ".jpeg": return typeof(Sprite);
                case ".wav": case ".mp3": case ".ogg": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                default: return null;
            }
        }
        static T Blank<T>(string path, Func<T> make) where T : Object
        {
            lock (loaded)
            {
                var key = typeof(T).Name + ":" + path;
                if (!loaded.TryGetValue(key, out var o) || !o) { o = make(); o.name = Path.GetFileName(path); loaded[key] = o; }
                return (T)o;
            }
        }
        static GameObject LoadPrefab(string path)
        {
            lock (loaded)
            {
                var key = "prefab:" + path;
                if (loaded.TryGetValue(key, out var o) && o) return (GameObject)o;
                var go = PrefabProvider?.Invoke(path);
                if (go != null) loaded[key] = go;
                return go;
            }
        }
        static TextAsset LoadText(string path)
        {
            foreach (var ext in textExtensions)
            {
                var f = Path.Combine(Folder, path + ext);
                if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(Folder, path);
            // Only text assets can be listed; for any other type the stub returns an empty array,
            // where Unity loads every asset of that type under the path.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Select(f => (T)(Object)new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
        public static ResourceRequest LoadAsync(string path) => LoadAsync<Object>(path);
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
        public static void UnloadAsset(Object asset) { }
    }

    /// <summary>No asset bundles ship with this build: loading one gives null.</summary>
    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => null;
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest();
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
        public T LoadAsset<T>(string name) where T : Object => null;
        public Object LoadAsset(string name) => null;
        public string[] GetAllScenePaths() => new string[0];
        public string[] GetAllAssetNames() => new string[0];
        public bool isStreamedSceneAssetBundle => false;
        public void Unload(bool unloadAllLoadedObjects) { }
    }
    public class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle => null; }
}
