// Stand-in for the Unity engine: the host-side frame loop, scene loading, coroutine and Invoke scheduling. Not Unity's code.
//
// How a host drives it:
// - EngineHost.RegisterScene(name, build) registers a builder; build creates the scene's objects in
//   code. While it runs, Awake/OnEnable are held back; when it returns they run in the order the
//   components were created, for objects active in the hierarchy (others when activated later).
// - EngineHost.LoadScene(name) loads at once; SceneManager.LoadSceneAsync loads during the next
//   frames (progress 0, then 0.9, then the load, then isDone and progress 1).
// - EngineHost.Frame() runs one frame; Run(seconds) runs frames for that much unscaled time.
// - UI objects: new GameObject(name, typeof(RectTransform)) or AddComponent<RectTransform>() gives
//   the object a RectTransform in place of its Transform.
// - Debug lines go to Console.Out and to Application.logMessageReceived; exceptions thrown by game
//   scripts are written to Console.Error, raised there as LogType.Exception and kept in
//   EngineHost.lastException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Unscaled seconds per frame.</summary>
        public static float frameTime = 0.02f;

        /// <summary>The last exception thrown by a game script's message, coroutine or Invoke.</summary>
        public static Exception lastException;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads at once: the old scene goes, the new one is built, held-back Awake/OnEnable run, sceneLoaded is raised.</summary>
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                throw new ArgumentException("No scene registered under the name '" + name + "'.");
            }
            foreach (var root in Engine.objects.Where(g => g.transform.parent == null && !g.dontDestroy).ToArray())
            {
                Engine.DestroyNow(root);
            }
            SceneManager.active = new Scene(name);
            Engine.building = true;
            try
            {
                build();
            }
            finally
            {
                Engine.building = false;
            }
            var held = Engine.heldBack.ToArray();
            Engine.heldBack.Clear();
            foreach (var mb in held)
            {
                Engine.Sync(mb);
            }
            Engine.RunDestroys();
            SceneManager.RaiseLoaded(SceneManager.active);
        }

        internal static bool HasScene(string name) => scenes.ContainsKey(name);

        /// <summary>
        /// One frame: pending async load step, Start, fixed steps (FixedUpdate, WaitForFixedUpdate),
        /// Update, coroutines and Invoke, LateUpdate, end-of-frame coroutines, end-of-frame Destroy;
        /// keys pressed for this frame are released afterwards.
        /// </summary>
        public static void Frame()
        {
            Engine.frameCount++;
            double dt = (double)(decimal)frameTime;
            Engine.unscaledDeltaTime = (float)dt;
            Engine.deltaTime = (float)(dt * Time.timeScale);
            Engine.unscaledTime += dt;
            Engine.time += dt * Time.timeScale;
            SceneManager.Step();
            Engine.Broadcast(null, true);
            Engine.fixedAccumulator += dt * Time.timeScale;
            while (Time.timeScale > 0 && Engine.fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                Engine.fixedAccumulator -= Time.fixedDeltaTime;
                Engine.inFixed = true;
                Engine.Broadcast("FixedUpdate", false);
                Engine.RunRoutines(Engine.WaitFixed);
                Engine.inFixed = false;
            }
            Engine.Broadcast("Update", true);
            Engine.RunRoutines(Engine.WaitFrame);
            Engine.RunInvokes();
            Engine.Broadcast("LateUpdate", false);
            Engine.RunRoutines(Engine.WaitEnd);
            Engine.RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Frames until that much unscaled time has passed.</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>message: "OnTriggerEnter", "OnTriggerStay" or "OnTriggerExit", sent to every active and enabled MonoBehaviour on target.</summary>
        public static void SendTrigger(GameObject target, Collider other, string message) => SendAll(target, message, other);

        /// <summary>"OnCollisionEnter" with a Collision whose collider is other and whose relativeVelocity has that magnitude.</summary>
        public static void SendCollision(GameObject target, Collider other, float relativeSpeed) =>
            SendAll(target, "OnCollisionEnter", new Collision(other, new Vector3(0, 0, relativeSpeed)));

        static void SendAll(GameObject target, string message, object arg)
        {
            foreach (var mb in target.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.live && !mb.destroyed)
                {
                    Engine.Send(mb, message, arg);
                }
            }
        }

        /// <summary>OnApplicationQuit on every live MonoBehaviour.</summary>
        public static void Quit()
        {
            foreach (var mb in Engine.behaviours.ToArray())
            {
                if (mb.awoken && !mb.destroyed)
                {
                    Engine.Send(mb, "OnApplicationQuit");
                }
            }
        }

        /// <summary>
        /// Destroys every object at once (DontDestroyOnLoad ones too, with OnDisable/OnDestroy),
        /// clears pending loads, coroutines, Invokes and Destroys, resets the clocks, timeScale and
        /// lastException, clears input, drops the PlayerPrefs cache and the sceneLoaded handlers.
        /// Registered scenes and frameTime stay.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in Engine.objects.Where(g => g.transform.parent == null).ToArray())
            {
                Engine.DestroyNow(root);
            }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.heldBack.Clear();
            Engine.routines.Clear();
            Engine.invokes.Clear();
            Engine.doomed.Clear();
            Engine.building = false;
            Engine.inFixed = false;
            Engine.frameCount = 0;
            Engine.time = Engine.unscaledTime = Engine.fixedAccumulator = 0;
            Engine.deltaTime = Engine.unscaledDeltaTime = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            AudioListener.volume = 1f;
            Input.Clear();
            PlayerPrefs.DropCache();
            Resources.Clear();
            SceneManager.ResetState();
            lastException = null;
        }
    }

    internal static partial class Engine
    {
        internal const int WaitFrame = 0, WaitTime = 1, WaitEnd = 2, WaitFixed = 3, WaitOther = 4;

        internal static int frameCount;
        internal static double time, unscaledTime, fixedAccumulator;
        internal static float deltaTime, unscaledDeltaTime;
        internal static bool inFixed;
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double due;
        }

        /// <summary>
        /// Sends the message to every live behaviour. With start set, Start runs first where it has
        /// not yet (message null: Start only); without, behaviours not yet started are skipped.
        /// </summary>
        internal static void Broadcast(string message, bool start)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.live && !mb.destroyed && !mb.started && start)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
                if (message != null && mb.live && !mb.destroyed && mb.started)
                {
                    Send(mb, message);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, method = method };
            routines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopRoutines(Predicate<Coroutine> which)
        {
            foreach (var c in routines)
            {
                if (which(c))
                {
                    c.done = true;
                }
            }
        }

        static void Step(Coroutine c)
        {
            c.stepFrame = frameCount;
            object y;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                y = c.routine.Current;
            }
            catch (Exception e)
            {
                c.done = true;
                Report(e);
                return;
            }
            c.waitOn = null;
            c.wait = WaitFrame;
            switch (y)
            {
                case WaitForSeconds w:
                    c.wait = WaitTime;
                    c.due = time + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.wait = WaitEnd;
                    break;
                case WaitForFixedUpdate _:
                    c.wait = WaitFixed;
                    break;
                case IEnumerator nested:
                    c.wait = WaitOther;
                    c.waitOn = StartCoroutine(c.owner, nested, null);
                    break;
                case Coroutine _:
                case AsyncOperation _:
                case WWW _:
                    c.wait = WaitOther;
                    c.waitOn = y;
                    break;
            }
        }

        static bool Ready(Coroutine c, int phase)
        {
            if (phase != WaitFrame)
            {
                return c.wait == phase;
            }
            if (c.stepFrame >= frameCount)
            {
                return false;
            }
            switch (c.wait)
            {
                case WaitFrame:
                    return true;
                case WaitTime:
                    return time >= c.due - 1e-5;
                case WaitOther:
                    return c.waitOn == null || c.waitOn is Coroutine r && r.done || c.waitOn is AsyncOperation a && a.isDone || c.waitOn is WWW w && w.Finish();
            }
            return false;
        }

        internal static void RunRoutines(int phase)
        {
            foreach (var c in routines.ToArray())
            {
                if (!c.done && Ready(c, phase))
                {
                    Step(c);
                }
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (time >= i.due - 1e-5 && invokes.Remove(i) && !i.owner.destroyed)
                {
                    var m = FindMethod(i.owner.GetType(), i.name, null);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                    }
                    else
                    {
                        Call(i.owner, m, null);
                    }
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.IsNull(obj))
            {
                doomed.Add((obj, time + t));
            }
        }

        internal static void RunDestroys()
        {
            foreach (var d in doomed.ToArray())
            {
                if (time >= d.due - 1e-5)
                {
                    doomed.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int stage;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene("");
        static readonly List<AsyncOperation> pending = new List<AsyncOperation>();

        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>Loads during the following frames; the operation reports 0, then 0.9, then done at 1.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!EngineHost.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var op = new AsyncOperation { sceneName = sceneName };
            pending.Add(op);
            return op;
        }

        internal static void Step()
        {
            if (pending.Count == 0)
            {
                return;
            }
            var op = pending[0];
            if (op.stage == 0)
            {
                op.stage = 1;
                op.progress = 0.9f;
            }
            else if (op.allowSceneActivation)
            {
                pending.RemoveAt(0);
                EngineHost.LoadScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void RaiseLoaded(Scene scene)
        {
            foreach (var d in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    ((Events.UnityAction<Scene, LoadSceneMode>)d)(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }

        internal static void ResetState()
        {
            pending.Clear();
            sceneLoaded = null;
            active = new Scene("");
        }
    }
}
