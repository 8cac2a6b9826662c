// Stand-in for the Unity player loop (stubs/, not Unity's code). The host program calls Frame(); a frame
// carries out the destroys requested between frames, starts new components, sends the physics messages,
// Update, due Invokes and coroutines, posts to the main thread, LateUpdate, then destroys what was
// destroyed and loads a requested scene. Exceptions thrown by scripts are logged and the frame goes on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MainThreadContext context = new MainThreadContext();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int pendingScene = -1;
        static bool building;

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool quitRequested;

        internal class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public float due;
        }

        /// <summary>The host registers the builder of scene `index` (it creates and wires the scene's objects).</summary>
        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        internal static void RequestScene(int index) { pendingScene = index; }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad and builds scene `index`; Awake and
        /// OnEnable wait until the whole scene is built.</summary>
        public static void LoadScene(int index)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null && !go.keptOnLoad) DestroyNow(go);
            }
            building = true;
            try { scenes[index](); }
            finally { building = false; }
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null) Wake(go);
            }
        }

        /// <summary>Destroys everything, kept objects too (a fresh start for a test).</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.ToArray()) DestroyNow(go);
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingScene = -1;
            quitRequested = false;
            Input.EndFrame();
        }

        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.frameCount++;
            Time.time += Time.deltaTime;
            DestroyQueued();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started && b.awoken && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Physics.Step();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Live(b)) Send(b, "Update");
            }
            foreach (PendingInvoke invoke in invokes.Where(i => i.due <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target == null) continue;
                MethodInfo m = FindMessage(invoke.target.GetType(), invoke.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + invoke.target.GetType().Name + "." + invoke.method + " couldn't be called.");
                else Call(invoke.target, m, null);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.finished);
            context.RunPending();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && Live(b)) Send(b, "LateUpdate");
            }
            DestroyQueued();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadScene(index);
            }
            Input.EndFrame();
        }

        // What was destroyed since the last frame ended (by the host, between frames) is gone before this frame's physics.
        static void DestroyQueued()
        {
            foreach (Object obj in destroyQueue.ToArray()) DestroyNow(obj);
            destroyQueue.Clear();
        }

        static bool Live(Behaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        internal static IEnumerable<GameObject> Active()
        {
            return sceneObjects.Where(g => !g.destroyed && g.activeInHierarchy);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b) list.Add(b);
                }
            }
            return list;
        }

        /// <summary>Awake and OnEnable for what became active in the scene (deferred while a scene is built).</summary>
        internal static void Wake(GameObject go)
        {
            if (building || go.destroyed || go.transform.root.gameObject.isAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour) Send(c, "Awake");
                }
                if (c is MonoBehaviour b && b.enabled && !b.enableSent && !b.destroyed)
                {
                    b.enableSent = true;
                    Send(b, "OnEnable");
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
        }

        /// <summary>Takes an object out of the scene: a registered prefab is an asset and gets no messages.</summary>
        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (GameObject g in Subtree(go)) sceneObjects.Remove(g);
        }

        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject> { go };
            foreach (Transform child in go.transform.children) list.AddRange(Subtree(child.gameObject));
            return list;
        }

        /// <summary>
        /// Destroyed scripts get no OnDisable or OnDestroy message here; Unity sends these to
        /// scripts of objects that had been active.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in Subtree(go))
                {
                    sceneObjects.Remove(g);
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                // A Transform is kept here without any message; Unity also keeps it but logs an
                // error saying to destroy the GameObject instead.
                if (c is Transform) return;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static MethodInfo FindMessage(Type type, string name)
        {
            lock (messages)
            {
                if (messages.TryGetValue((type, name), out MethodInfo cached)) return cached;
                MethodInfo found = null;
                for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                messages[(type, name)] = found;
                return found;
            }
        }

        internal static void Send(Component target, string message, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), message);
            if (m == null) return;
            Call(target, m, m.GetParameters().Length == 0 ? null : args);
        }

        internal static void Call(Component target, MethodInfo m, object[] args)
        {
            Guard(() =>
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            });
        }

        /// <summary>Runs a piece of script code; an exception is logged with its stack and the frame goes on.</summary>
        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.finished) return false;
            if (co.runner.destroyed || !co.runner.gameObject.activeInHierarchy)
            {
                co.finished = true;
                return false;
            }
            switch (co.waitingFor)
            {
                case AsyncOperation op: return op.isDone;
                case WaitForSeconds _: return Time.time + 1e-5f >= co.resumeTime;
                case Coroutine inner: return inner.finished;
                default: return Time.frameCount > co.yieldFrame;
            }
        }

        internal static void Step(Coroutine co)
        {
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more)
            {
                co.finished = true;
                return;
            }
            object current = co.routine.Current;
            co.waitingFor = current;
            co.yieldFrame = Time.frameCount;
            if (current is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
            if (current is IEnumerator nested) co.waitingFor = co.runner.StartCoroutine(nested);
        }

        class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state) { queue.Enqueue((d, state)); }

            public override void Send(SendOrPostCallback d, object state) { d(state); }

            public override SynchronizationContext CreateCopy() { return this; }

            public void RunPending()
            {
                int count = queue.Count;
                for (int i = 0; i < count && queue.TryDequeue(out var item); i++)
                {
                    Guard(() => item.Item1(item.Item2));
                }
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at a sixtieth of a second, so each Frame advances time by exactly that step
        /// whatever the real frame length; Unity measures deltaTime from the real frame time.
        /// </summary>
        public const float deltaTime = 1f / 60f;
        public static float time;
        public static int frameCount;
    }
}
