// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform
// and the attributes the scripts put on their classes and fields. The frame loop behind them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }

    /// <summary>
    /// True while it exists: a destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal static bool Alive(Object o)
        {
            return !(o is null) && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Host.Destroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            // A Component passed in reaches Host.Copy as null. Unity clones the component's
            // GameObject and returns the copied component.
            return (T)(Object)Host.Copy(original as GameObject);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Host.Copy(original as GameObject, position, rotation);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            // This marks the root of whatever object is given. Unity applies DontDestroyOnLoad
            // only to root objects and warns for others.
            go.Root.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Live().OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        internal bool prefab;

        public string tag = "Untagged";
        public int layer;

        public Transform transform { get; }

        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Host.objects.Add(this);
        }

        internal GameObject Root
        {
            get { return transform.parent == null ? this : transform.parent.gameObject.Root; }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            // Turning an object off sends nothing here, whereas Unity calls OnDisable on its
            // enabled behaviours.
            active = value;

            if (!wasActive && activeInHierarchy)
            {
                Host.Wake(this);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Adds the components named by [RequireComponent] first, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(c => required.Type.IsInstanceOfType(c)))
                {
                    AddComponent(required.Type);
                }
            }

            // No Awake or OnEnable runs here, while Unity calls them before AddComponent returns
            // on an active object.
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Host.LiveObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array here. Unity throws for it.
            return Host.LiveObjects().Where(go => go.tag == tag).ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            Host.Message(this, methodName, value);
        }

        public void SendMessageUpwards(string methodName, object value = null)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Host.Message(t.gameObject, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The engine's own work for this component, once a frame after Update.
        /// </summary>
        internal virtual void Tick()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool isEnabled = true;

        /// <summary>
        /// Setting this only stores the flag. Unity calls OnEnable or OnDisable when it changes on
        /// an active object.
        /// </summary>
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int wakeFrame;
        internal double wakeTime;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Host.AddTimer(this, methodName, time, 0f, null);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Host.AddTimer(this, methodName, time, repeatRate, null);
        }

        public void CancelInvoke()
        {
            Host.timers.RemoveAll(t => ReferenceEquals(t.owner, this));
        }

        public void CancelInvoke(string methodName)
        {
            Host.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.method == methodName);
        }

        /// <summary>
        /// Runs the routine up to its first yield at once, then resumes it each frame in the loop.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };

            if (Host.Advance(coroutine))
            {
                Host.routines.Add(coroutine);
            }

            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.stopped = true;
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Local position and rotation under the parent; world position and rotation follow from them.
    /// Scale is kept but not applied.
    /// </summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>
        /// Keeps the world position and rotation when the parent changes.
        /// </summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                SetParentKeepingLocal(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void SetParentKeepingLocal(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 right { get { return rotation * Vector3.right; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;

            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }
    }
}
