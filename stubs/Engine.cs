// Stand-in for the Unity engine's core (UnityEngine: objects, components, scripts, coroutines, time,
// cursor, application, player prefs, scene loading), plus Engine, the host loop that the example drives.
// Only what src/ and the example call; it is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum FindObjectsSortMode { None }

    public class Object
    {
        internal bool _destroyed;

        // As in the engine, an object of an unloaded scene compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a._destroyed ? b is null || b._destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => base.GetHashCode();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) => Engine.Components<T>().ToArray();
    }

    public class ScriptableObject : Object { }

    public class Texture2D : Object { }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t is not null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        internal IEnumerable<T> GetComponents<T>() => gameObject._components.OfType<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Runs to its first yield at once, as the engine does.
            Coroutine coroutine = new Coroutine { _routine = routine };
            if (coroutine.Step())
                Engine._startedCoroutines.Add(coroutine);
            return coroutine;
        }

        // The engine calls its messages (Awake, Start, Update, OnTriggerEnter...) whatever their access.
        internal void Send(string message, params object[] args) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class Coroutine
    {
        internal IEnumerator _routine;
        internal float _wait;

        internal bool Step()
        {
            if (!_routine.MoveNext())
                return false;
            _wait = _routine.Current is WaitForSeconds w ? w._seconds : 0f;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) => _seconds = seconds;
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> _components = new List<Component>();
        private bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine._objects.Add(this);
        }

        public Transform transform => (Transform)_components[0];
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only a flag in this stub: Unity also sends OnEnable or OnDisable to the object's
        /// scripts, which this never does.
        /// </summary>
        public void SetActive(bool value) => _active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, which runs a new script's Awake inside AddComponent when its object is
            // active, this stub waits for the next Wake, at a scene load or the start of a frame.
            T component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return new T[0];
            return _components.OfType<T>()
                .Concat(transform._children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        public static GameObject Find(string name) => Engine._objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponentAttribute : Attribute
    {
        /// <summary>
        /// The type is ignored, while Unity adds the required component to the object together with
        /// the script.
        /// </summary>
        public RequireComponentAttribute(Type type) { }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed values here; Unity reports the size of the actual screen or window.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Application
    {
        public static bool isMobilePlatform;
        // Not the engine's: tells the host that the game asked to quit.
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private static string _file;

        // Not the engine's: the host names the file that Save writes, and it is read back here.
        public static void Open(string file)
        {
            _file = file;
            _ints.Clear();
            if (File.Exists(file))
                foreach (string[] pair in File.ReadAllLines(file).Select(l => l.Split('=')))
                    _ints[pair[0]] = int.Parse(pair[1]);
        }

        public static int GetInt(string key, int defaultValue = 0) => _ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => _ints[key] = value;

        public static void Save()
        {
            if (_file != null)
                File.WriteAllLines(_file, _ints.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// Not the engine's API: the player loop that the host drives. Scenes are builders by build index.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static int scene { get; private set; }
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Coroutine> _startedCoroutines = new List<Coroutine>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static int? _nextScene;

        public static void Load(int index)
        {
            foreach (GameObject o in _objects)
            {
                o._destroyed = true;
                o._components.ForEach(c => c._destroyed = true);
            }
            _objects.Clear();
            _coroutines.Clear();
            _startedCoroutines.Clear();
            scene = index;
            Scenes[index]();
            Wake();
        }

        // Awake for every active script not yet awake (its fields set by the builder first), then Start.
        private static void Wake()
        {
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                if (!b._awoken && b.gameObject.activeInHierarchy)
                {
                    b._awoken = true;
                    b.Send("Awake");
                }
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                if (!b._started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b._started = true;
                    b.Send("Start");
                }
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            Wake();
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
                if (b._started && b.enabled && b.gameObject.activeInHierarchy)
                    b.Send("Update");
            // A coroutine started this frame first waits in the next one; waits run in scaled time.
            foreach (Coroutine c in _coroutines.ToList())
            {
                c._wait -= Time.deltaTime;
                if (c._wait <= 1e-5f && !c.Step())
                    _coroutines.Remove(c);
            }
            _coroutines.AddRange(_startedCoroutines);
            _startedCoroutines.Clear();
            Time.frameCount++;
            if (_nextScene is int next)
            {
                _nextScene = null;
                Load(next);
            }
        }

        internal static List<T> Components<T>() =>
            _objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components.OfType<T>()).ToList();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is replaced at the end of the frame.
        public static void LoadScene(int sceneBuildIndex) => Engine._nextScene = sceneBuildIndex;
    }
}
