// The engine's part that Unity's player does, for the host: object registry, life cycle, frame loop,
// scenes by name and the record of happenings. Not a Unity type; host/ drives it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(string op, string name)> sceneOps = new List<(string, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static List<GameObject> pendingWake;
        static Scene building, activeScene;
        static long nextOrder, nextHandle;
        static int suspended;

        public static readonly List<string> Happenings = new List<string>();
        static readonly List<Scene> LoadedScenes = new List<Scene>();
        public static string DataPath { get; private set; } = ".";
        public static bool QuitRequested { get; set; }
        public static int PendingSceneOps { get { return sceneOps.Count; } }

        /// <summary>A fresh engine: no objects, scenes or happenings; PlayerPrefs read from dataDir.</summary>
        public static void Reset(string dataDir)
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            builders.Clear();
            destroyQueue.Clear();
            sceneOps.Clear();
            LoadedScenes.Clear();
            Happenings.Clear();
            pendingWake = null;
            building = default(Scene);
            activeScene = default(Scene);
            suspended = 0;
            QuitRequested = false;
            DataPath = System.IO.Path.GetFullPath(dataDir);
            System.IO.Directory.CreateDirectory(DataPath);
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Application.Reset();
            PlayerPrefs.Load(System.IO.Path.Combine(DataPath, "PlayerPrefs.txt"));
            Random.InitState(Environment.TickCount);
            Shader.Reset();
            Advertisement.Reset();
        }

        /// <summary>A plain [Serializable] object as the Inspector makes it: no null string, list, array or nested object.</summary>
        public static T Defaults<T>(T target)
        {
            Cloner.FillDefaults(target, 0);
            return target;
        }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        public static bool HasScene(string name) { return builders.ContainsKey(name); }

        /// <summary>The device turned a quarter; whether the screen turned with it.</summary>
        public static bool TurnDevice() { return Screen.DeviceTurned(); }

        public static void Report(string kind, string text)
        {
            Happenings.Add(kind + ": " + text);
        }

        internal static void Error(string text)
        {
            Happenings.Add("error: " + text);
        }

        internal static long Register(GameObject go)
        {
            objects.Add(go);
            if (pendingWake != null) pendingWake.Add(go);
            return nextOrder++;
        }

        internal static Scene CurrentScene() { return pendingWake != null ? building : activeScene; }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed) yield return go;
        }

        internal static bool Waking(GameObject go) { return suspended == 0 && (pendingWake == null || !pendingWake.Contains(go)); }

        internal static void Suspend() { suspended++; }

        internal static void Resume() { suspended--; }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && c.gameObject.activeInHierarchy && Waking(c.gameObject)) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        /// <summary>Wakes a hierarchy that has just become active, parents before children.</summary>
        internal static void WakeTree(GameObject go)
        {
            if (go.destroyed || !go.selfActive) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && !b.destroyed && go.activeInHierarchy) Wake(b);
            foreach (Transform child in go.transform.children.ToArray())
                WakeTree(child.gameObject);
        }

        static void DisableTree(GameObject go)
        {
            if (!go.selfActive) return;
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b && b.awoken && b.enabled && !b.destroyed) Call(b, "OnDisable");
            foreach (Transform child in go.transform.children.ToArray())
                DisableTree(child.gameObject);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!Waking(go)) return;
            if (active) WakeTree(go);
            else DisableTree(go);
        }

        internal static void Call(Behaviour b, string method)
        {
            MethodInfo m = Find(b.GetType(), method);
            if (m == null) return;
            try
            {
                // A message method that returns IEnumerator, such as a coroutine Start, only
                // builds its iterator here, so its body never runs; Unity runs it as a coroutine.
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Exception inner = e.InnerException ?? e;
                Error(b.GetType().Name + "." + method + " on " + b.name + ": " + inner.GetType().Name + ": " + inner.Message + " " + FirstFrame(inner));
            }
        }

        static string FirstFrame(Exception e)
        {
            string trace = e.StackTrace ?? "";
            int end = trace.IndexOf('\n');
            return (end < 0 ? trace : trace.Substring(0, end)).Trim();
        }

        static MethodInfo Find(Type type, string method)
        {
            if (methods.TryGetValue((type, method), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            methods[(type, method)] = found;
            return found;
        }

        /// <summary>Runs one frame: Start, Update, LateUpdate, OnGUI, then the deferred destroys and scene loads.</summary>
        public static void Frame()
        {
            // FixedUpdate and physics messages are never sent here; Unity's player loop runs
            // FixedUpdate before Update.
            Time.Advance();
            var behaviours = new List<Behaviour>();
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour b) behaviours.Add(b);
            foreach (Behaviour b in behaviours)
                if (Running(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (string pass in new[] { "Update", "LateUpdate" })
                foreach (Behaviour b in behaviours)
                    if (Running(b) && b.started) Call(b, pass);
            GUI.BeginFrame();
            // OnGUI runs once per frame here; Unity calls it several times a frame, once for each
            // GUI event such as Layout and Repaint.
            foreach (Behaviour b in behaviours)
                if (Running(b) && b.started) Call(b, "OnGUI");
            EndOfFrame();
            Input.EndFrame();
        }

        /// <summary>Whether some running behaviour has not had its Start yet (a scene was just loaded).</summary>
        public static bool Unstarted
        {
            get
            {
                foreach (GameObject go in objects)
                    foreach (Component c in go.components)
                        if (c is MonoBehaviour b && !b.started && Running(b)) return true;
                return false;
            }
        }

        static bool Running(Behaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in queued) DestroyNow(o);
            }
            while (sceneOps.Count > 0)
            {
                var (op, name) = sceneOps[0];
                sceneOps.RemoveAt(0);
                if (op == "unload") UnloadNow(name);
                else LoadNow(name, op == "additive");
            }
        }

        internal static void QueueDestroy(Object o)
        {
            if (!ReferenceEquals(o, null) && !destroyQueue.Contains(o)) destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            // A Transform passed here destroys its whole GameObject; Unity refuses to destroy a
            // Transform and logs an error instead.
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) DisableTree(go);
                DestroyTree(go);
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else if (o is Transform t) DestroyNow(t.gameObject);
            else if (o is Component c)
            {
                if (c is Behaviour b && b.awoken)
                {
                    if (b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
                    Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components)
                if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        internal static void QueueScene(string op, string name) { sceneOps.Add((op, name)); }

        static void UnloadNow(string name)
        {
            int index = LoadedScenes.FindIndex(s => s.name == name);
            if (index < 0) return;
            Scene scene = LoadedScenes[index];
            LoadedScenes.RemoveAt(index);
            foreach (GameObject go in LiveObjects())
                if (go.transform.parentTransform == null && go.scene == scene) DestroyNow(go);
        }

        /// <summary>Loads a registered scene: its builder's objects are all created, then woken in creation order.</summary>
        public static void LoadNow(string name, bool additive)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Error("scene '" + name + "' is not registered");
                return;
            }
            if (!additive)
            {
                // Every live root object is destroyed here, with no exception for the objects that
                // Unity keeps through DontDestroyOnLoad.
                foreach (GameObject go in LiveObjects())
                    if (go.transform.parentTransform == null) DestroyNow(go);
                LoadedScenes.Clear();
            }
            var scene = new Scene(name, ++nextHandle);
            LoadedScenes.Add(scene);
            if (!additive || !activeScene.IsValid()) activeScene = scene;
            var toWake = new List<GameObject>();
            List<GameObject> outer = pendingWake;
            Scene outerScene = building;
            pendingWake = toWake;
            building = scene;
            try
            {
                build();
            }
            finally
            {
                pendingWake = outer;
                building = outerScene;
            }
            foreach (GameObject go in toWake)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components.ToArray())
                        if (c is Behaviour b && !b.destroyed && !b.awoken) Wake(b);
        }
    }
}
