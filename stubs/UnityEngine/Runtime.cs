// Stand-in for the Unity engine: Application, scenes, Debug, Screen, PlayerPrefs, GUI, Gizmos and the script attributes.
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class Application
    {
        // UNITY_PERSISTENT_DATA_PATH moves the saved profile, so tests and tries start fresh.
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Assembly-CSharp");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Always true in this stub, whereas Unity gives false when the code runs in the editor
        /// outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static void LoadLevel(string name) { Engine.RequestScene(name, null); }
        public static void Quit() { Engine.Broadcast("OnApplicationQuit"); }

        static UserAuthorization granted;
        /// <summary>
        /// Every requested mode is granted at once and the returned operation is already done,
        /// whereas Unity may show a prompt and the user may refuse.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            granted |= mode;
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }
        public static bool HasUserAuthorization(UserAuthorization mode) { return (granted & mode) == mode; }
    }

    [Flags]
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }

    public class AsyncOperation : YieldInstruction
    {
        float progressValue;
        bool done;
        public bool allowSceneActivation = true;
        public float progress { get { return progressValue; } }
        public bool isDone { get { return done; } }
        // A scene load reports progress over a few frames before the scene is switched.
        internal bool ReadyToLoad { get { return progressValue >= 0.9f && allowSceneActivation; } }
        internal void Tick() { if (!done) progressValue = Mathf.Min(0.9f, progressValue + 0.3f); }
        internal void Finish() { progressValue = 1f; done = true; }
    }

    public static class Debug
    {
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) { Output(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Warnings and errors go to the same output as plain logs and are marked only by a text
        /// prefix, whereas Unity logs them at their own level without adding a prefix.
        /// </summary>
        public static void LogWarning(object message) { Output("Warning: " + message); }
        public static void LogError(object message) { Output("Error: " + message); }
        public static void LogException(Exception e) { Output("Exception: " + e); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, writable fields here, whereas in Unity Screen.width and Screen.height
        /// are read-only and follow the actual display or window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    // Settings kept in a JSON file under Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                var path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path) ? JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value) { Values[key] = value; Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonMapper.ToJson(Values)); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    // Immediate-mode GUI: buttons answer the caption the host pressed, labels are kept for the screen dump.
    public static class GUI
    {
        static readonly List<string> labels = new List<string>();
        static readonly List<string> buttons = new List<string>();
        static string pressed;
        static bool inFrame;

        public static IList<string> Labels { get; private set; } = new List<string>();
        public static IList<string> Buttons { get; private set; } = new List<string>();
        public static void Press(string caption) { pressed = caption; }

        internal static void BeginFrame() { labels.Clear(); buttons.Clear(); inFrame = true; }
        internal static void EndFrame()
        {
            Labels = labels.ToArray();
            Buttons = buttons.ToArray();
            inFrame = false;
            if (pressed != null && Buttons.Contains(pressed)) pressed = null;
        }

        /// <summary>
        /// The rectangle is ignored and a press can only come from Press, whereas Unity decides a
        /// click by testing the rectangle against mouse or touch events.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            buttons.Add(text);
            return inFrame && pressed == text;
        }
        public static void Label(Rect position, string text) { labels.Add(text); }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing, whereas Unity draws the cube in the Scene view.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The limits, tooltip and header text passed to these attributes are dropped, whereas Unity
    /// keeps them in public fields for the Inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
    }
}
