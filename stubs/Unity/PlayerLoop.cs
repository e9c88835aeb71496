// Stand-in for the Unity engine (not Unity itself): the player loop that the host drives a frame
// at a time (Start, FixedUpdate, Update, coroutines, web requests, tweens, await continuations).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using System.Threading;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Action> nextFrame = new List<Action>();
        internal static LoopContext context = new LoopContext();
        internal static Action<float> tweens;
        internal static Action webRequests;

        internal sealed class LoopContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            internal void Drain()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var item); n--) Guard(() => item.Item1(item.Item2));
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static void SendAny(object target, string message)
        {
            var m = Find(target.GetType(), message);
            if (m != null) Guard(() => m.Invoke(target, null));
        }

        internal static void Send(Behaviour b, string message) => SendAny(b, message);

        internal static void Activate(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Send(b, "OnEnable");
        }

        static List<MonoBehaviour> Active() =>
            SceneManager.scene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(false)).Where(b => b.enabled).ToList();

        internal static void Frame()
        {
            Time.Advance();
            Input.BeginFrame();
            foreach (var b in Active()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var b in Active()) if (b.isActiveAndEnabled) Send(b, "FixedUpdate");
            }
            webRequests?.Invoke();
            foreach (var b in Active()) if (b.isActiveAndEnabled) Send(b, "Update");
            foreach (var co in coroutines.ToList()) Resume(co);
            coroutines.RemoveAll(c => c.done || c.stopped);
            tweens?.Invoke(Time.deltaTime);
            var actions = nextFrame.ToList(); nextFrame.Clear();
            foreach (var a in actions) Guard(a);
            context.Drain();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            Step(co);
            if (!co.done) coroutines.Add(co);
            return co;
        }

        sealed class NextFrameMark { internal int frame; }
        sealed class Until { internal float time; }

        static void Resume(Coroutine co)
        {
            if (co.stopped || co.done) return;
            if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.stopped = true; return; }
            bool ready = co.waitingFor switch
            {
                NextFrameMark m => Time.frameCount > m.frame,
                Until u => Time.time >= u.time,
                Coroutine c => c.done || c.stopped,
                AsyncOperation op => op.isDone,
                _ => true,
            };
            if (ready) Step(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.stopped)
            {
                var top = co.stack.Peek();
                bool moved = false;
                // An exception inside a Unity coroutine ends the whole coroutine; here Guard logs
                // it, the failed enumerator is popped as if finished, and any enumerator that
                // yielded it carries on.
                Guard(() => moved = top.MoveNext());
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; return; }
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator inner: co.stack.Push(inner); continue;
                    case WaitForSeconds w: co.waitingFor = new Until { time = Time.time + w.seconds }; return;
                    case Coroutine or AsyncOperation: co.waitingFor = top.Current; return;
                    default: co.waitingFor = new NextFrameMark { frame = Time.frameCount }; return;
                }
            }
        }

        internal static void Reset()
        {
            coroutines.Clear(); nextFrame.Clear();
            while (context.queue.TryDequeue(out _)) { }
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }
}

/// <summary>Stand-in for the Awaiters helper: <c>await Awaiters.NextFrame</c> resumes in the next frame of the player loop.</summary>
public static class Awaiters
{
    public static NextFrameAwaitable NextFrame => new NextFrameAwaitable();

    public sealed class NextFrameAwaitable : System.Runtime.CompilerServices.INotifyCompletion
    {
        public NextFrameAwaitable GetAwaiter() => this;
        public bool IsCompleted => false;
        public void OnCompleted(Action continuation) => UnityEngine.PlayerLoop.nextFrame.Add(continuation);
        public void GetResult() { }
    }
}
