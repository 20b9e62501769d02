// Stands in for the Unity player loop: scenes, life cycle, frames over simulated time, Invoke,
// coroutines, deferred Destroy, mouse events and level loading. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class PendingInvoke { public MonoBehaviour target; public string method; public float due; }
        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float wake;
            public Coroutine waitFor;
            public Coroutine handle = new Coroutine();
        }

        public const float FixedStep = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();

        /// <summary>True while the host builds a level: nothing wakes until the level is whole.</summary>
        public static bool loading;
        /// <summary>The host's builder of level n.</summary>
        public static Action<int> buildLevel;
        internal static int pendingLevel = -1;

        // Pointer state, set by the host.
        static GameObject pointed, lastOver, pressedOn;
        static bool pressNext, releaseNext;
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

        /// <summary>Runs an engine callback the way Unity does: an exception is logged, not raised.</summary>
        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        static IEnumerable<GameObject> Live() => objects.Where(o => o.InScene && o.activeInHierarchy).ToList();
        static IEnumerable<MonoBehaviour> Scripts(GameObject o) => o.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList();

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour mb) Call(mb, "Awake");
        }

        internal static void AwakeTree(GameObject go)
        {
            if (!go.selfActive || go.destroyed) return;
            if (!go.awakened)
            {
                go.awakened = true;
                foreach (Component c in go.components.ToList()) Awake(c);
            }
            foreach (Transform child in go.transform.children.ToList()) AwakeTree(child.gameObject);
        }

        static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = Messages.Find(mb.GetType(), method);
            if (m == null) return;
            object[] a = m.GetParameters().Length == 0 ? null : args;
            Guard(() =>
            {
                // As in Unity, a Start that is a coroutine runs as one.
                if (m.Invoke(mb, a) is IEnumerator e && method == "Start") mb.StartCoroutine(e);
            });
        }

        /// <summary>Sends an engine message to every script of an object, disabled ones too.</summary>
        static void Notify(GameObject go, string method, params object[] args)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in Scripts(go)) Call(mb, method, args);
        }

        public static void LoadLevel(int level)
        {
            foreach (GameObject go in objects.ToList())
                if (!go.transform.root.gameObject.keepOnLoad && !go.transform.root.gameObject.isPrefab) Kill(go);
            invokes.RemoveAll(i => i.target.destroyed);
            routines.RemoveAll(r => r.owner.destroyed);
            Application.loadedLevel = level;
            loading = true;
            try { buildLevel?.Invoke(level); }
            finally { loading = false; }
            foreach (GameObject go in objects.ToList())
                if (go.InScene && go.transform.parent == null && go.activeInHierarchy) AwakeTree(go);
            foreach (GameObject go in Live()) Notify(go, "OnLevelWasLoaded", level);
        }

        /// <summary>Makes an object (and its children) a prefab: outside the scene until instantiated.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParentRaw(null);
            go.isPrefab = true;
            return go;
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            go.transform.SetParentRaw(null);
            objects.Remove(go);
        }

        static readonly List<(float due, Action action)> timers = new List<(float, Action)>();
        /// <summary>Runs an action of a plug-in stand-in once that much game time has passed.</summary>
        public static void After(float seconds, Action action) => timers.Add((Time.time + seconds, action));

        internal static void ScheduleDestroy(Object obj, float delay) => doomed.Add((obj, Time.time + delay));

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator e)
        {
            Routine r = new Routine { owner = owner };
            r.stack.Push(e);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static void Advance(Routine r)
        {
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more = false;
                Guard(() => more = top.MoveNext());
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) { r.wake = Time.time + w.seconds; return; }
                if (y is IEnumerator inner) { r.stack.Push(inner); continue; }
                if (y is Coroutine c) { r.waitFor = c; return; }
                r.wake = Time.time + 1e-4f; // null, a finished WWW: the next frame
                return;
            }
            r.handle.done = true;
            routines.Remove(r);
        }

        // The host's pointer and keys.
        public static void PointAt(GameObject go) => pointed = go;
        public static void Press() => pressNext = true;
        public static void Release() => releaseNext = true;
        public static void PressKey(KeyCode key) => keysNext.Add(key);

        static bool Hittable(GameObject go) =>
            go != null && go.InScene && go.activeInHierarchy && go.GetComponent<Collider>() is Collider c && c.enabled;

        /// <summary>The collider under the pointer, if it can be hit.</summary>
        internal static Collider Under => Hittable(pointed) ? pointed.GetComponent<Collider>() : null;

        static void MouseEvents()
        {
            GameObject over = Hittable(pointed) ? pointed : null;
            if (over != lastOver)
            {
                if (lastOver != null) Notify(lastOver, "OnMouseExit");
                lastOver = over;
                if (over != null) Notify(over, "OnMouseEnter");
            }
            if (Input.down && over != null) { pressedOn = over; Notify(over, "OnMouseDown"); }
            else if (Input.held && pressedOn != null && !Input.up) Notify(pressedOn, "OnMouseDrag");
            if (Input.up && pressedOn != null)
            {
                GameObject was = pressedOn;
                pressedOn = null;
                if (was == over) Notify(was, "OnMouseUpAsButton");
                Notify(was, "OnMouseUp");
            }
        }

        /// <summary>Calls a message on the scripts of active objects that pass the test, as they stand now.</summary>
        static void Each(string method, Func<MonoBehaviour, bool> when)
        {
            foreach (GameObject go in Live())
                foreach (MonoBehaviour mb in Scripts(go))
                    if (go.activeInHierarchy && when(mb)) Call(mb, method);
        }

        /// <summary>One frame, in Unity's order.</summary>
        public static void Step()
        {
            Input.down = pressNext && !Input.held;
            Input.up = releaseNext && Input.held;
            if (pressNext) Input.held = true;
            if (releaseNext) Input.held = false;
            pressNext = releaseNext = false;
            Input.keys.Clear();
            Input.keys.UnionWith(keysNext);
            keysNext.Clear();

            // Every frame advances game time by exactly FixedStep times timeScale (0.02 s at scale
            // 1), whereas Unity's deltaTime is the real time the frame took.
            Time.deltaTime = FixedStep * Time.timeScale;
            Time.time += Time.deltaTime;

            Each("Start", mb => mb.enabled && !mb.started && (mb.started = true));
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // per frame to keep a fixed timestep.
            Each("FixedUpdate", mb => mb.enabled && mb.started);
            MouseEvents();
            Each("Update", mb => mb.enabled && mb.started);

            iTween.Tick();

            foreach (PendingInvoke i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                invokes.Remove(i);
                if (!i.target.destroyed) Call(i.target, i.method);
            }

            foreach (var t in timers.Where(t => t.due <= Time.time).ToList())
            {
                timers.Remove(t);
                Guard(t.action);
            }

            foreach (Routine r in routines.ToList())
            {
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
                if (r.wake > Time.time || (r.waitFor != null && !r.waitFor.done)) continue;
                r.waitFor = null;
                Advance(r);
            }

            // Called once per frame with no GUI events, while Unity calls OnGUI several times per
            // frame, once for each layout, repaint and input event.
            Each("OnGUI", mb => mb.enabled);

            foreach (var d in doomed.Where(d => d.due <= Time.time).ToList())
            {
                doomed.Remove(d);
                if (d.obj is GameObject go) Kill(go);
                else if (d.obj is Component c && !(c is Transform)) { c.destroyed = true; c.gameObject?.components.Remove(c); }
            }

            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
        }

        public static void Run(float seconds)
        {
            // Game time is covered only in whole fixed steps: 1 second gives 50 frames, and 0.01 s
            // rounds to 0 frames, so nothing runs.
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Told to the plug-in stand-ins before the scripts.</summary>
        public static event Action<bool> ApplicationPause = delegate { };

        /// <summary>Unity's OnApplicationPause, to every active script.</summary>
        public static void Pause(bool paused)
        {
            ApplicationPause(paused);
            foreach (GameObject go in Live()) Notify(go, "OnApplicationPause", paused);
        }

        /// <summary>Every live scene object, for the host's listing.</summary>
        public static IEnumerable<GameObject> SceneObjects => objects.Where(o => o.InScene).ToList();
    }

    public class Coroutine { internal bool done; }
    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float deltaTime = Engine.FixedStep;
        public static float time;
        public static float timeScale = 1;
        public static float fixedDeltaTime => Engine.FixedStep;
    }

    /// <summary>
    /// Only these two keys exist here, unlike Unity's full KeyCode set.
    /// </summary>
    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static bool down, up, held;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        /// <summary>
        /// Only the left button (0) is ever reported; buttons 1 and 2 always give false, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }
}
