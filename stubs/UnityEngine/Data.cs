// Stand-in for Unity's data and platform services: PlayerPrefs (a JSON file in the data folder),
// JsonUtility (public and [SerializeField] fields), Resources, TextAsset, RemoteSettings (keys from
// RemoteSettings.json in the data folder, in place of the remote-config server), Application, Time,
// Debug, Screen, Input and GUI.Button.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values = new Dictionary<string, string>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reload()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value) => values[key] = value;

        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => Write(obj, obj.GetType()).ToJsonString();

        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

        private static IEnumerable<FieldInfo> Fields(Type type) =>
            (type.BaseType == null || type.BaseType == typeof(object) ? Enumerable.Empty<FieldInfo>() : Fields(type.BaseType))
            .Concat(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => Engine.IsSerialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType)));

        private static JsonNode Write(object value, Type type)
        {
            switch (value)
            {
                case string s:
                    return JsonValue.Create(s);
                case bool b:
                    return JsonValue.Create(b);
                case Enum e:
                    return JsonValue.Create(Convert.ToInt64(e));
                case int _:
                case long _:
                    return JsonValue.Create(Convert.ToInt64(value));
                case float _:
                case double _:
                    return JsonValue.Create(Convert.ToDouble(value));
                case IList list:
                    return new JsonArray(list.Cast<object>().Select(item => Write(item, ElementType(type))).ToArray());
                case null when type == typeof(string):
                    return JsonValue.Create(string.Empty);
                case null when typeof(IList).IsAssignableFrom(type):
                    return new JsonArray();
            }
            var node = new JsonObject();
            value = value ?? Activator.CreateInstance(type, true);
            foreach (var field in Fields(type))
            {
                node[field.Name] = Write(field.GetValue(value), field.FieldType);
            }
            return node;
        }

        private static Type ElementType(Type type) => type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];

        private static object Read(JsonNode node, Type type)
        {
            if (type == typeof(string))
            {
                return node.GetValue<string>();
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<long>());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(node.GetValue<double>(), type);
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var items = node.AsArray().Select(item => Read(item, ElementType(type))).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(type.GetElementType(), items.Count);
                    for (var i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                items.ForEach(item => list.Add(item));
                return list;
            }
            var obj = Activator.CreateInstance(type, true);
            var jsonObject = node.AsObject();
            foreach (var field in Fields(type))
            {
                if (jsonObject.TryGetPropertyValue(field.Name, out var value) && value != null)
                {
                    field.SetValue(obj, Read(value, field.FieldType));
                }
            }
            return obj;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH (or PATH.txt) beside the program; null when it is absent.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            file = File.Exists(file) ? file : file + ".txt";
            return typeof(T) == typeof(TextAsset) && File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) : null;
        }
    }

    public static class RemoteSettings
    {
        private static JsonObject Values
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "RemoteSettings.json");
                return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetPropertyValue(key, out var v) ? v.GetValue<int>() : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Values.TryGetPropertyValue(key, out var v) ? v.GetValue<string>() : defaultValue;
    }

    public static class Application
    {
        public static string version => "1.0.0";

        public static string persistentDataPath { get; internal set; } = "save";

        public static void OpenURL(string url) => Engine.Print($"[OpenURL] {url}");
    }

    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
#if DEBUG
        public static bool isDebugBuild => true;
#else
        public static bool isDebugBuild => false;
#endif

        public static void Log(object message) => Engine.Print($"[Log] {message}");

        public static void LogError(object message) => Engine.Print($"[Error] {message}");

        public static void LogException(Exception exception) => Engine.Print($"[Exception] {exception}");
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }

    public enum TouchPhase
    {
        Began,
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>The host's taps arrive as a mouse press for one frame; there are no touches.</summary>
    public static class Input
    {
        internal static Vector3? tap;

        public static Vector3 mousePosition => tap ?? Vector3.zero;

        public static int touchCount => 0;

        public static Touch[] touches => new Touch[0];

        public static bool GetMouseButtonDown(int button) => button == 0 && tap.HasValue;
    }

    public static class GUI
    {
        internal static readonly List<string> drawn = new List<string>();
        internal static string press;

        public static bool Button(Rect position, string text)
        {
            drawn.Add(text);
            if (press != text)
            {
                return false;
            }
            press = null;
            return true;
        }
    }
}
