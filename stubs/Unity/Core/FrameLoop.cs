/*
 * The frame loop a Unity player runs and the game never calls (stand-in only), and Time.
 * Each Frame(): advance time; pending scene loads; pending Starts; the FixedUpdate steps that
 * fit; Update; coroutines and Invokes; the Tweens hook; LateUpdate; end-of-frame coroutines;
 * then the pending destroys. Only live scene objects (not assets, not destroyed, active and
 * enabled) get messages. World holds the scene's objects and the lifecycle plumbing.
 */
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class FrameLoop
    {
        /* Unscaled seconds per frame (default 1/60). */
        public static float FrameTime { get; set; } = 1f / 60f;

        /* False after Application.Quit or Stop(). */
        public static bool Running { get; internal set; } = true;

        /* Per-frame update hook after the coroutines (DOTween's stand-in subscribes). */
        public static event Action Tweens;

        /* Raised by Reset so plug-in stand-ins clear their static state. */
        public static event Action OnReset;

        public static void Stop()
        {
            Running = false;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames && Running; i++)
                Frame();
        }

        /* Runs frames until the given unscaled seconds have passed. */
        public static void RunFor(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            Run(frames);
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            SceneManager.Process();
            World.RunStarts();
            Time.fixedAccumulator += Time.deltaTime;
            // Every frame hands its scaled delta to as many fixed steps as fit, with no upper
            // bound. Unity clips the time one frame may feed to fixed steps at
            // Time.maximumDeltaTime, so a large FrameTime or timeScale gives more FixedUpdate
            // calls per frame here than in Unity.
            while (Time.fixedDeltaTime > 0 && Time.fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                Time.fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                World.Broadcast("FixedUpdate");
                World.RunCoroutines(typeof(WaitForFixedUpdate));
                Time.inFixedStep = false;
            }
            World.Broadcast("Update");
            World.RunCoroutines(null);
            World.RunInvokes();
            try
            {
                Tweens?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            World.Broadcast("LateUpdate");
            World.RunCoroutines(typeof(WaitForEndOfFrame));
            World.RunDestroys();
            Input.EndFrame();
            World.Compact();
        }

        /* For tests: ends every object without messages and clears the scene, time, input,
           registered prefabs and resources, then raises OnReset. */
        public static void Reset()
        {
            foreach (GameObject go in World.objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            World.objects.Clear();
            World.behaviours.Clear();
            World.pendingStart.Clear();
            World.pendingDestroy.Clear();
            World.coroutines.Clear();
            World.invokes.Clear();
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            SceneManager.Reset();
            Screen.Reset();
            Cursor.visible = true;
            PlayerPrefs.Reset();
            Application.Reset();
            FrameTime = 1f / 60f;
            Running = true;
            OnReset?.Invoke();
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes =
            new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();

        /* Re-evaluates every MonoBehaviour below go after its liveness changed. */
        internal static void Propagate(GameObject go)
        {
            if (go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b)
                    b.Refresh();
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.activeSelfValue)
                    Propagate(child.gameObject);
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.onCalled && b.started && !b.destroyed)
                    Messages.Send(b, message, null);
        }

        internal static void RunStarts()
        {
            for (int round = 0; pendingStart.Count > 0 && round < 100; round++)
            {
                MonoBehaviour[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (MonoBehaviour b in batch)
                    if (b.onCalled && !b.started && !b.destroyed && !Doomed(b))
                    {
                        b.started = true;
                        Messages.Send(b, "Start", null);
                    }
            }
        }

        /* Destroyed before its Start (as a second singleton in its Awake): Start never comes. */
        static bool Doomed(MonoBehaviour b)
        {
            foreach (var p in pendingDestroy)
                if (Time.Reached(p.Value))
                    for (Transform t = b.transform; t != null; t = t.parent)
                        if (p.Key == (Object)b || p.Key == (Object)t.gameObject)
                            return true;
            return false;
        }

        internal static void RunCoroutines(Type phase)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && (phase == null ? c.Ready() : phase.IsInstanceOfType(c.wait)))
                    c.Step();
        }

        internal static void StopCoroutines(MonoBehaviour owner, System.Collections.IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && (routine == null || c.routine == routine))
                    c.Stop();
        }

        internal static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (!Time.Reached(inv.Value.Value))
                    continue;
                invokes.Remove(inv);
                MonoBehaviour b = inv.Key;
                if (!b.destroyed && !Messages.Send(b, inv.Value.Key, null))
                    Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + inv.Value.Key + " couldn't be called.");
            }
        }

        internal static void RunDestroys()
        {
            for (int round = 0; round < 10; round++)
            {
                var due = pendingDestroy.FindAll(p => Time.Reached(p.Value));
                if (due.Count == 0)
                    return;
                pendingDestroy.RemoveAll(p => Time.Reached(p.Value));
                foreach (var p in due)
                    DestroyNow(p.Key);
            }
        }

        /* OnDisable then OnDestroy (for those that woke), then the object goes fake-null. */
        internal static void DestroyNow(Object obj)
        {
            if (!obj || obj.dying)
                return;
            obj.dying = true;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                var parts = new List<Component>();
                foreach (GameObject g in all)
                {
                    g.dying = true;
                    parts.AddRange(g.components);
                }
                foreach (Component c in parts)
                    Disable(c);
                foreach (Component c in parts)
                    if (c is MonoBehaviour b && b.awoken && !b.dying)
                    {
                        b.dying = true;
                        Messages.Send(b, "OnDestroy", null);
                    }
                if (go.transform.parentValue != null)
                    go.transform.parentValue.children.Remove(go.transform);
                foreach (GameObject g in all)
                    g.destroyed = true;
                foreach (Component c in parts)
                    Ended(c);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform)
                {
                    obj.dying = false;
                    Debug.LogError("Destroying the transform component is not allowed.");
                    return;
                }
                Disable(comp);
                if (comp is MonoBehaviour b && b.awoken)
                    Messages.Send(b, "OnDestroy", null);
                comp.gameObject.components.Remove(comp);
                Ended(comp);
            }
            else
                obj.destroyed = true;
        }

        private static void Disable(Component c)
        {
            if (c is MonoBehaviour b && b.onCalled)
            {
                b.onCalled = false;
                Messages.Send(b, "OnDisable", null);
            }
        }

        private static void Ended(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
                StopCoroutines(b, null);
        }

        private static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
                Gather(child.gameObject, all);
        }

        /* Live scene components of a type, on objects active in the hierarchy. */
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in objects.ToArray())
                if (go.LiveInScene)
                {
                    if (type.IsInstanceOfType(go))
                        yield return go;
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c) && !c.destroyed)
                            yield return c;
                }
        }

        internal static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }
    }

    public static class Time
    {
        internal static float fixedAccumulator;
        internal static bool inFixedStep;
        private static float scaledDelta, unscaledDelta;
        private static double timeValue, unscaledValue;

        /// <summary>
        /// Gives the frame's scaled time even inside a fixed step. Unity's Time.time returns
        /// Time.fixedTime when read from FixedUpdate.
        /// </summary>
        public static float time { get { return (float)timeValue; } }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : scaledDelta; } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float unscaledTime { get { return (float)unscaledValue; } }

        public static float unscaledDeltaTime { get { return unscaledDelta; } }

        public static int frameCount { get; private set; }

        internal static void Advance(float frameTime)
        {
            frameCount++;
            unscaledDelta = frameTime;
            unscaledValue += frameTime;
            scaledDelta = frameTime * timeScale;
            timeValue += scaledDelta;
        }

        /* Whether a moment in scaled time has come, allowing for float rounding (so 0.1 s at
           60 frames per second is 6 frames). */
        internal static bool Reached(float moment)
        {
            return timeValue + 1e-5 >= moment;
        }

        internal static void Reset()
        {
            fixedAccumulator = 0;
            inFixedStep = false;
            scaledDelta = unscaledDelta = 0;
            timeValue = unscaledValue = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
