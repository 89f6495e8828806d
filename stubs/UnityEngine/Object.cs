// Stands in for the Unity engine: objects, components and the transform hierarchy of the loaded scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine names, loads, copies and destroys.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies a GameObject with its children and components into the scene, at the original's
        /// position; component fields are copied shallow.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject copy = (original as GameObject).Copy(null);
            copy.name += "(Clone)";
            Engine.Wake(copy);
            return (T)(Object)copy;
        }

        /// <summary>
        /// Takes a GameObject out of the scene at the end of the frame; other objects, such as a
        /// material, hold nothing to free here.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                Engine.toDestroy.Add(gameObject);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The first T on this object or the nearest parent that has one.
        /// </summary>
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

        public T[] GetComponentsInChildren<T>()
        {
            return Engine.Subtree(gameObject).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        internal Component Copy(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    /// <summary>
    /// A component that can be switched off.
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// Base of the scripts; the engine calls their methods by name (Awake, Start, FixedUpdate,
    /// Update, LateUpdate, OnTrigger...2D).
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    /// <summary>
    /// An object of the scene: a name, a tag, an active flag, a transform and components.
    /// </summary>
    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool keep;

        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// A new object at the root of the scene; every object here has a RectTransform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(transform);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
                Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                Engine.Wake(this);
        }

        /// <summary>
        /// The first object with this name that is active up all its parents.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = (GameObject)MemberwiseClone();
            copy.keep = false;
            copy.components = components.Select(c => c.Copy(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            copy.transform.children = new List<Transform>();
            copy.transform.Attach(parent);
            foreach (Transform child in transform)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    /// <summary>
    /// Place in the hierarchy and in the plane: world position is the parent's plus the local
    /// offset (no rotation or scale is applied).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        internal Vector3 local;

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }
        public Transform parent { get; private set; }
        public int childCount => children.Count;

        public Vector3 position
        {
            get => parent == null ? local : parent.position + local;
            set => local = parent == null ? value : value - parent.position;
        }

        /// <summary>
        /// Moves under the new parent as its last child and keeps the world position.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            Attach(newParent);
            position = world;
        }

        /// <summary>
        /// A direct child by name, active or not.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);

        public void SetAsLastSibling()
        {
            Siblings().Remove(this);
            Siblings().Add(this);
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal List<Transform> Siblings() => parent == null ? Engine.roots : parent.children;

        internal void Attach(Transform newParent)
        {
            Siblings().Remove(this);
            parent = newParent;
            Siblings().Add(this);
        }
    }

    /// <summary>
    /// A transform with a size and a pivot (0..1 of the size, from the lower left), set by the host.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// The local offset from the parent.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => local;
            set => local = new Vector3(value.x, value.y, local.z);
        }

        /// <summary>
        /// Size and corner relative to the pivot.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
