// Stand-in for the game engine's player loop: the scene's objects, Awake/Start/Update/LateUpdate/
// FixedUpdate, coroutines, Instantiate and Destroy, scene loading, plain 2D trigger physics and
// animator clips. The host (the start program or a test) registers the scenes, loads one and runs
// frames; this class is the host's side of the engine and is not called by the game's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static readonly Dictionary<int, Action> scenesByIndex = new Dictionary<int, Action>();
        static readonly Dictionary<string, int> sceneIndexByName = new Dictionary<string, int>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int loading;
        static int? pendingScene;

        /// <summary>One line of what the player sees or hears.</summary>
        public static void Print(string line) => Console.WriteLine(line);

        /// <summary>The scene's objects, prefabs left out.</summary>
        internal static IEnumerable<GameObject> Scene() => objects.Where(g => !g.destroyed && !g.isPrefab);

        public static IEnumerable<GameObject> SceneObjects => Scene().ToList();

        public static int ActiveScene { get; private set; } = -1;

        public static void RegisterScene(int index, string name, Action build)
        {
            scenesByIndex[index] = build;
            sceneIndexByName[name] = index;
        }

        /// <summary>Stand-ins of services that keep state for the running program forget it on a Reset.</summary>
        public static event Action Resetting;

        /// <summary>Forgets every object, coroutine and input: a fresh start of the player.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            touching.Clear();
            pendingScene = null;
            ActiveScene = -1;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Unload();
        }

        /// <summary>Marks an object tree as a prefab: outside the scene, no Awake, no Update.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (GameObject g in Tree(root)) g.isPrefab = true;
            return root;
        }

        internal static void Register(GameObject g) => objects.Add(g);

        internal static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (Transform child in root.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        internal static void LoadScene(int index)
        {
            if (!scenesByIndex.ContainsKey(index)) throw new ArgumentException("no scene " + index);
            pendingScene = index;
        }

        internal static void LoadScene(string name)
        {
            if (!sceneIndexByName.TryGetValue(name, out int index)) throw new ArgumentException("no scene " + name);
            pendingScene = index;
        }

        /// <summary>Loads a scene now, as the player does at its start.</summary>
        public static void Load(int index)
        {
            foreach (GameObject g in Scene().Where(g => g.transform.root.gameObject.persistent == false).ToList()) g.destroyed = true;
            objects.RemoveAll(g => g.destroyed);
            coroutines.RemoveAll(c => !c.owner);
            touching.Clear();
            ActiveScene = index;
            Print("scene: " + sceneIndexByName.First(p => p.Value == index).Key);
            loading++;
            try { scenesByIndex[index](); }
            finally { loading--; }
            foreach (GameObject g in Scene().ToList()) Awaken(g);
            foreach (GameObject g in Scene().Where(g => g.transform.parent == null).ToList()) PlayDefaultStates(g);
        }

        /// <summary>Animators start their default state when their object becomes active, as the engine's do.</summary>
        internal static void PlayDefaultStates(GameObject root)
        {
            if (loading > 0 || root.isPrefab || !root.activeInHierarchy) return;
            foreach (Animator a in root.GetComponentsInChildren<Animator>())
                if (a.defaultState != null) a.Play(a.defaultState);
        }

        /// <summary>Awake for the components of an active scene object that have not had it.</summary>
        internal static void Awaken(GameObject root)
        {
            if (loading > 0 || root.isPrefab || !root.activeInHierarchy) return;
            foreach (GameObject g in Tree(root))
            {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (b.awoken || !b) continue;
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        static bool Live(MonoBehaviour b) => b && b.awoken && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.isPrefab;

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.Advance(FrameTime);
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!Live(b) || b.started) continue;
                b.started = true;
                object r = Call(b, "Start");
                if (r is IEnumerator e) StartCoroutine(b, e, "Start");
            }
            if (Time.deltaTime > 0)
            {
                // FixedUpdate and the physics step run once per frame with the frame's delta time,
                // where Unity runs them at a fixed rate, zero or several times in one frame.
                foreach (MonoBehaviour b in Behaviours()) if (Live(b) && b.started) Call(b, "FixedUpdate");
                Physics();
            }
            foreach (MonoBehaviour b in Behaviours()) if (Live(b) && b.started) Call(b, "Update");
            RunCoroutines();
            foreach (Animator a in Components<Animator>()) if (a.enabled && a.gameObject.activeInHierarchy) a.Advance();
            foreach (MonoBehaviour b in Behaviours()) if (Live(b) && b.started) Call(b, "LateUpdate");
            Input.EndFrame();
            EndOfFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = (int)Math.Round(seconds / FrameTime); i < n; i++) Frame();
        }

        static void EndOfFrame()
        {
            foreach (Object o in toDestroy.ToList())
            {
                if (o is GameObject g)
                {
                    foreach (GameObject d in Tree(g)) d.destroyed = true;
                    g.transform.parentValue?.children.Remove(g.transform);
                }
                else if (o is Component c) c.removed = true;
            }
            toDestroy.Clear();
            objects.RemoveAll(g => g.destroyed);
            if (pendingScene is int index)
            {
                pendingScene = null;
                Load(index);
            }
        }

        static List<MonoBehaviour> Behaviours() => Components<MonoBehaviour>();

        static List<T> Components<T>() => Scene().SelectMany(g => g.components.OfType<T>()).ToList();

        internal static void Destroy(Object o) => toDestroy.Add(o);

        /// <summary>A method of the script's class or its bases, private ones too.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        static object Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>Calls the method on every script of the object that has it, as the engine's messages do.</summary>
        public static void SendMessage(GameObject g, string method, object arg = null)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                if (b && FindMethod(b.GetType(), method) != null) Call(b, method, arg);
        }

        public static void PauseApplication(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours()) if (Live(b)) Call(b, "OnApplicationPause", paused);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine(owner, routine, name);
            Step(c);
            if (!c.done) coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.Where(c => which(c))) c.done = true;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            object y = c.routine.Current;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction)) y = StartCoroutine(c.owner, nested, null);
            c.waitingFor = y;
            if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
        }

        static bool Waiting(Coroutine c)
        {
            switch (c.waitingFor)
            {
                case WaitForSeconds _: return Time.time < c.resumeAt;
                case Coroutine inner: return !inner.done;
                case CustomYieldInstruction y: return y.keepWaiting;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (!Waiting(c)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Instantiate: a deep copy of the object tree and its components' serialized fields.

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = GameObjectOf(original);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (position is Vector3 p) copy.transform.position = p;
            if (rotation is Quaternion q) copy.transform.rotation = q;
            Awaken(copy);
            PlayDefaultStates(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, (Transform)source.transform.CloneFor(null));
            copy.transform.gameObjectValue = copy;
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (Component c in source.components.Skip(1).Where(c => !c.removed))
            {
                Component cc = c.CloneFor(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (script && t == typeof(MonoBehaviour)) break;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (script && !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return !ReferenceEquals(o, null) && map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Remap(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(Remap(item, map));
                    return newList;
                // Fields holding plain serializable classes are not copied here, so the clone
                // shares the original's object, where Unity gives the clone its own copy.
                default: return value;
            }
        }

        // Physics: Rigidbody2D velocity moves its object; overlapping colliders get trigger messages.

        static void Physics()
        {
            foreach (Rigidbody2D body in Components<Rigidbody2D>())
                if (body.gameObject.activeInHierarchy) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            List<Collider2D> colliders = Components<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            // Every overlapping pair on different objects gets trigger messages, whether or not
            // either collider is a trigger or has a Rigidbody2D, and no collision messages are
            // ever sent, while Unity needs a trigger and a Rigidbody2D in the pair and sends
            // OnCollision messages for solid contacts.
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && colliders[i].Overlaps(colliders[j]))
                        now.Add((colliders[i], colliders[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) Trigger(pair, "OnTriggerEnter2D");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Trigger(pair, "OnTriggerExit2D");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Trigger((Collider2D a, Collider2D b) pair, string message)
        {
            if (pair.a) SendMessage(pair.a.gameObject, message, pair.b);
            if (pair.b) SendMessage(pair.b.gameObject, message, pair.a);
        }

        /// <summary>The topmost active collider at a world point, for a tap.</summary>
        internal static IEnumerable<Collider2D> CollidersAt(Vector2 point)
            => Components<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy && c.Contains(point));
    }
}
