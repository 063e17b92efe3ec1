// Stand-in for the Unity engine, which can't run here: the player loop. Scenes registered by name
// in build order, messages found by name, the fixed 1/60 s frame, Instantiate's hierarchy copy,
// deferred Destroy and a simple trigger physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame lasts exactly this long, unlike Unity, where the frame time is measured and
        /// varies.
        /// </summary>
        public const float Step = 1f / 60f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool playing;
        internal static bool building;
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int activeScene = -1;
        private static int pendingScene = -1;
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>Set by Application.Quit; the host stops when it is.</summary>
        public static bool Quitting { get; internal set; }

        internal class InvokeEntry
        {
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        /// <summary>Registers a scene in build order; its builder makes the scene's objects.</summary>
        public static void RegisterScene(string name, Action builder)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, builder));
        }

        internal static void RequestScene(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build");
            pendingScene = index;
        }

        internal static int SceneIndex(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) throw new ArgumentException("Scene '" + name + "' is not in the build");
            return index;
        }

        /// <summary>The active objects of the loaded scene and the kept ones, depth first in creation order.</summary>
        public static IEnumerable<GameObject> WorldObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToList()) Walk(root, list);
            return list;
        }

        private static void Walk(GameObject go, List<GameObject> list)
        {
            if (!go || !go.activeSelf) return;
            list.Add(go);
            foreach (Transform child in go.transform) Walk(child.gameObject, list);
        }

        internal static bool InWorld(GameObject go) { return playing && !go.transform.root.gameObject.asset; }

        internal static void Awaken(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
        }

        internal static void AwakeAll(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Awaken(c);
            foreach (Transform child in go.transform) AwakeAll(child.gameObject);
        }

        private static IEnumerable<T> Active<T>() where T : Component
        {
            return WorldObjects().SelectMany(go => go.components.OfType<T>().Where(c => Object.Alive(c)).ToList()).ToList();
        }

        /// <summary>The enabled behaviours on one object that have had their Start.</summary>
        private static List<MonoBehaviour> Started(GameObject go)
        {
            return go.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.started).ToList();
        }

        private static IEnumerable<MonoBehaviour> Running()
        {
            return Active<MonoBehaviour>().Where(b => b.enabled && b.started);
        }

        /// <summary>Calls a message by name, private or public, if the behaviour has one.</summary>
        public static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (!Object.Alive(b)) return;
            string key = b.GetType().FullName + "." + message;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = b.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + b.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        /// <summary>Runs one frame of 1/60 s in the order the engine does.</summary>
        public static void Frame()
        {
            playing = true;
            Time.Advance();
            Input.NextFrame();
            if (pendingScene >= 0) LoadPending();

            foreach (MonoBehaviour b in Active<MonoBehaviour>().Where(b => b.enabled && b.awoken && !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }
            // Trigger checks run once per frame while timeScale is above zero, and FixedUpdate is
            // never sent, unlike Unity, which steps physics on its own fixed timestep and calls
            // FixedUpdate there.
            if (Time.timeScale > 0f) Physics();
            foreach (MonoBehaviour b in Running().ToList()) if (b.enabled) Send(b, "Update");
            foreach (MonoBehaviour b in Active<MonoBehaviour>().ToList()) TickInvokes(b);
            foreach (MonoBehaviour b in Active<MonoBehaviour>().ToList()) foreach (Coroutine co in b.coroutines.ToList()) co.Tick();
            List<Animator> animators = Active<Animator>().Where(a => a.enabled).ToList();
            foreach (Animator a in animators)
            {
                try { a.Evaluate(); }
                catch (Exception e) { Console.WriteLine("Exception in the state machine of " + a.name + ": " + e); }
            }
            foreach (Animator a in animators)
                foreach (MonoBehaviour b in Started(a.gameObject)) Send(b, "OnAnimatorIK", 0);
            foreach (MonoBehaviour b in Running().ToList()) if (b.enabled) Send(b, "LateUpdate");
            GUI.labels.Clear();
            foreach (MonoBehaviour b in Running().ToList()) if (b.enabled) Send(b, "OnGUI");
            DestroyQueued();
        }

        private static void TickInvokes(MonoBehaviour b)
        {
            foreach (InvokeEntry e in b.invokes.ToList())
            {
                while (!e.cancelled && Object.Alive(b) && e.due <= Time.timeExact + 1e-6)
                {
                    if (e.repeat < 0f) { e.cancelled = true; b.invokes.Remove(e); }
                    else e.due += Math.Max(e.repeat, Step);
                    Send(b, e.method);
                }
            }
        }

        private static void LoadPending()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject root in roots.ToList()) if (!root.kept) DestroyNow(root);
            activeScene = index;
            Console.WriteLine("scene " + scenes[index].Key);
            int before = roots.Count;
            building = true;
            try { scenes[index].Value(); }
            finally { building = false; }
            foreach (GameObject root in roots.Skip(before).ToList()) AwakeAll(root);
        }

        private static void DestroyQueued()
        {
            List<Object> queue = destroyQueue.ToList();
            destroyQueue.Clear();
            foreach (Object o in queue)
            {
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && Object.Alive(c))
                {
                    if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else o.destroyed = true;
            }
        }

        private static void DestroyNow(GameObject go)
        {
            if (!Object.Alive(go)) return;
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        /// <summary>
        /// Sends OnTriggerStay each frame to both sides of every overlapping pair of colliders on
        /// different layers, and OnTriggerExit once a pair parts.
        /// </summary>
        private static void Physics()
        {
            List<Collider> colliders = Active<Collider>().Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Pairs on the same layer never meet, and no trigger flag or Rigidbody is
                    // needed, unlike Unity, which follows the layer collision matrix (where a
                    // layer meets itself by default) and sends trigger messages only when a
                    // trigger collider and a Rigidbody are involved.
                    if (a.gameObject.layer == b.gameObject.layer || !a.Overlaps(b)) continue;
                    // No OnTriggerEnter is sent when a pair first meets, unlike Unity, so the
                    // first message a new pair gets is OnTriggerStay.
                    now.Add((a, b));
                    Message(a, b, "OnTriggerStay");
                    Message(b, a, "OnTriggerStay");
                }
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (now.Contains((a, b)) || !Object.Alive(a) || !Object.Alive(b)) continue;
                Message(a, b, "OnTriggerExit");
                Message(b, a, "OnTriggerExit");
            }
            touching = now;
        }

        private static void Message(Collider target, Collider other, string message)
        {
            foreach (MonoBehaviour b in Started(target.gameObject)) Send(b, message, other);
        }

        /// <summary>
        /// Copies a GameObject hierarchy; each component's fields are copied and references inside
        /// the hierarchy point at the copies. Awake runs on the copies once all are made.
        /// </summary>
        internal static GameObject Copy(GameObject source, Vector3 position, Quaternion rotation)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            bool wasBuilding = building;
            building = true;
            GameObject copy = CopyTree(source, null, map);
            building = wasBuilding;
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                    ((Component)pair.Value).OnCopied();
                }
            }
            if (InWorld(copy) && !building) AwakeAll(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            if (!source.activeSelf) go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.gameObject = go;
                go.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every instance field except NonSerialized and readonly ones is copied,
                    // private ones included. Arrays, lists and other objects are shared by
                    // reference unless they lie in the copied hierarchy. This is unlike Unity's
                    // Instantiate, which copies only serialized fields and gives the copy its own
                    // arrays, lists and serializable objects.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    object value = f.GetValue(from);
                    if (value != null && map.TryGetValue(value, out object mapped)) value = mapped;
                    f.SetValue(to, value);
                }
            }
        }
    }
}
