// Stand-in for the engine's services: Debug log, Application, Handheld, Gizmos, PlayerPrefs (kept in a text file), the active scene,
// the enums the components take, and the inspector attributes (only the editor reads those, so they keep nothing but RequireComponent's type).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
    }

    public static class Application
    {
        public static string companyName { get; set; } = "DefaultCompany";
        public static string productName { get; set; } = "Game";
        public static string version { get; set; } = "1.0";
        public static bool isPlaying => true;
        public static string lastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("open url: " + url);
        }
    }

    public static class Handheld
    {
        public static int vibrateCount { get; private set; }

        public static void Vibrate()
        {
            vibrateCount++;
            Debug.Log("vibrate");
        }
    }

    // Editor drawing: nothing to draw on here.
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    // Kept in memory and in a text file of `key<TAB>type<TAB>value` lines, loaded at first use and written by Save and on quitting.
    public static class PlayerPrefs
    {
        static string _path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "playerprefs.txt";
        static Dictionary<string, (string type, string value)> _prefs;

        static PlayerPrefs() => Engine.Quitting += Save;

        public static string Path { get => _path; set { _path = value; _prefs = null; } }

        static Dictionary<string, (string type, string value)> Prefs => _prefs ??= Load();

        static Dictionary<string, (string type, string value)> Load()
        {
            var prefs = new Dictionary<string, (string, string)>();
            if (!File.Exists(_path)) return prefs;
            foreach (var line in File.ReadAllLines(_path))
            {
                var parts = line.Split('\t');
                if (parts.Length == 3) prefs[Unescape(parts[0])] = (parts[1], Unescape(parts[2]));
            }
            return prefs;
        }

        public static void Save()
        {
            if (_prefs == null) return;
            var tmp = _path + ".tmp";
            File.WriteAllLines(tmp, _prefs.Select(p => $"{Escape(p.Key)}\t{p.Value.type}\t{Escape(p.Value.value)}"));
            File.Move(tmp, _path, true);
        }

        public static void SetInt(string key, int value) => Prefs[key] = ("int", value.ToString(CultureInfo.InvariantCulture));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) =>
            Prefs.TryGetValue(key, out var p) && p.type == "int" && int.TryParse(p.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = ("string", value ?? "");
        public static string GetString(string key) => Prefs.TryGetValue(key, out var p) && p.type == "string" ? p.value : "";
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        // Escape leaves no other backslash, so the regex unescaping reads it back exactly.
        static string Unescape(string s) => Regex.Unescape(s);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    // The engine adds the named component when one carrying this attribute is added.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type requiredType;
        public RequireComponent(Type requiredType) { this.requiredType = requiredType; }
    }

    public enum AvatarIKGoal { LeftHand, RightHand }

    public enum ForceMode { Force, Impulse }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // One level is loaded at a time; its name is a setting.
    public static class SceneManager
    {
        public static string activeSceneName = "Level1";
        public static Scene GetActiveScene() => new Scene { name = activeSceneName };
        public static void LoadScene(string sceneName) => activeSceneName = sceneName;
    }
}
