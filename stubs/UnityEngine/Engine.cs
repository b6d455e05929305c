// Stand-in for the Unity engine's player loop (not Unity): the frame driver that Unity's native
// side is. The start and the tests call Engine.ActivateScene() once the scene is built and
// installed, then Engine.Step()/Run(seconds) to play frames of a fixed time step. It sends the
// MonoBehaviour messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
// OnDestroy) by reflection, runs coroutines and tweens, and destroys objects at the frame's end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 0.02f;
        /// <summary>Frames keep pace with the wall clock, as on a device; off, they run as fast as they can.</summary>
        public static bool realTime;
        static readonly System.Diagnostics.Stopwatch clock = new System.Diagnostics.Stopwatch();
        static double clockOffset;
        public static bool sceneActive { get; private set; }
        public static bool quitRequested;
        public static readonly List<Exception> errors = new List<Exception>();

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        internal static readonly List<Action> frameHooks = new List<Action>();
        internal static readonly List<Action> fixedHooks = new List<Action>();
        // Awake behaviours in execution order, then in the order they woke.
        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly Dictionary<Type, int> executionOrders = new Dictionary<Type, int>();

        /// <summary>The fields Unity serializes in a script or a serializable class: public or [SerializeField], the base classes' too, up to the engine's own types.</summary>
        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        /// <summary>A serializable class made as Unity's serializer makes it: by its parameterless constructor, or without running one.</summary>
        public static object CreateSerializable(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>Forgets every object, coroutine and hook: a new, empty scene.</summary>
        public static void Reset()
        {
            // Every object is marked destroyed without OnDisable or OnDestroy being sent, whereas
            // Unity sends both when it unloads a scene.
            foreach (var root in roots.ToList())
                foreach (var t in root.GetComponentsInChildren<Transform>(true))
                    foreach (var o in t.gameObject.components.Append<Object>(t.gameObject)) o.destroyed = true;
            roots.Clear(); coroutines.Clear(); destroyQueue.Clear(); frameHooks.Clear(); fixedHooks.Clear();
            live.Clear(); errors.Clear();
            sceneActive = false; quitRequested = false; realTime = false;
            clock.Reset();
            Time.Reset();
            Input.Release();
        }

        /// <summary>Marks a GameObject as a prefab asset: it stays out of the scene and gets no messages.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefabAsset = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>The scene has loaded: Awake and OnEnable for every active object, in execution order.</summary>
        public static void ActivateScene()
        {
            sceneActive = true;
            var behaviours = roots.ToList().Where(r => !r.dormant).SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(false))
                .OrderBy(mb => mb.executionOrder).ToList();
            foreach (var mb in behaviours) RefreshBehaviour(mb, mb.gameObject.activeInHierarchy);
            foreach (var root in roots.ToList()) Refresh(root);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        public static void Step()
        {
            // Each frame advances time by exactly frameTime, even when realTime is on, whereas
            // Unity's frame time is the time that really elapsed.
            Time.Advance(frameTime);
            if (realTime)
            {
                if (!clock.IsRunning) { clock.Start(); clockOffset = Time.unscaledTime - clock.Elapsed.TotalSeconds; }
                double ahead = Time.unscaledTime - clockOffset - clock.Elapsed.TotalSeconds;
                if (ahead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
                else clockOffset += ahead;
            }
            foreach (var mb in Snapshot()) StartIfNeeded(mb);
            if (Time.timeScale > 0)
            {
                foreach (var hook in fixedHooks.ToList()) Guard(hook);
                // FixedUpdate and the fixed hooks run exactly once per frame whatever frameTime
                // is, whereas Unity runs as many fixed steps as fit into the elapsed time, which
                // can be none or several.
                foreach (var mb in Snapshot()) if (Runs(mb)) Send(mb, "FixedUpdate");
            }
            foreach (var hook in frameHooks.ToList()) Guard(hook);
            foreach (var mb in Snapshot()) if (Runs(mb)) Send(mb, "Update");
            StepCoroutines();
            foreach (var mb in Snapshot()) if (Runs(mb)) Send(mb, "LateUpdate");
            Input.Release();
            ProcessDestroyQueue();
        }

        static List<MonoBehaviour> Snapshot() => live.Where(m => !m.destroyed).ToList();

        internal static int ExecutionOrder(Type type)
        {
            if (!executionOrders.TryGetValue(type, out var order))
                executionOrders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0;
            return order;
        }

        static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.onEnableCalled && mb.started;

        static void StartIfNeeded(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.onEnableCalled || mb.started) return;
            mb.started = true;
            Send(mb, "Start");
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                errors.Add(inner);
                Debug.LogError(inner.ToString());
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount = 0)
        {
            if (messageCache.TryGetValue((type, name + argCount), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            messageCache[(type, name + argCount)] = found;
            return found;
        }

        internal static void Send(object target, string message)
        {
            var method = FindMethod(target.GetType(), message);
            // A message method that returns IEnumerator is invoked and its result dropped, so its
            // body never runs, whereas Unity runs such a Start as a coroutine.
            if (method != null) Guard(() => method.Invoke(target, null));
        }

        internal static bool IsLive(GameObject go)
        {
            var root = go;
            while (root.transform.parent != null) root = root.transform.parent.gameObject;
            return sceneActive && !root.prefabAsset && !root.dormant && !go.destroyed;
        }

        /// <summary>Brings the messages of a hierarchy in line with its active state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed) return;
            bool active = IsLive(go) && go.activeInHierarchy;
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour mb) RefreshBehaviour(mb, active);
            foreach (var child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb, bool goActive)
        {
            if (mb.destroyed) return;
            if (goActive && !mb.awoken)
            {
                mb.awoken = true;
                live.Insert(live.FindLastIndex(m => m.executionOrder <= mb.executionOrder) + 1, mb);
                Send(mb, "Awake");
            }
            bool shouldEnable = goActive && mb.enabled && !mb.destroyed;
            if (shouldEnable && !mb.onEnableCalled)
            {
                mb.onEnableCalled = true;
                Send(mb, "OnEnable");
            }
            else if (!shouldEnable && mb.onEnableCalled)
            {
                mb.onEnableCalled = false;
                Send(mb, "OnDisable");
            }
            if (!goActive) coroutines.RemoveAll(c => c.owner == mb);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more = false;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { errors.Add(e); Debug.LogError(e.ToString()); }
            if (!more) { co.done = true; coroutines.Remove(co); return; }
            var current = co.routine.Current;
            co.wait = current;
            if (current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
            else if (current is IEnumerator nested) co.wait = StartCoroutine(co.owner, nested, null);
        }

        static void StepCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (co.owner != null && (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)) { coroutines.Remove(co); continue; }
                // Any other yielded value resumes on the next frame after Update, as null does in
                // Unity, whereas Unity resumes WaitForEndOfFrame at the frame's end and
                // WaitForFixedUpdate after the next fixed step.
                bool ready = co.wait switch
                {
                    WaitForSeconds _ => Time.time >= co.resumeAt - 1e-5f,
                    AsyncOperation op => op.isDone,
                    Coroutine nested => nested.done,
                    _ => true
                };
                if (ready) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && which(c)).ToList())
            {
                co.done = true;
                coroutines.Remove(co);
            }
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        static void ProcessDestroyQueue()
        {
            foreach (var item in destroyQueue.ToList())
            {
                if (item.at > Time.time + 1e-5f) continue;
                destroyQueue.Remove(item);
                DestroyNow(item.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.SetParent(null);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) { mb.onEnableCalled = false; Send(mb, "OnDisable"); }
                if (mb.awoken) Send(mb, "OnDestroy");
                coroutines.RemoveAll(co => co.owner == mb);
                live.Remove(mb);
            }
            c.destroyed = true;
        }
    }
}
