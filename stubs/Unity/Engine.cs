// Stand-in for Unity's player loop (not Unity's code): the frame driver that host/ and tests use, and the life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Plays Unity's part: scene builders, boot, fixed-step frames (0.02 s each), key presses, quit.
    /// A frame runs FixedUpdate, WaitForFixedUpdate coroutines, pending Starts, Update, the other
    /// coroutines, LateUpdate, pending scene loads, then end-of-frame destruction.
    /// </summary>
    public static class Engine
    {
        public const float Step = 0.02f;

        static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<MonoBehaviour> sStartQueue = new List<MonoBehaviour>();
        static readonly List<Object> sDestroyQueue = new List<Object>();
        internal static readonly List<(string name, AsyncOperation op)> sLoads = new List<(string, AsyncOperation)>();
        static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<KeyCode> sKeysNext = new HashSet<KeyCode>();

        /// <summary>Every live scene GameObject (not prefab assets, not destroyed), in creation order.</summary>
        public static List<GameObject> AllObjects => sObjects.Where(o => !o.mDestroyed).ToList();

        /// <summary>Registers the code that builds a scene's objects when the scene is loaded.</summary>
        public static void RegisterScene(string name, Action build)
        {
            sScenes[name] = build;
        }

        internal static bool HasScene(string name) => sScenes.ContainsKey(name);

        /// <summary>Loads the first scene and runs every static [RuntimeInitializeOnLoadMethod] method.</summary>
        public static void Boot(string firstScene)
        {
            // Every static parameterless method with [RuntimeInitializeOnLoadMethod] runs here,
            // after the first scene is built, and the attribute's load type is not read, whereas
            // Unity runs methods marked for an earlier load type before the scene loads.
            LoadNow(firstScene, null);
            foreach (Assembly a in GameAssemblies())
            {
                foreach (Type t in SafeTypes(a))
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)) && m.GetParameters().Length == 0)
                        {
                            Invoke(m, null, null);
                        }
                    }
                }
            }
        }

        /// <summary>Runs n frames.</summary>
        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs ceil(s / 0.02) frames.</summary>
        public static void RunSeconds(float s) => RunFrames((int)Math.Ceiling(Math.Round(s / Step, 4)));

        /// <summary>The key is down (GetKeyDown) during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            sKeysNext.Add(key);
        }

        /// <summary>Ends as Unity does: OnApplicationQuit on every live behaviour.</summary>
        public static void Quit() => Broadcast("OnApplicationQuit");

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause.</summary>
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>
        /// Quit only makes this broadcast and leaves every object alive, whereas Unity also runs
        /// OnDisable and OnDestroy as it shuts down.
        /// </summary>
        static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in sBehaviours.ToArray().Where(b => !b.mDestroyed && b.mAwoken))
            {
                Call(b, method, args);
            }
        }

        /// <summary>
        /// For tests: destroys every object (OnDestroy runs), forgets coroutines, pending work, cached
        /// and cached resources, and restarts time (timeScale 1, frame 0). Registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.mDestroyed && ReferenceEquals(go.transform.mParent, null))
                {
                    DestroyNow(go);
                }
            }
            sObjects.Clear();
            sBehaviours.Clear();
            sCoroutines.Clear();
            sStartQueue.Clear();
            sDestroyQueue.Clear();
            sLoads.Clear();
            sKeysNext.Clear();
            Input.sDown.Clear();
            Resources.ClearCache();
            SceneManager.sActive = "";
            Time.Restart();
        }

        /// <summary>
        /// Unlike Unity's frame, no physics, animation, rendering or OnGUI step runs here.
        /// </summary>
        static void Frame()
        {
            Time.NextFrame();
            Input.sDown = sKeysNext;
            sKeysNext = new HashSet<KeyCode>();

            // Unity may call FixedUpdate zero, one or several times in a frame; here every frame
            // calls it exactly once.
            foreach (MonoBehaviour b in sBehaviours.ToArray())
            {
                if (Runs(b))
                {
                    Call(b, "FixedUpdate");
                }
            }
            foreach (var (c, wait) in sCoroutines.Where(c => c.mWait is WaitForFixedUpdate).Select(c => (c, c.mWait)).ToArray())
            {
                if (ReferenceEquals(c.mWait, wait))
                {
                    Resume(c);
                }
            }
            while (sStartQueue.Count > 0)
            {
                MonoBehaviour[] starts = sStartQueue.ToArray();
                sStartQueue.Clear();
                foreach (MonoBehaviour b in starts)
                {
                    b.mStartQueued = false;
                    if (!b.mDestroyed && b.mOnEnabled && !b.mStarted)
                    {
                        b.mStarted = true;
                        if (Call(b, "Start") is IEnumerator routine)
                        {
                            b.StartCoroutine(routine);
                        }
                    }
                }
            }
            foreach (MonoBehaviour b in sBehaviours.ToArray())
            {
                if (Runs(b))
                {
                    Call(b, "Update");
                }
            }
            foreach (Coroutine c in sCoroutines.ToArray())
            {
                if (Ready(c))
                {
                    Resume(c);
                }
            }
            foreach (MonoBehaviour b in sBehaviours.ToArray())
            {
                if (Runs(b))
                {
                    Call(b, "LateUpdate");
                }
            }
            while (sLoads.Count > 0)
            {
                var load = sLoads[0];
                sLoads.RemoveAt(0);
                LoadNow(load.name, load.op);
            }
            while (sDestroyQueue.Count > 0)
            {
                Object[] queue = sDestroyQueue.ToArray();
                sDestroyQueue.Clear();
                foreach (Object o in queue)
                {
                    DestroyNow(o);
                }
            }
            Input.sDown = new HashSet<KeyCode>();
        }

        static bool Runs(MonoBehaviour b) => !b.mDestroyed && b.mOnEnabled && b.mStarted;

        static bool Ready(Coroutine c)
        {
            if (c.mDone || c.mRunning)
            {
                return false;
            }
            switch (c.mWait)
            {
                case WaitForFixedUpdate _:
                    return false;
                case WaitForSeconds _:
                    return c.mYieldFrame < Time.frameCount && Time.timeAsDouble + 1e-6 >= c.mWaitUntil;
                case Coroutine sub:
                    return sub.mDone;
                case AsyncOperation op:
                    return op.isDone;
                default:
                    return c.mYieldFrame < Time.frameCount;
            }
        }

        /// <summary>Resumes a coroutine up to its next yield and records what it waits for.</summary>
        internal static void Resume(Coroutine c)
        {
            if (c.mDone || c.mRunning)
            {
                return;
            }
            bool more;
            c.mRunning = true;
            try
            {
                more = c.mRoutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            c.mRunning = false;
            if (c.mDone)
            {
                return;
            }
            if (!more)
            {
                EndCoroutine(c);
                foreach (Coroutine waiter in sCoroutines.ToArray())
                {
                    if (ReferenceEquals(waiter.mWait, c))
                    {
                        Resume(waiter);
                    }
                }
                return;
            }
            object y = c.mRoutine.Current;
            if (y is IEnumerator nested)
            {
                y = c.mOwner.StartCoroutine(nested);
            }
            if (y is Coroutine sub && sub.mDone)
            {
                y = null;
            }
            if (y is WaitForSeconds w)
            {
                c.mWaitUntil = Time.timeAsDouble + w.mSeconds;
            }
            c.mWait = y;
            c.mYieldFrame = Time.frameCount;
        }

        internal static void EndCoroutine(Coroutine c)
        {
            c.mDone = true;
            sCoroutines.Remove(c);
            c.mOwner.mRoutines.Remove(c);
        }

        internal static void Register(GameObject go)
        {
            go.mLive = true;
            sObjects.Add(go);
        }

        /// <summary>An instantiated copy joins the scene: registration, then Awake/OnEnable where active.</summary>
        internal static void MakeLive(GameObject root)
        {
            RegisterTree(root);
            RefreshTree(root);
        }

        static void RegisterTree(GameObject go)
        {
            Register(go);
            foreach (Component c in go.mComponents)
            {
                if (c is MonoBehaviour b)
                {
                    sBehaviours.Add(b);
                }
            }
            foreach (Transform child in go.transform.mChildren)
            {
                RegisterTree(child.gameObject);
            }
        }

        /// <summary>Brings a behaviour's life cycle in line with its object's activity and its enabled flag.</summary>
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.mDestroyed || !b.gameObject.mLive)
            {
                return;
            }
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.mAwoken)
            {
                b.mAwoken = true;
                Call(b, "Awake");
                active = b.gameObject.activeInHierarchy;
            }
            bool on = active && b.enabled && !b.mDestroyed;
            if (on && !b.mOnEnabled)
            {
                b.mOnEnabled = true;
                Call(b, "OnEnable");
                if (!b.mStarted && !b.mStartQueued)
                {
                    b.mStartQueued = true;
                    sStartQueue.Add(b);
                }
            }
            else if (!on && b.mOnEnabled)
            {
                b.mOnEnabled = false;
                Call(b, "OnDisable");
            }
            if (!b.gameObject.activeInHierarchy)
            {
                b.StopAllCoroutines();
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (!go.mLive || go.mDestroyed)
            {
                return;
            }
            foreach (Component c in go.mComponents.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    Refresh(b);
                }
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                RefreshTree(child.gameObject);
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj)
            {
                sDestroyQueue.Add(obj);
            }
        }

        /// <summary>Destroys now: OnDisable and OnDestroy, children too; the object then equals null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.transform.mParent?.mChildren.Remove(go.transform);
                DestroyTree(go);
                go.transform.mParent = null;
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            }
            else if (obj is Component c)
            {
                Kill(c);
                c.gameObject.mComponents.Remove(c);
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.mComponents.ToArray())
            {
                Kill(c);
            }
            foreach (Transform child in go.transform.mChildren.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            go.mDestroyed = true;
            sObjects.Remove(go);
        }

        static void Kill(Component c)
        {
            if (c.mDestroyed)
            {
                return;
            }
            if (c is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                if (b.mOnEnabled)
                {
                    b.mOnEnabled = false;
                    Call(b, "OnDisable");
                }
                if (b.mAwoken)
                {
                    Call(b, "OnDestroy");
                }
                b.StopAllCoroutines();
                sBehaviours.Remove(b);
            }
            c.mDestroyed = true;
        }

        /// <summary>Scene load: destroys every root object not kept by DontDestroyOnLoad, then runs the builder.</summary>
        internal static void LoadNow(string name, AsyncOperation op)
        {
            if (!sScenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (Engine.RegisterScene).");
                return;
            }
            foreach (GameObject go in sObjects.ToArray())
            {
                if (!go.mDestroyed && ReferenceEquals(go.transform.mParent, null) && !go.mDontDestroy)
                {
                    DestroyNow(go);
                }
            }
            SceneManager.sActive = name;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (op != null)
            {
                op.Finish();
            }
        }

        /// <summary>Calls a script method (private ones too) if the class has it; exceptions are logged.</summary>
        internal static object Call(MonoBehaviour b, string method, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), method, args.Length);
            return m == null ? null : Invoke(m, b, args);
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            lock (sMethods)
            {
                if (!sMethods.TryGetValue((type, name), out MethodInfo found))
                {
                    for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
                    }
                    sMethods[(type, name)] = found;
                }
                return found;
            }
        }

        static object Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>The game's assemblies: loaded ones and what they reference, without the system ones.</summary>
        internal static List<Assembly> GameAssemblies()
        {
            var list = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !IsSystem(a.GetName().Name)).ToList();
            foreach (Assembly a in list.ToArray())
            {
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                {
                    if (!IsSystem(r.Name) && !list.Any(x => x.GetName().Name == r.Name))
                    {
                        try
                        {
                            list.Add(Assembly.Load(r));
                        }
                        catch (Exception)
                        {
                            // An optional reference that is not shipped is skipped.
                        }
                    }
                }
            }
            return list;
        }

        static bool IsSystem(string name) =>
            name.StartsWith("System") || name.StartsWith("Microsoft") || name.StartsWith("mscorlib") || name.StartsWith("netstandard")
            || name.StartsWith("Newtonsoft") || name.StartsWith("xunit") || name.StartsWith("testhost") || name.StartsWith("JetBrains");

        internal static IEnumerable<Type> SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
