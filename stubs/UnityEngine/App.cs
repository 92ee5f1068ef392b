// Stand-in for Unity's runtime services: Time, Screen, Input, Application, PlayerPrefs (a file in
// persistentDataPath), SystemInfo, Debug (console) and the Android bridge (no-ops off Android, as in Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float realTime;
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public sealed class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum KeyCode { None = 0, Clear = 12, Escape = 27 }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>True during the frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        internal static void Press(KeyCode k) { next.Add(k); }
        internal static void BeginFrame() { down = next; next = new HashSet<KeyCode>(); }
        internal static void Reset() { down.Clear(); next.Clear(); mousePosition = Vector3.zero; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum SystemLanguage { English = 10, Korean = 23 }

    public static class Application
    {
        internal static string dataPath;
        public static string persistentDataPath
        {
            // With no path set by the host, saves go to a save folder under the working directory,
            // shared by every app run from there, unlike Unity's per-application folder.
            get { if (dataPath == null) EngineHost.SetDataPath(Path.Combine(Directory.GetCurrentDirectory(), "save")); return dataPath; }
        }
        /// <summary>The desktop player: neither Android nor iOS.</summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Only Korean or English comes back, with every other UI culture mapped to English,
        /// whereas Unity reports the device's actual language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ? SystemLanguage.Korean : SystemLanguage.English; } }
        /// <summary>Ends the host's frame loop (EngineHost.QuitRequested).</summary>
        public static void Quit() { Engine.quit = true; }
        /// <summary>
        /// This only prints the address; Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
                        foreach (var p in doc.RootElement.EnumerateObject())
                            prefs[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            using (var s = File.Create(FilePath))
            using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var p in prefs)
                    if (p.Value is int) w.WriteNumber(p.Key, (int)p.Value); else w.WriteString(p.Key, (string)p.Value);
                w.WriteEndObject();
            }
        }

        public static int GetInt(string key, int defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static string GetString(string key, string defaultValue) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        /// <summary>Every Set already writes the file.</summary>
        public static void Save() { }
        internal static void Clear() { prefs = null; }
    }

    public static class SystemInfo
    {
        /// <summary>A GUID kept in the data folder: stable for that folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string f = Path.Combine(Application.persistentDataPath, "device_id.txt");
                if (!File.Exists(f)) File.WriteAllText(f, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(f).Trim();
            }
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed to true here, whereas Unity gives true only in the Editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Console.WriteLine(message); }
        public static void Log(object message, Object context) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
        /// <summary>
        /// These draw nothing here; Unity draws such lines only in the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
