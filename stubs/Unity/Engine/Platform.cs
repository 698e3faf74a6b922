// Stand-in for UnityEngine's platform services: Time, Screen, Input, Application, PlayerPrefs, Resources, Debug, WWW and the rendering types the scripts touch.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.U2D;

namespace UnityEngine
{
    /// <summary>
    /// Time steps a fixed 1/30 of a second per frame, whatever the real clock does, and the screen
    /// size, platform and network state are fixed values rather than read from the device.
    /// PlayerPrefs live in a JSON file in the data folder, loaded on first use and read again after
    /// the folder changes.
    /// </summary>
    public static class Time
    {
        internal const float FrameSeconds = 1f / 30f;
        static double now;

        public static float deltaTime => FrameSeconds;
        public static float time => (float)now;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            now += FrameSeconds;
        }
    }

    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public enum KeyCode { None, Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        internal static void Press(KeyCode key) => down.Add(key);

        internal static void EndFrame() => down.Clear();
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath;

        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The data folder: the GAME_DATA setting, else a folder under the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    UseDataFolder(Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "idiom-quiz"));
                return dataPath;
            }
        }

        internal static void UseDataFolder(string path)
        {
            dataPath = path;
            Directory.CreateDirectory(path);
            PlayerPrefs.Reload();
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static void Quit() => Player.Quit();
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null)
                    store = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Store>(System.IO.File.ReadAllText(File)) : new Store();
                return store;
            }
        }

        internal static void Reload() => store = null;

        static void Save() => System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Data, Formatting.Indented));

        public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out var v) ? v : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => Data.floats.TryGetValue(key, out var v) ? v : defaultValue;

        public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out var v) ? v : defaultValue;

        /// <summary>
        /// Each set writes the whole file at once, where Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }

        public static void SetFloat(string key, float value) { Data.floats[key] = value; Save(); }

        public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }

        public static void DeleteKey(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
            Save();
        }
    }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine(kind + message);
        }

        public static void Log(object message) => Write("log: ", message);
        public static void LogWarning(object message) => Write("warning: ", message);
        public static void LogError(object message) => Write("error: ", message);
    }

    public class TextAsset : Object
    {
        public string text { get; }

        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }
    }

    /// <summary>Missing art: a blank placeholder named after what was asked for.</summary>
    public class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) => vectors[name] = value;

        public Vector4 GetVector(string name) => vectors.TryGetValue(name, out var v) ? v : default;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();

        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// A Sprite or SpriteAtlas comes back for any path, existing or not, where Unity gives null
        /// for a missing asset.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            object result = null;
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (var ext in new[] { ".json", ".txt", "" })
                    if (File.Exists(Path.Combine(Folder, path + ext)))
                    {
                        result = new TextAsset(Path.GetFileName(path), File.ReadAllText(Path.Combine(Folder, path + ext)));
                        break;
                    }
            }
            else if (typeof(T) == typeof(GameObject))
            {
                if (!views.TryGetValue(path, out var view) && File.Exists(Path.Combine(Folder, path + ".json")))
                    views[path] = view = Views.Build(Path.GetFileName(path), File.ReadAllText(Path.Combine(Folder, path + ".json")));
                result = view;
            }
            else if (typeof(T) == typeof(Sprite)) result = new Sprite(path);
            else if (typeof(T) == typeof(SpriteAtlas)) result = new SpriteAtlas(path);
            return (T)result;
        }
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;

        public static Camera main => mainCamera ??= new Camera();

        /// <summary>
        /// Returns the point unchanged, where Unity projects it through the camera.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; }
        public int sortingOrder { get; set; }
    }

    public class Animator : Behaviour { }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Treats the rectangle as centred on its position, ignoring pivot, scale and the camera,
        /// which Unity allows for.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 centre = rect.position;
            return Math.Abs(screenPoint.x - centre.x) <= rect.sizeDelta.x / 2 && Math.Abs(screenPoint.y - centre.y) <= rect.sizeDelta.y / 2;
        }
    }

    /// <summary>Reads a file:// address at once, as the scripts only use it for local files.</summary>
    public class WWW : IDisposable
    {
        public string text { get; }
        public string error { get; }
        public bool isDone => true;

        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? "/" + url.Substring("file://".Length).TrimStart('/') : url;
            try { text = File.ReadAllText(path); }
            catch (Exception e) { error = e.Message; }
        }

        /// <summary>The file is read whole at once, so nothing is left to release.</summary>
        public void Dispose() { }
    }
}
