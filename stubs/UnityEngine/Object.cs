// Stand-in for the Unity engine: scene objects and their components, only what the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static GameObject Of(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        /// <summary>Copies the original's GameObject, with its components and their field values, into the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = Of(original), copy = new GameObject(source.name + "(Clone)") { tag = source.tag, activeSelf = source.activeSelf };
            copy.components.Clear();
            foreach (Component component in source.components)
            {
                // A shallow copy: a field that refers to an object or component of the source
                // still refers to it, where Unity's Instantiate points such references at the
                // clone's own.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.components.Add(clone);
            }
            copy.transform.parent = null;
            foreach (Component component in copy.components) Engine.Call(component, "Awake");
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Of(copy).transform.position = position;
            Of(copy).transform.rotation = rotation;
            return copy;
        }

        /// <summary>Destroys the GameObject at the end of the frame that is t seconds of frames from now.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.destroying.Add(((GameObject)obj, Time.time + t));
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        /// <summary>
        /// A settable field here; Unity's activeSelf is read-only and changes only through
        /// SetActive.
        /// </summary>
        public bool activeSelf = true;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new GameObject joins the loaded scene.</summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(o => o.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
    }
}
