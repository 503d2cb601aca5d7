// A plain stand-in for Unity's engine API (no renderer, no physics solver, no audio output):
// objects, GameObjects, components, transforms and behaviours.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// The clone gets only the name, tag and position, with no components or children. Unity
        /// copies the whole object.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = new GameObject(original.name + "(Clone)");
            clone.tag = original.tag;
            clone.transform.position = position;
            return clone;
        }

        /// <summary>
        /// Destroying a component does nothing here, while Unity removes that component from its
        /// object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                Engine.Remove(go);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.scene)
            {
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public GameObject gameObject => this;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // No Awake or OnEnable is ever called here, whereas Unity calls Awake as the
                // component is added. Start waits for the next Engine.Step.
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() where T : Object
        {
            foreach (Component component in components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            return Engine.scene.Find(go => go.name == name);
        }

        /// <summary>
        /// Calls the method of that name, public or private, on every MonoBehaviour of the object,
        /// with the value when the method takes one.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviour.Call(methodName, value);
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Object
        {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// Holds the world position; moving a transform moves its children with it. No rotation or
    /// scale.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 worldPosition;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children)
                {
                    child.position = child.position + delta;
                }
            }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform Find(string childName)
        {
            return children.Find(child => child.gameObject.name == childName);
        }

        public void Translate(Vector3 translation)
        {
            position = position + translation;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
            return new Coroutine();
        }

        internal void Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return;
            }
            object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    public class Coroutine
    {
    }
}
