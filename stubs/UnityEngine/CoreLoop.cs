// Stand-in for the Unity engine: the frame loop that a host drives, message methods,
// coroutines, the loop's SynchronizationContext, Time and Debug.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The engine's player loop, driven by a host (the player in real time, tests in simulated
    /// time). Each <see cref="Step"/> is one frame.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<Component> PendingStart = new List<Component>();
        private static List<Component> deferredAwake;
        private static List<Action> nextFrame = new List<Action>();
        private static readonly EngineSynchronizationContext Context = new EngineSynchronizationContext();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static bool BuildingPrefab;

        public static bool IsQuitRequested { get; private set; }

        /// <summary>Destroys every object and clears the loop, the scenes and time (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.Live.ToArray()) go.DestroyTree();
            GameObject.Live.Clear();
            PendingStart.Clear();
            Coroutines.Clear();
            nextFrame.Clear();
            Context.Clear();
            deferredAwake = null;
            IsQuitRequested = false;
            Time.Reset();
            SceneManager.Reset();
            Screen.Reset();
            AudioSettings.Reset(AudioSettings.Default);
            InputSystem.Mouse.Reset();
            InputSystem.Gamepad.Reset();
        }

        /// <summary>Objects made inside <paramref name="build"/> are prefabs: kept out of the scenes, they get no messages and are only copied.</summary>
        public static GameObject BuildPrefab(Func<GameObject> build)
        {
            BuildingPrefab = true;
            try { return build(); }
            finally { BuildingPrefab = false; }
        }

        /// <summary>
        /// Builds the first scene, runs the BeforeSceneLoad methods, then wakes the scene, or
        /// drops it unwoken when one of them asked for another scene.
        /// </summary>
        public static void Start(int firstSceneIndex)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                List<Component> built = SceneManager.BuildFirstScene(firstSceneIndex);
                foreach (MethodInfo method in RuntimeInitializeMethods(RuntimeInitializeLoadType.BeforeSceneLoad)) Invoke(() => method.Invoke(null, null));
                if (SceneManager.TakePendingLoad(out int index, out AsyncOperation operation))
                {
                    SceneManager.UnloadActiveScene();
                    SceneManager.LoadNow(index, operation);
                }
                else
                {
                    AwakeAll(built);
                }
                foreach (MethodInfo method in RuntimeInitializeMethods(RuntimeInitializeLoadType.AfterSceneLoad)) Invoke(() => method.Invoke(null, null));
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        private static IEnumerable<MethodInfo> RuntimeInitializeMethods(RuntimeInitializeLoadType loadType)
        {
            string engine = typeof(EngineLoop).Assembly.GetName().Name;
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == engine))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>()?.loadType == loadType)
                .ToArray();
        }

        /// <summary>One frame: time advances, then next-frame work, Start, Update, coroutines and posted continuations.</summary>
        public static void Step(float deltaTime)
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Context);
            try
            {
                Time.Advance(deltaTime);
                List<Action> actions = nextFrame;
                nextFrame = new List<Action>();
                foreach (Action action in actions) Invoke(action);
                RunPendingStarts();
                // Only Update is sent to behaviours each frame; unlike Unity, this stub never
                // sends FixedUpdate or LateUpdate.
                foreach (GameObject go in GameObject.Live.ToArray())
                {
                    if (go.isDestroyed || go.IsPrefab || !go.activeInHierarchy) continue;
                    foreach (Component c in go.Components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.started && !mb.isDestroyed && mb.isActiveAndEnabled) SendMessage(mb, "Update");
                    }
                }
                foreach (Coroutine coroutine in Coroutines.ToArray())
                {
                    if (!coroutine.IsDone && coroutine.IsReady()) coroutine.Step();
                }
                Context.Drain();
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        /// <summary>Runs frames of <paramref name="deltaTime"/> until <paramref name="seconds"/> of game time have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds;
            while (Time.time < end - 1e-6f && !IsQuitRequested) Step(deltaTime);
        }

        /// <summary>Tells every behaviour that the application gained or lost focus.</summary>
        public static void SendApplicationFocus(bool focus) => Broadcast("OnApplicationFocus", focus);

        internal static void RequestQuit()
        {
            if (IsQuitRequested) return;
            Broadcast("OnApplicationQuit");
            IsQuitRequested = true;
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject go in GameObject.Live.ToArray())
            {
                if (go.IsPrefab || go.isDestroyed) continue;
                foreach (Component c in go.Components.ToArray())
                {
                    if (c is MonoBehaviour && c.awoken) SendMessage(c, message, args);
                }
            }
        }

        /// <summary>Runs the action on the loop at the start of the next frame.</summary>
        public static void Post(Action action) => nextFrame.Add(action);

        internal static void Invoke(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendMessage(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!Messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null && t != typeof(Component); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                Messages[(type, message)] = method;
            }
            if (method == null) return;
            Invoke(() =>
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            });
        }

        internal static List<Component> BuildScene(Action build)
        {
            List<Component> outer = deferredAwake;
            var built = new List<Component>();
            deferredAwake = built;
            try { build(); }
            finally { deferredAwake = outer; }
            return built;
        }

        internal static void AwakeAll(List<Component> components)
        {
            foreach (Component c in components)
            {
                if (!c.isDestroyed && c.gameObject.activeInHierarchy) Awaken(c);
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c.gameObject.IsPrefab) return;
            if (deferredAwake != null) deferredAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        internal static void AwakeTree(GameObject root)
        {
            if (root.IsPrefab) return;
            List<Component> all = root.Tree().SelectMany(go => go.Components).ToList();
            if (deferredAwake != null) deferredAwake.AddRange(all);
            else AwakeAll(all);
        }

        private static void Awaken(Component c)
        {
            if (c.awoken || c.isDestroyed || c is Transform) return;
            c.awoken = true;
            SendMessage(c, "Awake");
            if (c.isDestroyed) return;
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) NotifyEnabled(b, true);
            PendingStart.Add(c);
        }

        private static void NotifyEnabled(Behaviour b, bool enabled)
        {
            if (b.enabledNotified == enabled) return;
            b.enabledNotified = enabled;
            SendMessage(b, enabled ? "OnEnable" : "OnDisable");
        }

        internal static void OnActiveChanged(GameObject root, bool active)
        {
            if (root.IsPrefab) return;
            foreach (GameObject go in root.Tree().ToArray())
            {
                if (go.activeInHierarchy != active) continue;
                foreach (Component c in go.Components.ToArray())
                {
                    if (active)
                    {
                        if (deferredAwake != null && !c.awoken) continue;
                        if (!c.awoken) Awaken(c);
                        else if (c is Behaviour b && b.enabled) NotifyEnabled(b, true);
                    }
                    else
                    {
                        if (c is Behaviour b) NotifyEnabled(b, false);
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (b.awoken && b.gameObject.activeInHierarchy) NotifyEnabled(b, b.enabled);
        }

        internal static void OnComponentDestroyed(Component c)
        {
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (!c.awoken) return;
            if (c is Behaviour b) NotifyEnabled(b, false);
            SendMessage(c, "OnDestroy");
        }

        private static void RunPendingStarts()
        {
            foreach (Component c in PendingStart.ToArray())
            {
                if (c.isDestroyed) { PendingStart.Remove(c); continue; }
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                PendingStart.Remove(c);
                c.started = true;
                SendMessage(c, "Start");
            }
        }

        private sealed class EngineSynchronizationContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public override SynchronizationContext CreateCopy() => this;

            internal void Drain()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out (SendOrPostCallback d, object state) item); n--)
                {
                    Invoke(() => item.d(item.state));
                }
            }

            internal void Clear()
            {
                while (queue.TryDequeue(out _)) { }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    /// <summary>
    /// Unlike Unity, this stub has no progress, priority or allowSceneActivation, so an operation
    /// is only pending or done, and only Complete marks it done.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }

        /// <summary>Raised when the operation is done; a handler added afterwards runs at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private Func<bool> ready = () => true;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            stack.Push(routine);
            EngineLoop.Coroutines.Add(this);
        }

        internal IEnumerator Routine { get; }
        internal bool IsDone { get; private set; }

        internal bool IsReady() => ready();

        internal void Stop()
        {
            IsDone = true;
            EngineLoop.Coroutines.Remove(this);
        }

        internal void Step()
        {
            while (!IsDone)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object current = top.Current;
                int frame = Time.frameCount;
                switch (current)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case Coroutine other:
                        ready = () => other.IsDone;
                        return;
                    case AsyncOperation operation:
                        ready = () => operation.isDone;
                        return;
                    case WaitForSeconds wait:
                        float until = Time.time + wait.Seconds;
                        ready = () => Time.time >= until;
                        return;
                    default:
                        ready = () => Time.frameCount > frame;
                        return;
                }
            }
        }

        private void Finish()
        {
            Stop();
            owner.Coroutines.Remove(this);
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float delta)
        {
            // The host's delta is taken as given; unlike Unity, there is no timeScale and no
            // maximumDeltaTime cap, so time and WaitForSeconds follow the host's steps one for
            // one.
            deltaTime = delta;
            time += delta;
            frameCount++;
        }

        internal static void Reset()
        {
            time = 0;
            deltaTime = 0;
            frameCount = 0;
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public static class Debug
    {
        /// <summary>Raised for every line written, so a host or a test can watch the log.</summary>
        public static event Action<LogType, string> logged;

        /// <summary>
        /// Unlike Unity's log, each line goes only to standard output, as the LogType in brackets
        /// followed by the text, and is flushed at once.
        /// </summary>
        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.Out.WriteLine("[" + type + "] " + text);
            Console.Out.Flush();
            logged?.Invoke(type, text);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored here and in the other context overloads; Unity uses it to
        /// link the log entry to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        /// <summary>
        /// Only one type is taken here; Unity's attribute also has constructors for two or three
        /// types, filling m_Type1 and m_Type2.
        /// </summary>
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        /// <summary>
        /// Unity's attribute also has fileName and order, which this stub lacks.
        /// </summary>
        public string menuName { get; set; }
    }

    /// <summary>
    /// Only two load types exist in this stub; Unity also has SubsystemRegistration,
    /// AfterAssembliesLoaded and BeforeSplashScreen, and gives the two kept here the same values, 0
    /// and 1.
    /// </summary>
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1,
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; set; }
    }
}
