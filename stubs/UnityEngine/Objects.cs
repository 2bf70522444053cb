// Stand-in for the Unity engine's scripting API, not the engine: the objects, their life cycle and
// one frame of the player loop, with only the members that the game's scripts call and the few that
// the host (example/) needs to build a scene, run frames and set the touches.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// A Transform type given, such as RectTransform, becomes the object's transform.
        /// </summary>
        public GameObject(string name, Type transformType = null)
        {
            this.name = name;
            transform = (Transform)AddComponent(transformType ?? typeof(Transform));
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Awake and OnEnable run when the object becomes active in its hierarchy, never on
        /// AddComponent, so a host sets every reference before it activates what it built.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;

            if (!wasActive && activeInHierarchy)
            {
                Engine.Enable(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the routine up to its first yield now; the frames resume it, one step each.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.routines.Add((this, routine));
            }
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(running => running.owner == this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion rotation;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public int GetSiblingIndex()
        {
            return parent == null ? 0 : parent.children.IndexOf(this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Rect rect;
    }

    public struct Rect
    {
        public float width;
    }

    /// <summary>
    /// The host's side of the engine: the loaded scene's behaviours and colliders, in the order they
    /// were added, and one frame of the player loop.
    /// </summary>
    public static class Engine
    {
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<BoxCollider2D> colliders = new List<BoxCollider2D>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static List<(BoxCollider2D, BoxCollider2D)> touching = new List<(BoxCollider2D, BoxCollider2D)>();

        /// <summary>
        /// Unloads the scene: its objects, coroutines, contacts, ignored pairs and touches.
        /// </summary>
        public static void Clear()
        {
            behaviours.Clear();
            colliders.Clear();
            routines.Clear();
            touching.Clear();
            Physics2D.ignored.Clear();
            Input.touches = new Touch[0];
        }

        internal static void Register(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
            }

            if (component is BoxCollider2D collider)
            {
                colliders.Add(collider);
            }
        }

        internal static void Enable(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }

                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }

                Send(behaviour, "OnEnable");
            }

            foreach (Transform child in gameObject.transform.Cast<Transform>().ToList())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    Enable(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Start for behaviours not yet started, Update, the coroutines' next steps, then the 2D
        /// trigger messages for the boxes that began or stopped overlapping.
        /// </summary>
        public static void Frame()
        {
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }

            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviour.started && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "Update");
                }
            }

            foreach ((MonoBehaviour owner, IEnumerator routine) running in routines.ToList())
            {
                if (!running.routine.MoveNext())
                {
                    routines.Remove(running);
                }
            }

            List<BoxCollider2D> active = colliders.Where(c => c.gameObject.activeInHierarchy).ToList();
            List<(BoxCollider2D, BoxCollider2D)> before = touching;
            touching = new List<(BoxCollider2D, BoxCollider2D)>();

            for (int i = 0; i < active.Count; i++)
            {
                for (int j = i + 1; j < active.Count; j++)
                {
                    if ((active[i].isTrigger || active[j].isTrigger) && Overlap(active[i], active[j]))
                    {
                        touching.Add((active[i], active[j]));
                    }
                }
            }

            foreach ((BoxCollider2D a, BoxCollider2D b) in touching.Except(before).ToList())
            {
                Trigger(a, b, "OnTriggerEnter2D");
            }

            foreach ((BoxCollider2D a, BoxCollider2D b) in before.Except(touching).ToList())
            {
                Trigger(a, b, "OnTriggerExit2D");
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 distance = a.transform.position + a.offset - b.transform.position - b.offset;
            return Mathf.Abs(distance.x) < (a.size.x + b.size.x) / 2 && Mathf.Abs(distance.y) < (a.size.y + b.size.y) / 2;
        }

        /// <summary>
        /// Both objects hear of it, also one that was just deactivated.
        /// </summary>
        static void Trigger(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, message, b);
            }

            foreach (MonoBehaviour behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, message, a);
            }
        }

        static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
