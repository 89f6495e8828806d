// Stands in for the Unity engine's player: the scene, the frame loop, trigger contacts, coroutines and
// pointer events, driven by a host (the example or the tests).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// What the engine's player does for a host: scenes and assets registered by name, frames run,
    /// pointer and keys delivered.
    /// </summary>
    public static class Engine
    {
        /// <summary>
        /// Unity's default contact offset: boxes this close count as touching.
        /// </summary>
        const float contactOffset = 0.01f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<Routine> routines = new List<Routine>();
        static List<(GameObject, GameObject)> contacts = new List<(GameObject, GameObject)>();
        static IDragHandler dragTarget;
        static IPointerUpHandler upTarget;
        static Vector2 pointer;
        static int frame;
        static bool building;
        internal static string sceneToLoad;

        internal static double time => frame * (double)Time.deltaTime;

        /// <summary>
        /// The root objects of the scene, in hierarchy order.
        /// </summary>
        public static IEnumerable<Transform> Roots => roots;

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>
        /// Registers an asset under a Resources path; a GameObject becomes a prefab, out of the scene.
        /// </summary>
        public static void AddAsset(string path, Object asset)
        {
            if (asset is GameObject prefab)
                roots.Remove(prefab.transform);
            if (!assets.ContainsKey(path))
                assets[path] = new List<Object>();
            assets[path].Add(asset);
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad, builds the scene, then runs Awake of
        /// every active component.
        /// </summary>
        public static void LoadScene(string name)
        {
            sceneToLoad = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' is not registered");
                return;
            }
            roots.RemoveAll(root => !root.gameObject.keep);
            building = true;
            build();
            building = false;
            foreach (Transform root in roots.ToList())
                Wake(root.gameObject);
        }

        /// <summary>
        /// One frame: Start, FixedUpdate, trigger messages, Update, coroutines, LateUpdate, then
        /// destroys and a requested scene load.
        /// </summary>
        public static void Frame()
        {
            frame++;
            foreach (MonoBehaviour script in Scripts())
            {
                if (!script.started && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Send(script, "Start");
                }
            }
            Broadcast("FixedUpdate");
            Step();
            Broadcast("Update");
            foreach (Routine routine in routines.ToList())
            {
                if (!InScene(routine.owner.gameObject))
                    routines.Remove(routine);
                else if (time >= routine.resumeAt - 1e-6)
                    Advance(routine);
            }
            Broadcast("LateUpdate");
            foreach (GameObject gone in toDestroy)
                gone.transform.Siblings().Remove(gone.transform);
            toDestroy.Clear();
            keys.Clear();
            if (sceneToLoad != null)
                LoadScene(sceneToLoad);
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Ceiling(seconds / Time.deltaTime - 1e-3); i++)
                Frame();
        }

        public static void PressKey(KeyCode key) => keys.Add(key);

        /// <summary>
        /// Sends OnPointerDown to the topmost active Image, RawImage or Text under the point, or the
        /// nearest parent that handles it; drag and release go where the press found their handlers.
        /// </summary>
        public static void Press(Vector2 point)
        {
            pointer = point;
            GameObject hit = Active().LastOrDefault(g => g.GetComponent<Graphic>() is Graphic drawn && drawn.enabled && Touch(Box(g), new Rect(point.x, point.y, 0, 0), 0));
            dragTarget = hit?.transform.GetComponentInParent<IDragHandler>();
            upTarget = hit?.transform.GetComponentInParent<IPointerUpHandler>();
            IPointerDownHandler downTarget = hit?.transform.GetComponentInParent<IPointerDownHandler>();
            Call(() => downTarget?.OnPointerDown(new PointerEventData { position = point }));
        }

        public static void Drag(Vector2 point)
        {
            pointer = point;
            Call(() => dragTarget?.OnDrag(new PointerEventData { position = point }));
        }

        public static void Release()
        {
            IPointerUpHandler target = upTarget;
            dragTarget = null;
            upTarget = null;
            Call(() => target?.OnPointerUp(new PointerEventData { position = pointer }));
        }

        internal static List<GameObject> Subtree(GameObject top)
        {
            List<GameObject> found = new List<GameObject> { top };
            foreach (Transform child in top.transform)
                found.AddRange(Subtree(child.gameObject));
            return found;
        }

        /// <summary>
        /// Objects active up all their parents, in hierarchy (drawing) order.
        /// </summary>
        internal static List<GameObject> Active()
        {
            return roots.ToList().SelectMany(root => Subtree(root.gameObject)).Where(g => g.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Runs Awake once on each script of the active objects under top.
        /// </summary>
        internal static void Wake(GameObject top)
        {
            if (building)
                return;
            foreach (GameObject g in Subtree(top).Where(g => g.activeInHierarchy))
            {
                foreach (MonoBehaviour script in g.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
                {
                    script.awoken = true;
                    Send(script, "Awake");
                }
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine started = new Routine { owner = owner, body = routine };
            routines.Add(started);
            Advance(started);
        }

        static void Advance(Routine routine)
        {
            bool more = false;
            Call(() => more = routine.body.MoveNext());
            if (!more)
                routines.Remove(routine);
            else if (routine.body.Current is WaitForSeconds wait)
                routine.resumeAt = time + wait.seconds;
            else
                routine.resumeAt = time + Time.deltaTime / 2;
        }

        static List<MonoBehaviour> Scripts() => Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.started && script.gameObject.activeInHierarchy)
                    Send(script, message);
            }
        }

        /// <summary>
        /// Trigger messages for every two active colliders whose boxes overlap or touch: Enter on the
        /// first step, Stay after, Exit when they part; each to the scripts of both objects.
        /// </summary>
        static void Step()
        {
            List<GameObject> colliders = Active().Where(g => g.GetComponent<Collider2D>() != null).ToList();
            List<(GameObject, GameObject)> now = new List<(GameObject, GameObject)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Touch(Box(colliders[i]), Box(colliders[j]), contactOffset))
                        now.Add((colliders[i], colliders[j]));
                }
            }
            foreach ((GameObject a, GameObject b) in now)
                Trigger(Touching(contacts, a, b) ? "OnTriggerStay2D" : "OnTriggerEnter2D", a, b);
            foreach ((GameObject a, GameObject b) in contacts)
            {
                if (!Touching(now, a, b) && a.activeInHierarchy && b.activeInHierarchy && InScene(a) && InScene(b))
                    Trigger("OnTriggerExit2D", a, b);
            }
            contacts = now;
        }

        static bool Touching(List<(GameObject, GameObject)> pairs, GameObject a, GameObject b)
        {
            return pairs.Contains((a, b)) || pairs.Contains((b, a));
        }

        static void Trigger(string message, GameObject a, GameObject b)
        {
            foreach ((GameObject self, GameObject other) in new[] { (a, b), (b, a) })
            {
                foreach (MonoBehaviour script in self.components.OfType<MonoBehaviour>().Where(s => s.started).ToList())
                    Send(script, message, other.GetComponent<Collider2D>());
            }
        }

        static Rect Box(GameObject g)
        {
            RectTransform t = (RectTransform)g.transform;
            Rect r = t.rect;
            return new Rect(t.position.x + r.x, t.position.y + r.y, r.width, r.height);
        }

        static bool Touch(Rect a, Rect b, float slack)
        {
            return a.x <= b.x + b.width + slack && b.x <= a.x + a.width + slack
                && a.y <= b.y + b.height + slack && b.y <= a.y + a.height + slack;
        }

        static bool InScene(GameObject g)
        {
            Transform t = g.transform;
            while (t.parent != null)
                t = t.parent;
            return roots.Contains(t);
        }

        /// <summary>
        /// Calls a script's method by name, private ones included; an exception is logged and the
        /// frame goes on, as in the engine.
        /// </summary>
        static void Send(MonoBehaviour script, string message, object argument = null)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                Call(() => method.Invoke(script, argument == null ? null : new[] { argument }));
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
            }
        }

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }
    }
}
