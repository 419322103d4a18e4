// Stand-in for the Unity engine: the frame loop, scenes, input, time, prefs, resources and the
// application facts the scripts read. Host is the part the host program (example/) drives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        internal static bool building;

        /// <summary>Where each log line, sound, dialog and scene load is told; the console unless the host says otherwise.</summary>
        public static Action<string> Output = Console.WriteLine;
        /// <summary>An exception a script threw inside a message; the host decides whether it ends the run.</summary>
        public static Action<Exception> Error = e => Output("exception: " + e);
        public const float FrameStep = 1f / 60f;

        public static void Report(string line) => Output(line);
        internal static void Report(Exception e) => Error(e);

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Objects made while building a prefab are assets: not in a scene, no messages, not found by Find.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.transform.parent = null;
            root._scene.roots.Remove(root);
            root._scene = null;
            return root;
        }

        /// <summary>Clears everything the engine holds, as a fresh start of the program.</summary>
        public static void Reset()
        {
            foreach (GameObject root in Roots()) root.DestroyTree();
            SceneManager.dontDestroy = new Scene("DontDestroyOnLoad");
            SceneManager.activeScene = new Scene("");
            Time.time = 0; Time.frameCount = 0;
            Input.Clear();
            pendingScene = null;
        }

        public static void LoadNow(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("no scene named " + name);
            foreach (GameObject root in SceneManager.activeScene.roots.ToList()) root.DestroyTree();
            SceneManager.activeScene = new Scene(name);
            Report("scene: " + name);
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (GameObject root in SceneManager.activeScene.roots.ToList())
                if (root.isLive && root.activeInHierarchy) Messages.Awaken(root);
        }

        internal static void RequestLoad(string name) => pendingScene = name;

        public static IEnumerable<GameObject> Roots() => SceneManager.dontDestroy.roots.Concat(SceneManager.activeScene.roots).ToList();

        /// <summary>Every active object in the live scenes, parents before children.</summary>
        public static IEnumerable<GameObject> LiveObjects() => Roots().SelectMany(r => r.Tree(false));

        /// <summary>Runs one frame: Start, Update, coroutines, physics, then a requested scene load.</summary>
        public static void Frame()
        {
            // deltaTime is always the fixed 1/60 step, however long the frame really took, whereas
            // Unity measures the elapsed time.
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            Time.frameCount++;
            List<MonoBehaviour> behaviours = LiveObjects().SelectMany(g => g._components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb._started && Runs(mb)) { mb._started = true; Messages.Send(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours)
                if (mb._started && Runs(mb)) Messages.Send(mb, "Update");
            foreach (MonoBehaviour mb in behaviours)
                if (Runs(mb)) mb.StepCoroutines();
            // Physics runs after Update and coroutines here, whereas in Unity the physics step
            // comes before Update, and this stub never sends FixedUpdate or LateUpdate.
            Physics.Step(FrameStep);
            Input.EndFrame();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        static bool Runs(MonoBehaviour mb) => !mb._destroyed && mb._awoken && mb._enabled && mb.gameObject.activeInHierarchy;

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameStep); i < n; i++) Frame();
        }

        public static void TouchDown(Vector2 p) { Input.Set(p, true); }
        public static void TouchMove(Vector2 p) { Input.Set(p, true); }
        public static void TouchUp() { Input.Set(Input.mousePosition, false); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.FrameStep;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is ever reported, whereas Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Set(Vector2 p, bool press)
        {
            mousePosition = p;
            if (press && !held) down = true;
            if (!press && held) up = true;
            held = press;
        }
        internal static void EndFrame() { down = false; up = false; }
        internal static void Clear() { held = down = up = false; mousePosition = Vector3.zero; }
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Report(message?.ToString());
    }

    public enum SystemLanguage { English, Japanese }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static SystemLanguage systemLanguage
        {
            get
            {
                // The language comes from the LC_ALL or LANG variable and is only ever English or
                // Japanese, whereas Unity reports the device language.
                string lang = Environment.GetEnvironmentVariable("LC_ALL");
                if (string.IsNullOrEmpty(lang)) lang = Environment.GetEnvironmentVariable("LANG");
                return lang != null && lang.StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;
            }
        }
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920, whatever the real display, whereas Unity reports the
        /// actual size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        /// <summary>Keeps the prefs in a file from now on (the host does this); without it they stay in memory.</summary>
        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
        }

        static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        /// <summary>
        /// Each Set rewrites the whole file at once after UseFile, whereas Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value) { values[key] = value; Save(); }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static float GetFloat(string key, float defaultValue = 0) =>
            values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// The type argument is ignored: only a .txt file in a Resources folder beside the program
        /// is found, always as a TextAsset, or null, whereas Unity loads any asset type from the
        /// project's Resources folders.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        public string name { get; }
        internal Scene(string name) { this.name = name; }
        public GameObject[] GetRootGameObjects() => roots.ToArray();
    }

    public static class SceneManager
    {
        internal static Scene dontDestroy = new Scene("DontDestroyOnLoad");
        internal static Scene activeScene = new Scene("");
        public static Scene GetActiveScene() => activeScene;
        /// <summary>Replaces the scene at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) => Host.RequestLoad(sceneName);
    }
}
