// Stands in for the Unity engine: Time, Debug, Application, Screen, Input, Resources and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always a fixed 1/60 second here, whereas Unity reports the measured duration of the last
        /// frame.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float unscaledDeltaTime => deltaTime;
        public static float time => (float)timeAsDouble;
        public static double timeAsDouble { get; internal set; }
        public static float unscaledTime => time;
        public static float realtimeSinceStartup => (float)(DateTime.UtcNow - startTime).TotalSeconds;
        public static int frameCount { get; internal set; }
        static readonly DateTime startTime = DateTime.UtcNow;
    }

    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Engine.Log.WriteLine(Text(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Engine.Log.WriteLine("Warning: " + Text(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Engine.Log.WriteLine("Error: " + Text(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Engine.Log.WriteLine("Exception: " + exception);
        public static void LogException(Exception exception, Object context) => LogException(exception);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>
        /// These are fixed values here, whereas Unity reports the platform actually running and
        /// gives isEditor true inside the editor.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static string persistentDataPath => Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string dataPath => AppContext.BaseDirectory;

        /// <summary>
        /// Only prints the address here, whereas Unity opens it in the default browser.
        /// </summary>
        public static void OpenURL(string url) => Engine.Out.WriteLine("OpenURL " + url);

        public static void LoadLevel(int index) => Engine.pendingLevel = index;

        public static void Quit() => Engine.Quit();
    }

    public static class Screen
    {
        static int _width = 1920, _height = 1080;
        static bool _fullScreen = true;

        public static int width => _width;
        public static int height => _height;
        /// <summary>
        /// Fixed at 1920x1080 and 60 Hz here and unaffected by SetResolution, whereas Unity reports
        /// the display's real mode.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static bool fullScreen
        {
            get => _fullScreen;
            set
            {
                _fullScreen = value;
                Print();
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            _width = width;
            _height = height;
            _fullScreen = fullscreen;
            Print();
        }

        static void Print() => Engine.Out.WriteLine("Screen " + _width + "x" + _height + " fullscreen=" + (_fullScreen ? "true" : "false"));

        internal static void Reset()
        {
            _width = 1920;
            _height = 1080;
            _fullScreen = true;
        }
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new();
        static bool clickPending, clickNow;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// An axis never set through SetAxis reads as 0 here, whereas Unity throws an
        /// ArgumentException for an axis not defined in its input settings; no smoothing is
        /// applied, so GetAxisRaw returns the same value.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        /// <summary>
        /// Only button 0 can report true here, and only after Click, whereas Unity reports presses
        /// of any mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && clickNow;

        public static void SetAxis(string name, float value) => axes[name] = value;

        public static void Click(Vector3 screenPos)
        {
            mousePosition = screenPos;
            clickPending = true;
        }

        internal static void BeginFrame()
        {
            clickNow = clickPending;
            clickPending = false;
        }

        internal static void EndFrame() => clickNow = false;

        internal static void Reset()
        {
            axes.Clear();
            clickPending = clickNow = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, List<Object>> registry = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Register has no Unity counterpart; Load reads only this in-memory table rather than
        /// Resources folders, and registering a GameObject takes it out of the scene.
        /// </summary>
        public static void Register(string path, params Object[] assets)
        {
            if (!registry.TryGetValue(path, out var list)) registry[path] = list = new List<Object>();
            foreach (var a in assets)
            {
                if (a is null || list.Contains(a)) continue;
                if (a is GameObject go)
                {
                    bool was = go.activeInHierarchy;
                    var t = go.transform;
                    if (t._parent is not null) { t._parent.children.Remove(t); t._parent = null; }
                    Engine.RemoveRoot(go);
                    if (was) Engine.DeactivateTree(go);
                }
                list.Add(a);
            }
        }

        public static Object Load(string path) => registry.TryGetValue(path, out var l) && l.Count > 0 ? l[0] : null;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!registry.TryGetValue(path, out var l)) return null;
            foreach (var o in l)
            {
                if (systemTypeInstance.IsInstanceOfType(o)) return o;
                if (o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    var c = go.GetComponent(systemTypeInstance);
                    if (c is not null) return c;
                }
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object[] LoadAll(string path) => registry.TryGetValue(path, out var l) ? l.ToArray() : new Object[0];
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var r = new List<T>();
            if (registry.TryGetValue(path, out var l))
                foreach (var o in l) if (o is T t) r.Add(t);
            return r.ToArray();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class PropertyAttribute : Attribute { }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public readonly float height;
        public SpaceAttribute() { height = 8; }
        public SpaceAttribute(float height) { this.height = height; }
    }

    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute() { }
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public sealed class MultilineAttribute : PropertyAttribute
    {
        public MultilineAttribute() { }
        public MultilineAttribute(int lines) { }
    }
}
