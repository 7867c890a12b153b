// Stand-in for Unity's engine: objects, components, transforms and scripts, only as far as src/ uses
// them. A destroyed object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        internal Object Copy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj, float t = 0f) => Player.Destroy(obj, t);
        public static void DontDestroyOnLoad(Object obj) => Player.Root(obj).kept = true;
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Player.Instantiate(original, position, rotation);
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Player.Live<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true, kept, doomed;

        /// <summary>A type derived from Transform among the types (RectTransform) becomes the object's transform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            var transformType = types.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
            transform = (Transform)Activator.CreateInstance(transformType, true);
            transform.gameObject = this;
            components.Add(transform);
            Player.objects.Add(this);
            foreach (var t in types.Where(t => t != transformType)) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool pending => doomed || transform.parent != null && transform.parent.gameObject.pending;

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Player.Wake(this);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>() => Player.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Player.Wake(this);
        }

        /// <summary>Calls the method of that name, private too, on each script of the object.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var script in GetComponents<MonoBehaviour>()) Player.Call(script, methodName, value);
        }

        /// <summary>
        /// A tag no object carries gives null here. Unity instead throws when the tag is not
        /// defined in the project, and returns null only for a defined tag that no active object
        /// has.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Player.Live<Transform>().FirstOrDefault(t => t.gameObject.tag == tag)?.gameObject;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.gameObject.components.OfType<T>()) return c;
            return default;
        }
    }

    /// <summary>Position and angle relative to the parent; scale does not enter positions.</summary>
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        internal float localAngle;
        public Vector3 localPosition;
        /// <summary>
        /// Stored but never used in positions. In Unity a parent's scale also scales its children's
        /// world positions.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        float parentAngle => parent == null ? 0 : parent.angle;
        float angle => Normal(parentAngle + localAngle);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + Turn(parent.angle, localPosition);
            set => localPosition = parent == null ? value : Turn(-parent.angle, value - parent.position);
        }
        /// <summary>
        /// Only the z angle is kept, and x and y of a set value are dropped. Unity keeps a full 3D
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles { get => new Vector3(0, 0, angle); set => localAngle = Normal(value.z - parentAngle); }
        public Quaternion rotation { get => Quaternion.Euler(0, 0, angle); set => eulerAngles = new Vector3(0, 0, value.angle); }
        public Vector3 up => Turn(angle, new Vector3(0, 1, 0));
        public Vector3 right => Turn(angle, new Vector3(1, 0, 0));
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 eulers) => localAngle = Normal(localAngle + eulers.z);

        /// <summary>Keeps the world position and angle.</summary>
        public void SetParent(Transform newParent)
        {
            var worldPosition = position;
            var worldAngle = angle;
            parent?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            eulerAngles = new Vector3(0, 0, worldAngle);
        }

        public void DetachChildren()
        {
            foreach (var child in children.ToArray()) child.SetParent(null);
        }

        static float Normal(float degrees)
        {
            degrees %= 360f;
            if (degrees < 0) degrees += 360f;
            return degrees >= 360f ? 0 : degrees;
        }

        static Vector3 Turn(float degrees, Vector3 v)
        {
            if (degrees == 0) return v;
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledNow, started;

        public void Invoke(string methodName, float time) => Player.invokes.Add((this, methodName, Player.now + time));
        public void StartCoroutine(string methodName) => Player.StartCoroutine(this, methodName);
        public void StopCoroutine(string methodName) => Player.StopCoroutines(r => r.owner == this && r.name == methodName);
        public void StopCoroutine(IEnumerator routine) => Player.StopCoroutines(r => r.owner == this && r.body == routine);
        public void StopAllCoroutines() => Player.StopCoroutines(r => r.owner == this);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
