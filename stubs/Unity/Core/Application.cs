/*
 * Stand-in for UnityEngine.Application, Screen (one 1920x1080 display), Cursor, Debug (to the
 * console) and UnityEngine.Analytics (events are logged). The player is a Linux build that is
 * not the editor; the language comes from the OS culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Always false here, unlike Unity, where it is true while the game runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        /// <summary>
        /// The platform is fixed to the Linux player, whatever machine runs this; Unity reports the
        /// real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /* Computed at each call, so a test that moves HOME or XDG_CONFIG_HOME moves it too. */
        public static string persistentDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "unity3d", "Game"); }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name == "zh-TW" || c.Name == "zh-HK" || c.Name == "zh-Hant")
                    return SystemLanguage.ChineseTraditional;
                if (c.TwoLetterISOLanguageName == "zh")
                    return SystemLanguage.ChineseSimplified;
                /* The invariant ("C") culture is English text. */
                if (c.TwoLetterISOLanguageName == "iv")
                    return SystemLanguage.English;
                int i = Array.IndexOf(isoCodes, c.TwoLetterISOLanguageName);
                return i >= 0 ? (SystemLanguage)i : SystemLanguage.Unknown;
            }
        }

        /* ISO 639-1 codes in SystemLanguage order. */
        private static readonly string[] isoCodes =
        {
            "af", "ar", "eu", "be", "bg", "ca", "zh", "cs", "da", "nl", "en", "et", "fo", "fi", "fr", "de", "el",
            "he", "hu", "is", "id", "it", "ja", "ko", "lv", "lt", "no", "pl", "pt", "ro", "ru", "sh", "sk", "sl",
            "es", "sv", "th", "tr", "uk", "vi",
        };

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /* Every Debug message, for a host or test that wants to watch the log. */
        public static event LogCallback logMessageReceived;

        internal static void Log(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Exception ? message + "\n" + stackTrace : message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }

        public static void OpenURL(string url)
        {
            // Only logs the URL, while Unity opens it in the system's default handler, such as the
            // browser.
            Debug.Log("Application.OpenURL: " + url);
        }

        /* Sends OnApplicationQuit to every live MonoBehaviour and ends the frame loop. */
        public static void Quit()
        {
            foreach (MonoBehaviour b in World.behaviours.ToArray())
                if (b.onCalled && !b.destroyed)
                    Messages.Send(b, "OnApplicationQuit", null);
            FrameLoop.Running = false;
        }

        internal static void Reset()
        {
            targetFrameRate = -1;
            runInBackground = false;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WP8Player = 20,
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown,
    }

    public struct Resolution
    {
        public int width { get; set; }

        public int height { get; set; }
    }

    /* One display of 1920x1080; SetResolution changes the window size. */
    public static class Screen
    {
        private static readonly Resolution display = new Resolution { width = 1920, height = 1080 };

        public static Resolution[] resolutions { get { return new[] { display }; } }

        public static Resolution currentResolution { get { return display; } }

        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once, so Screen.width and Screen.height change in the same
            // call; Unity applies a resolution switch only when the current frame ends.
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            SetResolution(1920, 1080, true);
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public enum LogType
    {
        Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4,
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Application.Log(Text(message), "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Log(Text(message), "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Log(Text(message), "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform,
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            if (eventData != null)
                foreach (KeyValuePair<string, object> kv in eventData)
                    parts.Add(kv.Key + "=" + kv.Value);
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", parts) + "}");
            // Nothing is sent, and the result is always Ok; Unity's call sends the event to its
            // analytics service and can return other results.
            return AnalyticsResult.Ok;
        }
    }
}
