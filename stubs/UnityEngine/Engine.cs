// Stand-in for the Unity engine's player loop. The start, the tests and tries call Engine.Frame to run
// frames: Start, FixedUpdate, Update, coroutines and Invoke, LateUpdate, OnRenderImage for the image effects
// on active cameras (plain textures, no renderer), then end-of-frame destroys and level loads, advancing
// Time. Messages are found by reflection, public or not, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static int pendingLevel = -1;
        static float fixedTime;
        static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();

        /// <summary>Called after a level is loaded, so the host can build that scene's objects.</summary>
        public static Action<int> SceneLoaded;
        /// <summary>Exceptions the game's code threw inside messages and frames (Unity logs and goes on).</summary>
        public static List<Exception> Errors = new List<Exception>();

        /// <summary>Ends every object and clears time, input, resources and the loaded PlayerPrefs.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingLevel = -1;
            fixedTime = 0;
            Time.Reset();
            Input.Reset();
            Resources.cache.Clear();
            PlayerPrefs.Reload();
            Application.loadedLevel = 0;
            Application.openedURLs.Clear();
            SceneLoaded = null;
            Errors.Clear();
        }

        /// <summary>A prefab asset as the editor would hold it: outside the scene until instantiated.</summary>
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        internal static List<GameObject> SceneObjects() { return objects.Where(g => g.InScene).ToList(); }

        static List<MonoBehaviour> Live()
        {
            return SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.live && !b.destroyed).ToList();
        }

        /// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
        public static void Frame(float dt = 0.02f)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Live())
                if (!b.started && b.live) { b.started = true; Call(b, "Start", null); }
            float frameDelta = Time.deltaTime;
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // No physics step runs between these FixedUpdate calls, so a rigidbody's velocity
                // never moves its object, unlike in Unity.
                foreach (MonoBehaviour b in Live()) if (b.started && b.live) Call(b, "FixedUpdate", null);
            }
            Time.deltaTime = frameDelta;
            foreach (MonoBehaviour b in Live()) if (b.started && b.live) Call(b, "Update", null);
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
                if (!c.done && Ready(c)) Advance(c);
                if (c.done) coroutines.Remove(c);
            }
            foreach (Invocation i in invokes.ToList())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.time || !i.owner.gameObject.activeInHierarchy) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                Call(i.owner, i.method, null);
            }
            foreach (MonoBehaviour b in Live()) if (b.started && b.live) Call(b, "LateUpdate", null);
            RenderImages();
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of real (unscaled) time, as the player runs frames while timeScale is 0.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end - 1e-5f) Frame(dt);
        }

        /// <summary>Runs frames until the condition holds (waiting in real time for web requests), at most maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000, float dt = 0.02f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                if (coroutines.Any(c => c.wait is WWW && !((WWW)c.wait).isDone)) System.Threading.Thread.Sleep(5);
                Frame(dt);
            }
            return condition();
        }

        // After an active camera renders, the image effects on its object get OnRenderImage(source, destination).
        static void RenderImages()
        {
            foreach (Camera cam in SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Camera>().Where(c => c.enabled).ToList())
                foreach (MonoBehaviour b in cam.gameObject.components.OfType<MonoBehaviour>().Where(b => b.live).ToList())
                {
                    MethodInfo m = b.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (m == null) continue;
                    // Both textures are fresh and empty on each call, so the effect reads no
                    // rendered frame and its output goes nowhere. Unity passes the camera's image
                    // and shows the destination.
                    try { m.Invoke(b, new object[] { new RenderTexture(), new RenderTexture() }); }
                    catch (TargetInvocationException e) { Report(e.InnerException); }
                }
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToList())
            {
                if (d.Value > Time.time + 1e-5f) continue;
                destroyQueue.Remove(d);
                if (d.Key is GameObject) DestroyNow((GameObject)d.Key);
                else if (d.Key is Component) DestroyComponent((Component)d.Key);
            }
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                foreach (GameObject g in SceneObjects())
                    if (g.transform.parent == null && !g.persistent) DestroyNow(g);
                Application.loadedLevel = level;
                if (SceneLoaded != null) SceneLoaded(level);
                foreach (MonoBehaviour b in Live()) Call(b, "OnLevelWasLoaded", level);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            Behaviour b = c as Behaviour;
            if (b != null && b.live) { b.live = false; Call(b, "OnDisable", null); }
            if (b != null && b.awoken) Call(b, "OnDestroy", null);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            coroutines.RemoveAll(r => r.owner == c);
            invokes.RemoveAll(r => r.owner == c);
        }

        /// <summary>As the engine does: every behaviour of the object and its children is disabled while all
        /// components are still there, then destroyed, then they go.</summary>
        static void DestroyNow(GameObject g)
        {
            if (g.destroyed) return;
            List<Behaviour> all = g.GetComponentsInChildren<Behaviour>(true).Where(b => !b.destroyed).ToList();
            foreach (Behaviour b in all) if (b.live) { b.live = false; Call(b, "OnDisable", null); }
            foreach (Behaviour b in all) if (b.awoken) { b.awoken = false; Call(b, "OnDestroy", null); }
            RemoveNow(g);
        }

        static void RemoveNow(GameObject g)
        {
            if (g.destroyed) return;
            foreach (Transform child in g.transform.children.ToList()) RemoveNow(child.gameObject);
            foreach (Component c in g.components.ToList()) if (!(c is Transform)) DestroyComponent(c);
            g.destroyed = true;
            g.transform.destroyed = true;
            if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform);
            objects.Remove(g);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, as quitting the player does.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent here, and objects stay with no OnDisable or
            // OnDestroy, which Unity sends as the player closes the scene.
            foreach (MonoBehaviour b in Live()) Call(b, "OnApplicationQuit", null);
        }

        // Brings a behaviour's Awake / OnEnable / OnDisable up to date with its object's state.
        internal static void Refresh(Behaviour b)
        {
            if (b.destroyed || b.gameObject == null) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            bool shouldLive = active && b.enabled;
            if (shouldLive && !b.live)
            {
                b.live = true;
                Call(b, "OnEnable", null);
            }
            else if (!shouldLive && b.live)
            {
                b.live = false;
                Call(b, "OnDisable", null);
                if (!active) coroutines.RemoveAll(c => c.owner == b);
            }
        }

        internal static bool Send(GameObject go, string method, object value)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToList())
                if (c is MonoBehaviour && !c.destroyed) any |= Call((MonoBehaviour)c, method, value);
            return any;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (methodCache.TryGetValue(key, out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod));
            return methodCache[key] = list.ToArray();
        }

        // Calls a message on one behaviour; false when it has no such method.
        internal static bool Call(Behaviour b, string method, object value)
        {
            MethodInfo[] ms = Methods(b.GetType(), method);
            if (ms.Length == 0) return false;
            MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
            ParameterInfo[] parameters = m.GetParameters();
            object[] args = new object[0];
            if (parameters.Length == 1)
            {
                Type p = parameters[0].ParameterType;
                args = new[] { value != null && !p.IsInstanceOfType(value) ? Convert.ChangeType(value, p) : value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
            }
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator && b is MonoBehaviour) StartCoroutine((MonoBehaviour)b, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
            return true;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            Advance(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is WWW) return ((WWW)c.wait).isDone;
            if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
            if (c.wait is WaitForSeconds) return Time.time >= c.waitUntil - 1e-5f;
            // Any other yielded value resumes on the next frame after Update, so a
            // WaitForEndOfFrame or WaitForFixedUpdate would be timed as null here, unlike in
            // Unity.
            return Time.frameCount > (int)c.waitUntil;
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Report(ex); c.done = true; return; }
                if (!more) { c.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                c.wait = y;
                c.waitUntil = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).seconds : Time.frameCount;
                return;
            }
            c.done = true;
        }

        // Instantiate: copies the object tree and the serialized fields of its components, pointing
        // references inside the tree at the copies.
        internal static Object Clone(Object original)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(src, null, map);
            copy.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> p in map)
                if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
            copy.transform.position = src.transform.position;
            copy.transform.rotation = src.transform.rotation;
            foreach (Transform t in copy.GetComponentsInChildren<Transform>(true))
                foreach (Component c in t.gameObject.components.ToList())
                    if (c is Behaviour) Refresh((Behaviour)c);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name, false);
            g.tag = src.tag;
            g.layer = src.layer;
            g.activeSelfFlag = src.activeSelfFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.parentT = parent;
            if (parent != null) parent.children.Add(g.transform);
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
                if (!(c is Transform) && !c.destroyed) map[c] = g.AttachNew(c.GetType());
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour) ((Behaviour)dst).enabled = ((Behaviour)src).enabled;
            for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetCustomAttribute<NonSerializedAttribute>() != null || f.IsInitOnly) continue;
                    if (!f.IsPublic && !engineType && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // Every public field is copied whatever its type, so a field Unity does not
                    // serialize, such as a Dictionary, is shared with the original here. Unity's
                    // clone keeps its own initial value for such a field.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        // As Unity's serializer leaves them, a script's serialized arrays, lists and strings are never null.
        internal static void InitSerialized(Component c)
        {
            if (!(c is MonoBehaviour)) return;
            for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly || f.GetValue(c) != null) continue;
                    Type ft = f.FieldType;
                    // A null field of a serializable class type stays null here, while Unity's
                    // serializer fills it with a new instance.
                    if (ft == typeof(string)) f.SetValue(c, "");
                    else if (ft.IsArray) f.SetValue(c, System.Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            Object o = v as Object;
            Object mapped;
            if (!ReferenceEquals(o, null) && map.TryGetValue(o, out mapped)) return mapped;
            System.Array arr = v as System.Array;
            if (arr != null && !arr.GetType().GetElementType().IsPrimitive)
            {
                System.Array copy = System.Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (arr != null) return arr.Clone();
            if (v is IList && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) copy.Add(Remap(e, map));
                return copy;
            }
            // Instances of serializable classes come back as the same object, so the original and
            // the copy share them. Unity's Instantiate gives the copy its own.
            return v;
        }
    }
}
