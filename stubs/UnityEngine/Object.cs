// Stand-in for the Unity engine (own code, not Unity's): objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model: each GameObject adds itself to Engine's object list when
    /// built, owns its components and is active only while its parents are, and destroying or
    /// starting a coroutine hands work to Engine's lists.
    /// </summary>
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Returns the bare name, unlike Unity, which appends the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)(Object)Engine.Copy(original as GameObject, parent);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
                Engine.destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        /// <summary>
        /// Only records the flag; Unity also runs OnEnable or OnDisable during the call.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            if (!Engine.building && activeInHierarchy && component is Behaviour behaviour)
                Engine.Wake(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal void Attach(Component component)
        {
            component.gameObject = this;
            component.name = name;
            components.Add(component);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs to the first yield now, then once a frame after Update.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.coroutines.Add((this, routine));
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public class Transform : Component
    {
        internal Vector3 localPosition;
        internal Vector3 eulerAngles;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Transform parent { get; private set; }

        // Children follow their parent's position; rotation and scale are not passed down.
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => Rotated(new Vector3(0f, 0f, 1f));

        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = world;
        }

        /// <summary>
        /// Adds to the stored Euler angles, whereas Unity composes the turn in local space, so
        /// results differ once several axes turn.
        /// </summary>
        public void Rotate(Vector3 eulers) => eulerAngles += eulers;

        public void LookAt(Transform target)
        {
            Vector3 d = target.position - position;
            float pitch = -(float)Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z));
            float yaw = (float)Math.Atan2(d.x, d.z);
            eulerAngles = new Vector3(pitch * Mathf.Rad2Deg, yaw * Mathf.Rad2Deg, 0f);
        }

        // Turns a local direction by the pitch and yaw of this transform.
        internal Vector3 Rotated(Vector3 v)
        {
            double p = eulerAngles.x * Mathf.Deg2Rad, y = eulerAngles.y * Mathf.Deg2Rad;
            double vy = v.y * Math.Cos(p) - v.z * Math.Sin(p), vz = v.y * Math.Sin(p) + v.z * Math.Cos(p);
            return new Vector3((float)(v.x * Math.Cos(y) + vz * Math.Sin(y)), (float)vy, (float)(-v.x * Math.Sin(y) + vz * Math.Cos(y)));
        }
    }
}
