// Stand-in for Unity's engine: the player loop (scene loading, messages, frames, coroutines),
// input, pointer events, Time, Screen, Debug and SceneManager. The example and the tests drive it
// through Engine; nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 30f;
        /// <summary>The build's scene list: a name and the code that builds the scene.</summary>
        public static readonly List<(string name, Action build)> Scenes = new List<(string, Action)>();
        public static int ActiveScene { get; private set; } = -1;

        internal static bool loading;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static Vector3 mouse;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int pending = -1;
        static Action pointer;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static IEnumerable<GameObject> ActiveObjects() => objects.Where(g => g.activeInHierarchy).ToList();

        public static string PathOf(GameObject g) =>
            g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

        /// <summary>An active scene object by name or path.</summary>
        public static GameObject Find(string nameOrPath) =>
            ActiveObjects().FirstOrDefault(g => g.name == nameOrPath || PathOf(g) == nameOrPath);

        /// <summary>Loads a scene now: it is built with every Awake held back, then all Awake run.</summary>
        public static void Load(int index)
        {
            pending = -1;
            foreach (var g in objects.ToList()) Kill(g);
            routines.Clear();
            ActiveScene = index;
            loading = true;
            try { Scenes[index].build(); }
            finally { loading = false; }
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) Activated(g);
        }

        internal static void Request(int index) => pending = index;

        /// <summary>Takes a built object and its children out of the scene, as a prefab template.</summary>
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            g.inScene = false;
            foreach (var t in g.transform.children) Prefab(t.gameObject);
            return g;
        }

        public static void Press(KeyCode key) => keys.Add(key);
        public static void Touch(TouchPhase phase, Vector2 delta) => touches.Add(new Touch { phase = phase, deltaPosition = delta });

        /// <summary>One frame: Start where due, Update, coroutines; then a requested scene loads, before the next frame.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.time = Time.frameCount * Step;
            Time.deltaTime = Step;
            foreach (var c in Components().Where(c => c.awoken && !c.started))
                if (Runs(c)) { c.started = true; if (Send(c, "Start") is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e); }
            Action events = pointer;
            pointer = null;
            events?.Invoke();
            foreach (var c in Components().Where(c => c.started))
                if (Runs(c)) Send(c, "Update");
            foreach (var r in routines.ToList())
            {
                if (r.done || !r.owner || !r.owner.gameObject.activeInHierarchy) { StopRoutine(r); continue; }
                if (Time.frameCount > r.frame && Time.time + 1e-4f >= r.wake) Advance(r);
            }
            keys.Clear();
            touches.Clear();
            if (pending >= 0) Load(pending);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Points at an object in the coming frame, as the event system does for a press on it.</summary>
        public static void Point(GameObject g) => pointer += () =>
        {
            if (!g.activeInHierarchy || g.GetComponent<Collider>() is { enabled: false }) return;
            var data = new PointerEventData();
            foreach (var c in g.components.ToList().Where(c => c is not Behaviour { enabled: false }))
                Guard(() =>
                {
                    if (c is IPointerDownHandler handler) handler.OnPointerDown(data);
                    if (c is EventTrigger trigger) trigger.Fire(EventTriggerType.PointerDown, data);
                    if (c is Button button) button.onClick.Invoke();
                });
        };

        /// <summary>Drags over an object by dx pixels, one step a frame, then ends the drag in one more frame.</summary>
        public static void Drag(GameObject g, float dx, int frames = 10)
        {
            var trigger = g.GetComponent<EventTrigger>();
            var data = new PointerEventData();
            void Fire(EventTriggerType id) => pointer += () => Guard(() => trigger?.Fire(id, data));
            mouse = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Fire(EventTriggerType.BeginDrag);
            for (int i = 0; i < frames; i++)
            {
                pointer += () => mouse.x += dx / frames;
                Fire(EventTriggerType.Drag);
                Frame();
            }
            Fire(EventTriggerType.EndDrag);
            Frame();
        }

        static IEnumerable<Component> Components() => objects.ToList().SelectMany(g => g.components.ToList());
        static bool Runs(Component c) => !c.destroyed && c.gameObject.activeInHierarchy && c is not Behaviour { enabled: false };

        internal static void Add(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
        }

        internal static void Kill(GameObject g)
        {
            foreach (var t in g.transform.children.ToList()) Kill(t.gameObject);
            g.destroyed = true;
            foreach (var c in g.components) { c.destroyed = true; StopAll(c); }
            g.transform.parentField?.children.Remove(g.transform);
            objects.Remove(g);
        }

        internal static void Activated(GameObject g)
        {
            if (!g.inScene || loading || !g.activeInHierarchy) return;
            foreach (var c in g.components.ToList()) Awake(c);
            foreach (var t in g.transform.children.ToList()) Activated(t.gameObject);
        }

        internal static void Deactivated(GameObject g)
        {
            foreach (var c in g.components) StopAll(c);
            foreach (var t in g.transform.children) Deactivated(t.gameObject);
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        /// <summary>Calls a parameterless method found by name on the most derived declaration.</summary>
        internal static object Send(Component c, string name)
        {
            var key = (c.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = c.GetType(); method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(name, All | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = method;
            }
            object result = null;
            if (method != null) Guard(() => result = method.Invoke(c, null));
            return result;
        }

        /// <summary>An exception in a script is logged and the frame goes on, as in Unity.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception x)
            {
                while (x is TargetInvocationException && x.InnerException != null) x = x.InnerException;
                Debug.LogError($"{x.GetType().Name}: {x.Message}");
            }
        }

        /// <summary>Serialized UnityEvent, List and array fields are never null.</summary>
        internal static void FillSerialized(Component c)
        {
            foreach (var f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (typeof(Events.UnityEventBase).IsAssignableFrom(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        /// <summary>The instance fields of a type and its bases, private ones too, the most derived first.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly)) yield return f;
        }

        /// <summary>The fields Unity serializes: public ones and those marked SerializeField.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type) =>
            Fields(type).Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        /// <summary>Points a clone's references at the clones of the originals; lists and arrays are copied.</summary>
        internal static void Remap(object copy, Dictionary<object, object> map)
        {
            object Map(object v) => v != null && map.TryGetValue(v, out var m) ? m : v;
            foreach (var f in Fields(copy.GetType()).Where(f => !f.FieldType.IsValueType))
            {
                object v = f.GetValue(copy);
                if (v is Array a)
                {
                    var n = (Array)a.Clone();
                    for (int i = 0; i < n.Length; i++) n.SetValue(Map(n.GetValue(i)), i);
                    f.SetValue(copy, n);
                }
                else if (v is IList l && f.FieldType.IsGenericType)
                {
                    var n = (IList)Activator.CreateInstance(f.FieldType);
                    foreach (var item in l) n.Add(Map(item));
                    f.SetValue(copy, n);
                }
                else f.SetValue(copy, Map(v));
            }
            if (copy is Component c) { c.awoken = false; c.started = false; }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { routine = routine, owner = owner };
            routines.Add(r);
            Advance(r);
            return r;
        }

        /// <summary>Stopping the coroutine that runs now ends it at its next yield.</summary>
        internal static void StopRoutine(Coroutine r)
        {
            if (r == null) return;
            r.done = true;
            routines.Remove(r);
        }

        internal static void StopAll(Component c)
        {
            foreach (var r in routines.Where(r => r.owner == c).ToList()) StopRoutine(r);
        }

        static void Advance(Coroutine r)
        {
            bool more = false;
            Guard(() => more = r.routine.MoveNext());
            if (!more || r.done) { StopRoutine(r); return; }
            r.frame = Time.frameCount;
            r.wake = r.routine.Current switch
            {
                WaitForSeconds w => Time.time + w.seconds,
                WaitForSecondsRealtime w => Time.time + w.seconds,
                _ => 0f
            };
        }
    }

    public static class Time
    {
        /// <summary>
        /// Unity's Time.time follows the real clock (scaled by timeScale); here Engine.Frame sets
        /// it to frameCount times the fixed step, so every frame lasts exactly 1/30 s and there is
        /// no timeScale.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Unity's KeyCode has many more keys, and its values differ (Space is 32 and A is 97 in
    /// Unity); here the members are simply numbered from zero, so casting between ints and these
    /// keys does not give Unity's numbers.
    /// </summary>
    public enum KeyCode
    {
        None, Space, Return, Escape, UpArrow, DownArrow, LeftArrow, RightArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    /// <summary>
    /// Unity's Touch also carries position, fingerId, tapCount and other data; this stub keeps only
    /// phase and deltaPosition, so a touch has no screen position.
    /// </summary>
    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 deltaPosition;
    }

    /// <summary>Keys and touches hold for the coming frame; the example and tests set them through Engine.</summary>
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keys.Contains(key);
        public static bool anyKeyDown => Engine.keys.Count > 0;
        public static int touchCount => Engine.touches.Count;
        public static Touch GetTouch(int index) => Engine.touches[index];
        public static Vector3 mousePosition => Engine.mouse;
    }

    public static class Screen
    {
        /// <summary>
        /// Unity's Screen.width and height are read-only and report the real window size; here they
        /// can be set and start at a fixed 1080 by 1920.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Debug
    {
        /// <summary>
        /// Unity sends these messages to its console and log file with a stack trace; here they go
        /// to standard output, with a "Warning: " or "Error: " prefix on the plain text.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>Draws in the editor's scene view only: nothing here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Unity draws this line in the scene view when it is called from OnDrawGizmos; here it
        /// draws nothing, and the color property is stored but never used.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// Unity's Scene is a handle with name, path and isLoaded, and buildIndex is a read-only
        /// property; here it is a plain public field and nothing else.
        /// </summary>
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.ActiveScene };

        /// <summary>Takes effect at the start of the next frame; a scene not in the list is refused.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.Scenes.Count)
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it is not in the build's scene list");
            else Engine.Request(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            int index = Engine.Scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it is not in the build's scene list");
            else Engine.Request(index);
        }
    }
}
