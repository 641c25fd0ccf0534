// Stand-in for the Unity player's frame loop, which the start (player/) and the tests drive: each
// Frame advances Time by a fixed step, runs Start, FixedUpdate and Update, due Invokes, coroutines, tweens and
// LateUpdate, then the destroys of that frame. Also Time and the coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Seconds that one frame advances Time by.</summary>
        public const float FrameStep = 1f / 30f;

        /// <summary>When set, each frame waits for the wall clock, as a running player does.</summary>
        public static bool RealTime;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static DateTime lastFrame = DateTime.UtcNow;

        public static int FrameCount { get; private set; }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            if (RealTime)
            {
                var wait = lastFrame.AddSeconds(FrameStep) - DateTime.UtcNow;
                if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
                lastFrame = DateTime.UtcNow;
            }
            Time.Advance(FrameStep);
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.started || !mb.enabledCalled) continue;
                mb.started = true;
                if (Messages.Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            // FixedUpdate runs exactly once per frame, with the same step as Update, whereas Unity
            // runs it on its own fixed timestep, zero or several times in a frame.
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabledCalled) Messages.Send(mb, "FixedUpdate");
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabledCalled) Messages.Send(mb, "Update");
            RunInvokes();
            StepCoroutines(false);
            DG.Tweening.DOTween.Tick(FrameStep);
            foreach (var mb in behaviours.ToArray())
                if (!mb.destroyed && mb.started && mb.enabledCalled) Messages.Send(mb, "LateUpdate");
            StepCoroutines(true);
            RunDestroys();
            FrameCount++;
        }

        /// <summary>Runs frames for the given simulated seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameStep);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds or the wall-clock limit passes; says whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float wallSeconds = 10f)
        {
            var end = DateTime.UtcNow.AddSeconds(wallSeconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end) return false;
                Frame();
                if (pendingRequests > 0) System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, as the player does when it ends.</summary>
        public static void Quit()
        {
            foreach (var mb in behaviours.ToArray()) if (!mb.destroyed) Messages.Send(mb, "OnApplicationQuit");
        }

        /// <summary>Destroys every object at once and rewinds Time, so that a test starts from nothing.</summary>
        public static void Reset()
        {
            // An OnDestroy may make a new object (a singleton that it reaches): that one goes too.
            for (int pass = 0; pass < 4 && objects.Any(o => !o.destroyed); pass++)
                foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            DG.Tweening.DOTween.KillAll();
            Time.Rewind();
        }

        internal static int pendingRequests;

        /// <summary>The live objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> AllObjects()
        {
            objects.RemoveAll(o => o.destroyed);
            return objects.ToArray();
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static void Added(MonoBehaviour mb, bool refresh = true)
        {
            behaviours.Add(mb);
            if (refresh) Sync(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb) { Sync(mb); }

        /// <summary>Brings each behaviour under the object in line with its activity: Awake on first activation, OnEnable/OnDisable on each change.</summary>
        internal static void Refresh(GameObject go)
        {
            foreach (var o in go.Subtree().ToArray())
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb) Sync(mb);
        }

        static void Sync(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.gameObject == null) return;
            bool active = mb.gameObject.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool on = mb.gameObject.activeInHierarchy && mb.enabled;
            if (on && !mb.enabledCalled)
            {
                mb.enabledCalled = true;
                Messages.Send(mb, "OnEnable");
            }
            else if (!on && mb.enabledCalled)
            {
                mb.enabledCalled = false;
                if (!mb.gameObject.activeInHierarchy) StopCoroutine(mb, null, null, null);
                Messages.Send(mb, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
            {
                if (d.due > Time.time + 0.0001f) continue;
                destroys.Remove(d);
                if (!d.target.destroyed) DestroyNow(d.target);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var o in go.Subtree().ToArray()) foreach (var c in o.components.ToArray()) DestroyComponent(c);
                foreach (var o in go.Subtree().ToArray()) o.destroyed = true;
                var parent = go.transform.parentTransform;
                if (parent != null) parent.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledCalled) { mb.enabledCalled = false; Messages.Send(mb, "OnDisable"); }
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
                StopCoroutine(mb, null, null, null);
                CancelInvoke(mb, null);
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add((owner, method, Time.time + time, repeat));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.due > Time.time + 0.0001f || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.owner.destroyed) continue;
                if (i.repeat > 0) invokes.Add((i.owner, i.method, i.due + i.repeat, i.repeat));
                Messages.Send(i.owner, i.method);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine, string method)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.owner != (object)owner) continue;
                if (co != null && c != co) continue;
                if (routine != null && c.root != routine) continue;
                if (method != null && !c.root.GetType().Name.Contains("<" + method + ">")) continue;
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) { coroutines.Remove(co); continue; }
                if (endOfFrame != co.wait is WaitForEndOfFrame) continue;
                if (!co.Ready()) continue;
                Step(co);
                if (co.done) coroutines.Remove(co);
            }
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.Wait(y);
                return;
            }
        }
    }

    /// <summary>Finds and sends the script messages by reflection, public or not; an exception is logged, as Unity does, and the loop goes on.</summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                if (m != null) break;
            }
            cache[(type, name)] = m;
            return m;
        }

        internal static object Send(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }

    public static class Time
    {
        /// <summary>
        /// deltaTime is always Engine.FrameStep here, whereas Unity's follows the measured frame
        /// time.
        /// </summary>
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        /// <summary>
        /// realtimeSinceStartup advances only by the simulated step, unlike Unity, where it follows
        /// the wall clock, so WaitForSecondsRealtime waits in simulated time here.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += step;
            realtimeSinceStartup += step;
        }

        internal static void Rewind() { time = 0; realtimeSinceStartup = 0; deltaTime = 0; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal bool done;
        float resumeAt;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Wait(object y)
        {
            wait = y;
            resumeFrame = Engine.FrameCount + 1;
            if (y is WaitForSeconds ws) resumeAt = Time.time + ws.seconds;
        }

        internal bool Ready()
        {
            switch (wait)
            {
                case WaitForSeconds _: return Time.time + 0.0001f >= resumeAt;
                case WaitForEndOfFrame _: return true;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.done;
                default: return Engine.FrameCount >= resumeFrame;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup + 0.0001f < until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

}
