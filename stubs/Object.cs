// Stand-in for the Unity engine: objects, components and transforms. No rendering, no editor.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool IsNull(Object o)
        {
            return o is null || o.destroyed;
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            return ReferenceEquals(a, b) || (a is null && IsNull(b)) || (b is null && IsNull(a));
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
            return id;
        }

        internal Object CloneShallow()
        {
            Object copy = (Object)MemberwiseClone();
            copy.id = ++nextId;
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, null);
        }

        /// <summary>
        /// The rotation argument is ignored in this stub, while Unity applies it to the new object.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Engine.Clone(original, parent, position);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            Engine.pendingDestroys.Add((obj, Engine.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((target as GameObject) ?? ((Component)target).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.Active<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        bool active = true;
        internal bool isAsset;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = new Transform();
            Engine.objects.Add(this);
            Attach(transform);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (!isAsset)
            {
                Engine.live.Add(component);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            Attach(component);
            Engine.Awaken();
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>Self first, then children depth-first, active objects only.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Engine.Awaken();
            }
            else if (was && !activeInHierarchy)
            {
                Engine.EndInactiveCoroutines();
            }
        }

        internal void SetActiveRaw(bool value)
        {
            active = value;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
            {
                foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(behaviour, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            // This stub has no check for an inactive object; Unity refuses to start a coroutine on
            // an inactive GameObject and logs an error.
            Coroutine coroutine = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine != null)
            {
                coroutine.done = true;
            }
        }
    }

    /// <summary>Position is the world position: the parent's position plus localPosition.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent => parentTransform;
        /// <summary>
        /// This stub always gives world up; Unity's up turns with the transform's rotation.
        /// </summary>
        public Vector3 up => new Vector3(0, 1, 0);
        public int childCount => children.Count;

        public Vector3 position
        {
            // This stub only adds positions; Unity's world position also applies the parents'
            // rotation and scale.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Keeps localPosition, as Instantiate with a parent does.</summary>
        public void SetParent(Transform newParent)
        {
            // Unity's one-argument SetParent keeps the world position and changes localPosition;
            // this stub keeps localPosition, so the world position moves with the new parent.
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }
}
