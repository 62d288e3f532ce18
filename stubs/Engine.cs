// Stand-in for Unity's player loop: the example and the tests run each frame with Tick.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DG.Tweening;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static readonly List<(double due, TaskCompletionSource done)> waits = new List<(double, TaskCompletionSource)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly SynchronizationContext context = new FrameContext();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        public static void Tick(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.timeAsDouble += deltaTime;
            var behaviours = Live();
            foreach (var behaviour in behaviours.Where(b => !b.started && Alive(b)))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }

            foreach (var behaviour in behaviours.Where(b => b.started && Alive(b))) Send(behaviour, "Update");
            // Triggers are checked once a frame after Update, unlike Unity, which steps physics on
            // a fixed timestep before Update.
            Physics();
            Tween.UpdateAll(deltaTime);
            foreach (var wait in waits.Where(w => w.due <= Time.timeAsDouble).ToList())
            {
                waits.Remove(wait);
                wait.done.SetResult();
            }

            while (queue.TryDequeue(out var action)) Run(action);
            foreach (var behaviour in Live().Where(b => b.started && Alive(b))) Send(behaviour, "LateUpdate");
            Input.EndFrame();
        }

        internal static void Post(Action action) => queue.Enqueue(action);

        internal static Task Wait(float seconds)
        {
            var done = new TaskCompletionSource();
            waits.Add((Time.timeAsDouble + seconds, done));
            return done.Task;
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method)) messages[key] = method = FindMessage(key.Item1, message);
            if (method != null) Run(() => method.Invoke(target, args));
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (; type != typeof(MonoBehaviour); type = type.BaseType)
                if (type.GetMethod(name, flags) is MethodInfo method) return method;
            return null;
        }

        // As Unity logs it: an exception is printed and the frame goes on.
        static void Run(Action action)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e is TargetInvocationException { InnerException: not null } t ? t.InnerException : e);
            }
        }

        static List<MonoBehaviour> Live() => GameObject.all.Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Alive(Component component) => !component.destroyed && component.gameObject.activeInHierarchy;

        static void Physics()
        {
            var colliders = Object.FindObjectsOfType<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Vector3.Distance(colliders[i].transform.position, colliders[j].transform.position) <= colliders[i].radius + colliders[j].radius)
                        now.Add((colliders[i], colliders[j]));

            foreach (var pair in now.Except(contacts).ToList()) Touch(pair, "OnTriggerEnter");
            foreach (var pair in contacts.Except(now).ToList()) Touch(pair, "OnTriggerExit");
            contacts = now;
        }

        // A collider that was destroyed or deactivated leaves with no message.
        static void Touch((Collider a, Collider b) pair, string message)
        {
            if (!Alive(pair.a) || !Alive(pair.b)) return;
            foreach (var behaviour in pair.a.gameObject.GetComponents<MonoBehaviour>()) Send(behaviour, message, pair.b);
            foreach (var behaviour in pair.b.gameObject.GetComponents<MonoBehaviour>()) Send(behaviour, message, pair.a);
        }

        sealed class FrameContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback callback, object state) => queue.Enqueue(() => callback(state));
        }
    }
}
