// Stand-in for the Unity engine: the host loop. It loads scenes that the start registers, runs fixed
// frames (Start, Update, coroutines, 2D triggers, destroys, scene load), and calls the scripts' messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> live = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> pendingDestroys = new List<(Object, double)>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly bool[,] ignoredLayers = new bool[32, 32];
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();
        internal static string activeScene;
        internal static string pendingScene;
        internal static double time;
        static int frameCount;
        static bool loading;

        /// <summary>The start registers how each named scene is built.</summary>
        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>Clears every object, kept ones too, resets time and loads the first scene.</summary>
        public static void Boot(string scene)
        {
            foreach (GameObject obj in objects.ToList())
            {
                DestroyNow(obj);
            }
            coroutines.Clear();
            pendingDestroys.Clear();
            keys.Clear();
            touching.Clear();
            time = 0;
            frameCount = 0;
            Time.timeScale = 1;
            Application.quitRequested = false;
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);
            Load(scene);
        }

        /// <summary>Marks an object and its children as a prefab asset: outside every scene.</summary>
        public static GameObject MakeAsset(GameObject obj)
        {
            obj.isAsset = true;
            objects.Remove(obj);
            live.RemoveAll(c => c.gameObject == obj);
            foreach (Transform child in obj.transform.children)
            {
                MakeAsset(child.gameObject);
            }
            return obj;
        }

        /// <summary>The key is down for the next frame only.</summary>
        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameStep) && !Application.quitRequested; i++)
            {
                Frame();
            }
        }

        /// <summary>Components of type T on active scene objects, in creation order.</summary>
        public static List<T> Active<T>()
        {
            return live.Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToList();
        }

        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameStep * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>())
            {
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Active<MonoBehaviour>())
            {
                if (Runs(behaviour) && behaviour.started)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (!coroutine.done && coroutine.frame < frameCount && time >= coroutine.resumeAt - 1e-6)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            Physics();
            foreach ((Object obj, double at) in pendingDestroys.Where(d => d.at <= time + 1e-6).ToList())
            {
                pendingDestroys.Remove((obj, at));
                if (obj is GameObject gameObject && !gameObject.destroyed)
                {
                    DestroyNow(gameObject);
                }
            }
            if (pendingScene != null)
            {
                foreach (GameObject obj in objects.Where(o => !o.kept && o.transform.parent == null).ToList())
                {
                    DestroyNow(obj);
                }
                Load(pendingScene);
            }
            keys.Clear();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy;
        }

        static void Load(string scene)
        {
            pendingScene = null;
            activeScene = scene;
            loading = true;
            scenes[scene]();
            loading = false;
            Awaken();
        }

        /// <summary>Runs Awake, in creation order, for every active component that has not had it.</summary>
        internal static void Awaken()
        {
            if (loading)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in live.OfType<MonoBehaviour>().ToList())
            {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        internal static void Send(MonoBehaviour behaviour, string message, object value = null)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // The engine logs a script's exception and goes on with the frame.
                Console.Error.WriteLine($"{type.Name}.{message}: {e.InnerException}");
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                {
                    coroutine.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Coroutine of {coroutine.owner.GetType().Name}: {e}");
                coroutine.done = true;
                return;
            }
            coroutine.frame = frameCount;
            coroutine.resumeAt = coroutine.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
        }

        internal static void EndInactiveCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
            }
        }

        static void DestroyNow(GameObject obj)
        {
            foreach (Transform child in obj.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            obj.destroyed = true;
            obj.components.ForEach(c => c.destroyed = true);
            obj.transform.SetParent(null);
            objects.Remove(obj);
            live.RemoveAll(c => c.gameObject == obj);
            EndInactiveCoroutines();
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, copies);
            copy.transform.SetParent(parent);
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
            }
            // References inside the copied hierarchy point at the copies, as in the engine.
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object reference && copies.TryGetValue(reference, out Object replacement))
                        {
                            field.SetValue(component, replacement);
                        }
                    }
                }
            }
            Awaken();
            return (T)copies[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.SetActiveRaw(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(c => c is not Transform))
            {
                Component clone = (Component)component.CloneShallow();
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awoken = false;
                    behaviour.started = false;
                }
                copy.Attach(clone);
                copies[component] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        /// <summary>Moves bodies, then sends OnTriggerEnter2D to both objects of each pair of circles that begin to overlap.</summary>
        static void Physics()
        {
            foreach (Rigidbody2D body in Active<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            List<Collider2D> colliders = Active<Collider2D>();
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (!Touchable(a) || !Touchable(b) || ignoredLayers[a.gameObject.layer, b.gameObject.layer])
                    {
                        continue;
                    }
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    float dx = pa.x - pb.x, dy = pa.y - pb.y, reach = a.radius + b.radius;
                    if (dx * dx + dy * dy > reach * reach)
                    {
                        continue;
                    }
                    now.Add((a.id, b.id));
                    if (!touching.Contains((a.id, b.id)))
                    {
                        a.gameObject.SendMessage("OnTriggerEnter2D", b);
                        b.gameObject.SendMessage("OnTriggerEnter2D", a);
                    }
                }
            }
            touching = now;
        }

        static bool Touchable(Collider2D collider)
        {
            return collider.enabled && !collider.destroyed && collider.gameObject.activeInHierarchy;
        }
    }
}
