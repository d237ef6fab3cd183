// Stand-in for Unity's platform services: Debug, Application, Screen, SystemInfo, Input, PlayerPrefs (kept in
// a file under persistentDataPath), JsonUtility (public and [SerializeField] fields), IMGUI (inert).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = false;
        /// <summary>Where the game's log lines go; the host may silence or capture them.</summary>
        public static Action<string> Sink = s => Console.Error.WriteLine(s);
        public static bool unityLoggerEnabled = true;
        static void Write(string level, object message) { if (unityLoggerEnabled) Sink?.Invoke(level + (message?.ToString() ?? "Null")); }
        public static void Log(object message) => Write("", message);
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogWarning(object message, Object context) => Write("Warning: ", message);
        public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogError(object message, Object context) => Write("Error: ", message);
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
        public static void LogException(Exception e) => Write("Exception: ", e);
        public static void LogException(Exception e, Object context) => Write("Exception: ", e);
        public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d = 0) { }
        public static void DrawRay(Vector3 a, Vector3 dir) { }
        public static void DrawRay(Vector3 a, Vector3 dir, Color c, float d = 0) { }
        public static void Break() { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        static string persistent;
        /// <summary>A host setting: where the game keeps its files (a device's app folder).</summary>
        public static string persistentDataPath
        {
            // When no folder has been set, the getter uses a "game-persistent" folder under the
            // system temp directory and creates the folder on every read.
            get
            {
                if (persistent == null) persistent = Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            // Unlike Unity, where persistentDataPath is read-only, the host can set it here. The
            // setter also drops the cached PlayerPrefs, so the next access reads PlayerPrefs.json
            // from the new folder.
            set { persistent = value; PlayerPrefs.Reload(); }
        }
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string temporaryCachePath => Path.Combine(persistentDataPath, "Cache");
        public static string version { get; set; } = "1.0.0";
        public static string identifier { get; set; } = "com.example.codinggame";
        public static string productName { get; set; } = "Coding Game";
        public static string companyName { get; set; } = "Example";
        public static string unityVersion => "2019.4.0f1";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isFocused => true;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static bool isQuitting { get; private set; }
        /// <summary>Every URL the game opens, in order (printed too).</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Unlike Unity, which opens the URL in the system browser, this stub only adds it to
        /// OpenedUrls and passes a line to EngineHost.Output.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); EngineHost.Output("OpenURL: " + url); }
        /// <summary>
        /// Unity closes the player here, but this stub only sets isQuitting and calls
        /// EngineHost.Broadcast with "OnApplicationQuit", so the process keeps running.
        /// </summary>
        public static void Quit() { isQuitting = true; EngineHost.Broadcast("OnApplicationQuit"); }
        /// <summary>
        /// The exit code is ignored here.
        /// </summary>
        public static void Quit(int exitCode) => Quit();
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode) => new AsyncOperation();
        /// <summary>
        /// This always returns true, and RequestUserAuthorization never asks the user anything. In
        /// Unity the answer depends on the permission the user has granted.
        /// </summary>
        public static bool HasUserAuthorization(UserAuthorization mode) => true;
        /// <summary>
        /// Handlers added here are dropped and never called, whereas Unity calls them when the
        /// player quits.
        /// </summary>
        public static event Action quitting { add { } remove { } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static float dpi { get; set; } = 160;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Rect safeArea => new Rect(0, 0, width, height);
        /// <summary>
        /// Unity applies a new resolution once the current frame finishes, but here width, height
        /// and fullScreen change at once.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SystemInfo
    {
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string deviceModel => "Desktop";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
        public static string deviceUniqueIdentifier { get; set; } = "00000000000000000000000000000000";
        public static int systemMemorySize => 8192;
        public static string graphicsDeviceName => "None";
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323, Mouse1, Mouse2 }

    /// <summary>Pointer and key state; the host sets what a person's hand would do.</summary>
    public static class Input
    {
        public static readonly List<Touch> CurrentTouches = new List<Touch>();
        public static readonly HashSet<int> ButtonsHeld = new HashSet<int>(), ButtonsDown = new HashSet<int>(), ButtonsUp = new HashSet<int>();
        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>(), KeysDown = new HashSet<KeyCode>();
        public static int touchCount => CurrentTouches.Count;
        public static Touch[] touches => CurrentTouches.ToArray();
        public static Touch GetTouch(int index) => CurrentTouches[index];
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => false;
        public static bool GetMouseButton(int b) => ButtonsHeld.Contains(b);
        public static bool GetMouseButtonDown(int b) => ButtonsDown.Contains(b);
        public static bool GetMouseButtonUp(int b) => ButtonsUp.Contains(b);
        public static bool GetKey(KeyCode k) => KeysHeld.Contains(k);
        public static bool GetKeyDown(KeyCode k) => KeysDown.Contains(k);
        /// <summary>
        /// GetKeyUp, the string overload of GetKeyDown and GetAxis always report no input (false or
        /// 0), whatever the host puts in the key and button sets. Unity reads them from real input.
        /// </summary>
        public static bool GetKeyUp(KeyCode k) => false;
        public static bool GetKeyDown(string k) => false;
        public static float GetAxis(string axis) => 0f;
        public static Vector3 acceleration => Vector3.zero;
        public static bool anyKeyDown => KeysDown.Count > 0 || ButtonsDown.Count > 0;
    }

    /// <summary>Kept in a JSON file under persistentDataPath, so state lasts between runs as on a device.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Load();
                return values;
            }
        }
        internal static void Reload() { values = null; }
        static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = FilePath;
            if (!File.Exists(loadedFrom)) return;
            var node = JsonNode.Parse(File.ReadAllText(loadedFrom)) as JsonObject;
            if (node == null) return;
            foreach (var kv in node)
            {
                var o = kv.Value as JsonObject;
                if (o == null) continue;
                var t = (string)o["t"];
                values[kv.Key] = t == "i" ? (object)(int)o["v"] : t == "f" ? (object)(float)o["v"] : (string)o["v"];
            }
        }
        public static void Save()
        {
            var o = new JsonObject();
            foreach (var kv in Values)
                o[kv.Key] = new JsonObject { ["t"] = kv.Value is int ? "i" : kv.Value is float ? "f" : "s", ["v"] = JsonValue.Create(kv.Value) };
            File.WriteAllText(FilePath, o.ToJsonString());
        }
        /// <summary>
        /// Unity keeps PlayerPrefs changes in memory until Save or a normal quit. Here every set,
        /// and each DeleteKey that removes a key, rewrites the whole file at once.
        /// </summary>
        static void Set(string key, object v) { Values[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    /// <summary>Unity's JSON serializer: public and [SerializeField] fields of [Serializable] classes,
    /// arrays and lists, nested objects; properties and dictionaries are skipped.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var node = JsonNode.Parse(json, documentOptions: new JsonDocumentOptions { AllowTrailingCommas = true });
            if (!(node is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
            var target = NewObject(type);
            Fill(target, o);
            return target;
        }
        // As Unity's serializer, a class without a parameterless constructor is made without running one.
        static object NewObject(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        public static void FromJsonOverwrite(string json, object target)
        {
            if (JsonNode.Parse(json) is JsonObject o) Fill(target, o);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(ScriptableObject); x = x.BaseType) chain.Insert(0, x);
            foreach (var x in chain)
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
        }
        static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || IsList(t) || t.IsDefined(typeof(SerializableAttribute)) || t.Namespace == "UnityEngine";
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static JsonNode Write(object v)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is string s) return JsonValue.Create(s);
            if (v is bool b) return JsonValue.Create(b);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is float f) return JsonValue.Create(f);
            if (v is double d) return JsonValue.Create(d);
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v));
            if (v is IList list)
            {
                var a = new JsonArray();
                foreach (var item in list) a.Add(Write(item) ?? (item == null && list.GetType().GetElementType() == typeof(string) ? JsonValue.Create("") : null));
                return a;
            }
            if (v is Object uo && !(v is ScriptableObject) && !(v is MonoBehaviour)) return new JsonObject { ["instanceID"] = uo.GetInstanceID() };
            var o = new JsonObject();
            foreach (var fi in Fields(t))
            {
                if (!Serializable(fi.FieldType)) continue;
                var fv = fi.GetValue(v);
                if (fv == null)
                {
                    if (fi.FieldType == typeof(string)) o[fi.Name] = "";
                    else if (fi.FieldType.IsArray || IsList(fi.FieldType)) o[fi.Name] = new JsonArray();
                    else if (!typeof(Object).IsAssignableFrom(fi.FieldType)) o[fi.Name] = Write(Activator.CreateInstance(fi.FieldType, true));
                    continue;
                }
                o[fi.Name] = Write(fv);
            }
            return o;
        }

        static void Fill(object target, JsonObject o)
        {
            foreach (var fi in Fields(target.GetType()))
            {
                if (!o.TryGetPropertyValue(fi.Name, out var n)) continue;
                try { fi.SetValue(target, Read(n, fi.FieldType, fi.GetValue(target))); }
                catch (Exception e) when (e is FormatException || e is InvalidOperationException || e is OverflowException) { }
            }
        }

        static object Read(JsonNode n, Type t, object existing = null)
        {
            if (n == null) return t.IsValueType ? Activator.CreateInstance(t) : (t == typeof(string) ? null : existing);
            if (t == typeof(string)) return n is JsonValue sv && sv.TryGetValue<string>(out var str) ? str : n.ToJsonString();
            if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || (n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0);
            if (t.IsEnum) return Enum.ToObject(t, (long)Number(n));
            if (t.IsPrimitive) return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? Number(n) : Math.Truncate(Number(n)), t, CultureInfo.InvariantCulture);
            if (t.IsArray)
            {
                var a = n as JsonArray ?? new JsonArray();
                var arr = Array.CreateInstance(t.GetElementType(), a.Count);
                for (int i = 0; i < a.Count; i++) arr.SetValue(Read(a[i], t.GetElementType()), i);
                return arr;
            }
            if (IsList(t))
            {
                var et = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                if (n is JsonArray a) foreach (var item in a) list.Add(Read(item, et));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (n is JsonObject o)
            {
                var target = existing ?? NewObject(t);
                Fill(target, o);
                return target;
            }
            return existing;
        }
        static double Number(JsonNode n)
        {
            var k = n.GetValueKind();
            if (k == JsonValueKind.Number) return n.GetValue<double>();
            if (k == JsonValueKind.String && double.TryParse(n.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
            if (k == JsonValueKind.True) return 1;
            return 0;
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public GUIStyle() { }
        /// <summary>
        /// This copy constructor ignores its argument and gives a style with default settings,
        /// unlike Unity, which copies the other style.
        /// </summary>
        public GUIStyle(GUIStyle other) { }
    }
    public class GUIStyleState { public Color textColor { get; set; } public Texture2D background { get; set; } }
    public class GUIContent { public string text; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
    /// <summary>Immediate-mode GUI: nothing is drawn; a button is never pressed.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static void Label(Rect r, string text) { }
        public static void Label(Rect r, string text, GUIStyle style) { }
        public static bool Button(Rect r, string text) => false;
        public static bool Button(Rect r, string text, GUIStyle style) => false;
        public static void Box(Rect r, string text) { }
        public static void DrawTexture(Rect r, Texture t) { }
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] o) { }
        public static bool Button(string text, params GUILayoutOption[] o) => false;
    }
    public class GUILayoutOption { }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + " " + userMessage) { } }
    /// <summary>
    /// In Unity these methods are conditional on UNITY_ASSERTIONS, so the compiler drops the calls
    /// from builds without that symbol. Here they always run and throw on failure.
    /// </summary>
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException("Value was False", message); }
        public static void IsFalse(bool condition, string message = null) { if (condition) throw new AssertionException("Value was True", message); }
        public static void IsNotNull(object value, string message = null) { if (value == null || (value is Object o && !o)) throw new AssertionException("Value was Null", message); }
        public static void IsNull(object value, string message = null) { if (!(value == null || (value is Object o && !o))) throw new AssertionException("Value was not Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!Equals(expected, actual)) throw new AssertionException($"Values are not equal. Expected: {expected} == {actual}", message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (Equals(expected, actual)) throw new AssertionException($"Values are equal. {expected} != {actual}", message); }
    }
}

namespace UnityEngine.Rendering
{
    // src imports this namespace without using anything from it.
    internal static class NamespacePlaceholder { }
}
