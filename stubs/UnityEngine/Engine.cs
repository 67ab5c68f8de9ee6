// A stand-in for the Unity engine: the frame loop, lifecycle messages, coroutines, the game clock
// and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Frames run only when Application.RunFrame is called, and Time.time moves on only by the
    /// lengths passed to it, whereas Unity's player drives the loop itself from the real clock.
    /// </summary>
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    internal static class Engine
    {
        internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
        internal static string activeScene = string.Empty;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, float time)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Log(string message, LogType type)
        {
            Console.Error.WriteLine(message);
            Application.RaiseLog(message, type);
        }

        /// <summary>
        /// Finds a message by name on the most derived class that declares it, public or private.
        /// </summary>
        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(flags).FirstOrDefault(m => m.Name == name);
            }
            messages[(type, name)] = found;
            return found;
        }

        internal static object Send(MonoBehaviour behaviour, string name, params object[] args)
        {
            var method = FindMessage(behaviour.GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException.ToString(), LogType.Exception);
                return null;
            }
        }

        internal static void Wake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.awoken)
            {
                behaviour.awoken = true;
                behaviours.Add(behaviour);
                toStart.Add(behaviour);
                // Only Awake is sent when a behaviour wakes here, while Unity sends OnEnable right
                // after Awake to an enabled behaviour.
                Send(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Awakes what became active and stops the routines of what became inactive.
        /// </summary>
        internal static void OnHierarchyActiveChanged(GameObject gameObject, bool wasActive)
        {
            if (gameObject.isAsset)
            {
                return;
            }
            bool isActive = gameObject.activeInHierarchy;
            if (!wasActive && isActive)
            {
                // Becoming active here only wakes what had not yet woken and sends no OnEnable,
                // while Unity sends OnEnable to each enabled behaviour that becomes active.
                WakeTree(gameObject);
            }
            else if (wasActive && !isActive)
            {
                var tree = Tree(gameObject);
                // Becoming inactive stops coroutines but sends no OnDisable here, unlike Unity.
                StopCoroutines(c => tree.Contains(c.owner.gameObject));
            }
        }

        internal static void WakeTree(GameObject gameObject)
        {
            foreach (var component in gameObject.components.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    Wake(component);
                }
            }
            foreach (var child in gameObject.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    WakeTree(child.gameObject);
                }
            }
        }

        internal static HashSet<GameObject> Tree(GameObject root)
        {
            var result = new HashSet<GameObject> { root };
            foreach (var child in root.transform.children)
            {
                result.UnionWith(Tree(child.gameObject));
            }
            return result;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var coroutine in coroutines.Where(c => match(c)).ToArray())
            {
                coroutine.stopped = true;
                coroutines.Remove(coroutine);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target == null)
            {
                return;
            }
            if (target is GameObject gameObject)
            {
                var tree = Tree(gameObject);
                foreach (var each in tree)
                {
                    foreach (var behaviour in each.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (behaviour.awoken && !behaviour.destroyed)
                        {
                            // Only OnDestroy is sent here, while Unity first sends OnDisable to
                            // behaviours that are enabled and active.
                            Send(behaviour, "OnDestroy");
                        }
                    }
                }
                StopCoroutines(c => tree.Contains(c.owner.gameObject));
                gameObject.transform.parent?.children.Remove(gameObject.transform);
                foreach (var each in tree)
                {
                    each.destroyed = true;
                    each.components.ForEach(c => c.destroyed = true);
                    objects.Remove(each);
                }
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    Send(behaviour, "OnDestroy");
                }
                StopCoroutines(c => c.owner == component);
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        internal static void RunFrame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            SceneManagement.SceneManager.RunPendingLoads();

            foreach (var behaviour in toStart.ToArray())
            {
                if (behaviour.destroyed)
                {
                    toStart.Remove(behaviour);
                }
                else if (behaviour.isActiveAndEnabled)
                {
                    toStart.Remove(behaviour);
                    behaviour.started = true;
                    if (Send(behaviour, "Start") is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                }
            }

            behaviours.RemoveAll(b => b.destroyed);
            foreach (var behaviour in behaviours.ToArray())
            {
                if (!behaviour.destroyed && behaviour.started && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "Update");
                }
            }

            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.stopped && coroutine.lastStep != frame && coroutine.Ready())
                {
                    coroutine.Step();
                }
            }

            RunDueDestroys();
        }

        internal static void RunDueDestroys()
        {
            while (true)
            {
                int index = destroyQueue.FindIndex(d => d.time <= Time.time + 1e-4f);
                if (index < 0)
                {
                    return;
                }
                var target = destroyQueue[index].target;
                destroyQueue.RemoveAt(index);
                DestroyNow(target);
            }
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Waits on the same game clock as WaitForSeconds.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        /// <summary>
        /// Unity's WaitForSecondsRealtime counts unscaled real time and is not a subclass of
        /// WaitForSeconds.
        /// </summary>
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        float resumeAt;
        internal bool stopped;
        internal bool done;
        internal int lastStep;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time + 1e-4f >= resumeAt;
                case AsyncOperation operation:
                    return operation.isDone;
                case Coroutine other:
                    return other.done || other.stopped;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Runs until the next yield; a yielded routine runs nested at once, and a finished one
        /// hands back to its caller at once.
        /// </summary>
        internal void Step()
        {
            lastStep = Engine.frame;
            while (!stopped)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Log(e.ToString(), LogType.Exception);
                    stack.Clear();
                    done = true;
                    Engine.coroutines.Remove(this);
                    return;
                }
                if (stopped)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        Engine.coroutines.Remove(this);
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = top.Current;
                if (waitingFor is WaitForSeconds wait)
                {
                    resumeAt = Time.time + wait.seconds;
                }
                return;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Always true in this stub, while in Unity it is false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying => true;
        /// <summary>
        /// Stored but never read here, so it does not limit the frame rate as it does in Unity.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// The program's base folder here, not Unity's game data folder.
        /// </summary>
        public static string dataPath => AppContext.BaseDirectory;

        public static string persistentDataPath
        {
            get
            {
                // A folder under dataPath, created on every read, rather than Unity's per-user
                // platform folder.
                var path = Path.Combine(dataPath, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The stack trace is always empty here, whereas Unity passes one.
        /// </summary>
        internal static void RaiseLog(string message, LogType type) => logMessageReceived?.Invoke(message, string.Empty, type);

        /// <summary>
        /// The stand-in's own: runs one frame of the given length (the player's part).
        /// </summary>
        public static void RunFrame(float deltaTime) => Engine.RunFrame(deltaTime);

        /// <summary>
        /// Sends OnApplicationQuit to every woken behaviour, then destroys every object and lets
        /// go of the loaded assets, as the end of the program does.
        /// </summary>
        public static void Quit()
        {
            foreach (var behaviour in Engine.behaviours.ToArray())
            {
                if (!behaviour.destroyed)
                {
                    Engine.Send(behaviour, "OnApplicationQuit");
                }
            }
            foreach (var gameObject in Engine.objects.Where(o => o.transform.parent == null).ToArray())
            {
                Engine.DestroyNow(gameObject);
            }
            // The process keeps running after this, unlike Unity's Quit in a built player.
            Engine.destroyQueue.Clear();
            Resources.UnloadAll();
        }
    }
}
