// The engine's part of the Unity stand-in: the object registry, the frame loop with simulated time,
// coroutines, Invoke, deferred destruction and scene loading through builders the host registers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float due; }

        /// <summary>What scripts threw during frames; each is logged and the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static void Safe(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                Errors.Add(e);
                Debug.LogError(e);
            }
        }

        /// <summary>True once Application.Quit was called: the host ends its loop.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The host registers how each scene is built.</summary>
        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        /// <summary>Destroys everything and resets time, for a fresh start (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear(); loads.Clear(); Errors.Clear();
            Time.Reset();
            Random.seed = 0;
            Application.loadedLevelName = null;
            QuitRequested = false;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            foreach (Transform child in go.transform.children) Register(child.gameObject);
        }
        internal static void Track(Behaviour b) { behaviours.Add(b); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.ToArray(); }

        /// <summary>Runs one frame: Start, Update, coroutines, Invoke, LateUpdate, then the end of the frame.</summary>
        public static void Frame()
        {
            // Start runs before the first Update, also for what another Start has just created.
            bool starting = true;
            while (starting)
            {
                starting = false;
                foreach (Behaviour b in behaviours.ToArray())
                    if (b.isActiveAndEnabled && !b.started) { b.started = starting = true; Safe(() => b.Send("Start")); }
            }
            Behaviour[] current = behaviours.ToArray();
            foreach (Behaviour b in current)
                if (b.started && b.isActiveAndEnabled) Safe(() => b.Send("Update"));
            RunCoroutines();
            RunInvokes();
            foreach (Behaviour b in current)
                if (b.started && b.isActiveAndEnabled) Safe(() => b.Send("LateUpdate"));
            EndOfFrame();
            Time.Advance();
        }

        static void EndOfFrame()
        {
            foreach (KeyValuePair<Object, float> pair in toDestroy.ToArray())
                if (pair.Value <= Time.time) { toDestroy.Remove(pair); Safe(() => DestroyNow(pair.Key)); }
            foreach (AsyncOperation op in loads.ToArray())
            {
                // Loading is simulated here. Progress rises by 0.3 at each end of frame and stops
                // at 0.9. A load started at 0 shows 0.3, 0.6 and 0.9, and its scene is built at
                // the fourth end of frame if allowSceneActivation is set. Unity's progress follows
                // the real load instead.
                if (op.progress < 0.9f) op.progress = Math.Min(0.9f, op.progress + 0.3f);
                else if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    // A scene with no registered builder throws inside Safe, which logs the error.
                    // The operation is still marked done with progress 1, whereas Unity refuses to
                    // start loading a scene it does not know.
                    Safe(() => Load(op.sceneName, op.additive));
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
        }

        internal static AsyncOperation QueueLoad(string name, bool additive, bool immediateActivation)
        {
            AsyncOperation op = new AsyncOperation { sceneName = name, additive = additive };
            // With immediate activation the load starts at 0.9, so the scene is built at the first
            // end of frame after the call. In Unity the wait depends on the real load.
            if (immediateActivation) op.progress = 0.9f;
            loads.Add(op);
            return op;
        }

        static void Load(string name, bool additive)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) throw new InvalidOperationException("No scene named " + name);
            if (!additive)
                foreach (GameObject go in objects.ToArray())
                    if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
            Application.loadedLevelName = name;
            builder();
        }

        internal static void QueueDestroy(Object obj, float when)
        {
            toDestroy.Add(new KeyValuePair<Object, float>(obj, when));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                List<Behaviour> all = go.Behaviours(false);
                foreach (Behaviour b in all) b.Deactivated();
                foreach (Behaviour b in all) if (b.awoken) b.Send("OnDestroy");
                MarkDestroyed(go);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component c = obj as Component;
            if (c == null) { obj.destroyed = true; return; }
            Behaviour behaviour = c as Behaviour;
            if (behaviour != null)
            {
                behaviour.Deactivated();
                if (behaviour.awoken) behaviour.Send("OnDestroy");
                Forget(behaviour);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) MarkDestroyed(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is Behaviour) Forget((Behaviour)c);
            }
        }

        static void Forget(Behaviour b)
        {
            behaviours.Remove(b);
            coroutines.RemoveAll(co => co.owner == b);
            invokes.RemoveAll(i => i.owner == b);
        }

        /// <summary>Sends a message that the engine sends to every live behaviour (OnApplicationPause, OnApplicationQuit).</summary>
        public static void Broadcast(string message, object value)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b is MonoBehaviour && !b.destroyed) ((MonoBehaviour)b).Message(message, value);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (!owner.go.activeInHierarchy) { co.done = true; Debug.LogError("Coroutine couldn't be started because " + owner.name + " is inactive"); return co; }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner) co.stopped = true;
            coroutines.RemoveAll(co => co.stopped);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.stopped && !co.done && co.Ready()) Safe(() => Step(co));
            coroutines.RemoveAll(co => co.stopped || co.done);
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch { co.done = true; throw; }
            if (more)
            {
                co.waitFor = co.routine.Current;
                co.resumeFrame = Time.frameCount + 1;
                WaitForSeconds wait = co.waitFor as WaitForSeconds;
                if (wait != null) co.resumeTime = Time.time + wait.seconds;
            }
            else co.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.time + time });
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.due > Time.time || !invokes.Contains(entry)) continue;
                invokes.Remove(entry);
                if (entry.owner.go.activeInHierarchy) Safe(() => entry.owner.Message(entry.method, null));
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int resumeFrame;
        internal float resumeTime;
        internal bool done, stopped;

        internal bool Ready()
        {
            if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
            if (waitFor is AsyncOperation) return ((AsyncOperation)waitFor).isDone;
            if (waitFor is WaitForSeconds) return Time.time >= resumeTime;
            return Time.frameCount >= resumeFrame;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal bool additive;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation = true;
    }
}
