// Stand-in for the Unity engine's platform services: Debug (to the console), Application,
// Screen, SystemInfo, Input, PlayerPrefs (kept in a file in Application.persistentDataPath),
// Resources (text read from the Resources folder copied beside the build), JsonUtility, the
// asset types (blank placeholders) and the attributes that the scripts carry.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { Chinese, English, Japanese, Korean, ChineseSimplified, ChineseTraditional, Unknown }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public enum KeyCode { None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, R, Escape }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, LogType.Exception); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Report(text, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "org.example.standin";

        /// <summary>The folder named by the setting UNITY_PERSISTENT_DATA_PATH, else PersistentData beside the build.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

        /// <summary>
        /// Listeners of logMessageReceived always get an empty stack trace here, where Unity passes
        /// the trace of the logged call.
        /// </summary>
        internal static void Report(string text, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null) handler(text, "", type);
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static bool autorotate = true;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "standin-device-0001"; } }
    }

    public static class Input
    {
        /// <summary>There is no keyboard: no key is ever down.</summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
    }

    /// <summary>Keeps the preferences in a JSON file, PlayerPrefs.json, in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static Dictionary<string, object> Values
        {
            get
            {
                var file = FilePath;
                if (values == null || loadedFrom != file)
                {
                    loadedFrom = file;
                    values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>
        /// Every Set writes the whole file at once, while Unity's PlayerPrefs writes to disk only
        /// on Save or at quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v != null ? Convert.ToInt32(v) : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v != null ? Convert.ToSingle(v) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v != null ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue; }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values)); }
    }

    /// <summary>Loads text from the Resources folder copied beside the build; any other asset is a blank placeholder.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var dir = Path.Combine(AppContext.BaseDirectory, "Resources");
                foreach (var ext in new[] { ".txt", ".json", ".bytes", ".csv", "" })
                {
                    var file = Path.Combine(dir, path + ext);
                    if (File.Exists(file)) return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            // Any non-text asset type always yields a new blank instance named by the path, even
            // where Unity's Resources.Load would return null for a missing asset.
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Uses Json.NET, which also reads and writes public properties and dictionaries and skips
        /// private [SerializeField] fields, unlike Unity's JsonUtility, which works on serializable
        /// fields only.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite); }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
    }

    public class Sprite : Object { }
    public class Texture : Object { public int width = 1, height = 1; }
    public class Texture2D : Texture { }
    public class Font : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class AndroidJavaObject
    {
        readonly string className;
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }
        /// <summary>
        /// Only prints the class and method; unlike Unity's AndroidJavaObject, nothing reaches Java
        /// and the arguments are ignored.
        /// </summary>
        public void Call(string method, params object[] args) { Console.WriteLine("[AndroidJavaObject] " + className + "." + method); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int min, int max) { } }
}
