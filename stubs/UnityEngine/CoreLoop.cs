// Stand-in for the Unity engine's player loop: frames, fixed steps, coroutines, Invoke, delayed Destroy, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Not a Unity type: the host calls Frame() once a frame; the other stand-ins hook their per-frame work here.
    public static class EngineLoop
    {
        public static event Action AfterFixedUpdate;
        public static event Action AfterUpdate;
        public static event Action AfterLateUpdate;

        private static readonly List<(Object obj, float time)> PendingDestroy = new List<(Object, float)>();
        private static float _fixedAccumulator;

        public static float FrameDeltaTime { get; set; } = 1f / 30f;

        internal sealed class Invocation
        {
            public readonly string Method;
            public float Time;
            public readonly float Repeat;
            public Invocation(string method, float time, float repeat) { Method = method; Time = time; Repeat = repeat; }
        }

        internal static void ScheduleDestroy(Object obj, float delay) => PendingDestroy.Add((obj, Time.time + delay));

        // Marks a GameObject as an asset (a prefab): outside every scene, no messages, kept across scene loads.
        public static void MakeAsset(GameObject go)
        {
            bool was = go.activeInHierarchy;
            go.IsAsset = true;
            GameObject.SceneObjects.Remove(go);
            if (was) Lifecycle.ActiveChanged(go, false);
        }

        private static IEnumerable<MonoBehaviour> Behaviours() =>
            GameObject.SceneObjects.ToArray().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.ComponentsInternal.ToArray()).OfType<MonoBehaviour>();

        private static void Each(string message, Func<MonoBehaviour, bool> when = null)
        {
            foreach (MonoBehaviour mb in Behaviours().ToArray())
                if (!mb.IsDestroyedInternal && mb.isActiveAndEnabled && (when == null || when(mb))) Lifecycle.Call(mb, message, null);
        }

        public static void Frame() => Frame(FrameDeltaTime);

        public static void Frame(float unscaledDeltaTime)
        {
            Time.BeginFrame(unscaledDeltaTime);

            foreach (MonoBehaviour mb in Behaviours().ToArray())
                if (!mb.StartCalled && mb.isActiveAndEnabled && !mb.IsDestroyedInternal)
                {
                    mb.StartCalled = true;
                    Lifecycle.Call(mb, "Start", null);
                }

            _fixedAccumulator += Time.deltaTime;
            int steps = 0;
            while (_fixedAccumulator >= Time.fixedDeltaTime && steps++ < 10)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Each("FixedUpdate", mb => mb.StartCalled);
                Guard(AfterFixedUpdate);
                StepCoroutines(c => c.Waiting is WaitForFixedUpdate);
            }

            Each("Update", mb => mb.StartCalled);
            RunInvocations();
            StepCoroutines(c => !(c.Waiting is WaitForFixedUpdate) && !(c.Waiting is WaitForEndOfFrame));
            Guard(AfterUpdate);
            Each("LateUpdate", mb => mb.StartCalled);
            Guard(AfterLateUpdate);
            StepCoroutines(c => c.Waiting is WaitForEndOfFrame);
            RunDestroys();
            Input.EndFrame();
        }

        private static void Guard(Action a)
        {
            if (a == null) return;
            foreach (Action h in a.GetInvocationList().Cast<Action>())
            {
                try { h(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        private static void RunInvocations()
        {
            foreach (MonoBehaviour mb in Behaviours().ToArray())
                foreach (Invocation inv in mb.Invocations.ToArray())
                {
                    if (inv.Time > Time.time || mb.IsDestroyedInternal) continue;
                    if (inv.Repeat > 0f) inv.Time += inv.Repeat; else mb.Invocations.Remove(inv);
                    Lifecycle.Call(mb, inv.Method, null);
                }
        }

        private static void StepCoroutines(Func<Coroutine, bool> which)
        {
            foreach (MonoBehaviour mb in Behaviours().ToArray())
                foreach (Coroutine c in mb.Coroutines.ToArray())
                    if (!c.IsDone && c.ParentWaiting == null && which(c) && c.Ready()) c.Step();
        }

        private static void RunDestroys()
        {
            foreach (var pending in PendingDestroy.Where(p => p.time <= Time.time).ToArray())
            {
                PendingDestroy.Remove(pending);
                Object.DestroyNow(pending.obj);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;
        public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour _owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal readonly IEnumerator Root;
        internal object Waiting;
        internal Coroutine ParentWaiting;
        private float _waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; Root = routine; _stack.Push(routine); }

        internal bool IsDone { get; private set; }

        internal void Stop()
        {
            IsDone = true;
            _owner.Coroutines.Remove(this);
        }

        internal bool Ready()
        {
            switch (Waiting)
            {
                case WaitForSeconds _: return Time.time >= _waitUntil;
                case Coroutine c: return c.IsDone;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!IsDone)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object current = top.Current;
                Waiting = current;
                switch (current)
                {
                    case WaitForSeconds w: _waitUntil = Time.time + w.Seconds; return;
                    case IEnumerator nested: _stack.Push(nested); Waiting = null; continue;
                    case Coroutine _: return; // a finished one too: Unity resumes on the next frame
                    case AsyncOperation op when !op.isDone: return;
                    default: return;
                }
            }
        }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();

        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime => time;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;
        public static float timeSinceLevelLoad => time;

        internal static void BeginFrame(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * timeScale;
            unscaledTime += unscaled;
            time += deltaTime;
        }
    }
}
