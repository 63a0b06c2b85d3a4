// Stand-in for the game engine (Unity): objects, components and the scene they live in. Only the
// members that the game's scripts and the host call; the engine itself is not here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string ownName;

        public virtual string name { get { return ownName; } set { ownName = value; } }

        /// <summary>
        /// Only this conversion treats a destroyed object as gone; == and != stay plain reference
        /// equality, while Unity overloads them so a destroyed object also equals null.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        /// <summary>Copies the object and its children; the copy is a root of the scene and active.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = original.CopyTree(null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, (Component)pair.Value, map);
                }
            }
            copy.name = original.name + "(Clone)";
            // The copy always ends up active, even when the original is inactive, where Unity
            // keeps the original's active state.
            copy.activeSelf = false;
            copy.SetActive(true);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every field is copied, private and unserialized ones too, where Unity copies
                // only serialized fields and leaves the rest at their defaults.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    f.SetValue(to, value != null && map.TryGetValue(value, out object mapped) ? mapped : value);
                }
            }
            if (from is Behaviour b)
            {
                ((Behaviour)to).enabled = b.enabled;
            }
        }

        public static void Destroy(Object obj)
        {
            // Destroying a component here destroys its whole object, and at once; Unity removes
            // only that component and waits until the end of the frame.
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null || go.destroyed)
            {
                return;
            }
            go.MarkDestroyed();
            go.transform.SetParent(null);
            Engine.Sync(go);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.keep = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.AllObjects(false).SelectMany(go => go.components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;

        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform, where Unity gives a plain Transform unless a UI
            // component asks for one.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
        }

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Engine.Sync(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            Engine.Sync(this);
            return c;
        }

        Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree().Where(go => includeInactive || go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public static GameObject Find(string name)
        {
            // Only the object's own name is matched; Unity's GameObject.Find also takes a path
            // with slashes.
            return Engine.AllObjects(false).FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string value)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return Engine.AllObjects(false).Where(go => go.tag == value).ToArray();
        }

        /// <summary>This object and every object under it, parents first.</summary>
        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (GameObject go in child.gameObject.Tree())
                {
                    yield return go;
                }
            }
        }

        internal void MarkDestroyed()
        {
            foreach (GameObject go in Tree())
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
        }

        internal GameObject CopyTree(Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localEulerAngles = transform.localEulerAngles;
            ((RectTransform)copy.transform).sizeDelta = ((RectTransform)transform).sizeDelta;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                var made = (Component)Activator.CreateInstance(c.GetType());
                made.gameObject = copy;
                copy.components.Add(made);
                map[c] = made;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CopyTree(copy.transform, map);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string value) { return gameObject.CompareTag(value); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken;
        internal bool live;
        internal bool started;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this).ToList())
            {
                co.Stop();
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentTransform; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform value)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                Engine.roots.Remove(gameObject);
            }
            parentTransform = value;
            if (value != null)
            {
                value.children.Add(this);
            }
            else if (!gameObject.destroyed)
            {
                Engine.roots.Add(gameObject);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Follows a path of child names such as "a/b/c", inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.FirstOrDefault(c => c.name == part);
            }
            return found;
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(index, this);
            }
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type type)
        {
            this.type = type;
        }
    }
}
