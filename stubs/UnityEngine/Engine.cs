// Stand-in for the Unity engine: the scene list, the frame loop and triggers that the host drives,
// with time, input, scene loading, resources and the log, only what the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(GameObject obj, float due)> destroying = new List<(GameObject, float)>();
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static int? loading;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Sets the scene list, in build order, each scene with the code that builds its objects.</summary>
        public static void Register(params (string name, Action build)[] list) => scenes = list.ToList();

        /// <summary>Makes the object a prefab: kept out of the scene, so neither found nor updated.</summary>
        public static GameObject Prefab(GameObject obj)
        {
            scene.Remove(obj);
            return obj;
        }

        /// <summary>The key counts as pressed in the next frame.</summary>
        public static void Press(KeyCode key)
        {
            lock (pressed) pressed.Add(key);
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            lock (pressed)
            {
                down = new HashSet<KeyCode>(pressed);
                pressed.Clear();
            }
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "Update");
            Triggers();
            foreach (var due in destroying.Where(d => d.due <= Time.time).ToList())
            {
                destroying.Remove(due);
                Remove(due.obj);
            }
            if (loading is int level)
            {
                loading = null;
                scene.ToList().ForEach(Remove);
                destroying.Clear();
                Application.loadedLevel = level;
                scenes[level].build();
            }
        }

        internal static IEnumerable<GameObject> Active() => scene.Where(o => o.activeSelf);

        static List<MonoBehaviour> Behaviours() => Active().SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        /// <summary>Calls a script's message method by name, public or private, as Unity does; an exception is logged.</summary>
        internal static void Call(Component component, string method, params object[] args)
        {
            try
            {
                component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static void Remove(GameObject obj)
        {
            if (obj.destroyed) return;
            obj.destroyed = true;
            scene.Remove(obj);
            foreach (Component component in obj.components) Call(component, "OnDestroy");
        }

        /// <summary>Runs OnTriggerEnter2D on both objects when their enabled colliders start to overlap.</summary>
        static void Triggers()
        {
            List<Collider2D> colliders = Active().Select(o => o.GetComponent<Collider2D>()).Where(c => c != null && c.enabled).ToList();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].Overlaps(colliders[j])) touching.Add((colliders[i], colliders[j]));
            foreach (var (a, b) in touching.Except(contacts).ToList())
            {
                foreach (Component component in a.gameObject.components) Call(component, "OnTriggerEnter2D", b);
                foreach (Component component in b.gameObject.components) Call(component, "OnTriggerEnter2D", a);
            }
            contacts = touching;
        }
    }

    public static class Time
    {
        public static float deltaTime, time;
    }

    public enum KeyCode { Return, A, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName => Engine.scenes[loadedLevel].name;

        /// <summary>At the end of the frame, destroys every object of the scene and builds the named one.</summary>
        public static void LoadLevel(string name) => LoadLevel(Engine.scenes.FindIndex(s => s.name == name));
        public static void LoadLevel(int index) => Engine.loading = index;
    }

    public static class Resources
    {
        /// <summary>The AudioClip of the file under Resources/ that the path names, whatever its extension; null where there is none.</summary>
        public static Object Load(string path)
        {
            var folder = new DirectoryInfo(Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path)));
            FileInfo file = folder.Exists ? folder.GetFiles(Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            return file == null ? null : new AudioClip { name = Path.GetFileNameWithoutExtension(file.Name) };
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }
}
