// Stand-in for the Unity engine's player loop: the registry of live objects, the frame (FixedUpdate with
// trigger contacts, Start, Update, coroutines, Invoke, LateUpdate, end of frame, deferred Destroy, scene
// load) and the game clock. The host program (start/) calls EngineHost.Frame() once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal object waitingOn;
        internal float resumeTime;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < until;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> doneCheck;
        internal Func<float> progressCheck;
        public bool isDone => doneCheck == null || doneCheck();
        public float progress => isDone ? 1f : progressCheck?.Invoke() ?? 0f;
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// The priority is stored but not read here. In Unity it orders the pending asynchronous
        /// operations.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else EngineHost.WhenDone(() => isDone, () => value(this)); }
            // Removing a handler does nothing in this stub, so a handler once added still runs
            // when the operation completes. In Unity, -= takes the handler off the completed
            // event.
            remove { }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// Nothing here reads fixedDeltaTime, because Frame runs FixedUpdate at most once per
        /// frame. Unity runs FixedUpdate as many times per frame as fixedDeltaTime steps fit into
        /// the time that has passed.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 1f / 60f;
        /// <summary>
        /// Frame sets fixedTime to a copy of time on each frame that runs the fixed phase. Unity
        /// instead advances fixedTime in steps of fixedDeltaTime.
        /// </summary>
        public static float fixedTime { get; internal set; }
        public static float fixedUnscaledTime => unscaledTime;
        /// <summary>
        /// smoothDeltaTime returns the raw deltaTime here. Unity smooths this value over several
        /// frames.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// maximumDeltaTime is stored but not read here. Each frame is FrameLength times timeScale
        /// long, so there is no measured frame time for Unity's cap to clip.
        /// </summary>
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        /// <summary>
        /// realtimeSinceStartup follows the simulated unscaled clock, which moves only when Frame
        /// runs, not the wall clock as in Unity. A WaitForSecondsRealtime(1) therefore ends after
        /// 60 calls to Frame, however long those calls take in real time.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time - EngineHost.levelLoadTime;
        public static int frameCount { get; internal set; }
        public static int captureFramerate { get; set; }
    }

    public static class EngineHost
    {
        /// <summary>The length of one frame of game time.</summary>
        public const float FrameLength = 1f / 60f;
        internal static float levelLoadTime;
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<(Func<bool> cond, Action act)> waiters = new List<(Func<bool>, Action)>();
        static readonly Queue<Action> mainThreadQueue = new Queue<Action>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static bool inEndOfFrame;
        class Invocation { public MonoBehaviour target; public string method; public float at; public float repeat; }

        /// <summary>Host hook: when set, a GameObject standing for unwritten scene content answers GetComponent
        /// for a type it lacks with a new blank component.</summary>
        public static Func<GameObject, Type, Component> PlaceholderProvider;
        public static Action<string> Output = s => Console.WriteLine(s);

        internal static void Register(GameObject go) { lock (all) all.Add(go); }
        public static IEnumerable<GameObject> AllGameObjects() { lock (all) return all.Where(g => !g.destroyed).ToArray(); }
        internal static Component PlaceholderComponent(GameObject go, Type type) => go.placeholder ? PlaceholderProvider?.Invoke(go, type) : null;

        /// <summary>Runs an action on the game's frame loop (safe to call from other threads).</summary>
        public static void RunOnMainThread(Action action) { lock (mainThreadQueue) mainThreadQueue.Enqueue(action); }
        internal static void WhenDone(Func<bool> cond, Action act) => waiters.Add((cond, act));

        internal static void ComponentAdded(Component c)
        {
            var go = c.gameObject;
            if (c is MonoBehaviour mb && go.activeInHierarchy)
            {
                go.awoken = true;
                Awaken(mb);
            }
        }
        static void Awaken(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awakeCalled) { mb.awakeCalled = true; Messages.Call(mb, "Awake"); }
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) { Messages.Call(mb, "OnEnable"); QueueStart(mb); }
        }
        internal static void QueueStart(MonoBehaviour mb) { if (!mb.startCalled && !startQueue.Contains(mb)) startQueue.Add(mb); }

        /// <summary>Awake and OnEnable for every behaviour of a newly built hierarchy (scene or Instantiate).</summary>
        public static void Activate(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            var behaviours = new List<MonoBehaviour>();
            void Walk(GameObject g)
            {
                if (!g.activeSelf) return;
                g.awoken = true;
                behaviours.AddRange(g.components.OfType<MonoBehaviour>());
                foreach (Transform t in g.transform) Walk(t.gameObject);
            }
            Walk(root);
            foreach (var mb in behaviours) if (!mb.awakeCalled && !mb.destroyed) { mb.awakeCalled = true; Messages.Call(mb, "Awake"); }
            foreach (var mb in behaviours) if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) { Messages.Call(mb, "OnEnable"); QueueStart(mb); }
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (nowActive) { Activate(go); return; }
            foreach (var mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!mb.awakeCalled) continue;
                bool wasActive = mb.gameObject == go || IsActiveIgnoring(mb.gameObject, go);
                if (!wasActive) continue;
                StopAllCoroutines(mb);
                if (mb.enabled) Messages.Call(mb, "OnDisable");
            }
        }
        static bool IsActiveIgnoring(GameObject g, GameObject changed)
        {
            for (var t = g.transform; t != null; t = t.parent)
                if (t.gameObject != changed && !t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, Time.time + delay));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Cast<Transform>().ToArray()) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c, go.activeInHierarchy);
                go.destroyed = true;
                go.transform.SetParent(null, false);
                lock (all) all.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject != null && c.gameObject.activeInHierarchy);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c, bool active)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopAllCoroutines(mb);
                CancelInvoke(mb, null);
                if (mb.awakeCalled)
                {
                    if (active && mb.enabled) Messages.Call(mb, "OnDisable");
                    Messages.Call(mb, "OnDestroy");
                }
            }
            if (c is Collider col) contacts.RemoveWhere(p => p.Item1 == col || p.Item2 == col);
            c.destroyed = true;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && (c.root == routine || c.stack.Contains(routine))).ToArray()) co.done = true;
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine) { if (routine != null) routine.done = true; }
        internal static void StopCoroutine(MonoBehaviour owner, string name)
        {
            // This stops any of the owner's coroutines whose iterator type name contains the name
            // in angle brackets. In Unity, the string overload stops only coroutines started with
            // the string overload of StartCoroutine.
            foreach (var co in coroutines.Where(c => c.owner == owner && c.root.GetType().Name.Contains("<" + name + ">")).ToArray()) co.done = true;
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner).ToArray()) co.done = true;
        }

        /// <summary>Advances a coroutine until it yields something to wait for.</summary>
        static void Step(Coroutine co)
        {
            co.waitingOn = null;
            while (!co.done)
            {
                if (co.owner.destroyed) { co.done = true; break; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; break; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                co.waitingOn = y ?? Frame_Next;
                break;
            }
            if (co.done) coroutines.Remove(co);
        }
        static readonly object Frame_Next = new object();

        static bool Ready(Coroutine co, string phase)
        {
            var w = co.waitingOn;
            switch (w)
            {
                case WaitForEndOfFrame _: return phase == "end";
                case WaitForFixedUpdate _: return phase == "fixed";
                case WaitForSeconds _: return phase == "update" && Time.time >= co.resumeTime;
                case CustomYieldInstruction c: return phase == "update" && !c.keepWaiting;
                case Coroutine other: return phase == "update" && other.done;
                case AsyncOperation op: return phase == "update" && op.isDone;
                default: return phase == "update";
            }
        }
        static void RunCoroutines(string phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) { coroutines.Remove(co); continue; }
                if (co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
                if (co.waitingOn != null && Ready(co, phase)) Step(co);
            }
        }

        // ---------- Invoke ----------
        internal static void Invoke(MonoBehaviour target, string method, float time, float repeat)
            => invocations.Add(new Invocation { target = target, method = method, at = Time.time + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour target, string method)
            => invocations.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour target, string method)
            => invocations.Any(i => i.target == (object)target && (method == null || i.method == method));

        // ---------- the frame ----------
        static IEnumerable<MonoBehaviour> ActiveBehaviours()
            => AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(mb => !mb.destroyed && mb.enabled && mb.awakeCalled);

        static void CallAll(string message)
        {
            foreach (var mb in ActiveBehaviours().ToArray())
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy && mb.startCalled && Messages.Has(mb, message))
                    Messages.Call(mb, message);
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in batch)
                {
                    if (mb.destroyed || mb.startCalled || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    mb.startCalled = true;
                    Messages.Call(mb, "Start");
                }
            }
        }

        /// <summary>One frame of the player loop; game time moves on by FrameLength.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameLength;
            Time.unscaledTime += FrameLength;
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.time += Time.deltaTime;

            lock (mainThreadQueue) while (mainThreadQueue.Count > 0) { var a = mainThreadQueue.Dequeue(); try { a(); } catch (Exception e) { Debug.LogException(e); } }
            RunStarts();
            // FixedUpdate, the physics step and WaitForFixedUpdate resumes run once per frame
            // whenever timeScale is above zero, not once per fixedDeltaTime step as in Unity. With
            // FrameLength 1/60, fixedDeltaTime at its default of 1/60 and timeScale 1, the counts
            // match Unity: one fixed step per frame. At timeScale 0.5 they differ: this stub still
            // runs one fixed step per frame, while Unity would run one about every second frame.
            if (Time.timeScale > 0)
            {
                Time.fixedTime = Time.time;
                CallAll("FixedUpdate");
                Physics.Step(contacts);
                RunCoroutines("fixed");
            }
            RunStarts();
            CallAll("Update");
            RunCoroutines("update");
            foreach (var inv in invocations.Where(i => Time.time >= i.at).ToArray())
            {
                if (inv.target.destroyed) { invocations.Remove(inv); continue; }
                if (inv.repeat > 0) inv.at += inv.repeat; else invocations.Remove(inv);
                Messages.Call(inv.target, inv.method);
            }
            foreach (var w in waiters.ToArray()) if (w.cond()) { waiters.Remove(w); try { w.act(); } catch (Exception e) { Debug.LogException(e); } }
            CallAll("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines("end");
            inEndOfFrame = false;
            foreach (var d in destroyQueue.Where(d => Time.time >= d.at).ToArray())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManagement.SceneManager.ProcessPendingLoad();
        }

        /// <summary>Runs frames until the condition holds or maxSeconds of game time pass; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
        {
            float end = Time.time + maxSeconds;
            while (!condition())
            {
                if (Time.time >= end) return false;
                Frame();
            }
            return true;
        }
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end) Frame();
        }

        /// <summary>Sends a message to every active behaviour (OnApplicationPause, OnApplicationQuit...).</summary>
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var mb in ActiveBehaviours().ToArray()) Messages.Call(mb, message, arg);
        }

        /// <summary>Destroys every object but those kept with DontDestroyOnLoad (before a scene load).</summary>
        internal static void UnloadScene()
        {
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad).ToArray()) DestroyNow(go);
            startQueue.RemoveAll(mb => mb.destroyed);
            levelLoadTime = Time.time;
        }

        /// <summary>Turns a hierarchy built inactive into an asset (a prefab): out of every scene and every
        /// search, active again in itself so that its copies start active; Instantiate copies it.</summary>
        public static void MakeAsset(GameObject root)
        {
            void Walk(GameObject g) { lock (all) all.Remove(g); foreach (Transform t in g.transform) Walk(t.gameObject); }
            Walk(root);
            root.activeSelfFlag = true;
        }

        /// <summary>Forgets every object and all state: a fresh player (tests).</summary>
        public static void Reset()
        {
            foreach (var go in AllGameObjects().Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            lock (all) all.Clear();
            startQueue.Clear(); coroutines.Clear(); destroyQueue.Clear(); invocations.Clear(); waiters.Clear(); contacts.Clear();
            lock (mainThreadQueue) mainThreadQueue.Clear();
            Time.time = Time.unscaledTime = 0; Time.frameCount = 0; Time.timeScale = 1f; levelLoadTime = 0;
            SceneManagement.SceneManager.ResetState();
            PlayerPrefs.Reload();
        }
    }

    /// <summary>Instantiate: a deep copy of a GameObject hierarchy with its components' field values;
    /// references into the copied hierarchy point at the copies.</summary>
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var newRoot = CopyHierarchy(srcGo, map);
            newRoot.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Transform st) ((Transform)pair.Value).CopyFrom(st);
            if (parent != null) newRoot.transform.SetParent(parent, worldSpace);
            if (position.HasValue) newRoot.transform.position = position.Value;
            if (rotation.HasValue) newRoot.transform.rotation = rotation.Value;
            EngineHost.Activate(newRoot);
            return original is GameObject ? newRoot : (Object)map[original];
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform);
            go.tag = src.tag; go.layer = src.layer; go.activeSelfFlag = src.activeSelfFlag;
            go.placeholder = src.placeholder;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform)
            {
                var cc = CopyHierarchy(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity copies the serialized fields only: public or [SerializeField], not [NonSerialized];
                    // an engine component's own settings (isTrigger, size, text, its sprite or controller...) are kept in properties.
                    bool engineSetting = t.Assembly == typeof(Object).Assembly && f.Name.EndsWith("k__BackingField")
                        && (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType));
                    if (!engineSetting && (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            if (src is Behaviour sb && dst is Behaviour db) db.SetEnabledSilently(sb.enabled);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            // The copy keeps the same delegate instance as the original. Unity does not serialize
            // plain delegate fields, so in Unity the clone keeps whatever value its construction
            // gave that field.
            if (v is Delegate) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                map[v] = copy;
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (var item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            if (type.IsSerializable && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                && !(v is IDictionary) && type.Namespace != null && !type.Namespace.StartsWith("System"))
            {
                var copy = Activator.CreateInstance(type, true);
                map[v] = copy;
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other reference is shared between the original and the copy, for example a
            // dictionary or a class without [Serializable]. Unity does not serialize such fields,
            // so in Unity the clone keeps what its construction gave them.
            return v;
        }
    }
}
