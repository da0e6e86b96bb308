// Stand-in for the Unity engine's services (not the engine): Debug, Application, Time, Screen,
// Input, PlayerPrefs, Resources, RemoteSettings, attributes, coroutine yields, and plain
// components for what is not rebuilt here (renderer, physics, animation, particles).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true, where Unity reports true only in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;

        private static void Write(LogType type, object message)
        {
            Console.Error.WriteLine("[" + type + "] " + message);
            Application.Raise(message?.ToString(), type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
    }

    public enum RuntimePlatform { LinuxPlayer, OSXEditor, Android, IPhonePlayer }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The stack trace handed to listeners is always empty, where Unity passes the captured
        /// trace.
        /// </summary>
        internal static void Raise(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);

        public static int targetFrameRate { get; set; }
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// A non-empty PERSISTENT_DATA_PATH wins; otherwise the folder is named Game, where Unity
        /// on Linux uses the company and product names.
        /// </summary>
        public static string persistentDataPath =>
            Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") is string p && p.Length > 0
                ? p
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
        }

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode { None, Space, C, LeftArrow, RightArrow, UpArrow, DownArrow, Escape, Mouse0 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        /// <summary>
        /// GetKeyDown and GetKey give the same answer, true from Press until the host's EndFrame,
        /// so GetKeyDown is not limited to a key's first frame as in Unity.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static bool GetKey(KeyCode key) => pressed.Contains(key);
        public static bool GetMouseButtonDown(int button) => button == 0 && pressed.Contains(KeyCode.Mouse0);

        /// <summary>Host side: the key is down during the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        internal static void Touch() => pressed.Add(KeyCode.Mouse0);
        internal static void EndFrame() => pressed.Clear();
        internal static void Reset() => pressed.Clear();
    }

    /// <summary>Kept in one JSON file under Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        private static JObject data;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Reload()
        {
            loadedFrom = FilePath;
            data = File.Exists(loadedFrom) ? JObject.Parse(File.ReadAllText(loadedFrom)) : new JObject();
        }

        private static JObject Data
        {
            get
            {
                if (data == null || loadedFrom != FilePath)
                {
                    Reload();
                }
                return data;
            }
        }

        private static void Set(string key, JToken value)
        {
            Data[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, data.ToString());
        }

        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out JToken v) ? (string)v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out JToken v) ? (int)v : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        /// <summary>
        /// Empty because each Set already writes the file; in Unity, Save is what writes pending
        /// changes to disk.
        /// </summary>
        public static void Save()
        {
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
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Host side: what the engine packs into a Resources folder.</summary>
        public static void Register(string path, Object asset) => assets[path] = asset;

        public static T Load<T>(string path) where T : Object
        {
            // TextAssets come only from files named path plus .json, else .txt, in a Resources
            // folder beside the program, never from Register, and each call makes a new one.
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                    if (File.Exists(file))
                    {
                        return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = path };
                    }
                }
                return null;
            }
            return assets.TryGetValue(path, out Object o) ? o as T : null;
        }

        /// <summary>
        /// Frees nothing and returns nothing, where Unity unloads unreferenced assets and returns
        /// an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }

    /// <summary>A server in the engine; here the keys of a local JSON file (see the README).</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();

        public static event UpdatedEventHandler Updated;

        public static string FilePath => Environment.GetEnvironmentVariable("REMOTE_SETTINGS_PATH") is string p && p.Length > 0
            ? p
            : Path.Combine(Application.persistentDataPath, "remote-settings.json");

        /// <summary>
        /// The file is parsed again on every Get, so edits apply at once without Updated firing;
        /// Unity serves values cached from its last fetch.
        /// </summary>
        private static JObject Data => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out JToken v) ? (int)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out JToken v) ? (string)v : defaultValue;

        internal static void Reset() => Updated = null;
        internal static void RaiseUpdated() => Updated?.Invoke();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped, where Unity keeps them as the attribute's min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    /// <summary>Animation is not rebuilt: keeps the last triggers and floats.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    /// <summary>Particles are not rebuilt: counts Emit and Play/Stop.</summary>
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
        }

        public int emitted;
        public int played;
        public bool isPlaying { get; private set; }

        public void Emit(int count) => emitted += count;
        public void Play(bool withChildren = true)
        {
            played++;
            isPlaying = true;
        }
        public void Stop(bool withChildren = true) => isPlaying = false;
        /// <summary>
        /// Always 0, and SetParticles does nothing, as no particles exist here.
        /// </summary>
        public int GetParticles(Particle[] particles) => 0;
        public void SetParticles(Particle[] particles, int size)
        {
        }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    /// <summary>Physics is not rebuilt: keeps its fields; a velocity change is added, no force acts over time.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            // An Impulse is dropped as well, though in Unity it changes velocity at once by force
            // over mass.
            if (mode == ForceMode.VelocityChange)
            {
                velocity += force;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (mode == ForceMode.VelocityChange)
            {
                angularVelocity += torque;
            }
        }

        public void Sleep()
        {
        }
    }

    public class Collider : Component
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>The renderer is not rebuilt: the pixels stay blank (transparent black).</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++)
                {
                    z.Write(row, 0, row.Length);
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        private static void Chunk(Stream s, string type, byte[] body)
        {
            var buf = new byte[12 + body.Length];
            BigEndian(buf, 0, body.Length);
            for (int i = 0; i < 4; i++)
            {
                buf[4 + i] = (byte)type[i];
            }
            body.CopyTo(buf, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + body.Length; i++)
            {
                crc ^= buf[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            BigEndian(buf, 8 + body.Length, (int)~crc);
            s.Write(buf, 0, buf.Length);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public enum LightmapsMode { NonDirectional, CombinedDirectional }

    public class LightmapData
    {
        public Texture2D lightmapColor { get; set; }
        public Texture2D shadowMask { get; set; }
    }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps { get; set; }
        public static LightmapsMode lightmapsMode { get; set; }
    }

    /// <summary>No Java here: a plain proxy and object.</summary>
    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
        }
    }

    public class AndroidJavaObject
    {
        /// <summary>
        /// Returns default(T) for every method name, as no Java method is called.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) => default(T);
    }
}

namespace UnityEngine.Assertions
{
}

namespace UnityEngine.SocialPlatforms
{
}

namespace Unity.Collections.LowLevel.Unsafe
{
}

namespace TMPro
{
}
