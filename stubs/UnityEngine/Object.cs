// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform), a plain replacement that lets the game's scripts run on .NET. The life cycle
// (Awake, Start, Update, coroutines) is run by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        internal virtual bool Dead => destroyed;

        // As in Unity, a destroyed object counts as null.
        public static implicit operator bool(Object o) => !(o is null) && !o.Dead;
        public static bool operator ==(Object a, Object b) => a is null || b is null ? !a == !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = PlayerLoop.Copy(original, null);
            copy.transform.SetParent(null);
            return copy;
        }

        // The object goes at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be passed here, because a Component makes the cast throw.
            // Unity's Destroy takes a component and removes just that component.
            if (obj) PlayerLoop.destroyQueue.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Transform root = target is Component component ? component.transform : ((GameObject)target).transform;
            while (!(root.parent is null)) root = root.parent;
            root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() => PlayerLoop.Active().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    public class GameObject : Object
    {
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool kept;

        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name) : this(name, true) { }

        // An object outside the scene (a prefab, or a copy being made) is never woken or found.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (inScene) PlayerLoop.roots.Add(transform);
        }

        internal bool activeInHierarchy => activeSelf && !destroyed
            && (transform.parent is null ? PlayerLoop.roots.Contains(transform) : transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            PlayerLoop.Wake(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This stub also searches inactive objects, unlike Unity, whose GetComponentInChildren
        /// without includeInactive finds components only on active objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override bool Dead => gameObject.destroyed;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(new PlayerLoop.Routine { owner = this, steps = routine });

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            PlayerLoop.Call(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        // A path of child names separated by '/', as in Unity.
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                if ((found = found.children.Find(child => child.name == part)) is null) return null;
            return found;
        }

        /// <summary>
        /// worldPositionStays is ignored and no position is changed, whereas Unity with true
        /// adjusts the local values to keep the world position.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Siblings().Remove(this);
            parent = newParent;
            Siblings().Add(this);
            PlayerLoop.Wake(gameObject);
        }

        public void SetAsLastSibling()
        {
            Siblings().Remove(this);
            Siblings().Add(this);
        }

        List<Transform> Siblings() => parent is null ? PlayerLoop.roots : parent.children;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public class HideInInspector : Attribute { }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }
}
