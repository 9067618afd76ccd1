// Stand-in for the Unity engine's player loop, coroutines, invokes, Instantiate and scene
// loading. Host is not Unity API: it is the host's part, which runs a frame (Frame) and resets
// everything between tests (Reset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal enum Phase { Idle, Update, EndOfFrame }

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double next;
            public float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<KeyValuePair<string, AsyncOperation>> asyncLoads = new List<KeyValuePair<string, AsyncOperation>>();
        internal static string pendingScene;
        internal static string activeScene = "";
        internal static double time;
        internal static int frame;
        internal static Phase phase;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        static Host() { Reset(); }

        /// <summary>Destroys every object and sets the engine back to a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            invokes.Clear();
            asyncLoads.Clear();
            pendingScene = null;
            activeScene = "";
            time = 0;
            frame = 0;
            phase = Phase.Idle;
            Time.deltaTime = 0;
            string root = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
            Application.Reset(root);
            PlayerPrefs.Reset();
            Input.Reset();
            Screen.Reset();
            WebCamTexture.devices = new WebCamDevice[0];
            SceneManager.sceneLoaded = null;
        }

        /// <summary>Makes a prefab: an object kept out of the scene, to be instantiated.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.asset = true;
            return go;
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            frame++;
            time += deltaTime;
            Time.deltaTime = deltaTime;
            Input.BeginFrame();
            phase = Phase.Update;
            // This loop never sends FixedUpdate or LateUpdate, unlike Unity's player loop, and
            // runs no physics step.
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (MonoBehaviour b in live)
                if (b.started && b.isActiveAndEnabled) Send(b, "Update");
            Resume(false);
            foreach (Invocation i in invokes.ToArray())
            {
                if (!i.owner) invokes.Remove(i);
                else if (time >= i.next)
                {
                    i.next += i.rate;
                    Send(i.owner, i.method);
                }
            }
            phase = Phase.EndOfFrame;
            Resume(true);
            ProcessDestroys();
            // A load finishes on the first frame its allowSceneActivation is true, with no loading
            // time and no progress before that, where Unity loads over several frames and holds
            // progress at 0.9 while activation is off.
            foreach (var load in asyncLoads.ToArray())
                if (load.Value.allowSceneActivation)
                {
                    pendingScene = load.Key;
                    asyncLoads.Remove(load);
                    load.Value.progress = 1f;
                    load.Value.isDone = true;
                }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject go in SceneObjects())
                    if (go.transform.parent == null && !go.keep) DestroyNow(go);
                activeScene = scene;
                if (SceneManager.sceneLoaded != null) SceneManager.sceneLoaded(new Scene(scene), LoadSceneMode.Single);
                ProcessDestroys();
            }
            phase = Phase.Idle;
        }

        /// <summary>Runs frames until the condition holds or the count runs out; true if it held.</summary>
        public static bool FramesUntil(Func<bool> condition, int maxFrames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) Frame(deltaTime);
            return condition();
        }

        internal static List<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.destroyed && !o.IsAsset).ToList();
        }

        static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message by name; one that returns IEnumerator runs as a coroutine.</summary>
        internal static bool Send(Behaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name, args.Length);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, args);
                if (result is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
            }
            return true;
        }

        internal static void Awaken(Component c)
        {
            var b = c as Behaviour;
            if (b == null || b.awoken) return;
            b.awoken = true;
            Send(b, "Awake");
            if (b.isEnabled && !b.destroyed && b.go.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (Component c in go.components.ToArray())
            {
                var b = c as Behaviour;
                if (b == null) continue;
                if (nowActive && !b.awoken) Awaken(b);
                else if (b.isEnabled && b.awoken) Send(b, nowActive ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.go.active) ActivationChanged(child.go, nowActive);
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object o = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && !c.destroyed)
                {
                    SendOnDestroy(c);
                    c.destroyed = true;
                    c.go.components.Remove(c);
                }
                else o.destroyed = true;
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.go);
            // Each behaviour gets its OnDestroy while the object's other components can still be
            // reached; only then do they all go.
            foreach (Component c in go.components.ToArray()) SendOnDestroy(c);
            foreach (Component c in go.components) c.destroyed = true;
            go.destroyed = true;
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void SendOnDestroy(Component c)
        {
            var b = c as Behaviour;
            if (b != null && b.awoken)
            {
                if (b.isActiveAndEnabled) Send(b, "OnDisable");
                Send(b, "OnDestroy");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogError(e.ToString());
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = y;
                co.atEndOfFrame = y is WaitForEndOfFrame;
                co.waitFrame = co.atEndOfFrame && phase == Phase.Update ? frame : frame + 1;
                var seconds = y as WaitForSeconds;
                co.waitTime = seconds == null ? 0 : time + seconds.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (frame < co.waitFrame) return false;
            if (co.wait is WaitForSeconds) return time >= co.waitTime;
            if (co.wait is Coroutine c) return c.done;
            if (co.wait is AsyncOperation a) return a.isDone;
            if (co.wait is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && (!co.owner || !co.owner.go.activeInHierarchy)) co.done = true;
                if (!co.done && co.atEndOfFrame == endOfFrame && Ready(co)) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return (T)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            Transform ct = copy.transform;
            if (parent != null)
            {
                ct.parentT = parent;
                parent.children.Add(ct);
            }
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation.Value;
            }
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            Transform st = source.transform;
            if (st is RectTransform rt) copy.transform.ToRect().sizeDelta = rt.sizeDelta;
            Transform ct = copy.transform;
            ct.localPos = st.localPos;
            ct.localRot = st.localRot;
            ct.localScl = st.localScl;
            map[source] = copy;
            map[st] = ct;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(n);
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                map[c] = n;
            }
            foreach (Transform child in st.children)
            {
                Transform cc = CloneTree(child.go, map).transform;
                cc.parentT = ct;
                ct.children.Add(cc);
            }
            return copy;
        }

        /// <summary>Copies the serialized fields (public or [SerializeField]), pointing references
        /// inside the cloned hierarchy at their clones.</summary>
        static void CopyFields(Component source, Object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(target, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object, mapped;
            if (o != null) return map.TryGetValue(o, out mapped) ? mapped : value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list) copy.Add(Remap(e, map));
                return copy;
            }
            // Any other reference value, such as an instance of a plain serializable class, is
            // passed on as is, so the original and the clone share it, whereas Unity's Instantiate
            // gives the clone its own copy of such serialized data.
            return value;
        }
    }
}
