// Stand-in for Unity's runtime services: Debug (console lines on stdout), Application, SystemInfo, Time, Screen,
// Cursor and PlayerPrefs (a JSON file). Settings come from environment variables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_Lock = new object();

        internal static void Write(string line)
        {
            lock (s_Lock)
            {
                Console.Out.WriteLine(line);
                Console.Out.Flush();
            }
        }

        private static string Text(object message) => message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
        private static string Format(string format, object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        private static void Error(string text)
        {
            // Counting errors is extra to this stub; Unity's Debug keeps no such count.
            Engine.ErrorCount++;
            Write("[Error] " + text);
        }

        public static void Log(object message) => Write("[Log] " + Text(message));
        /// <summary>
        /// The context object is ignored here, while in Unity it marks the object that the console
        /// entry points to.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Write("[Log] " + Format(format, args));
        public static void LogWarning(object message) => Write("[Warning] " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => Write("[Warning] " + Format(format, args));
        public static void LogError(object message) => Error(Text(message));
        public static void LogError(object message, Object context) => Error(Text(message));
        public static void LogErrorFormat(string format, params object[] args) => Error(Format(format, args));
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        PS4 = 25,
        XboxOne = 27,
        Switch = 32,
        GameCoreXboxSeries = 36,
        GameCoreXboxOne = 37,
        PS5 = 38,
    }

    /// <summary>
    /// This has fewer members than Unity's SystemLanguage, numbered from 0 in this order, so their
    /// int values differ from Unity's.
    /// </summary>
    public enum SystemLanguage
    {
        ChineseSimplified,
        ChineseTraditional,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Thai,
        Unknown,
    }

    public static class Application
    {
        // UNITY_PLATFORM (a RuntimePlatform name), WindowsPlayer when unset or unknown.
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), true, out RuntimePlatform p) ? p : RuntimePlatform.WindowsPlayer;

        public static SystemLanguage systemLanguage
        {
            get
            {
                // This reads the .NET current culture rather than the system language, and any
                // language not listed below gives Unknown here, where Unity would name it.
                var culture = CultureInfo.CurrentCulture;
                switch (culture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "es": return SystemLanguage.Spanish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ko": return SystemLanguage.Korean;
                    case "pl": return SystemLanguage.Polish;
                    case "ru": return SystemLanguage.Russian;
                    case "th": return SystemLanguage.Thai;
                    case "zh":
                        var n = culture.Name;
                        return n.Contains("TW") || n.Contains("HK") || n.Contains("MO") || n.Contains("Hant")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        // OnApplicationQuit on every active behaviour, PlayerPrefs saved; later frames do nothing.
        public static void Quit() => Engine.Quit();
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Unity reports the device's real model, while this gives only the variable or the fixed
        /// "PC".
        /// </summary>
        public static string deviceModel => Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "PC";
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
        public static float time => (float)Engine.Time;
    }

    public static class Screen
    {
        internal static int s_Width, s_Height;
        internal static bool s_FullScreen;
        static Screen() => Reset();

        internal static void Reset()
        {
            // These are fixed starting values, unlike Unity, which reports the display's size.
            s_Width = 1920;
            s_Height = 1080;
            s_FullScreen = true;
        }

        public static int width => s_Width;
        public static int height => s_Height;

        public static bool fullScreen
        {
            get => s_FullScreen;
            set => s_FullScreen = value;
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The change applies at once, while Unity applies a resolution change when the current
            // frame ends.
            s_Width = width;
            s_Height = height;
            s_FullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    // Strings in memory, read lazily from the file (UNITY_PLAYERPREFS_FILE, default
    // <LocalApplicationData>/Seldalia.AppCommon/PlayerPrefs.json) and written back by Save().
    public static class PlayerPrefs
    {
        /// <summary>
        /// Only strings are kept, while Unity's PlayerPrefs also stores ints and floats.
        /// </summary>
        private static Dictionary<string, string> s_Values;

        internal static string FilePath =>
            Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE") is string path && path.Length > 0
                ? path
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Seldalia.AppCommon", "PlayerPrefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, string>();
                var file = FilePath;
                if (File.Exists(file))
                {
                    try { s_Values = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) ?? s_Values; }
                    catch (Exception e) { Debug.LogWarning($"PlayerPrefs file '{file}' could not be read: {e.Message}"); }
                }
                return s_Values;
            }
        }

        internal static void Forget() => s_Values = null;

        public static void SetString(string key, string value) => Values[key] = value;
        public static string GetString(string key) => Values.TryGetValue(key, out var value) ? value : "";
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            var file = FilePath;
            var dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(file, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
