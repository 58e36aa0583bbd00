// Stand-ins for the Unity engine's Time, Application, Screen, Input and Debug. Time is simulated: each
// frame lasts 1/30 s times Time.timeScale, so runs are repeatable.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameLength = 1f / 30f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get { return FrameLength * timeScale; } }
        /// <summary>
        /// Grows by a fixed 1/30 s per frame in this stub, whatever time really passes, while
        /// Unity's reports real seconds since startup.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            time += deltaTime;
            realtimeSinceStartup += FrameLength;
            frameCount++;
            Input.Clear();
        }
        internal static void Reset() { time = 0; realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
    }

    public enum RuntimePlatform { WindowsEditor, OSXEditor, IPhonePlayer, Android }

    public enum SystemLanguage { Danish, English, French, German, Italian, Norwegian, Polish, Portuguese, Spanish, Unknown }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>The device's language: the machine's UI culture (LANG), as a device reports it.</summary>
        public static SystemLanguage systemLanguage = LanguageOf(System.Globalization.CultureInfo.CurrentUICulture);
        public static int targetFrameRate = -1;
        public static string persistentDataPath = "persistent";
        public static string loadedLevelName { get; internal set; }

        public static void LoadLevel(string name) { Engine.QueueLoad(name, false, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.QueueLoad(name, false, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.QueueLoad(name, true, false); }
        static SystemLanguage LanguageOf(System.Globalization.CultureInfo culture)
        {
            switch (culture.TwoLetterISOLanguageName)
            {
                case "da": return SystemLanguage.Danish;
                case "en": return SystemLanguage.English;
                case "fr": return SystemLanguage.French;
                case "de": return SystemLanguage.German;
                case "it": return SystemLanguage.Italian;
                case "nb": case "nn": case "no": return SystemLanguage.Norwegian;
                case "pl": return SystemLanguage.Polish;
                case "pt": return SystemLanguage.Portuguese;
                case "es": return SystemLanguage.Spanish;
                default: return SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// Only logs the address here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 and writable in this stub, while Unity reports the real screen
        /// size through read-only properties.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum KeyCode { None, Escape, Return, Space }

    public static class Input
    {
        static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        /// <summary>Host-side: the key goes down and up during the next frame.</summary>
        public static void Tap(KeyCode key) { released.Add(key); }
        internal static void Clear() { released.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return released.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
    }

    public static class Debug
    {
        public static bool Quiet;
        static void Write(string level, object message) { if (!Quiet) Console.Error.WriteLine(level + message); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
    }
}
