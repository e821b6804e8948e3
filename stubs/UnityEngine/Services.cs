// Unity engine stand-in (not Unity): the engine's services (log, time, input, application, resources,
// JSON, immediate GUI, scene loading), as shared/engine.md describes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Maps the engine services onto the shared Engine object: logs go to Engine.Write with a level
    /// prefix, clocks read Engine.Now and Engine.Step, keys come from Engine.Keys, assets from
    /// Engine.Assets, GUI calls append lines to Engine.Gui, and JSON goes through System.Text.Json
    /// over Serializer.Fields.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Engine.Write("", message); }
        public static void LogWarning(object message) { Engine.Write("Warning: ", message); }
        public static void LogError(object message) { Engine.Write("Error: ", message); }
        public static void LogException(Exception e) { LogError(e); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
    }

    public static class Time
    {
        /// <summary>
        /// In this stub, time, fixedTime and unscaledTime all read Engine.Now, and both delta times
        /// read Engine.Step, unlike Unity, where these clocks can differ.
        /// </summary>
        public static float time { get { return Engine.Now; } }
        public static float fixedTime { get { return Engine.Now; } }
        public static float unscaledTime { get { return Engine.Now; } }
        public static float deltaTime { get { return Engine.Step; } }
        public static float fixedDeltaTime { get { return Engine.Step; } }
    }

    public enum ScreenOrientation { Unknown, Portrait, Landscape }

    public static class Screen
    {
        /// <summary>
        /// In this stub, width and height can be set and start at 1920 by 1080, unlike Unity, where
        /// they are read-only and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static ScreenOrientation orientation { get; set; }
    }

    public enum KeyCode { None, Escape, Space }

    public static class Input
    {
        public static bool GetKey(KeyCode key) { return Engine.Keys.Contains(key); }
        public static bool anyKey { get { return Engine.Keys.Count > 0; } }
    }

    public static class Application
    {
        static bool cancel;
        public static string persistentDataPath { get { return Engine.DataPath; } }

        public static void Quit()
        {
            cancel = false;
            foreach (var b in Engine.behaviours.Where(b => !b.destroyed && b.go.activeInHierarchy).ToArray()) b.Call("OnApplicationQuit");
            if (!cancel) Engine.Quitted = true;
            cancel = false;
        }

        public static void CancelQuit() { cancel = true; }

        public static void OpenURL(string url)
        {
            Engine.OpenedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Engine.Assets.TryGetValue(path, out var o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load<T>(path) }; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public static class GUILayout
    {
        public static void Label(string text) { Engine.Gui.Add("Label: " + text); }
        public static bool Button(string text)
        {
            Engine.Gui.Add("Button: " + text);
            return Engine.clicked == text;
        }
        /// <summary>
        /// In this stub, both calls do nothing, unlike Unity, which opens and closes a horizontal
        /// layout group.
        /// </summary>
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default(T);
            using (var doc = JsonDocument.Parse(json)) return (T)Read(doc.RootElement, typeof(T));
        }

        static object Read(JsonElement e, Type type)
        {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (type == typeof(bool)) return e.GetBoolean();
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type.IsPrimitive) return Convert.ChangeType(e.GetDouble(), type);
            var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var items = e.EnumerateArray().Select(i => Read(i, element)).ToArray();
                var array = Array.CreateInstance(element, items.Length);
                Array.Copy(items, array, items.Length);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            var o = Activator.CreateInstance(type, true);
            foreach (var f in Serializer.Fields(type))
                if (e.TryGetProperty(f.Name, out var v)) f.SetValue(o, Read(v, f.FieldType));
            return o;
        }

        public static string ToJson(object obj)
        {
            var stream = new System.IO.MemoryStream();
            using (var w = new Utf8JsonWriter(stream)) Write(w, obj, obj.GetType());
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object value, Type type)
        {
            if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type.IsEnum || type.IsPrimitive) w.WriteNumberValue(Convert.ToDouble(value));
            else if (typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (var item in (IList)value ?? Array.Empty<object>()) Write(w, item, element);
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                value = value ?? Activator.CreateInstance(type, true);
                foreach (var f in Serializer.Fields(type))
                {
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(value), f.FieldType);
                }
                w.WriteEndObject();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene is swapped in at the next frame, from the builder the host registered.</summary>
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}
