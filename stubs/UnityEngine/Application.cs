// Stand-in for UnityEngine.Application, Screen, Input, KeyCode, Debug and SystemLanguage (Unity engine); the host sets the values.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Warning = 2, Log, Exception }

    public enum SystemLanguage { Chinese = 6, English = 10 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;

        public static bool isEditor { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Any UI culture other than "zh" gives English here; Unity reports the device's own
        /// language from a much longer list.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = LanguageOf(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName);

        static SystemLanguage LanguageOf(string iso) => iso == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;

        internal static void RaiseLog(string text, string stack, LogType type) => logMessageReceived?.Invoke(text, stack, type);
        internal static void RaiseQuitting() => quitting?.Invoke();
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum KeyCode
    {
        A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F2 = 283, F3, F5 = 286, F10 = 291
    }

    // Keys the host presses: down during the next frame, up the frame after.
    public static partial class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool GetKeyDown(KeyCode key) => EngineHost.s_KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => EngineHost.s_KeysUp.Contains(key);
        /// <summary>
        /// GetKey here is true only in the one frame after the host presses the key, like
        /// GetKeyDown; Unity's GetKey stays true in every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) => EngineHost.s_KeysDown.Contains(key);

        public static float GetAxisRaw(string axisName)
        {
            if (axisName == "Horizontal") return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            if (axisName == "Vertical") return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
            return 0f;
        }

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
    }

    // Log lines go to stdout as they are; warnings, errors and exceptions to stderr. All raise Application.logMessageReceived.
    public static partial class Debug
    {
        public static void Log(object message)
        {
            string text = message?.ToString();
            Console.WriteLine(text);
            Application.RaiseLog(text, "", LogType.Log);
        }

        public static void LogWarning(object message) => Err(message?.ToString(), "", LogType.Warning);
        public static void LogError(object message) => Err(message?.ToString(), "", LogType.Error);
        public static void LogException(Exception e) => Err(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);

        static void Err(string text, string stack, LogType type)
        {
            Console.Error.WriteLine(type == LogType.Exception ? text + "\n" + stack : text);
            Application.RaiseLog(text, stack ?? "", type);
        }
    }
}
