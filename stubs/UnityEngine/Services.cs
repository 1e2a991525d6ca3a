// Stand-in for Unity's static services (no Unity here): Time, Debug, Application, Screen, SystemInfo, Input, PlayerPrefs, Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    // Game time: advanced by Engine.FrameStep each frame.
    public static class Time
    {
        static double scaled, unscaled;
        static float delta;

        internal static double timeAsDouble { get { return scaled; } }
        internal static double unscaledTimeAsDouble { get { return unscaled; } }
        internal static double realtimeAsDouble { get { return unscaled; } }

        public static float time { get { return (float)scaled; } }
        public static float deltaTime { get { return delta; } }
        /// <summary>
        /// Unity's fixedDeltaTime is its own settable interval, 0.02 s by default; here it is the
        /// frame's scaled step and cannot be set.
        /// </summary>
        public static float fixedDeltaTime { get { return delta; } }   // FixedUpdate runs once a frame here
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float step)
        {
            delta = step * timeScale;
            unscaled += step;
            scaled += delta;
        }

        internal static void ResetClock()
        {
            scaled = unscaled = 0;
            delta = 0f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + Text(message)); }
        // The exception and its stack down to where the frame loop called the game's code.
        public static void LogException(Exception exception)
        {
            var text = new System.Text.StringBuilder("ERROR: ");
            foreach (string line in exception.ToString().Split('\n'))
            {
                string t = line.TrimStart();
                if (t.StartsWith("at System.Reflection.") || t.StartsWith("at InvokeStub_") || t.StartsWith("at UnityEngine.Engine.")) break;
                text.Append(line.TrimEnd('\r')).Append('\n');
            }
            Console.Write(text.ToString());
        }
        /// <summary>
        /// Does nothing here; Unity clears the development console.
        /// </summary>
        public static void ClearDeveloperConsole() { }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>
        /// Unity's internetReachability, version and platform are read-only; here they can be set.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = -1;

        // Settable; defaults to $GAME_DATA_DIR, else ./.userdata. Created when read.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    dataPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Environment.CurrentDirectory, ".userdata");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath is read-only; here setting a new path also drops the
            // cached PlayerPrefs, so the next read loads playerprefs.json from the new folder.
            set
            {
                if (dataPath == value) return;
                dataPath = value;
                PlayerPrefs.Unload();
            }
        }

        // The device's browser takes the screen (the app loses focus) and the player comes back on the next frame.
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL: " + url);
            Engine.SendApplicationMessage("OnApplicationFocus", false);
            Engine.Post(() => Engine.SendApplicationMessage("OnApplicationFocus", true));
        }

        public static void Quit() { Quit(0); }
        /// <summary>
        /// Unity shuts the player down; here the line is printed, Engine.QuitRequested is set and
        /// the exit code is ignored.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Console.WriteLine("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        static int shortSide = 1080, longSide = 1920;
        static bool Landscape { get { return orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight; } }

        // A 1080x1920 phone; width and height swap when the orientation is set to landscape.
        public static int width
        {
            get { return Landscape ? longSide : shortSide; }
            // Unity's width and height are read-only; here a set value goes to the side that the
            // current orientation makes the width or height.
            set { if (Landscape) longSide = value; else shortSide = value; }
        }
        public static int height
        {
            get { return Landscape ? shortSide : longSide; }
            set { if (Landscape) shortSide = value; else longSide = value; }
        }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static Rect safeArea { get { return safe ?? new Rect(0f, 0f, width, height); } set { safe = value; } }
        static Rect? safe;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        static string deviceId;

        // A stable id for this machine and data folder, unless set.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId != null) return deviceId;
                string seed = Environment.MachineName + "|" + Application.persistentDataPath;
                using (var sha = System.Security.Cryptography.SHA1.Create())
                    return BitConverter.ToString(sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(seed))).Replace("-", "").ToLowerInvariant();
            }
            // Unity's value is read-only; here a set value is returned as is, and setting null
            // goes back to the hash.
            set { deviceId = value; }
        }

        public static string deviceModel { get; set; } = "Stand-in Phone";
    }

    // Plain settable input state; the "this frame" sets are cleared after each frame.
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly bool[] mouseButtons = new bool[3];
        public static readonly bool[] mouseButtonsDown = new bool[3];

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseButtons[button] || mouseButtonsDown[button]; }
        public static bool GetMouseButtonDown(int button) { return mouseButtonsDown[button]; }

        internal static void EndFrame()
        {
            keysDown.Clear();
            for (int i = 0; i < 3; i++) mouseButtonsDown[i] = false;
        }

        internal static void ResetAll()
        {
            EndFrame();
            for (int i = 0; i < 3; i++) mouseButtons[i] = false;
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints; Unity vibrates the device.
        /// </summary>
        public static void Vibrate() { Console.WriteLine("Handheld.Vibrate"); }
    }

    // Key/value store kept as JSON in <persistentDataPath>/playerprefs.json; saved on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, JToken> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, JToken> Values
        {
            get
            {
                string path = FilePath;
                if (values == null || loadedFrom != path)
                {
                    values = new Dictionary<string, JToken>();
                    loadedFrom = path;
                    if (File.Exists(path))
                    {
                        try
                        {
                            foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties()) values[p.Name] = p.Value;
                        }
                        catch (Exception e) { Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message); }
                    }
                }
                return values;
            }
        }

        internal static void Unload() { values = null; loadedFrom = null; }

        public static void Save()
        {
            var o = new JObject();
            foreach (var kv in Values) o[kv.Key] = kv.Value;
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }

        static void Set(string key, JToken value) { Values[key] = value; Save(); }

        public static void SetString(string key, string value) { Set(key, new JValue(value ?? "")); }
        public static void SetInt(string key, int value) { Set(key, new JValue(value)); }
        public static void SetFloat(string key, float value) { Set(key, new JValue(value)); }

        public static string GetString(string key, string defaultValue = "")
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JToken v;
            return Values.TryGetValue(key, out v) && v.Type == JTokenType.Float ? (float)v : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }
}
