// Stand-in for the Unity engine's object model (UnityEngine): objects, components, the MonoBehaviour
// lifecycle, coroutines, Invoke and the frame loop that the host steps. Plain, but real enough for the
// scripts in src/ to run; scenes are built in code by the host (example/).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects and awakened behaviours live in the Engine's lists, and each Engine.Step is one 1/60
    /// s frame that runs Start, Update, due Invoke calls and coroutines, while Destroy takes effect
    /// at once.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Only a GameObject can be cloned here, so passing a Component throws
        /// InvalidCastException, whereas Unity clones that component's object; worldPositionStays
        /// is ignored and the copy keeps its local values.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            var copy = ((GameObject)original).Clone(parent);
            copy.WakeUp();
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        /// <summary>
        /// Destruction happens within this call here, whereas Unity defers it to the end of the
        /// frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList()) Destroy(child.gameObject);
                foreach (var comp in go.components.ToList()) Destroy(comp);
                go.transform.SetParent(null);
                Engine.objects.Remove(go);
            }
            else if (obj is MonoBehaviour mb)
            {
                if (mb.awoken) Engine.Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                mb.CancelInvoke();
                mb.gameObject.components.Remove(mb);
            }
            else if (obj is Component comp)
            {
                comp.gameObject.components.Remove(comp);
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub, which has no scene loading.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool awoken;

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            if (components.Contains(typeof(RectTransform))) AddComponent<RectTransform>();
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(type);
        }
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            AddComponent<Transform>();
            if (!inScene) return;
            awoken = Engine.awake;
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeInHierarchy
        {
            get { return !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var comp = (Component)Activator.CreateInstance(type);
            comp.gameObject = this;
            if (comp is Transform t)
            {
                var old = transform;
                transform = t;
                if (old != null)
                {
                    components.Remove(old);
                    t.Replace(old);
                }
                components.Insert(0, t);
                return t;
            }
            components.Add(comp);
            if (awoken && activeInHierarchy && comp is MonoBehaviour mb) mb.Awaken();
            return comp;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        /// <summary>
        /// Inactive children are searched too, whereas Unity skips them by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return Tree().SelectMany(go => go.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToList())
                foreach (var go in child.gameObject.Tree()) yield return go;
        }

        internal void WakeUp()
        {
            if (!Engine.awake || !activeInHierarchy) return;
            foreach (var go in Tree().ToList())
            {
                go.awoken = true;
                foreach (var mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Awaken();
            }
        }

        internal GameObject Clone(Transform parent, string suffix = "(Clone)")
        {
            var copy = new GameObject(name + suffix, false);
            if (transform is RectTransform) copy.AddComponent<RectTransform>();
            foreach (var comp in components.Skip(1)) copy.AddComponent(comp.GetType());
            copy.transform.CopyFrom(transform);
            Engine.objects.Add(copy);
            foreach (var child in transform.children.ToList()) child.gameObject.Clone(copy.transform, "");
            copy.transform.SetParent(parent, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls neither OnEnable nor OnDisable as Unity does.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        private readonly IEnumerator routine;
        private float resumeAt;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        // Runs the routine up to its next yield; returns false once it has ended.
        internal bool Advance()
        {
            if (done) return false;
            if (Time.time < resumeAt) return true;
            try
            {
                if (routine.MoveNext())
                {
                    // Only WaitForSeconds delays the routine, so any other yielded value, a nested
                    // IEnumerator or Coroutine included, resumes it on the next frame, whereas
                    // Unity waits for a nested routine to finish.
                    if (routine.Current is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                    return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            done = true;
            return false;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Engine.behaviours.Add(this);
            Engine.Call(this, "Awake");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(routine);
            if (co.Advance()) coroutines.Add(co);
            return co;
        }
        public void StopAllCoroutines()
        {
            foreach (var co in coroutines) co.done = true;
            coroutines.Clear();
        }

        public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); }
        public void CancelInvoke() { invokes.Clear(); }
    }

    /// <summary>
    /// The frame loop that Unity runs and the host steps: Awake for the scene built so far, then frames of a fixed
    /// 1/60 s. A script's exception is logged and the frame goes on.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static bool awake;

        public static void Awake()
        {
            awake = true;
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) go.WakeUp();
        }

        public static void Run(IEnumerator routine) { routines.Add(new Coroutine(routine)); }

        public static void Step()
        {
            Time.frameCount++;
            foreach (var mb in Live())
            {
                if (mb.started) continue;
                mb.started = true;
                Call(mb, "Start");
            }
            foreach (var mb in Live().Where(m => m.started)) Call(mb, "Update");
            foreach (var mb in behaviours.Where(m => m.invokes.Count > 0).ToList())
            {
                foreach (var due in mb.invokes.Where(i => i.Value <= Time.time).ToList())
                {
                    mb.invokes.Remove(due);
                    if (!mb.destroyed) Call(mb, due.Key);
                }
            }
            foreach (var mb in behaviours.Where(m => m.coroutines.Count > 0).ToList())
            {
                foreach (var co in mb.coroutines.ToList())
                {
                    if (!mb.destroyed && !co.Advance()) mb.coroutines.Remove(co);
                }
            }
            foreach (var co in routines.ToList())
            {
                if (!co.Advance()) routines.Remove(co);
            }
            behaviours.RemoveAll(m => m.destroyed);
        }

        public static void Wait(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds * 60); i < n; i++) Step();
        }

        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) Object.Destroy(go);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            awake = false;
            Time.frameCount = 0;
        }

        private static List<MonoBehaviour> Live()
        {
            return behaviours.Where(m => !m.destroyed && m.isActiveAndEnabled).ToList();
        }

        internal static object Call(object target, string method)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                try
                {
                    return m.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return null;
                }
            }
            return null;
        }
    }

    public static class Time
    {
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Fixed at 1/60 s here, whereas Unity measures each frame, so time is frameCount / 60.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return frameCount / 60f; } }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here, unlike Unity, which reports the real screen size.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static string persistentDataPath = System.IO.Path.GetFullPath("data");
        public static string dataPath = System.AppContext.BaseDirectory;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only logs here, whereas Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        /// <summary>
        /// Prints only the type and message, without the stack trace that Unity logs.
        /// </summary>
        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception.GetType().Name + ": " + exception.Message);
        }
    }

    public class HideInInspector : Attribute { }
}
