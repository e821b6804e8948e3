// Unity engine stand-in (not Unity): the frame loop, coroutines, and the host API that the example and
// the tests call (Engine is not Unity's; src/ never calls it). See shared/engine.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> finished;
        public bool isDone { get { return finished == null || finished(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        object wait;
        float resumeAt;
        int stamp;

        internal void Step()
        {
            stamp = Engine.tick;
            try
            {
                if (routine.MoveNext())
                {
                    wait = routine.Current;
                    if (wait is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                    return;
                }
            }
            catch (Exception e) { Debug.LogException(e); }
            done = true;
            Engine.coroutines.Remove(this);
        }

        internal bool Ready(int phase)
        {
            if (done || stamp == Engine.tick) return false;
            if (wait is WaitForFixedUpdate) return phase == 3;
            if (wait is WaitForEndOfFrame) return phase == 6;
            if (phase != 4) return false;
            if (wait is WaitForSeconds) return Time.time >= resumeAt;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is WWW www) return www.isDone;
            return true;
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene, clicked;
        internal static int tick, pending;
        static readonly object logLock = new object();

        /// <summary>The Resources table, by path.</summary>
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        /// <summary>Keys the host holds down.</summary>
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static readonly List<string> Log = new List<string>();
        /// <summary>Labels and buttons of the last OnGUI pass.</summary>
        public static readonly List<string> Gui = new List<string>();
        public static readonly List<string> OpenedURLs = new List<string>();
        public static float Step = 0.02f, Now;
        public static int Frames;
        public static bool Quitted;
        public static string DataPath = Path.Combine(Path.GetTempPath(), "engine-standin");

        public static void AddScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Puts an asset into the Resources table; a GameObject becomes a prefab outside the scene.</summary>
        public static void AddAsset(string path, Object asset)
        {
            if (asset is GameObject go)
                foreach (var o in objects.Where(o => o.transform.root == go.transform)) o.asset = true;
            Assets[path] = asset;
        }

        public static void Click(string button) { clicked = button; }

        /// <summary>Destroys everything and forgets scenes, assets, keys, log and time.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform._parent is null).ToArray()) go.Kill();
            foreach (var list in new IList[] { objects, behaviours, coroutines, toDestroy, Log, Gui, OpenedURLs }) list.Clear();
            scenes.Clear();
            Assets.Clear();
            Keys.Clear();
            pendingScene = clicked = null;
            Now = 0;
            Frames = 0;
            Quitted = false;
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames = 5000)
        {
            for (int i = 0; i < maxFrames && !condition() && !Quitted; i++)
            {
                if (pending > 0) Thread.Sleep(1);
                Frame();
            }
            return condition();
        }

        public static void Run(int frames) { RunUntil(() => false, frames); }
        public static void RunFor(float seconds) { float end = Now + seconds - Step / 2; RunUntil(() => Now >= end, int.MaxValue); }

        /// <summary>
        /// One frame here runs FixedUpdate exactly once and OnGUI once, and never calls LateUpdate;
        /// Unity may run FixedUpdate zero or several times per frame, calls LateUpdate after
        /// Update, and calls OnGUI once per GUI event.
        /// </summary>
        public static void Frame()
        {
            Frames++;
            Now += Step;
            var name = pendingScene;
            pendingScene = null;
            Phase(1);
            RunStarts();
            if (name != null)
            {
                foreach (var go in Live().Where(o => o.transform._parent is null && !o.keep).ToArray()) go.Kill();
                scenes[name]();
                RunStarts();
            }
            Phase(3);
            Each("FixedUpdate");
            Resume(3);
            Phase(4);
            Each("Update");
            Resume(4);
            Phase(5);
            Gui.Clear();
            Each("OnGUI");
            clicked = null;
            Phase(6);
            Resume(6);
            foreach (var o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
        }

        static int phase;
        static void Phase(int p) { phase = p; tick++; }

        internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed && !o.asset).ToArray(); }

        static IEnumerable<MonoBehaviour> Running()
        {
            return behaviours.Where(b => !b.destroyed && b.enabled && !b.go.asset && b.go.activeInHierarchy).ToArray();
        }

        static void RunStarts()
        {
            for (var list = Running().Where(b => !b.started).ToList(); list.Count > 0; list = Running().Where(b => !b.started).ToList())
                foreach (var b in list)
                {
                    b.started = true;
                    b.Call("Start");
                }
        }

        static void Each(string method)
        {
            foreach (var b in Running()) if (b.started && !b.destroyed) b.Call(method);
        }

        static void Resume(int p)
        {
            foreach (var c in coroutines.ToArray())
                if (c.Ready(p) && !c.owner.destroyed && c.owner.go.activeInHierarchy) c.Step();
        }

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject go) go.Kill();
            else if (o is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.enabled && m.go.activeInHierarchy) m.Deactivate();
                    if (m.awoken) m.Call("OnDestroy");
                }
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        internal static void Invoke(MonoBehaviour target, MethodInfo method, object[] args)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Write(string mark, object message)
        {
            var line = mark + message;
            lock (logLock) Log.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>True when a logged line contains the text.</summary>
        public static bool Logged(string text) { lock (logLock) return Log.Any(l => l.Contains(text)); }
    }
}
