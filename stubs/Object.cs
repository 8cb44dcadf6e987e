// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and the
// transforms, with only the members that src/ and the player use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => EngineLoop.Clone(original, position, rotation, parent);

        public static void Destroy(Object obj) => EngineLoop.Destroy(obj);

        public static void DontDestroyOnLoad(Object target) => EngineLoop.Keep(target);

        public static T FindObjectOfType<T>() where T : Object => EngineLoop.Find<T>();

        public override string ToString() => name;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool keep;

        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            transform.SetParent(parent);
            EngineLoop.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>No message is sent here: the scene's builder sets inspector values first, then the engine sends Awake.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!wasActive && activeInHierarchy)
                EngineLoop.Awaken(this);
            else if (wasActive && !activeInHierarchy)
                EngineLoop.SendAll(this, "OnDisable");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);

        public void Invoke(string methodName, float time) => EngineLoop.Invoke(this, methodName, time);
    }

    /// <summary>position is the world position: the parent's position plus this offset.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        internal Vector3 local;

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            // Parent rotation and scale play no part in this sum, unlike Unity, where the local
            // position is rotated and scaled by each parent.
            get => (parent == null ? Vector3.zero : parent.position) + local;
            set => local = value - (parent == null ? Vector3.zero : parent.position);
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            // The local offset is kept, so the world position moves with the new parent, unlike
            // Unity's SetParent, which keeps the world position by default.
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    /// <summary>Every GameObject's transform; anchoredPosition is the offset from the parent.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => local; set => local = new Vector3(value.x, value.y, local.z); }
    }
}
