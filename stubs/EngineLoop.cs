// Stand-in for the Unity engine's player loop: scene loading, messages by name, frames, Instantiate,
// Destroy, coroutines and Invoke. The player (player/) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, whereas Unity's Time.deltaTime changes from frame
        /// to frame.
        /// </summary>
        public const float FrameTime = 0.02f;

        /// <summary>Scene builders by name, and the build list that LoadSceneAsync(index) reads.</summary>
        public static readonly Dictionary<string, Action> scenes = new();
        public static readonly List<string> buildList = new();

        public static string sceneName { get; private set; }
        public static bool quitRequested { get; internal set; }
        internal static readonly List<GameObject> objects = new();
        internal static readonly HashSet<string> keys = new();
        static readonly List<GameObject> toDestroy = new();
        static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new();
        static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new();
        static string sceneToLoad;

        /// <summary>The live objects that have no parent.</summary>
        public static IEnumerable<GameObject> Roots() => objects.Where(o => o.transform.parent == null);

        /// <summary>The live objects, roots first, each followed by its children.</summary>
        public static IEnumerable<GameObject> Hierarchy() => Roots().SelectMany(Tree);

        static IEnumerable<GameObject> Tree(GameObject o) => new[] { o }.Concat(o.transform.children.SelectMany(c => Tree(c.gameObject)));

        /// <summary>Destroys every object, kept ones too, and starts the clock again.</summary>
        public static void Reset()
        {
            foreach (var o in Roots().ToList())
                DestroyNow(o);
            routines.Clear();
            invokes.Clear();
            toDestroy.Clear();
            keys.Clear();
            sceneToLoad = null;
            quitRequested = false;
            Time.time = 0;
            Cursor.visible = true;
        }

        public static void LoadScene(string name) => sceneToLoad = name;

        /// <summary>Destroys what DontDestroyOnLoad did not keep, builds the scene, then wakes its objects.</summary>
        public static void Open(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
                throw new ArgumentException("Scene '" + name + "' is not in the build");
            foreach (var o in Roots().Where(o => !o.keep).ToList())
                DestroyNow(o);
            sceneName = name;
            int first = objects.Count;
            build();
            foreach (var o in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                Awaken(o);
        }

        /// <summary>One frame with these keys down: Start, input actions, Update, LateUpdate, coroutines, Invoke, then destroys and scene loads.</summary>
        public static void Frame(params string[] pressed)
        {
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            keys.Clear();
            keys.UnionWith(pressed);
            var live = Behaviours();
            foreach (var b in live.Where(b => !b.started && Running(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var input in objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<PlayerInput>()).Where(p => p != null && p.enabled).ToList())
                input.Dispatch(keys);
            foreach (var message in new[] { "Update", "LateUpdate" })
                foreach (var b in live.Where(b => b.started && Running(b)))
                    Send(b, message);
            // Coroutines resume after LateUpdate here, while Unity resumes a yield-null coroutine
            // after Update and before LateUpdate. The yielded value is never read, so any yield,
            // WaitForSeconds included, resumes one frame later, where Unity would wait.
            foreach (var r in routines.ToList())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !r.routine.MoveNext())
                    routines.Remove(r);
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed)
                    Send(i.owner, i.method);
            }
            foreach (var o in toDestroy.ToList())
                DestroyNow(o);
            toDestroy.Clear();
            keys.Clear();
            if (sceneToLoad != null)
            {
                var name = sceneToLoad;
                sceneToLoad = null;
                Open(name);
            }
        }

        static List<MonoBehaviour> Behaviours() => objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Running(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>Calls a message by name, private or inherited, when the behaviour has it.</summary>
        internal static void Send(MonoBehaviour target, string message)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }

        internal static void SendAll(GameObject root, string message)
        {
            foreach (var b in Tree(root).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                Send(b, message);
        }

        /// <summary>Awake (once) and OnEnable on the active behaviours of this object and its children.</summary>
        internal static void Awaken(GameObject root)
        {
            foreach (var b in Tree(root).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                Send(b, "OnEnable");
            }
        }

        internal static void Keep(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null)
                go = go.transform.parent.gameObject;
            go.keep = true;
        }

        internal static T Find<T>() where T : Object
            => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        internal static void Destroy(Object obj) => toDestroy.Add((GameObject)obj);

        static void DestroyNow(GameObject root)
        {
            if (root.destroyed)
                return;
            foreach (var o in Tree(root).ToList())
            {
                foreach (var b in o.components.OfType<MonoBehaviour>().Where(b => b.awoken))
                    Send(b, "OnDestroy");
                o.destroyed = true;
                o.components.ForEach(c => c.destroyed = true);
                objects.Remove(o);
            }
            root.transform.SetParent(null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine));
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, Time.time + time));

        /// <summary>
        /// Copies the original's GameObject with its components and children, points references that led
        /// inside the original at the copies, places the copy, wakes it and returns the copy of the original.
        /// </summary>
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, parent, map);
            // Every field of every copied component is copied, private and non-serialized ones
            // included, whereas Unity's Instantiate copies only serialized fields.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Awaken(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.local = source.transform.local;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var component = (Component)Activator.CreateInstance(c.GetType());
                component.gameObject = copy;
                copy.components.Add(component);
                map[c] = component;
            }
            foreach (var child in source.transform.children.ToList())
                CopyTree(child.gameObject, copy.transform, map);
            copy.activeSelf = source.activeSelf;
            return copy;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var copy) ? copy : o;
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Remap(array.GetValue(i), map), i);
                    return newArray;
                // Only generic lists are rebuilt with remapped items. Any other list keeps the
                // original's instance, shared with the copy.
                case IList list when list.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list)
                        newList.Add(Remap(item, map));
                    return newList;
                default:
                    return value;
            }
        }
    }
}
