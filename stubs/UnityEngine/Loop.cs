// Stand-in for the engine's player loop: messages found by name (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy), coroutines, Invoke, Time, and the end-of-frame destruction. The host calls Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int YieldFrame, YieldFixed;
        internal bool Done;
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Engine
    {
        internal static readonly List<GameObject> World = new List<GameObject>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float at)> Invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(Object obj, float at)> Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        static int _fixedCount;
        static float _fixedAccumulator;

        /// <summary>While true, new components wait to be woken: the host builds a level inside Load, as a scene loads.</summary>
        public static bool Loading { get; internal set; }
        /// <summary>Length of one frame that Step runs.</summary>
        public static float FrameTime { get; set; } = 1f / 30f;
        /// <summary>Exceptions thrown by scripts: logged and kept, as the engine goes on after them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Raised each frame after Update and the coroutines, before LateUpdate.</summary>
        public static event Action Frame;
        public static event Action Quitting;

        /// <summary>Builds a level: components added inside build get Awake and OnEnable once it is all there.</summary>
        public static void Load(Action build)
        {
            Loading = true;
            try { build(); }
            finally { Loading = false; }
            foreach (var go in World.ToArray())
                if (go.transform.parent == null && go.activeInHierarchy) Activate(go);
        }

        /// <summary>Runs the player loop for the given time, a frame at a time.</summary>
        public static void Step(float seconds)
        {
            for (var left = seconds; left > 1e-6f; left -= FrameTime) RunFrame(Math.Min(FrameTime, left));
        }

        public static void Quit() => Quitting?.Invoke();

        public static void Reset()
        {
            foreach (var go in World) { go.destroyed = true; foreach (var c in go.Components) c.destroyed = true; }
            World.Clear(); Coroutines.Clear(); Invokes.Clear(); Destroys.Clear(); Errors.Clear();
            Physics.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            _fixedAccumulator = 0; _fixedCount = 0;
        }

        static void RunFrame(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt; Time.unscaledTime += dt;
            var scaled = dt * Time.timeScale;
            _fixedAccumulator += scaled;
            // Runs every fixed step the frame owes, however many. Unity limits a frame's
            // fixed-step catch-up by Time.maximumDeltaTime.
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                // Only deltaTime is switched for the fixed step, so Time.time keeps the last
                // frame's value through FixedUpdate. Unity returns Time.fixedTime there.
                Time.deltaTime = Time.fixedDeltaTime;
                RunStarts();
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                _fixedCount++;
                Resume(c => c.Wait is WaitForFixedUpdate && c.YieldFixed < _fixedCount);
            }
            Time.time += scaled; Time.deltaTime = scaled;
            RunStarts();
            Broadcast("Update");
            foreach (var (owner, method, at) in Invokes.Where(i => i.at <= Time.time).ToList())
            {
                Invokes.Remove((owner, method, at));
                if (owner) Send(owner, method);
            }
            Resume(c => c.Wait switch
            {
                null => c.YieldFrame < Time.frameCount,
                WaitForSeconds w => w.Until <= Time.time + 1e-5f,
                Coroutine other => other.Done,
                _ => false
            });
            Frame?.Invoke();
            Broadcast("LateUpdate");
            Resume(c => c.Wait is WaitForEndOfFrame);
            foreach (var d in Destroys.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                Destroys.Remove(d);
                DoDestroy(d.obj);
            }
        }

        static IEnumerable<Component> Live() =>
            World.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.Components).ToList();

        static void RunStarts()
        {
            foreach (var c in Live())
                if (!c.started && c.awoken && !c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                {
                    c.started = true;
                    if (Send(c, "Start") is IEnumerator routine && c is MonoBehaviour m) StartCoroutine(m, routine);
                }
        }

        static void Broadcast(string message)
        {
            foreach (var c in Live())
                if (c.started && !c.destroyed && c.gameObject.activeInHierarchy && c is Behaviour b && b.enabled) Send(c, message);
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (Methods.TryGetValue((type, name + args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return Methods[(type, name + args)] = m;
        }

        /// <summary>Calls a message by name on a component, if it has one; what it throws is logged, as the engine does.</summary>
        internal static object Send(Component c, string message, params object[] args)
        {
            var m = Find(c.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine($"Exception: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n')[0].Trim()}");
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.onEnabled && !c.destroyed && c.gameObject.activeInHierarchy)
            {
                c.onEnabled = true;
                Send(c, "OnEnable");
            }
        }

        static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.Children.ToArray().SelectMany(t => Subtree(t.gameObject)));

        internal static void Activate(GameObject go)
        {
            foreach (var g in Subtree(go).ToList())
                foreach (var c in g.Components.ToArray()) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in Subtree(go).ToList())
                foreach (var c in g.Components.ToArray())
                {
                    if (c.onEnabled) { c.onEnabled = false; Send(c, "OnDisable"); }
                    if (c is MonoBehaviour m) StopCoroutines(m);
                }
        }

        internal static void ScheduleDestroy(Object obj, float at) => Destroys.Add((obj, at));

        static void DoDestroy(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go).ToList();
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in all)
                    foreach (var c in g.Components.ToArray()) Kill(c);
                go.transform.SetParent(null, false);
                foreach (var g in all) { g.destroyed = true; World.Remove(g); }
            }
            else if (obj is Transform t) DoDestroy(t.gameObject);
            else if (obj is Component c)
            {
                if (c.onEnabled) { c.onEnabled = false; Send(c, "OnDisable"); }
                Kill(c);
                c.gameObject.Components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour m) StopCoroutines(m);
            Invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
            c.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.WriteLine($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner };
            co.Stack.Push(routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.Done = true;
            Coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in Coroutines.Where(c => ReferenceEquals(c.Owner, owner)).ToList()) StopCoroutine(co);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var co in Coroutines.ToList())
                if (!co.Done && ready(co)) Advance(co);
        }

        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Report(e); StopCoroutine(co); return; }
                if (co.Done) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { StopCoroutine(co); return; }
                    continue;
                }
                if (top.Current is IEnumerator nested) { co.Stack.Push(nested); continue; }
                co.Wait = top.Current;
                co.YieldFrame = Time.frameCount;
                co.YieldFixed = _fixedCount;
                if (co.Wait is WaitForSeconds w) w.Until = Time.time + w.Seconds;
                return;
            }
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay) => Invokes.Add((owner, method, Time.time + delay));
    }
}
