// Stand-in for the Unity engine: Time, Input, Debug, Application, PlayerPrefs, Screen, WWW. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Unscaled frame step × timeScale; fixedDeltaTime inside FixedUpdate.</summary>
        public static float deltaTime => Engine.inFixed ? fixedDeltaTime : Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;
        public static float time => (float)Engine.time;
        public static float unscaledTime => (float)Engine.unscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, KeypadEnter = 271, UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// GetKey and GetKeyDown read the same one-frame set. A pressed key is reported as held and
        /// as newly down in the same frame, and by neither afterwards, whereas in Unity GetKey
        /// stays true for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An axis name that was never set gives 0 here. Unity throws an ArgumentException for an
        /// axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        /// <summary>Host side: GetKey and GetKeyDown report the key during the next frame only.</summary>
        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>Host side: GetAxis returns the value until it is changed.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame() => keys.Clear();

        internal static void Clear()
        {
            keys.Clear();
            axes.Clear();
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>Lines go to Console.Out ("Warning: "/"Error: " prefixed) and to Application.logMessageReceived.</summary>
    public static class Debug
    {
        /// <summary>$UNITY_DEBUG_BUILD is "1" or "true".</summary>
        public static bool isDebugBuild
        {
            get
            {
                var v = Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD");
                return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        public static void Log(object message) => Write("", message, LogType.Log);
        public static void LogWarning(object message) => Write("Warning: ", message, LogType.Warning);
        public static void LogError(object message) => Write("Error: ", message, LogType.Error);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogException(Exception exception) => Write("Error: ", exception, LogType.Exception);

        static void Write(string prefix, object message, LogType type)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(prefix + text);
            // The stack trace passed to listeners is always an empty string, while Unity normally
            // passes the logging call's stack trace to logMessageReceived.
            Application.Raise(text, "", type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug line and every exception a game script throws.</summary>
        public static event LogCallback logMessageReceived;

        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        static string Setting(string name, string fallback)
        {
            var v = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(v) ? fallback : v;
        }

        /// <summary>$UNITY_PERSISTENT_DATA_PATH or ~/.local/share/trucks; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                var p = Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(home, ".local", "share", "trucks"));
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>$UNITY_APP_IDENTIFIER or com.example.trucks.</summary>
        public static string identifier => Setting("UNITY_APP_IDENTIFIER", "com.example.trucks");

        /// <summary>Writes "OpenURL url" as a Debug line.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    /// <summary>Kept in PlayerPrefs.txt under persistentDataPath, read lazily, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var p = line.Split('\t');
                            if (p.Length == 3)
                            {
                                var key = Unescape(p[1]);
                                var value = Unescape(p[2]);
                                prefs[key] = p[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                                    : p[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                            }
                        }
                    }
                }
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        public static void Save() => File.WriteAllLines(FilePath, Prefs.Select(p =>
            (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
            Escape(p.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));

        internal static void DropCache() => prefs = null;

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                b.Append(c);
            }
            return b.ToString();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1920 by 1080, while Unity reports the current screen or
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A real HTTP GET, started at construction and completed in the background.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task task;
        byte[] data = Array.Empty<byte>();
        string failure;

        public WWW(string url)
        {
            this.url = url;
            task = Task.Run(async () =>
            {
                try
                {
                    using (var response = await http.GetAsync(url))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
            });
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;

        /// <summary>A coroutine yielding the download waits for it (10 s at most), as frames run on the game's clock.</summary>
        internal bool Finish() => task.Wait(10000);
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? failure : null;
        public byte[] bytes => isDone ? data : Array.Empty<byte>();
        public string text => isDone ? Encoding.UTF8.GetString(data) : "";

        /// <summary>Width and height come from the PNG's IHDR; anything else gives Unity's 8x8 stand-in.</summary>
        public Texture2D texture
        {
            get
            {
                var d = bytes;
                bool png = d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && Encoding.ASCII.GetString(d, 12, 4) == "IHDR";
                return png ? new Texture2D(BigEndian(d, 16), BigEndian(d, 20)) : new Texture2D(8, 8);
            }
        }

        static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];
    }
}
