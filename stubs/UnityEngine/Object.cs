// Stand-in for the Unity engine's object model: Object, GameObject, Component, Transform,
// RectTransform and MonoBehaviour, with only the members the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T original, Vector3 position = default, Quaternion rotation = default) where T : Object
        {
            // Position and rotation are ignored, and only a GameObject original works: a component
            // passed here gives a null cast and throws, while Unity clones that component's
            // GameObject and returns the copied component.
            return (original as GameObject).Clone(null) as T;
        }

        /// <summary>Like Unity, the object goes at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // Only root GameObjects are checked for this flag when a scene loads, so setting it on
            // a component or a child keeps nothing, while Unity keeps the whole hierarchy of the
            // target's root.
            target.keepOnLoad = true;
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isPrefab;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && !isPrefab && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            active = value;
            if (activeInHierarchy)
            {
                Engine.AwakeAll(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            Engine.AwakeAll(this);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : class
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Active objects only, as Unity's.</summary>
        public static GameObject Find(string name)
        {
            return Engine.All().FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.All().FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        internal GameObject Clone(Transform parent)
        {
            // The copy keeps the original name, while Unity appends "(Clone)", so name lookups can
            // find either.
            GameObject copy = new GameObject(name) { tag = tag, active = active };
            copy.transform.parent = parent;
            foreach (Component component in components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone is shallow: references in the copy still point at the original's
                // objects, while Unity remaps references within the copied hierarchy to the new
                // copies.
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform)
            {
                child.gameObject.Clone(copy.transform);
            }
            Engine.AwakeAll(copy);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        internal bool awoken, started;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            Component clone = (Component)MemberwiseClone();
            clone.awoken = clone.started = false;
            return clone;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 position;
        /// <summary>The angles turned by Rotate, kept so that they can be read.</summary>
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform == null) Engine.roots.Remove(gameObject); else parentTransform.children.Remove(this);
                parentTransform = value;
                if (value == null) Engine.roots.Add(gameObject); else value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child by name, active or not.</summary>
        public Transform Find(string name)
        {
            // Only a plain direct child name matches here, while Unity's Transform.Find also
            // accepts a slash-separated path to a deeper descendant.
            return children.FirstOrDefault(c => c.name == name);
        }

        public void Rotate(Vector3 axis, float angle)
        {
            eulerAngles = eulerAngles + axis * angle;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 offsetMin;
        public Vector2 offsetMax;
    }

    public class MonoBehaviour : Component
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.Resume(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            Engine.coroutines.Remove(coroutine);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.RemoveAll(c => c.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
    }
}
