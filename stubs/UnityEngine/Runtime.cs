// Stand-in for Unity's runtime services (not Unity): Time, Debug (to the console and
// Application.logMessageReceived), Application (a real writable persistentDataPath), Resources
// reading the project's src/Resources folder, coroutine yield types, Ping (a real ICMP ping),
// input (the keys the start presses, for one frame), screen and the inspector attributes, which do
// nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = 0; timeScale = 1; frameCount = 0; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool printToConsole = true;
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            if (printToConsole) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            // The stack trace given to logMessageReceived is always an empty string here, whereas
            // Unity passes the captured trace.
            Application.RaiseLog(text, type);
        }
    }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        static string dataPath;
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Path.GetTempPath(), "unity-persistent", productName);
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set => dataPath = value;
        }
        /// <summary>The project's settings: the start sets them.</summary>
        public static string productName { get; set; }
        public static string version { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        /// <summary>The device's network: a desktop on a LAN unless a test says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Always false in this stub, while Unity returns true for any scene included in the build.
        /// </summary>
        public static bool CanStreamedLevelBeLoaded(string levelName) => false;
        /// <summary>
        /// Only logs the address here, whereas Unity opens it in the system browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Only raises a flag for the engine loop here, while Unity closes the running player.
        /// </summary>
        public static void Quit() => Engine.quitRequested = true;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck = () => true;
        public bool isDone => doneCheck();
        /// <summary>
        /// Progress is only ever 0 or 1 here, whereas Unity reports fractional progress while the
        /// operation runs.
        /// </summary>
        public float progress => isDone ? 1 : 0;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal string methodName;
        internal object wait;
        internal float resumeAt;
        internal bool done;
    }

    /// <summary>An ICMP echo to an address: done when it ends, its time -1 when no reply came.</summary>
    public sealed class Ping
    {
        readonly Task<long> reply;
        public Ping(string address)
        {
            reply = Task.Run(() =>
            {
                try
                {
                    using var p = new System.Net.NetworkInformation.Ping();
                    var r = p.Send(address, 2000);
                    return r.Status == System.Net.NetworkInformation.IPStatus.Success ? r.RoundtripTime : -1L;
                }
                catch (Exception) { return -1L; }
            });
        }
        public bool isDone => reply.IsCompleted;
        public int time => reply.IsCompleted ? (int)reply.Result : -1;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object
    {
        /// <summary>
        /// Every texture reports 64 by 64 here, unlike Unity, which reports the loaded image's real
        /// size.
        /// </summary>
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }
    public class Texture2D : Texture { }
    public class RenderTexture : Texture
    {
        public void DiscardContents() { }
        public void Release() { }
    }

    /// <summary>A blank image: art is a placeholder here.</summary>
    public class Sprite : Object
    {
        /// <summary>
        /// The bounds are a fixed unit box here, whereas Unity derives them from the sprite's rect
        /// and pixels per unit; Create takes only a name, unlike Unity's, which builds from a
        /// texture, rect and pivot.
        /// </summary>
        public Bounds bounds => new Bounds(Vector3.zero, Vector3.one);
        public Texture2D texture { get; } = new Texture2D();
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var p in source.properties) properties[p.Key] = p.Value; name = source.name; }
        /// <summary>
        /// True only for properties set through this stub, whereas Unity checks the properties the
        /// shader declares.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name);
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
    }

    public static class Resources
    {
        static string rootFolder;
        /// <summary>The folder Resources reads: the project's src/Resources unless set.</summary>
        public static string root
        {
            get
            {
                if (rootFolder != null) return rootFolder;
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(candidate)) return rootFolder = candidate;
                }
                return rootFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
            }
            set => rootFolder = value;
        }

        static readonly string[] textExt = { ".json", ".txt", ".bytes", ".csv", ".xml" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static readonly string[] audioExt = { ".wav", ".ogg", ".mp3" };

        static string[] Extensions(Type t) => t == typeof(TextAsset) ? textExt : t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) ? imageExt : audioExt;

        static string FindFile(string path, Type type)
        {
            var full = Path.Combine(root, path.TrimStart('/'));
            return Extensions(type).Select(e => full + e).FirstOrDefault(File.Exists);
        }

        static Object LoadFile(string file, Type type)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllText(file)) { name = name };
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D { name = name };
            if (type == typeof(AudioClip)) return AudioClip.FromFile(file);
            // Types other than text, image and audio assets load as null here, whereas Unity also
            // loads prefabs and other asset types.
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            var file = FindFile(path, typeof(T));
            return file == null ? null : (T)LoadFile(file, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(root, path.TrimStart('/'));
            if (!Directory.Exists(dir)) return new T[0];
            var ext = Extensions(typeof(T));
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => ext.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.Ordinal).Select(f => (T)LoadFile(f, typeof(T))).ToArray();
        }

        /// <summary>
        /// Nothing is unloaded here and the returned operation is already done.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public enum KeyCode { None, Tab, Return, KeypadEnter, LeftShift, RightShift }

    /// <summary>The keyboard (a device): the keys the start presses go down and are held for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => pressed.Contains(key);
        /// <summary>
        /// Same as GetKey here: any pressed key counts, whereas Unity is true only on the frame the
        /// key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        /// <summary>Presses the keys together, such as LeftShift and Tab, for the next frame.</summary>
        public static void Press(params KeyCode[] keys) => pressed.UnionWith(keys);
        internal static void Release() => pressed.Clear();
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed here, whereas Unity reports the actual window or display.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera and the rect's pivot, rotation and scale, and always returns
            // true, unlike Unity, which returns false when the point cannot be projected onto the
            // rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
}
