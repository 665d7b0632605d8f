// Stand-in for Unity's player loop: the object registry, the frame (Start, FixedUpdate, Update, coroutines,
// Invoke, LateUpdate, end-of-frame destruction and scene loads) stepped by the host with a delta time it
// chooses, and the life-cycle calls found by reflection. An exception in a callback is logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// A frame runs only when the caller invokes Step, with the delta time it passes, not from a
    /// real clock. Within each frame, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate,
    /// delayed destruction and scene loads run in that order.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        private static List<MonoBehaviour> deferred;
        private static float fixedAccumulator;
        private static string pendingScene;
        internal static readonly List<AsyncOperation> sceneOperations = new List<AsyncOperation>();

        /// <summary>Called after a scene is loaded, with its name, to create that scene's objects.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Names of scene content that the host does not build (a level's layout): a lookup of one
        /// that is missing finds nothing, as in Unity, instead of creating it.</summary>
        public static readonly HashSet<string> LayoutNames = new HashSet<string>();

        /// <summary>Every exception thrown by a game callback, in order.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        private class InvokeEntry
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
            public float repeat;
        }

        public static int FrameCount { get; private set; }

        /// <summary>Clears every object, the clock, the input and the scene: a fresh start for a test or a run.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray())
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            sceneOperations.Clear();
            Exceptions.Clear();
            deferred = null;
            pendingScene = null;
            fixedAccumulator = 0f;
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            QualitySettings.SetQualityLevel(2);
            SceneManager.SetActiveName("");
            RemoteSettings.Reset();
            Purchasing.UnityPurchasing.Reset();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Add(mb);
                if (deferred != null)
                {
                    deferred.Add(mb);
                }
            }
        }

        internal static void Unregister(GameObject go)
        {
            objects.Remove(go);
        }

        internal static bool Deferring
        {
            get { return deferred != null; }
        }

        /// <summary>Runs build with Awake/OnEnable held back until it has made every object, as when Unity loads a scene.</summary>
        public static void Build(Action build)
        {
            if (deferred != null)
            {
                build();
                return;
            }
            deferred = new List<MonoBehaviour>();
            try
            {
                build();
            }
            finally
            {
                List<MonoBehaviour> held = deferred;
                deferred = null;
                foreach (MonoBehaviour mb in held)
                {
                    if (!mb.destroyed && mb.gameObject.activeInHierarchy)
                    {
                        mb.Activate();
                    }
                }
            }
        }

        // by index over the live lists: a lookup copies nothing, and objects made during it are still seen
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject g = objects[i];
                if (!g.destroyed)
                {
                    yield return g;
                }
            }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                GameObject g = objects[i];
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                    continue;
                }
                for (int j = 0; j < g.components.Count; j++)
                {
                    Component c = g.components[j];
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- reflection calls ----

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + ":" + name + ":" + argCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a method by name as Unity's messages do; logs an exception and goes on.</summary>
        public static object CallMethod(MonoBehaviour target, string name, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), name, value == null ? 0 : 1) ?? FindMethod(target.GetType(), name, value == null ? 1 : 0);
            if (m == null)
            {
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { value };
            if (args.Length == 1 && value == null)
            {
                ParameterInfo p = m.GetParameters()[0];
                args[0] = p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
            }
            try
            {
                object result = m.Invoke(target, args);
                // An IEnumerator returned by Awake or OnEnable is started as a coroutine here, as
                // Start's is, where Unity cannot run either of those two as a coroutine.
                if (result is IEnumerator && (name == "Start" || name == "OnEnable" || name == "Awake"))
                {
                    StartCoroutine(target, (IEnumerator)result);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            co.Advance();
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner == (object)owner)
                {
                    co.done = true;
                    coroutines.Remove(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            invokes.RemoveAll(e => e.owner == (object)owner);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        // ---- the frame ----

        private static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy;
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.destroyed && mb.awakened && !mb.started && mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = true;
                        any = true;
                        CallMethod(mb, "Start", null);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb))
                {
                    CallMethod(mb, name, null);
                }
            }
        }

        /// <summary>Sends a message to every running script, as Unity does for OnApplicationPause/OnApplicationQuit.</summary>
        public static void Broadcast(string name, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Runs(mb))
                {
                    CallMethod(mb, name, value);
                }
            }
        }

        /// <summary>Steps one frame of deltaTime seconds of real time.</summary>
        public static void Step(float deltaTime)
        {
            FrameCount++;
            Time.Advance(deltaTime);
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            int steps = 0;
            float frameDelta = Time.deltaTime;
            // FixedUpdate runs at most 50 times in one frame, and leftover time is then dropped.
            // For example, a 2 s frame with fixedDeltaTime 0.02 gives 50 steps, not 100. Unity has
            // no such count and bounds the catch-up through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime && steps < 50)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                steps++;
                Time.SetDelta(Time.fixedDeltaTime);
                CallAll("FixedUpdate");
            }
            if (steps == 50)
            {
                fixedAccumulator = 0f;
            }
            Time.SetDelta(frameDelta);

            CallAll("Update");
            RunInvokes();
            RunCoroutines();
            CallAll("LateUpdate");
            RunDestroys();
            RunSceneLoads();
            RemoteSettings.RaiseOnceSubscribed();
            Input.EndFrame();
        }

        /// <summary>Steps frames of frameTime seconds until the given seconds of real time have passed.</summary>
        public static void Run(float seconds, float frameTime)
        {
            int frames = Mathf.CeilToInt(seconds / frameTime);
            for (int i = 0; i < frames; i++)
            {
                Step(frameTime);
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.due > Time.time || !invokes.Contains(e))
                {
                    continue;
                }
                if (e.owner == null)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.repeat > 0f)
                {
                    e.due += e.repeat;
                }
                else
                {
                    invokes.Remove(e);
                }
                CallMethod(e.owner, e.method, null);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    coroutines.Remove(co);
                    continue;
                }
                if (co.owner == null || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (co.startedFrame != FrameCount && co.Ready())
                {
                    co.Advance();
                }
                if (co.done)
                {
                    coroutines.Remove(co);
                }
            }
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pair in pendingDestroys.ToArray())
            {
                if (pair.Value <= Time.time)
                {
                    pendingDestroys.Remove(pair);
                    Object.DestroyImmediate(pair.Key);
                }
            }
        }

        private static void RunSceneLoads()
        {
            foreach (AsyncOperation op in sceneOperations.ToArray())
            {
                // Progress grows by a fixed 0.3 per frame rather than by real loading work. From
                // zero it goes 0.3, 0.6, then 0.9 on the third Step, when the scene loads if
                // allowSceneActivation is set.
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                if (op.progress >= 0.9f && op.allowSceneActivation)
                {
                    sceneOperations.Remove(op);
                    LoadNow(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name);
            }
        }

        /// <summary>Unloads every object not kept by DontDestroyOnLoad and creates the named scene.</summary>
        public static void LoadNow(string name)
        {
            foreach (GameObject g in objects.ToArray())
            {
                // Every root object not kept is destroyed on each load, even when an Additive load
                // was asked for, where Unity keeps the objects of scenes already loaded.
                if (!g.destroyed && g.transform.parent == null && !g.keptOnLoad && !g.isAsset)
                {
                    g.DestroyNow();
                }
            }
            SceneManager.SetActiveName(name);
            Debug.Log("Scene loaded: " + name);
            if (SceneBuilder != null)
            {
                Build(delegate { SceneBuilder(name); });
            }
        }

        /// <summary>Marks a GameObject as a prefab asset: outside every scene, kept across loads, found by no lookup.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            go.isAsset = true;
            go.keptOnLoad = true;
            return go;
        }
    }
}
