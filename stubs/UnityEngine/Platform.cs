// Stands in for the engine's platform services: Application, SystemInfo, QualitySettings, PlayerPrefs, Resources, JsonUtility, Handheld, Debug; plus the host's Settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    // host-side: what the phone would report; the player fills it from GAME_* environment variables.
    public static class Settings
    {
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static string WebAddress;             // every http(s) request goes here; null = offline
        public static string MicrophoneWav;          // the microphone hears this WAV; null = silence
        public static bool MicrophonePermission;
        public static string OperatingSystem, ExternalStorage, PickedVideo, DeviceModel;
        public static SystemLanguage SystemLanguage;
        public static int SystemMemorySize;
        public static int? FreeStorageMB;
        static Settings() => Reset();

        // The default phone: every setting but the data folder.
        public static void Reset()
        {
            WebAddress = MicrophoneWav = ExternalStorage = PickedVideo = null; FreeStorageMB = null;
            MicrophonePermission = true; SystemLanguage = SystemLanguage.English; SystemMemorySize = 2048; DeviceModel = "Google Pixel";
            OperatingSystem = "Android OS 8.0.0 / API-26 (OPR6.170623.013/4283548)";
        }

        public static void FromEnvironment()
        {
            static string Env(string n) { var v = Environment.GetEnvironmentVariable(n); return string.IsNullOrEmpty(v) ? null : v; }
            PersistentDataPath = Env("GAME_DATA") ?? PersistentDataPath;
            WebAddress = Env("GAME_WEB") ?? WebAddress;
            MicrophoneWav = Env("GAME_MIC_WAV") ?? MicrophoneWav;
            if (Env("GAME_MIC_PERMISSION") is string p) MicrophonePermission = !p.Equals("deny", StringComparison.OrdinalIgnoreCase);
            OperatingSystem = Env("GAME_OS") ?? OperatingSystem;
            if (Env("GAME_LANGUAGE") is string l) SystemLanguage = Enum.Parse<SystemLanguage>(l, true);
            if (Env("GAME_MEMORY") is string m) SystemMemorySize = int.Parse(m);
            ExternalStorage = Env("GAME_STORAGE") ?? ExternalStorage;
            if (Env("GAME_FREE_MB") is string f) FreeStorageMB = int.Parse(f);
            PickedVideo = Env("GAME_VIDEO") ?? PickedVideo;
            DeviceModel = Env("GAME_DEVICE") ?? DeviceModel;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static readonly List<string> openedUrls = new(); // host-side: every OpenURL address, in order
        static Application() { Host.OnReset += () => { openedUrls.Clear(); targetFrameRate = -1; }; }

        public static string persistentDataPath { get { Directory.CreateDirectory(Settings.PersistentDataPath); return Settings.PersistentDataPath; } }
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static NetworkReachability internetReachability =>
            string.IsNullOrEmpty(Settings.WebAddress) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage => Settings.SystemLanguage;
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always the same fixed string, whatever the project. Unity reports the identifier set in
        /// the player settings.
        /// </summary>
        public static string bundleIdentifier => "com.example.app";

        /// <summary>
        /// Only logs and records the address. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[app] OpenURL " + url); openedUrls.Add(url); }
    }

    public static class SystemInfo
    {
        public static string operatingSystem => Settings.OperatingSystem;
        public static int systemMemorySize => Settings.SystemMemorySize;
        public static string deviceModel => Settings.DeviceModel;
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int vSyncCount = 1;
        static QualitySettings() { Host.OnReset += () => { level = 2; vSyncCount = 1; }; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
        public static int GetQualityLevel() => level;
    }

    // Kept as a JSON file in persistentDataPath; every change is written at once.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs; // values tagged "i:" or "s:"
        static PlayerPrefs() { Host.OnReset += () => prefs = null; }

        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Dictionary<string, string> Prefs
        {
            get
            {
                string file = FilePath;
                return prefs ??= File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new();
            }
        }
        static string Get(string key, char tag) => Prefs.TryGetValue(key, out var v) && v[0] == tag ? v.Substring(2) : null;
        static void Set(string key, char tag, string value) { Prefs[key] = tag + ":" + value; Save(); }

        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static void SetString(string key, string value) => Set(key, 's', value);
        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString());
        public static void DeleteAll() { Prefs.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // Loads Resources/<path>.* next to the binaries as a TextAsset.
    public static class Resources
    {
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new() { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with IncludeFields fills public fields and public properties. Unity's
        /// JsonUtility fills public fields and fields marked SerializeField, and ignores
        /// properties.
        /// </summary>
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        public static readonly List<string> playedMovies = new(); // host-side: every PlayFullScreenMovie path, in order
        static Handheld() { Host.OnReset += playedMovies.Clear; }

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Console.WriteLine("[handheld] PlayFullScreenMovie " + path + " (" + controlMode + ")");
            playedMovies.Add(path);
            return true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + (message ?? "Null"));
        public static void LogError(object message) => Console.WriteLine("[error] " + (message ?? "Null"));
    }
}
