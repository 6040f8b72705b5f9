// Stand-in for Unity's UnityEngine, which can't be had here: only the members that the scripts in
// src/ call, plus Engine, the player's loop that the host drives. It is not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>Copies the object with its children and components, as a new root.</summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy(null);
            copy.name += "(Clone)";
            return copy;
        }

        /// <summary>Takes the object and its children out of the scene.</summary>
        public static void Destroy(GameObject obj)
        {
            (obj.transform.parent?.children ?? Engine.roots).Remove(obj.transform);
        }

        public static T FindObjectOfType<T>()
        {
            return Engine.Objects(true).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object starts with a RectTransform here; in Unity a new GameObject gets a
            // plain Transform.
            AddComponent(typeof(RectTransform));
            transform.parent = null;
        }

        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Only the flag changes here; Unity's SetActive also runs OnEnable and OnDisable on the
        /// object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Objects(true).FirstOrDefault(g => g.name == name);

        /// <summary>
        /// A tag that no one defined gives an empty array here, unlike Unity, which throws for a
        /// tag missing from its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects(true).Where(g => g.tag == tag).ToArray();

        internal GameObject Copy(Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.Clone(copy)).ToList();
            copy.transform.parent = parent;
            foreach (Transform child in transform)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual Component Clone(GameObject owner)
        {
            // This is a shallow copy: fields that point to objects inside the copied hierarchy
            // still point to the originals, whereas Unity's Instantiate remaps them to the copies.
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 position;

        /// <summary>Setting it moves the object under another parent, or to the roots when null.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                (parentTransform?.children ?? Engine.roots).Remove(this);
                parentTransform = value;
                (value?.children ?? Engine.roots).Add(this);
            }
        }

        /// <summary>A child by name, active or not.</summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal override Component Clone(GameObject owner)
        {
            var copy = (Transform)base.Clone(owner);
            copy.children = new List<Transform>();
            copy.parentTransform = null;
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield; Engine goes on with it later.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);

        internal override Component Clone(GameObject owner)
        {
            var copy = (MonoBehaviour)base.Clone(owner);
            copy.started = false;
            return copy;
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();

        /// <summary>
        /// The set only grows here; Unity's Animator needs a trigger parameter of that name and
        /// resets a trigger once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        /// <summary>
        /// There is no z here, unlike Unity's Vector3.
        /// </summary>
        public float x, y;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public readonly record struct Color(float r, float g, float b, float a)
    {
        public static Color green => new Color(0, 1, 0, 1);
        public static Color red => new Color(1, 0, 0, 1);
    }

    public static class Application
    {
        /// <summary>
        /// This is a writable field here, unlike Unity's read-only property.
        /// </summary>
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static event Action quitting;

        /// <summary>
        /// This only raises quitting here; the process goes on until the host stops reading,
        /// whereas a Unity player build closes.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Sees inactive objects too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() => Engine.Objects(false).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class TextEditor
    {
        public int cursorIndex;
    }

    public static class GUIUtility
    {
        public static int keyboardControl;
        private static readonly Dictionary<(Type, int), object> states = new Dictionary<(Type, int), object>();

        /// <summary>The state object of that type for a control, made on first use.</summary>
        public static object GetStateObject(Type type, int controlID)
        {
            if (!states.TryGetValue((type, controlID), out object state))
            {
                states[(type, controlID)] = state = Activator.CreateInstance(type);
            }
            return state;
        }
    }

    /// <summary>
    /// Not Unity: the player's loop. Holds the scene's roots and the running coroutines; the host
    /// calls Frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        private static readonly List<(IEnumerator routine, double at)> coroutines = new List<(IEnumerator, double)>();
        public const double deltaTime = 0.02;
        public static double time { get; private set; }

        /// <summary>Every object of the scene, depth first; with activeOnly those active in the hierarchy.</summary>
        public static IEnumerable<GameObject> Objects(bool activeOnly) => roots.ToList().SelectMany(t => Walk(t, activeOnly));

        public static IEnumerable<GameObject> Walk(Transform from, bool activeOnly)
        {
            if (activeOnly && !from.gameObject.activeSelf)
            {
                yield break;
            }
            yield return from.gameObject;
            foreach (Transform child in from)
            {
                foreach (GameObject g in Walk(child, activeOnly))
                {
                    yield return g;
                }
            }
        }

        public static void Clear()
        {
            roots.Clear();
            coroutines.Clear();
            time = 0;
        }

        /// <summary>
        /// One frame: Start for each active behaviour that has not started, then FixedUpdate and
        /// Update, then the coroutines whose wait is over.
        /// </summary>
        public static void Frame()
        {
            time += deltaTime;
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in fresh)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (string step in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                {
                    Call(b, step);
                }
            }
            var due = coroutines.Where(c => c.at <= time + 1e-6).ToList();
            coroutines.RemoveAll(due.Contains);
            due.ForEach(c => Step(c.routine));
        }

        internal static void Step(IEnumerator routine)
        {
            Run(() =>
            {
                if (routine.MoveNext())
                {
                    coroutines.Add((routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
                }
            });
        }

        /// <summary>Prints an exception as Unity's console would, and goes on.</summary>
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
            }
        }

        private static List<MonoBehaviour> Behaviours() =>
            Objects(true).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();

        private static void Call(MonoBehaviour b, string method)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
            {
                Run(() => m.Invoke(b, null));
            }
        }
    }
}
