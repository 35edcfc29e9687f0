// Stand-in for the Unity engine: Application (paths, language, network state, URL opening, quitting, the
// log event), Debug, the enums and attributes the scripts name, Touch, and the debug GUI calls (no-ops).
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum KeyCode { None = 0, Escape = 27 }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
        Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30,
        SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37,
        Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Raised by Quit, so the start can end the program.</summary>
        public static event Action quitting;

        public static bool isQuitting { get; private set; }

        public static bool runInBackground { get; set; }

        public static string identifier { get { return "com.example." + Assembly.GetEntryAssembly()?.GetName().Name; } }

        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>Offline unless the environment variable UNITY_NETWORK is 1 (then a local network).</summary>
        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("UNITY_NETWORK") == "1"
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, else "PersistentData" beside the program.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return AppContext.BaseDirectory + "StreamingAssets"; } }

        /// <summary>Opens nothing; tells the player the address instead.</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit()
        {
            Console.WriteLine("Quit");
            isQuitting = true;
            quitting?.Invoke();
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_LOG")))
                Console.Error.WriteLine("[" + type + "] " + condition);
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    /// <summary>Log messages go to Application.logMessageReceived, and to stderr when UNITY_LOG is set.</summary>
    public static class Debug
    {
        public static void Log(object message) { Send(message, LogType.Log); }
        public static void LogWarning(object message) { Send(message, LogType.Warning); }
        public static void LogError(object message) { Send(message, LogType.Error); }
        public static void LogException(System.Exception exception) { Send(exception, LogType.Exception); }

        private static void Send(object message, LogType type)
        {
            Application.Log(message == null ? "Null" : message.ToString(), new System.Diagnostics.StackTrace(2, false).ToString(), type);
        }
    }

    public class GUISkin : Object { }

    /// <summary>The immediate-mode debug GUI: nothing is drawn, so no button is ever pressed.</summary>
    public static class GUI
    {
        public static bool Button(Rect position, string text) { return false; }
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
        public static void EndScrollView() { }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>Unity Analytics: the scripts import the namespace but send nothing through it.</summary>
    public static class AnalyticsEvent { }
}
