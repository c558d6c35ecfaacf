// Stand-in for the Unity engine's runtime services: Time, Debug (to standard output), Input (state the
// host sets), Application (scene list, LoadLevel, OpenURL), Screen, PlayerPrefs (a real store in a file
// under persistentDataPath, which the GAME_DATA_PATH environment variable sets) and Resources (files
// under Resources/, found by relative path with or without one extension; a prefab is built from its plain
// description).
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Audio;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, realtimeSinceStartup;
        public static float fixedDeltaTime = 0.02f, timeScale = 1;
        public static int frameCount;
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; fixedDeltaTime = 0.02f; timeScale = 1; frameCount = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum KeyCode { None = 0, Escape = 27, H = 104 }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static string inputString = "";
        static HashSet<string> held = new HashSet<string>(), wasHeld = new HashSet<string>();
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static List<Touch> touches = new List<Touch>();

        // Host side: what the player does, kept until changed ("Fire1" is the left mouse button).
        public static void SetMouseButton(int button, bool down) { Set("mouse" + button, down); }
        public static void SetButton(string name, bool down) { Set(name == "Fire1" ? "mouse0" : name, down); }
        public static void SetKey(KeyCode key, bool down) { Set("key" + key, down); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        public static void SetTouches(params Vector2[] positions) { touches = positions.Select(p => new Touch { position = p }).ToList(); }
        static void Set(string name, bool down) { if (down) held.Add(name); else held.Remove(name); }

        static bool Down(string n) { return held.Contains(n) && !wasHeld.Contains(n); }
        static bool Up(string n) { return !held.Contains(n) && wasHeld.Contains(n); }
        static string Button(string name) { return name == "Fire1" ? "mouse0" : name; }

        /// <summary>
        /// A button name that was never set gives false here. Unity throws an ArgumentException for
        /// a button not set up in the Input Manager.
        /// </summary>
        public static bool GetButton(string name) { return held.Contains(Button(name)); }
        public static bool GetButtonDown(string name) { return Down(Button(name)); }
        public static bool GetButtonUp(string name) { return Up(Button(name)); }
        public static bool GetMouseButton(int button) { return held.Contains("mouse" + button); }
        public static bool GetMouseButtonDown(int button) { return Down("mouse" + button); }
        public static bool GetMouseButtonUp(int button) { return Up("mouse" + button); }
        public static bool GetKeyDown(KeyCode key) { return Down("key" + key); }
        /// <summary>
        /// An axis that was never set gives 0 here. Unity throws an ArgumentException for an axis
        /// not set up in the Input Manager.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        internal static void EndFrame() { wasHeld = new HashSet<string>(held); inputString = ""; }
        internal static void Reset() { held.Clear(); wasHeld.Clear(); axes.Clear(); touches.Clear(); inputString = ""; mousePosition = Vector3.zero; }
    }

    public class TouchScreenKeyboard
    {
        public string text = "";
        public bool active;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed sizes unless the host writes them; Unity reports the current window or
        /// display size.
        /// </summary>
        public static int width = 1280, height = 800;
    }

    public static class Application
    {
        static List<string> scenes;
        public static int loadedLevel;
        public static int targetFrameRate;
        public static List<string> openedURLs = new List<string>();

        /// <summary>The scene list shipped with the game (Scenes.txt), in build order.</summary>
        public static List<string> Scenes
        {
            get
            {
                if (scenes == null)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Scenes.txt");
                    scenes = File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Trim() != "").Select(l => l.Trim()).ToList() : new List<string>();
                }
                return scenes;
            }
        }
        public static string loadedLevelName { get { return loadedLevel < Scenes.Count ? Scenes[loadedLevel] : ""; } }
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Scenes.Count) { Debug.LogError("Level " + index + " couldn't be loaded"); return; }
            Engine.pendingLevel = index;
        }
        public static void LoadLevel(string name)
        {
            int index = Scenes.IndexOf(name);
            if (index < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
            Engine.pendingLevel = index;
        }
        /// <summary>
        /// Only records and logs the URL; Unity opens it with the system's handler, such as the
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
        public static void Quit() { Engine.Quit(); }
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-data");
                Directory.CreateDirectory(p);
                return p;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] f = line.Split('\t');
                        if (f.Length != 3) continue;
                        string key = Uri.UnescapeDataString(f[1]), value = Uri.UnescapeDataString(f[2]);
                        store[key] = f[0] == "i" ? int.Parse(value) : f[0] == "f" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
                    }
                return store;
            }
        }
        internal static void Reload() { store = null; }

        public static void SetInt(string key, int value) { Store[key] = value; }
        public static void SetFloat(string key, float value) { Store[key] = value; }
        public static void SetString(string key, string value) { Store[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Store.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0); }
        public static float GetFloat(string key, float defaultValue) { object v; return Store.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return Store.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static bool HasKey(string key) { return Store.ContainsKey(key); }
        public static void DeleteKey(string key) { Store.Remove(key); }
        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Store)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString();
                sb.Append(kind).Append('\t').Append(Uri.EscapeDataString(p.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text;
        public byte[] bytes;
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root
        {
            get
            {
                string r = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                return string.IsNullOrEmpty(r) ? Path.Combine(AppContext.BaseDirectory, "Resources") : r;
            }
        }

        /// <summary>
        /// The first file whose name matches is loaded whatever its kind. So Load&lt;T&gt; gives
        /// null when that file is not a T, even if another file of that name is one; Unity returns
        /// the asset of type T at that path.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
        public static Object Load(string path, Type type) { Object o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string file = Path.Combine(Root, path);
            if (!File.Exists(file))
            {
                string dir = Path.GetDirectoryName(file);
                file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
            }
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(path);
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".wav") found = AudioClip.FromWav(name, File.ReadAllBytes(file));
            else if (ext == ".prefab") found = BuildPrefab(name, File.ReadAllLines(file));
            else if (ext == ".mixer") found = new AudioMixer(name, File.ReadAllLines(file));
            else found = new TextAsset { name = name, text = File.ReadAllText(file), bytes = File.ReadAllBytes(file) };
            return cache[path] = found;
        }

        // A prefab's plain description: a line for its tag, its layer, each component ("Type field=value ...")
        // and each child ("child Name field=value ..." on the child's Transform), the child's own lines indented
        // two spaces deeper. Vectors and rotations (Euler angles) are written x,y,z; "@path" is the component
        // of the field's type on the object at that path under the prefab ("@" alone: the prefab itself).
        static GameObject BuildPrefab(string name, string[] lines)
        {
            GameObject root = new GameObject(name, true);
            List<Transform> levels = new List<Transform> { root.transform };
            List<Action> references = new List<Action>();
            foreach (string line in lines)
            {
                string[] words = line.Trim().Split(' ');
                if (words[0].Length == 0 || words[0][0] == '#') continue;
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                levels.RemoveRange(depth + 1, levels.Count - depth - 1);
                GameObject go = levels[depth].gameObject;
                if (words[0] == "tag") go.tag = words[1];
                else if (words[0] == "layer") go.layer = int.Parse(words[1]);
                else if (words[0] == "child")
                {
                    GameObject child = new GameObject(words[1]);
                    child.transform.parent = go.transform;
                    child.transform.localPosition = Vector3.zero;
                    child.transform.localRotation = Quaternion.identity;
                    levels.Add(child.transform);
                    SetFields(child.transform, words.Skip(2), root, references);
                }
                else SetFields(go.AddComponent(typeof(Resources).Assembly.GetTypes().First(t => t.Name == words[0] && typeof(Component).IsAssignableFrom(t))), words.Skip(1), root, references);
            }
            foreach (Action reference in references) reference();
            return root;
        }

        static void SetFields(Component c, IEnumerable<string> assignments, GameObject root, List<Action> references)
        {
            foreach (string assignment in assignments)
            {
                string member = assignment.Substring(0, assignment.IndexOf('=')), text = assignment.Substring(member.Length + 1);
                FieldInfo field = c.GetType().GetField(member);
                PropertyInfo property = c.GetType().GetProperty(member);
                Type type = field != null ? field.FieldType : property.PropertyType;
                Action<object> set = v => { if (field != null) field.SetValue(c, v); else property.SetValue(c, v); };
                if (text.StartsWith("@")) references.Add(() => set((text.Length == 1 ? root.transform : root.transform.Find(text.Substring(1))).GetComponent(type)));
                else if (type == typeof(Vector3) || type == typeof(Quaternion))
                {
                    float[] xyz = text.Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    Vector3 v3 = new Vector3(xyz[0], xyz[1], xyz[2]);
                    set(type == typeof(Vector3) ? (object)v3 : Quaternion.Euler(v3));
                }
                else set(Convert.ChangeType(text, type, CultureInfo.InvariantCulture));
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    public static class RenderSettings
    {
        public static Color ambientLight;
    }

    public static class Graphics
    {
        /// <summary>
        /// Copies nothing here; Unity renders source into dest through the material.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Draws nothing here; Unity lays out and draws a label during OnGUI.
        /// </summary>
        public static void Label(string text) { }
    }
}
