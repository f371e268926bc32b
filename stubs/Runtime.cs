// Stand-ins for the engine's Time, Debug, Application, SceneManager, Input, PlayerPrefs and
// Resources; not the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, unscaledDelta;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        /// <summary>
        /// Scripts cannot change the fixed step here, because the setter does nothing. Unity
        /// applies the assigned value.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } set { } }

        internal static void Advance(float real)
        {
            unscaledDelta = real;
            scaledDelta = real * timeScale;
            unscaledTime += real;
            time += scaledDelta;
        }

        internal static void Reset()
        {
            timeScale = 1f; time = 0f; unscaledTime = 0f; scaledDelta = 0f; unscaledDelta = 0f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, string message, string stack)
        {
            Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
            Application.Raise(message, stack, type);
        }

        public static void Log(object message) { Write(LogType.Log, Convert.ToString(message), ""); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, Convert.ToString(message), ""); }
        public static void LogError(object message) { Write(LogType.Error, Convert.ToString(message), Environment.StackTrace); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception e) { Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? ""); }
        /// <summary>The lines drawn in this frame, as the Scene view would show them; each frame starts with none.</summary>
        public static readonly List<(Vector3 start, Vector3 end, Color color)> lines = new List<(Vector3, Vector3, Color)>();
        /// <summary>
        /// The duration is ignored. Unity keeps the line for that many seconds and draws white when
        /// no color is given, while default(Color) here is all zero.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { lines.Add((start, end, color)); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get { return true; } }

        internal static void Raise(string message, string stack, LogType type) { logMessageReceived?.Invoke(message, stack, type); }

        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "animal-survival");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("Opening " + url); }

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            // Quitting here only prints a line and raises a flag, while a Unity player ends the
            // application.
            Engine.QuitRequested = true;
        }
    }

    public enum KeyCode { None, Escape, Space, Return, T, A, D, S, W }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        /// <summary>Host side: the key goes down in the next frame.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void Reset() { pressed.Clear(); down.Clear(); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                    }
                }
                return values;
            }
        }

        /// <summary>Host side: forget what was read, so the file is read again.</summary>
        public static void Reload() { values = null; }

        public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value)); }

        /// <summary>
        /// Every change writes the file at once. Unity writes preferences only on Save or when the
        /// application quits.
        /// </summary>
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Line breaks become spaces, so the one-line-per-key file stays readable. Unity stores the
        /// string unchanged.
        /// </summary>
        public static void SetString(string key, string value) { Set(key, value.Replace("\n", " ")); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s; int v;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out v) ? v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string s; float v;
            return Values.TryGetValue(key, out s) && float.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Resources
    {
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(dir)) return new T[0];
            // Each file yields an empty instance that carries only the file's name, with none of
            // its contents, unlike Unity, which loads the real assets.
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).OrderBy(f => f).Select(f =>
            {
                var asset = (T)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileNameWithoutExtension(f);
                return asset;
            }).ToArray();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestScene(sceneName);
            return new AsyncOperation();
        }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// The operation always reports done and progress 1, and allowSceneActivation has no
        /// effect. Unity loads over several frames and holds at 0.9 while activation is not
        /// allowed.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static int maxNumberOfSamplesPerFrame;
    }
}
