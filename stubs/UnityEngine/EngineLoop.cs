// Stand-in for the Unity engine's player loop: the virtual clock, the message order (Awake, OnEnable, Start,
// FixedUpdate, physics, Update, LateUpdate, Invoke, coroutines, OnDisable, OnDestroy), deferred destruction
// and scene loading. The start and the tests drive it with Step and Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Exactly one FixedUpdate runs per frame, and every frame is this long; in Unity frames
        /// vary in length and may hold zero, one or several fixed steps.
        /// </summary>
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Behaviour> pendingActivation = new List<Behaviour>();
        static List<Action> posted = new List<Action>();
        static readonly List<(float at, Action action)> scheduled = new List<(float, Action)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static int buildDepth;
        static string pendingScene;
        static string dataFolder;

        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static string ActiveScene { get; private set; }
        public static bool QuitRequested { get; internal set; }
        // What the game's code threw inside a message, a coroutine or a callback: logged, and kept for the tests.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        // Set by the physics stand-in: runs once a frame between FixedUpdate and Update.
        internal static Action PhysicsStep;
        internal static event Action Resetting;
        internal static event Action<string> SceneBuilt;

        class InvokeEntry
        {
            public MonoBehaviour target;
            public string name;
            public float at, repeat;
        }

        // The folder where PlayerPrefs and the backend stand-in keep their files: the GAME_DATA_DIR setting.
        public static string DataFolder
        {
            get
            {
                if (dataFolder == null)
                    dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "GameData");
                Directory.CreateDirectory(dataFolder);
                return dataFolder;
            }
            set { dataFolder = value; }
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        public static string SceneName(int index) => sceneOrder[index];
        public static int SceneIndex(string name) => sceneOrder.IndexOf(name);

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
            pendingScene = name;
        }

        // Loads a scene now: what is not kept with DontDestroyOnLoad is destroyed, then the scene is built.
        public static void LoadSceneNow(string name)
        {
            pendingScene = null;
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) go.DestroyNow();
            ActiveScene = name;
            Debug.Log("Scene loaded: " + name);
            using (Building()) scenes[name]();
            SceneBuilt?.Invoke(name);
        }

        public static void Post(Action action) { posted.Add(action); }

        internal static void Schedule(float delay, Action action) { scheduled.Add((time + delay, action)); }

        // Components made inside a Building block get Awake and OnEnable when the block ends, as when a scene loads.
        public static IDisposable Building()
        {
            buildDepth++;
            return new BuildScope();
        }

        class BuildScope : IDisposable
        {
            bool done;
            public void Dispose()
            {
                if (done) return;
                done = true;
                if (--buildDepth > 0) return;
                List<Behaviour> list = pendingActivation.ToList();
                pendingActivation.Clear();
                foreach (Behaviour b in list) Activate(b);
            }
        }

        // A prefab lives outside every scene: it gets no messages and survives scene loads, Instantiate copies it.
        public static void MakePrefab(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                t.gameObject.isPrefab = true;
                pendingActivation.RemoveAll(b => b.gameObject == t.gameObject);
            }
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.isPrefab && !g.destroyed).ToList();
        // Every object of the scene and of those kept across loads, active or not; prefabs aside.
        public static IEnumerable<GameObject> AllObjects() => SceneObjects();

        internal static void Created(Component c)
        {
            if (!(c is Behaviour b)) return;
            behaviours.Add(b);
            if (buildDepth > 0 || c.gameObject.isPrefab) pendingActivation.Add(b);
            else Activate(b);
        }

        static void Activate(Behaviour b)
        {
            if (b.destroyed || b.gameObject.isPrefab || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Message(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Message(b, "OnEnable");
            }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool active, bool destroying = false)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                if (t.gameObject != go && !t.gameObject.activeSelf) continue;
                foreach (Behaviour b in t.gameObject.components.OfType<Behaviour>().ToList())
                {
                    if (active)
                    {
                        if (buildDepth > 0) pendingActivation.Add(b);
                        else Activate(b);
                    }
                    else
                    {
                        if (b.onEnableCalled)
                        {
                            b.onEnableCalled = false;
                            Message(b, "OnDisable");
                        }
                        if (!destroying && b is MonoBehaviour m) m.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy || b.gameObject.isPrefab) return;
            if (b.enabled) Activate(b);
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Message(b, "OnDisable");
            }
        }

        internal static void Destroying(Behaviour b)
        {
            if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Message(b, "OnDisable");
            }
            if (b.awoken) Message(b, "OnDestroy");
            if (b is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                CancelInvokes(m, null);
            }
            behaviours.Remove(b);
            pendingActivation.Remove(b);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = found;
        }

        static void Message(Behaviour b, string name, params object[] args)
        {
            if (b is MonoBehaviour m) Call(m, name, args);
        }

        // Calls a message by name, private ones too; a message that returns IEnumerator runs as a coroutine.
        internal static object Call(MonoBehaviour target, string name, object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null) return null;
            ParameterInfo[] ps = method.GetParameters();
            object[] callArgs = ps.Length == 0 ? null : ps.Select((p, i) => args != null && i < args.Length ? args[i] : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
            try
            {
                object result = method.Invoke(target, callArgs);
                if (result is IEnumerator routine && !target.destroyed && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void AddInvoke(MonoBehaviour target, string name, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, name = name, at = time + Math.Max(0, delay), repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour target, string name) { invokes.RemoveAll(i => i.target == (object)target && (name == null || i.name == name)); }
        internal static bool IsInvoking(MonoBehaviour target, string name) => invokes.Any(i => i.target == (object)target && i.name == name);

        // Runs one frame of FrameTime seconds.
        public static void Step()
        {
            List<Action> now = posted;
            posted = new List<Action>();
            foreach (Action a in now) Guard(a);
            time += FrameTime;
            frameCount++;
            RunStarts();
            Each("FixedUpdate");
            if (PhysicsStep != null) Guard(PhysicsStep);
            RunStarts();
            Each("Update");
            Each("LateUpdate");
            foreach (InvokeEntry i in invokes.Where(i => i.at <= time + 1e-4f).OrderBy(i => i.at).ToList())
            {
                if (!invokes.Contains(i)) continue;
                if (i.target.destroyed) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.at += i.repeat;
                else invokes.Remove(i);
                Call(i.target, i.name, null);
            }
            // Coroutines resume here, after LateUpdate and the Invoke calls; in Unity a coroutine
            // that yielded null or WaitForSeconds resumes after Update and before LateUpdate.
            foreach (MonoBehaviour m in behaviours.OfType<MonoBehaviour>().ToList())
                foreach (Coroutine c in m.coroutines.ToList())
                    if (c.Ready()) c.Advance();
            foreach (var s in scheduled.Where(s => s.at <= time + 1e-4f).ToList())
            {
                scheduled.Remove(s);
                Guard(s.action);
            }
            if (pendingScene != null) LoadSceneNow(pendingScene);
        }

        static void RunStarts()
        {
            foreach (Behaviour b in behaviours.Where(b => !b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled).ToList())
            {
                b.started = true;
                Message(b, "Start");
            }
        }

        static void Each(string message)
        {
            foreach (Behaviour b in behaviours.ToList())
                if (b.started && !b.destroyed && b.isActiveAndEnabled && b is MonoBehaviour m && FindMethod(m.GetType(), message) != null)
                    Call(m, message, null);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // Runs frames until the condition holds or the time is up; says whether it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += FrameTime)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        // Sends a message to every MonoBehaviour of the scene that has it (OnApplicationPause and the like).
        public static void Broadcast(string message, params object[] args)
        {
            foreach (Behaviour b in behaviours.Where(b => b.awoken && b.isActiveAndEnabled).ToList()) Message(b, message, args);
        }

        // Clears everything, for a test that starts the game anew.
        public static void Reset()
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToList()) go.DestroyNow();
            objects.Clear();
            behaviours.Clear();
            pendingActivation.Clear();
            posted.Clear();
            scheduled.Clear();
            invokes.Clear();
            buildDepth = 0;
            pendingScene = null;
            ActiveScene = null;
            QuitRequested = false;
            time = 0;
            frameCount = 0;
            Exceptions.Clear();
            Resetting?.Invoke();
        }
    }

    public class YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Counts the same virtual clock as WaitForSeconds; Unity's WaitForSecondsRealtime is a
    /// CustomYieldInstruction that counts unscaled real time.
    /// </summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    /// <summary>
    /// Both fall to the default case of Coroutine.Ready, so they resume at the next frame's
    /// coroutine pass; Unity resumes WaitForEndOfFrame at the end of the current frame and
    /// WaitForFixedUpdate after the next fixed step.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForFixedUpdate : YieldInstruction { }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only ever 0 or 1, and allowSceneActivation is never read in this stub; in Unity progress
        /// moves through values in between, and a load with allowSceneActivation set to false stops
        /// at 0.9.
        /// </summary>
        public float progress => isDone ? 1 : 0;
        public bool allowSceneActivation = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            root = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready()
        {
            if (done) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _: return EngineLoop.time >= resumeAt - 1e-4f;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    EngineLoop.Report(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitingOn = current;
                if (current is WaitForSeconds w) resumeAt = EngineLoop.time + w.seconds;
                return;
            }
        }
    }
}
