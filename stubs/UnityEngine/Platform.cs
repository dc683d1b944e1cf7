// Stand-in for the Unity engine: platform services the game's scripts call (Debug, Time, Application,
// PlayerPrefs in a file, Resources from the project's own data files or blank placeholders, scenes,
// Screen, assets, and WWW answered in-process by the game server stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's platform services for a run outside the engine. Debug prints to the
    /// console. Application and PlayerPrefs keep their data in one folder, taken from UNITY_DATA or
    /// else PlayerData beside the program. Resources reads files from Resources folders under the
    /// nearest src directory or builds placeholder objects. WWW is answered at once, either from a
    /// local file or from GameServer.Server.Handle.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static ILogger logger { get; } = new Logger();
    }
    public interface ILogger { bool logEnabled { get; set; } }
    class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string data;
        /// <summary>The player's data folder: $UNITY_DATA, else PlayerData beside the program.</summary>
        public static string DataRoot
        {
            get
            {
                if (data == null)
                {
                    data = Environment.GetEnvironmentVariable("UNITY_DATA") ?? Path.Combine(AppContext.BaseDirectory, "PlayerData");
                    Directory.CreateDirectory(data);
                }
                return data;
            }
        }
        static string Dir(string n) { string p = Path.Combine(DataRoot, n); Directory.CreateDirectory(p); return p; }
        /// <summary>
        /// Always WindowsEditor here, whereas Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
        public static string persistentDataPath { get { return Dir("persistent"); } }
        public static string dataPath { get { return Dir("Assets"); } }
        /// <summary>The project's StreamingAssets folder, shipped under src/Assets.</summary>
        public static string streamingAssetsPath { get { return Path.Combine(Resources.SourceDir ?? DataRoot, "Assets", "StreamingAssets"); } }
        /// <summary>
        /// Fixed at "1.0"; Unity returns the version set in the project's player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; }
        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }
        public static void Quit() { Debug.Log("[Quit]"); Engine.QuitRequested = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath { get { return Path.Combine(Application.DataRoot, "playerprefs.txt"); } }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
                        }
                }
                return values;
            }
        }
        static void Set(string key, string v)
        {
            Values[key] = v;
            File.WriteAllLines(FilePath, values.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value)));
        }
        public static void SetInt(string key, int v) { Set(key, v.ToString()); }
        public static void SetFloat(string key, float v) { Set(key, v.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string v) { Set(key, v ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int d) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int r) ? r : d; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float d) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float r) ? r : d; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string d) { return Values.TryGetValue(key, out string v) ? v : d; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Set("", ""); }
        /// <summary>
        /// Does nothing here because every Set already rewrites the whole file; Unity writes
        /// pending prefs to disk on Save or on quit.
        /// </summary>
        public static void Save() { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and unaffected by SetResolution, which is ignored; in Unity these
        /// follow the actual window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int w, int h, bool full) { }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "standin-device"; } }
    }

    // ---------- assets ----------
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }
    public class Texture : Object { public int width { get; set; } = 1; public int height { get; set; } = 1; }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int w, int h) { width = w; height = h; }
        /// <summary>
        /// Returns true without decoding the bytes or resizing the texture; Unity decodes PNG or
        /// JPG data into the texture and returns false when it cannot.
        /// </summary>
        public bool LoadImage(byte[] data) { return true; }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D();
        public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
        public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) { return new Sprite { texture = t, name = t?.name ?? "" }; }
    }
    /// <summary>
    /// Every clip reports a length of one second, unlike Unity, which gives the clip's real
    /// duration.
    /// </summary>
    public class AudioClip : Object { public float length { get { return 1f; } } }
    /// <summary>
    /// Never null here; Unity's Shader.Find returns null for a shader name it cannot find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public class Material : Object
    {
        public Material() { }
        public Material(Shader s) { shader = s; }
        public Material(Material m) { shader = m.shader; color = m.color; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public int renderQueue { get; set; }
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public void SetFloat(string name, float v) { values[name] = v; }
        public void SetInt(string name, int v) { values[name] = v; }
    }
    public class RuntimeAnimatorController : Object { }

    public static class Resources
    {
        static Dictionary<string, string> files;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Every data file under a Resources folder of src/, by its path without extension.</summary>
        static Dictionary<string, string> Files
        {
            get
            {
                if (files != null) return files;
                files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (SourceDir == null) return files;
                foreach (string res in Directory.GetDirectories(SourceDir, "Resources", SearchOption.AllDirectories))
                    foreach (string f in Directory.GetFiles(res, "*", SearchOption.AllDirectories))
                    {
                        if (f.EndsWith(".cs")) continue;
                        string rel = Path.GetRelativePath(res, f).Replace('\\', '/');
                        int dot = rel.LastIndexOf('.');
                        files[dot > rel.LastIndexOf('/') ? rel.Substring(0, dot) : rel] = f;
                    }
                return files;
            }
        }

        /// <summary>The project's src/ folder, found above the program.</summary>
        internal static readonly string SourceDir = FindSourceDir();
        static string FindSourceDir()
        {
            string dir = AppContext.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "src"))) dir = Path.GetDirectoryName(dir);
            return dir == null ? null : Path.Combine(dir, "src");
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, Files.ContainsKey(path) ? typeof(TextAsset) : typeof(GameObject)); }
        public static Object Load(string path, Type t)
        {
            string key = t.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object o) && o) return o;
            string last = path.Substring(path.LastIndexOf('/') + 1);
            if (t == typeof(TextAsset) || t == typeof(Object))
            {
                if (!Files.TryGetValue(path, out string f)) return null;
                o = new TextAsset(File.ReadAllBytes(f));
            }
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                // For a GameObject or component type, a placeholder object is always built, even
                // when no prefab exists at the path, where Unity's Resources.Load returns null.
                var g = Engine.MakePlaceholder(last, null).gameObject;
                Engine.roots.Remove(g);
                g.asset = true;
                Engine.PrefabBuilder?.Invoke(path, g);   // what the prefab holds: the player's prefab table
                o = t == typeof(GameObject) ? (Object)g : g.GetComponent(t);
            }
            else
            {
                o = (Object)Activator.CreateInstance(t);
            }
            if (o != null) { o.name = last; loaded[key] = o; }
            return o;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var l = Files.Keys.Where(k => k.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase)).Select(k => Load(k, typeof(T)) as T).Where(x => x != null).ToList();
            if (l.Count == 0 && typeof(T) != typeof(TextAsset)) l.Add(Load<T>(path));
            return l.ToArray();
        }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
        public static void UnloadAsset(Object o) { }
    }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromMemory(byte[] data) { return new AssetBundle(); }
        public T LoadAsset<T>(string name) where T : Object { return Resources.Load<T>(name); }
        public Object LoadAsset(string name) { return Resources.Load(name); }
        public void Unload(bool all) { }
    }
    public class AssetBundleManifest : Object
    {
        public string[] GetAllAssetBundles() { return new string[0]; }
        public string[] GetAllAssetBundlesWithVariant() { return new string[0]; }
    }

    // ---------- the web ----------
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
        public void AddField(string name, int value) { AddField(name, value.ToString()); }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
        /// <summary>The fields encoded as a browser encodes a form.</summary>
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(kv => WWW.EscapeURL(kv.Key) + "=" + WWW.EscapeURL(kv.Value)))); }
        }
    }

    public class WWW : IDisposable
    {
        readonly GameServer.Response response;
        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        /// <summary>
        /// Completes synchronously in the constructor, so isDone is already true; Unity's WWW
        /// downloads in the background and reports isDone as false until it ends.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://") || File.Exists(url))
            {
                string p = url.StartsWith("file://") ? url.Substring(7) : url;
                response = File.Exists(p) ? new GameServer.Response { Status = 200, Body = File.ReadAllBytes(p) }
                                          : new GameServer.Response { Status = 404, Body = new byte[0] };
            }
            else response = GameServer.Server.Handle(postData == null ? "GET" : "POST", url, postData, headers ?? new Dictionary<string, string>());
            isDone = true;
        }
        public string url { get; }
        public bool isDone { get; }
        public float progress { get { return 1; } }
        public string error { get { return response.Status >= 200 && response.Status < 300 ? null : response.Status + " " + response.Reason; } }
        public byte[] bytes { get { return response.Body; } }
        public string text { get { return Encoding.UTF8.GetString(response.Body); } }
        public Dictionary<string, string> responseHeaders { get { return response.Headers.ToDictionary(kv => kv.Key.ToUpperInvariant(), kv => kv.Value); } }
        public Texture2D texture { get { return new Texture2D(); } }
        public AssetBundle assetBundle { get { return new AssetBundle(); } }
        public void Dispose() { }

        public static string EscapeURL(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s ?? ""))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString((s ?? "").Replace('+', ' ')); }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject g = Engine.roots.FirstOrDefault(r => r.tag == "MainCamera" && !r.destroyed);
                if (g == null) { g = Engine.MakePlaceholder("Main Camera", null).gameObject; g.tag = "MainCamera"; }
                return g.GetComponent<Camera>() ?? g.AddComponent<Camera>();
            }
        }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float orthographicSize { get; set; } = 5;
        /// <summary>
        /// Only shifts by half the screen and ignores the camera's position, size and projection;
        /// for example (640, 360) maps to the origin.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x + Screen.width / 2f, p.y + Screen.height / 2f, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 p) { return new Vector3((p.x + Screen.width / 2f) / Screen.width, (p.y + Screen.height / 2f) / Screen.height, p.z); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
    }
    public enum LoadSceneMode { Single, Additive }
    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        public static Scene GetActiveScene() { return active; }
        public static void LoadScene(string name) { Engine.pendingScene = name; }
        /// <summary>
        /// Index 0 maps to "loading" and any other index to "main", rather than to the scene list
        /// in Unity's build settings.
        /// </summary>
        public static void LoadScene(int index) { LoadScene(index == 0 ? "loading" : "main"); }
        public static AsyncOperation LoadSceneAsync(string name)
        {
            LoadScene(name);
            return Engine.pendingSceneOp = new AsyncOperation();
        }
    }
}
