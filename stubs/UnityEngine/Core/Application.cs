// Stand-in for the Unity engine (Application, Screen, Debug, JsonUtility):
// persistentDataPath is a folder on this machine (UNITY_PERSISTENT_DATA_PATH points it elsewhere),
// Quit ends the loop, Debug.Log goes to standard output, JsonUtility hands on to System.Text.Json
// over public and [SerializeField] fields.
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
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cooking");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// This value is fixed here, while Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get; } = "0.7.18";

        /// <summary>
        /// This is always true here, while in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying => true;

        public static void Quit() => EngineHost.Quit();
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        public static bool fullScreen { get; set; } = true;

        /// <summary>
        /// Width and height change at once here, while Unity applies a resolution switch only when
        /// the current frame has finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
            fullScreen = fullscreen;
        }

    }

    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            Console.WriteLine(prefix + message);
        }

        public static void Log(object message) => Write("", message);

        public static void LogWarning(object message) => Write("Warning: ", message);

        public static void LogWarning(object message, Object context) => Write("Warning: ", message);

        public static void LogError(object message) => Write("Error: ", message);

        public static void LogError(object message, Object context) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            EngineHost.Errors.Add(exception);
            Write("Exception: ", exception);
        }



        /// <summary>
        /// Nothing is drawn here, while Unity draws the line in the Scene view when gizmos are
        /// shown.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0)
        {
        }



    }

    public static class JsonUtility
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return ToNode(obj, obj.GetType(), 0).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            object obj = type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
            if (!string.IsNullOrWhiteSpace(json) && JsonNode.Parse(json) is JsonObject node)
            {
                Fill(obj, node);
            }
            return obj;
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Flags))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        static JsonNode ToNode(object value, Type type, int depth)
        {
            if (value == null)
            {
                if (type == typeof(string))
                {
                    return JsonValue.Create("");
                }
                if (type.IsArray || typeof(IList).IsAssignableFrom(type))
                {
                    return new JsonArray();
                }
                return depth > 10 || typeof(Object).IsAssignableFrom(type) ? null : ToNode(Activator.CreateInstance(type, true), type, depth);
            }
            switch (value)
            {
                case string s:
                    return JsonValue.Create(s);
                case bool b:
                    return JsonValue.Create(b);
                case Enum e:
                    return JsonValue.Create(Convert.ToInt64(e));
                case float f:
                    return JsonValue.Create(f);
                case double d:
                    return JsonValue.Create(d);
                case Object o:
                    return new JsonObject { ["instanceID"] = o.GetInstanceID() };
            }
            if (value.GetType().IsPrimitive)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (value is IList list)
            {
                var arr = new JsonArray();
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                foreach (var item in list)
                {
                    arr.Add(ToNode(item, elem, depth + 1));
                }
                return arr;
            }
            var objNode = new JsonObject();
            foreach (var f in Fields(value.GetType()))
            {
                objNode[f.Name] = ToNode(f.GetValue(value), f.FieldType, depth + 1);
            }
            return objNode;
        }

        static void Fill(object target, JsonObject node)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (node.TryGetPropertyValue(f.Name, out var child))
                {
                    f.SetValue(target, FromNode(child, f.FieldType, f.GetValue(target)));
                }
            }
        }

        static object FromNode(JsonNode node, Type type, object existing)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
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
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type.IsArray)
            {
                var arr = node.AsArray();
                var result = Array.CreateInstance(type.GetElementType(), arr.Count);
                for (int i = 0; i < arr.Count; i++)
                {
                    result.SetValue(FromNode(arr[i], type.GetElementType(), null), i);
                }
                return result;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                Type elem = type.GetGenericArguments()[0];
                foreach (var item in node.AsArray())
                {
                    list.Add(FromNode(item, elem, null));
                }
                return list;
            }
            object obj = existing ?? Activator.CreateInstance(type, true);
            Fill(obj, node.AsObject());
            return obj;
        }
    }

}
