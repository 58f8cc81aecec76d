// Stand-in for Unity's runtime services: Time, Screen, Input, Application, Debug, PlayerPrefs, SystemInfo, Handheld and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float time { get { return (float)Engine.time; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, whatever the display, unlike Unity, which reports
        /// the current screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        /// <summary>
        /// The stub only stores the value, while in Unity setting NeverSleep keeps the device's
        /// screen from dimming.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Only two keys exist here, and Escape is 1 rather than Unity's 27, so a KeyCode cast to or
    /// from int differs from Unity.
    /// </summary>
    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>The host sets the input before each frame; touches and keys last for that frame.</summary>
    public static class Input
    {
        static Touch[] touches = new Touch[0];
        static KeyCode keyDown;

        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }

        /// <summary>"Mouse X" and "Mouse Y" follow the first touch: its movement in pixels times 0.1.</summary>
        public static float GetAxis(string axisName)
        {
            if (touches.Length == 0) return 0;
            var d = touches[0].deltaPosition;
            return axisName == "Mouse X" ? d.x * 0.1f : axisName == "Mouse Y" ? d.y * 0.1f : 0;
        }

        /// <summary>Host side: the touches of the next frame; the mouse follows the first one.</summary>
        public static void SetTouches(params Touch[] frameTouches)
        {
            touches = frameTouches;
            if (frameTouches.Length > 0) mousePosition = new Vector3(frameTouches[0].position.x, frameTouches[0].position.y, 0);
        }

        /// <summary>Host side: a key pressed in the next frame.</summary>
        public static void SetKeyDown(KeyCode key) { keyDown = key; }

        internal static void EndFrame()
        {
            touches = new Touch[0];
            keyDown = KeyCode.None;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataPath;

        public static bool isEditor { get { return false; } }

        public static NetworkReachability internetReachability
        {
            // Any available network counts as a local area network here, so
            // ReachableViaCarrierDataNetwork is never returned, unlike Unity on a phone that uses
            // mobile data.
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>The PERSISTENT_DATA_PATH setting, else a folder in the user's home; the host may set it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ar-app");
                return dataPath;
            }
            set { Directory.CreateDirectory(dataPath = value); }
        }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingScene = name; }

        /// <summary>Loads over four frames, progress rising by a quarter each.</summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            Engine.asyncScene = name;
            return Engine.pendingAsync = new AsyncOperation();
        }

        /// <summary>
        /// Only prints the address, where Unity opens it in the system browser or the app that
        /// handles it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + message); }
    }

    /// <summary>Kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Every GetInt reads this file and every SetInt rewrites it at once, while Unity keeps the
        /// values in memory and writes them on PlayerPrefs.Save or on quitting.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, int> Read()
        {
            return File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath)) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Read().TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            var all = Read();
            all[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }
    }

    /// <summary>Answers from this machine.</summary>
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(id))).ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static class Handheld
    {
        /// <summary>
        /// Prints a line instead of vibrating the device as Unity does.
        /// </summary>
        public static void Vibrate() { Console.WriteLine("Vibrate"); }
    }

    /// <summary>Reads Resources/&lt;path&gt;.json beside the program, in the prefab format.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!loaded.TryGetValue(path, out var asset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                    loaded[path] = asset = Prefab.Build(doc.RootElement);
            }
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }
    }
}
