// Stand-in for the Unity engine's runtime services: coroutine yields, scene loading, time,
// logging, application paths, PlayerPrefs, input, screen, random numbers, resources, ping and
// WWW. Only the members the project calls; the setters marked "host" are the host's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal bool atEndOfFrame, done;
        internal int waitFrame;
        internal double waitTime;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Host.time; } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.Raise(text, type);
        }

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum RuntimePlatform { LinuxEditor = 16, Android = 11 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
        public static string dataPath { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static RuntimePlatform platform { get; set; }
        public static int targetFrameRate { get; set; }
        /// <summary>Host: refuse the next permission requests.</summary>
        public static bool refuseAuthorization { get; set; }

        internal static void Reset(string root)
        {
            persistentDataPath = Directory.CreateDirectory(Path.Combine(root, "persistent")).FullName;
            streamingAssetsPath = Directory.CreateDirectory(Path.Combine(root, "StreamingAssets")).FullName;
            dataPath = Directory.CreateDirectory(Path.Combine(root, "Assets")).FullName;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = RuntimePlatform.Android;
            targetFrameRate = -1;
            refuseAuthorization = false;
            logMessageReceived = null;
        }

        internal static void Raise(string text, LogType type)
        {
            // Unity passes a real stack trace to this callback, while the stub always passes an
            // empty string.
            if (logMessageReceived != null) logMessageReceived(text, "", type);
        }

        /// <summary>
        /// Unity opens the URL in the system browser or handler; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        /// <summary>
        /// Unity shows a permission prompt and finishes later, while this stub completes at once,
        /// and HasUserAuthorization ignores the mode, answering only from refuseAuthorization.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        public static bool HasUserAuthorization(UserAuthorization mode) { return !refuseAuthorization; }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        internal static void Reset() { store = null; }

        static void Set<T>(Dictionary<string, T> target, string key, T value)
        {
            DeleteKey(key);
            target[key] = value;
        }

        static T Get<T>(Dictionary<string, T> source, string key, T defaultValue)
        {
            T value;
            return source.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(Data.ints, key, value); }
        public static void SetFloat(string key, float value) { Set(Data.floats, key, value); }
        public static void SetString(string key, string value) { Set(Data.strings, key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Get(Data.ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(Data.floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(Data.strings, key, defaultValue); }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll() { store = new Store(); }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }
    }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Input
    {
        static bool held, wasHeld;

        /// <summary>Host: the pointer position and whether the button is held.</summary>
        public static Vector3 mousePosition { get; set; }
        public static bool mouseButtonHeld { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }

        internal static void Reset()
        {
            mousePosition = Vector3.zero;
            mouseButtonHeld = held = wasHeld = false;
            deviceOrientation = DeviceOrientation.Unknown;
        }

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = mouseButtonHeld;
        }

        /// <summary>
        /// Unity also reports the right button (1) and the middle button (2); this stub reports
        /// only button 0 and returns false for every other index.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        public static ScreenOrientation orientation { get; set; }

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
            dpi = 320;
            orientation = ScreenOrientation.Portrait;
            SystemInfo.deviceModel = "Android Device";
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get; set; }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static float value { get { return (float)random.NextDouble(); } }
        public static int Range(int minInclusive, int maxExclusive) { return minInclusive >= maxExclusive ? minInclusive : random.Next(minInclusive, maxExclusive); }
        public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (maxInclusive - minInclusive) * (float)(random.Next(0, 1 << 24) / (double)((1 << 24) - 1)); }
    }

    public static class LayerMask
    {
        static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>
        /// Only Unity's built-in layer names are known here, so any layer defined in a project
        /// returns -1, whereas Unity would give its index.
        /// </summary>
        public static int NameToLayer(string layerName) { return Array.IndexOf(builtin, layerName); }
    }

    public static class Resources
    {
        /// <summary>A blank placeholder named after the path when a file of that name lies under
        /// Application.dataPath/Resources, else null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir) || Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Length == 0) return null;
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            asset.name = path;
            return asset;
        }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        /// <summary>
        /// Unity plays the movie; this stub plays nothing, logs the path and returns whether that
        /// file exists.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            Debug.Log("PlayFullScreenMovie: " + path);
            return File.Exists(path);
        }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Unity captures the rendered frame, while this stub returns a texture of the screen size
        /// holding no captured pixels.
        /// </summary>
        public static Texture2D CaptureScreenshotAsTexture() { return new Texture2D(Screen.width, Screen.height); }
    }

    public sealed class Ping
    {
        readonly Task<System.Net.NetworkInformation.PingReply> reply;

        /// <summary>
        /// Only a numeric IP address is pinged here; any other string sends nothing, so isDone
        /// stays false.
        /// </summary>
        public Ping(string address)
        {
            IPAddress ip;
            if (IPAddress.TryParse(address, out ip)) reply = new System.Net.NetworkInformation.Ping().SendPingAsync(ip, 5000);
        }

        public bool isDone
        {
            // In Unity, isDone turns true once the ping ends even if it fails, with time left at
            // -1; here a timeout or any failed reply keeps isDone false forever.
            get { return reply != null && reply.IsCompletedSuccessfully && reply.Result.Status == System.Net.NetworkInformation.IPStatus.Success; }
        }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0) fields.Append('&');
            fields.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
    }

    public sealed class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task request;

        /// <summary>Sends a real HTTP POST of the form data, started here as the engine does.</summary>
        public WWW(string url, byte[] postData)
        {
            var content = new ByteArrayContent(postData);
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
            request = client.PostAsync(url, content);
        }

        public bool isDone { get { return request.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
    }
}

namespace UnityEngine.SceneManagement
{
    using UnityEngine.Events;

    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public static class SceneManager
    {
        public static UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(Host.activeScene); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }

        /// <summary>Progress holds at 0.9 while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { progress = 0.9f };
            Host.asyncLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
            return op;
        }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Names the namespace that RegisterManager imports; nothing in it is called.</summary>
    public static class NetworkingNamespace { }
}
