// Stand-in for the Unity engine: Time, PlayerPrefs, Application, Debug, Screen, Input, JsonUtility, SceneManager
// and the Android bridge. PlayerPrefs keeps its values in a file in EngineLoop.DataFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => EngineLoop.time;
        public static float deltaTime => EngineLoop.FrameTime;
        /// <summary>
        /// Here fixedDeltaTime is the frame time and realtimeSinceStartup is the game time. In
        /// Unity the first is its own fixed step and the second is real elapsed time.
        /// </summary>
        public static float fixedDeltaTime => EngineLoop.FrameTime;
        public static float realtimeSinceStartup => EngineLoop.time;
        public static int frameCount => EngineLoop.frameCount;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(EngineLoop.DataFolder, "playerprefs.json");
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every set writes the file at once, whereas Unity keeps changes in memory until Save
            // or quit.
            Save();
        }

        static string Get(string key, char kind) => Values.TryGetValue(key, out string v) && v[0] == kind ? v.Substring(2) : null;

        public static void SetInt(string key, int value) { Set(key, "i:" + value); }
        public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static int GetInt(string key, int defaultValue = 0) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, 'f') is string v ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(Path.Combine(EngineLoop.DataFolder, "playerprefs.json"), JsonSerializer.Serialize(Values)); }
    }

    public static class Application
    {
        /// <summary>
        /// A fixed version, not the project's as in Unity.
        /// </summary>
        public static string version => "1.0";
        public static string persistentDataPath => EngineLoop.DataFolder;
        public static string LastOpenedUrl { get; private set; }
        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }
        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) { System.Console.WriteLine(message); }
        public static void LogWarning(object message) { System.Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { System.Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { EngineLoop.Report(e); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 whatever the display, unlike Unity.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // Keys and the pointer, set by the start (or a test) between frames.
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> pressedAt = new Dictionary<KeyCode, int>();
        public static Vector3 mousePosition { get; set; }

        // A game started anew (a test) sees no key of the last game, whose frame numbers start again.
        static Input() { EngineLoop.Resetting += () => { held.Clear(); pressedAt.Clear(); }; }

        public static bool GetKey(KeyCode key) => held.Contains(key) || GetKeyDown(key);
        public static bool GetKeyDown(KeyCode key) => pressedAt.TryGetValue(key, out int frame) && frame == EngineLoop.frameCount;

        // A key press seen as GetKeyDown in the next frame.
        public static void PressKey(KeyCode key) { pressedAt[key] = EngineLoop.frameCount + 1; }
        public static void HoldKey(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
        /// <summary>
        /// Unlike Unity's JsonUtility, which handles only serializable fields, System.Text.Json
        /// here also writes and reads public properties.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        // Sets the public fields of an existing object (a ScriptableObject, say) from the JSON object's members.
        public static void FromJsonOverwrite(string json, object target)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            foreach (JsonProperty p in doc.RootElement.EnumerateObject())
            {
                // Any field with that name is set, private ones included, where Unity sets only
                // public or SerializeField fields.
                FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) f.SetValue(target, p.Value.Deserialize(f.FieldType, options));
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // The Android bridge: there is no Android here, so each call is logged.
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("Android: new " + className + "(" + string.Join(", ", args) + ")");
        }
        public void Call(string method, params object[] args) { Debug.Log("Android: " + className + "." + method + "(" + string.Join(", ", args) + ")"); }
        public T CallStatic<T>(string method, params object[] args)
        {
            Call(method, args);
            return Result<T>(className + "." + method + "()");
        }
        public T GetStatic<T>(string field) => Result<T>(className + "." + field);
        // An object that a call hands back is a Java object of its own, which logs the calls made on it.
        static T Result<T>(string name) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
        public void SetStatic<T>(string field, T value) { Debug.Log("Android: " + className + "." + field + " = " + value); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex => EngineLoop.SceneIndex(name);
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) { EngineLoop.RequestScene(name); }
        public static void LoadScene(int index) { LoadScene(EngineLoop.SceneName(index)); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            LoadScene(name);
            EngineLoop.Post(() => op.isDone = true);
            return op;
        }
        /// <summary>
        /// Done at once, whereas Unity unloads over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string name) => new AsyncOperation { isDone = true };
        public static Scene GetActiveScene() => new Scene { name = EngineLoop.ActiveScene };
    }
}
