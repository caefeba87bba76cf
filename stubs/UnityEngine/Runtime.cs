// Stand-in for the engine's runtime services: Time (frame-based, deterministic), Application,
// PlayerPrefs and persistentDataPath (in one data folder set by STANDIN_DATA), Debug (printed as
// "[log] ...", "[warning] ...", "[error] ..."), Screen, SystemInfo, QualitySettings and Input
// (a headless device with no touches).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => Engine.GameTime;
        public static float deltaTime => Engine.DeltaTime * timeScale;
        public static float unscaledDeltaTime => Engine.DeltaTime;
        public static float unscaledTime => Engine.GameTime;
        /// <summary>
        /// Equals deltaTime with no smoothing in this stub, unlike Unity, which averages over
        /// recent frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Follows Engine.GameTime in this stub, unlike Unity, where fixedTime advances in steps of
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedTime => Engine.GameTime;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Engine.FrameCount;
        /// <summary>
        /// Follows Engine.GameTime in this stub, unlike Unity, where this counts real seconds since
        /// startup.
        /// </summary>
        public static float realtimeSinceStartup => Engine.GameTime;
        public static float timeSinceLevelLoad => Engine.GameTime;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { Japanese = 22, English = 10, Unknown = 42 }
    public enum ThreadPriority { Low, BelowNormal, Normal, High }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        internal static void ResetState()
        {
            targetFrameRate = -1;
            Time.timeScale = 1f;
            isQuitting = false;
            PlayerPrefs.Reload();
        }

        /// <summary>The data folder: the setting STANDIN_DATA, else "standin-data" under the working folder.</summary>
        public static string DataFolder
        {
            get
            {
                var d = Environment.GetEnvironmentVariable("STANDIN_DATA");
                if (string.IsNullOrEmpty(d)) d = Path.Combine(Directory.GetCurrentDirectory(), "standin-data");
                return Path.GetFullPath(d);
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get { var p = Path.Combine(DataFolder, "persistent"); Directory.CreateDirectory(p); return p; } }
        public static string temporaryCachePath { get { var p = Path.Combine(DataFolder, "cache"); Directory.CreateDirectory(p); return p; } }
        public static string dataPath => Path.Combine(DataFolder, "data");
        public static string streamingAssetsPath => Path.Combine(DataFolder, "StreamingAssets");
        public static string version => "1.0.0";
        public static string unityVersion => "2019.4.0f1";
        public static string identifier => "";
        public static string productName => "";
        public static string companyName => "";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        /// <summary>The engine's integrity check: the program is not altered, so it answers true.</summary>
        public static bool genuine => true;
        public static bool genuineCheckAvailable => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; }
        public static bool isFocused => true;
        public static bool isQuitting { get; private set; }
        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;

        /// <summary>
        /// Saves PlayerPrefs and raises quitting but never ends the process in this stub, unlike
        /// Unity's player, which exits.
        /// </summary>
        public static void Quit() { isQuitting = true; PlayerPrefs.Save(); Debug.Log("Application.Quit"); quitting?.Invoke(); }
        public static void Quit(int exitCode) => Quit();
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
        public static void ExternalCall(string functionName, params object[] args) => Debug.Log("Application.ExternalCall " + functionName);
        public static void ExternalEval(string script) => Debug.Log("Application.ExternalEval");
        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
    }

    /// <summary>Saved in the data folder's PlayerPrefs.json; read once per run, written on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Values;
        static string FilePath => Path.Combine(Application.DataFolder, "PlayerPrefs.json");

        internal static void Reload() => s_Values = null;
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, JsonElement>();
                if (File.Exists(FilePath))
                    s_Values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) ?? s_Values;
                return s_Values;
            }
        }

        public static void SetInt(string key, int value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetFloat(string key, float value) => Values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetString(string key, string value) => Values[key] = JsonSerializer.SerializeToElement(value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            Directory.CreateDirectory(Application.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static ILogger unityLogger { get; } = new Logger();
        static void Write(string prefix, object message, LogType type)
        {
            var text = message?.ToString() ?? "Null";
            Engine.Output.WriteLine("[" + prefix + "] " + text);
            Application.RaiseLog(text, "", type);
        }
        public static void Log(object message) => Write("log", message, LogType.Log);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Write("warning", message, LogType.Warning);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Write("error", message, LogType.Error);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Write("error", exception, LogType.Exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// Logs with LogType.Error in this stub, unlike Unity, which logs a failed assertion as
        /// LogType.Assert.
        /// </summary>
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
        public static void Break() { }
    }

    public interface ILogHandler { }
    public interface ILogger { bool logEnabled { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; private set; } = 1136;
        public static int height { get; private set; } = 640;
        public static float dpi => 160f;
        public static bool fullScreen { get; set; }
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        /// <summary>
        /// Ignores refreshRate in this stub, unlike Unity, which passes it to the display.
        /// </summary>
        public static void SetResolution(int w, int h, bool full, int refreshRate) => SetResolution(w, h, full);
    }

    public static class SystemInfo
    {
        public static string deviceModel => "StandIn";
        public static string deviceName => "standin";
        public static string operatingSystem => "StandIn OS";
        /// <summary>Made once per data folder and kept in its device-id file.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var file = Path.Combine(Application.DataFolder, "device-id");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                var id = Guid.NewGuid().ToString("N");
                Directory.CreateDirectory(Application.DataFolder);
                File.WriteAllText(file, id);
                return id;
            }
        }
        public static int systemMemorySize => 4096;
        public static int graphicsMemorySize => 1024;
        public static string graphicsDeviceName => "none";
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
        public static string processorType => "standin";
        public static int processorCount => 2;
        public static DeviceType deviceType => DeviceType.Handheld;
        public static bool supportsVibration => false;
        public static int maxTextureSize => 4096;
    }

    public static class QualitySettings
    {
        static int s_Level = 2;
        public static string[] names => new[] { "Low", "Medium", "High" };
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => s_Level = index;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = index;
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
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
    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119, LeftArrow = 276, RightArrow = 275, UpArrow = 273, DownArrow = 274, Mouse0 = 323 }

    public static class Input
    {
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool multiTouchEnabled { get; set; }
        public static bool touchSupported => true;
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool anyKey => false;
        public static bool anyKeyDown => false;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKey(string key) => false;
        public static bool GetKeyDown(string key) => false;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButton(string b) => false;
        public static bool GetButtonDown(string b) => false;
    }
}
