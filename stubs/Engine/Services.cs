// Stand-in for the game engine's services (UnityEngine): time, input set by the host, the screen,
// the application's paths and language, PlayerPrefs kept in a file, Resources, JsonUtility,
// Debug, vibration, screenshots, WWW and the social API. What the player would see is printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            // The step is not capped, while Unity limits deltaTime to Time.maximumDeltaTime, so a
            // long host step passes through whole here.
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>
    /// Only these keys exist, and they are numbered from 0 upward, whereas Unity's KeyCode has many
    /// more with other values, such as Space as 32.
    /// </summary>
    public enum KeyCode { None, Space, Escape, Return, LeftArrow, RightArrow, UpArrow, DownArrow }

    /// <summary>Input as the host sets it: touches with phases, the mouse following the touch, keys, tilt.</summary>
    public static class Input
    {
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly HashSet<int> buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        static readonly Queue<Action> next = new Queue<Action>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches => touchList.ToArray();
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int i) => touchList[i];
        public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
        public static bool GetKeyUp(KeyCode k) => keysUp.Contains(k);
        public static bool GetMouseButtonDown(int b) => buttonsDown.Contains(b);
        public static bool GetMouseButtonUp(int b) => buttonsUp.Contains(b);

        /// <summary>Host side: a touch in this frame; the mouse follows it, as on a phone.</summary>
        public static void Touch(Vector2 position, TouchPhase phase)
        {
            touchList.Clear();
            touchList.Add(new Touch { fingerId = 0, position = position, phase = phase });
            mousePosition = position;
            if (phase == TouchPhase.Began) buttonsDown.Add(0);
            if (phase == TouchPhase.Ended) buttonsUp.Add(0);
        }

        /// <summary>Host side: the mouse pointer alone.</summary>
        public static void MoveMouse(Vector2 position) { mousePosition = position; }

        /// <summary>Host side: a key pressed in this frame and let go in the next.</summary>
        public static void PressKey(KeyCode k)
        {
            keysDown.Add(k);
            next.Enqueue(() => keysUp.Add(k));
        }

        internal static void EndFrame()
        {
            touchList.Clear();
            keysDown.Clear();
            keysUp.Clear();
            buttonsDown.Clear();
            buttonsUp.Clear();
            int n = next.Count;
            for (int i = 0; i < n; i++) next.Dequeue()();
        }

        internal static void Reset()
        {
            EndFrame();
            EndFrame();
            acceleration = Vector3.zero;
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>A portrait phone screen.</summary>
    public static class Screen
    {
        /// <summary>
        /// These are plain fields with fixed portrait values that code may assign, while Unity's
        /// width and height are read-only and follow the actual window or display.
        /// </summary>
        public static int width = 750;
        public static int height = 1334;
        public static int sleepTimeout;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer, WindowsPlayer }

    /// <summary>
    /// Unity's enum also has ChineseSimplified and ChineseTraditional ahead of Unknown, so Unknown
    /// carries another number there.
    /// </summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        static string root;

        /// <summary>The project folder: the nearest folder above the program or the working directory holding Assets/.</summary>
        static string Root
        {
            get
            {
                if (root != null) return root;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets"))) return root = d.FullName;
                return root = Directory.GetCurrentDirectory();
            }
        }

        public static string dataPath => Path.Combine(Root, "Assets");
        public static string streamingAssetsPath => Path.Combine(dataPath, "StreamingAssets");

        /// <summary>Under $HOME, where the engine keeps a game's files on Linux.</summary>
        public static string persistentDataPath
        {
            get
            {
                string home = Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath();
                string path = Path.Combine(home, ".config", "unity3d", companyName, productName);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string companyName = "DefaultCompany";
        public static string productName = "Game";
        public static string version = "1.0";
        /// <summary>
        /// This is always LinuxPlayer, whatever system the host runs, while Unity reports the
        /// platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>From the environment's language (LC_ALL, LC_MESSAGES, LANG), English when none is set.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = new[] { "LC_ALL", "LC_MESSAGES", "LANG" }.Select(Environment.GetEnvironmentVariable)
                    .FirstOrDefault(v => !string.IsNullOrEmpty(v));
                if (lang == null || lang == "C" || lang == "POSIX" || lang.StartsWith("C.")) return SystemLanguage.English;
                string code = lang.Split('_', '.', '-')[0].ToLowerInvariant();
                try
                {
                    var culture = System.Globalization.CultureInfo.GetCultureInfo(code);
                    return Enum.TryParse(culture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown;
                }
                catch (System.Globalization.CultureNotFoundException)
                {
                    return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// This only prints the address, while Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("open url: " + url);
    }

    /// <summary>Kept in a file under persistentDataPath, written at each change, so a second start sees it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        public static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (values != null && loadedFrom == path) return values;
                loadedFrom = path;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
                        values[p.Name] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Value<string>();
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        internal static void Unload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Resources
    {
        /// <summary>A Texture2D from Assets/Resources/PATH.png, null when there is none.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".png");
            if (!File.Exists(file)) return null;
            byte[] png = File.ReadAllBytes(file);
            int w = png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19];
            int h = png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23];
            return new Texture2D(w, h) { name = path };
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Newtonsoft fills public fields and properties and also reads dictionaries and top-level
        /// arrays, which Unity's JsonUtility does not; private fields marked SerializeField, which
        /// Unity fills, stay at their defaults here.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print("log: " + message);
        public static void LogException(Exception e) => Engine.Print("exception: " + e);
    }

    public static class Handheld
    {
        public static void Vibrate() => Engine.Print("vibrate");
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a blank image where the engine would write the screenshot.</summary>
        public static void CaptureScreenshot(string fileName)
        {
            string path = Path.Combine(Application.persistentDataPath, fileName);
            File.WriteAllBytes(path, BlankPng);
            Engine.Print("screenshot: " + path);
        }

        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
    }

    /// <summary>Reads a local file or a URL; error when it is missing.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly System.Threading.Tasks.Task<byte[]> task;
        string failure;

        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                task = new System.Net.Http.HttpClient().GetByteArrayAsync(url);
            else
            {
                string path = url.StartsWith("file://") ? url.Substring(7) : url;
                if (File.Exists(path)) task = System.Threading.Tasks.Task.FromResult(File.ReadAllBytes(path));
                else failure = "Couldn't open file " + path;
                Engine.Print("read: " + Path.GetFileName(path) + (failure == null ? "" : " (missing)"));
            }
        }

        public string url { get; }
        public bool isDone => task == null || task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error => failure ?? (task.IsFaulted ? task.Exception.InnerException.Message : null);
        public byte[] bytes => error == null && isDone ? task.Result : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public static string EscapeURL(string s) => Uri.EscapeDataString(s).Replace("%20", "+");
        public void Dispose() { }
    }

    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();
        public static void ShowLeaderboardUI() => Engine.Print("leaderboard: shown");
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
