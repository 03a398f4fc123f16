// Stand-in for the Unity player loop: keeps the scene's objects, calls the scripts' lifecycle
// methods (found by name), runs coroutines and Invoke, sends trigger messages, destroys objects at
// the end of a frame and loads the scenes that the start registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Each Step moves the clock on by exactly this; Unity's frame time follows the real time
        /// that has passed.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static List<GameObject> roots = new List<GameObject>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static List<Object> destroyQueue = new List<Object>();
        static List<MonoBehaviour> awakeQueue = new List<MonoBehaviour>();
        static int deferDepth;
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<Type, Dictionary<string, MethodInfo>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static HashSet<long> touching = new HashSet<long>();
        static int pendingScene = -1;
        static AsyncOperation pendingOperation;
        static FrameScheduler scheduler = new FrameScheduler();

        public static int CurrentScene { get; private set; }
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; set; }

        /// <summary>Destroys every object and forgets every scene, prefab and timer: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToArray())
                DestroyNow(root);
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
            awakeQueue.Clear(); deferDepth = 0; scenes.Clear(); prefabs.Clear(); touching.Clear();
            pendingScene = -1; pendingOperation = null; scheduler = new FrameScheduler();
            CurrentScene = -1; FrameCount = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); Screen.Reset(); Resources.Reset();
        }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }

        /// <summary>Takes an object tree out of the scene; Instantiate copies it in, Resources finds it by name.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            RemoveRoot(go);
            go.isPrefab = true;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) {
                behaviours.Remove(mb);
                awakeQueue.Remove(mb);
            }
            prefabs[go.name] = go;
            return go;
        }

        public static GameObject FindPrefab(string name)
        {
            GameObject go;
            return prefabs.TryGetValue(name, out go) ? go : null;
        }

        /// <summary>Every object of the loaded scenes, parents before children.</summary>
        public static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
                AddTree(root, list);
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go.transform)
                AddTree(child.gameObject, list);
        }

        static bool IsPrefab(GameObject go) { return go.transform.root.gameObject.isPrefab; }

        internal static void AddObject(GameObject go) { roots.Add(go); }
        internal static void AddRoot(GameObject go) { if (!go.isPrefab && !roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

        /// <summary>Runs an action as the frame loop would: ContinueWith continuations come back to this loop,
        /// and what it destroys is gone before the next frame's physics.</summary>
        public static void Run(Action action)
        {
            // Running on scheduler makes it TaskScheduler.Current, so a ContinueWith given no
            // scheduler comes back to this loop; in Unity such a continuation runs on the thread
            // pool.
            Task task = new Task(action);
            task.RunSynchronously(scheduler);
            scheduler.Pump();
            ProcessDestroyQueue();
            if (task.Exception != null)
                ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        /// <summary>Loads a scene at once, as at the start of the program.</summary>
        public static void LoadScene(int buildIndex) { Run(() => DoLoadScene(buildIndex)); }

        /// <summary>One frame of FrameTime seconds.</summary>
        public static void Step() { Run(Frame); }

        static void Frame()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            // No FixedUpdate is ever called, while Unity calls it on each physics step before
            // Update.
            RunStarts();
            CheckTriggers();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Call(mb, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    Call(mb, "LateUpdate");
            RunCoroutines(true);
            ProcessDestroyQueue();
            if (pendingOperation != null && pendingOperation.allowSceneActivation) {
                pendingScene = pendingOperation.sceneIndex;
                pendingOperation.isDone = true;
                pendingOperation.progress = 1;
                pendingOperation = null;
            }
            if (pendingScene >= 0) {
                int index = pendingScene;
                pendingScene = -1;
                DoLoadScene(index);
            }
        }

        internal static void RequestScene(int buildIndex) { pendingScene = buildIndex; }

        internal static AsyncOperation RequestSceneAsync(int buildIndex)
        {
            // Loading takes no time: progress is 0.9 at once, where Unity's climbs as the scene
            // loads; the scene comes in at the end of the first frame that finds
            // allowSceneActivation set.
            pendingOperation = new AsyncOperation { sceneIndex = buildIndex, progress = 0.9f };
            return pendingOperation;
        }

        static void DoLoadScene(int buildIndex)
        {
            if (!scenes.ContainsKey(buildIndex)) {
                Debug.LogError("Scene with build index " + buildIndex + " is not in the build");
                return;
            }
            foreach (GameObject root in roots.ToArray())
                if (!root.keptOnLoad)
                    DestroyNow(root);
            CurrentScene = buildIndex;
            deferDepth++;
            try {
                scenes[buildIndex]();
            } finally {
                EndDefer();
            }
        }

        // ---- lifecycle ----

        static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> methods;
            if (!methodCache.TryGetValue(type, out methods))
                methodCache[type] = methods = new Dictionary<string, MethodInfo>();
            MethodInfo mi;
            if (!methods.TryGetValue(name, out mi)) {
                for (Type t = type; t != null && mi == null; t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1) {
                            mi = m;
                            break;
                        }
                methods[name] = mi;
            }
            return mi;
        }

        static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo mi = FindMethod(mb.GetType(), name);
            if (mi == null || mi.GetParameters().Length != args.Length)
                return null;
            try {
                return mi.Invoke(mb, args);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || IsPrefab(c.gameObject))
                return;
            behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy)
                Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (deferDepth > 0) {
                if (!awakeQueue.Contains(mb))
                    awakeQueue.Add(mb);
                return;
            }
            if (!mb.awoken) {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy && !mb.destroyed) {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            awakeQueue.Remove(mb);
            if (mb.onEnableCalled) {
                mb.onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        static void EndDefer()
        {
            if (--deferDepth > 0)
                return;
            while (awakeQueue.Count > 0) {
                MonoBehaviour mb = awakeQueue[0];
                awakeQueue.RemoveAt(0);
                if (!mb.destroyed && mb.gameObject.activeInHierarchy && !IsPrefab(mb.gameObject))
                    Activate(mb);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            bool was = go.activeInHierarchy;
            go.active = value;
            HierarchyActiveChanged(go, was);
        }

        internal static void HierarchyActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || IsPrefab(go))
                return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true)) {
                if (!mb.gameObject.activeInHierarchy == now)
                    continue;
                if (now) {
                    Activate(mb);
                } else {
                    Deactivate(mb);
                    StopCoroutines(mb);
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.destroyed || !mb.gameObject.activeInHierarchy || IsPrefab(mb.gameObject) || !behaviours.Contains(mb))
                return;
            if (mb.enabled)
                Activate(mb);
            else
                Deactivate(mb);
        }

        /// <summary>Start runs before the first physics step and Update, also for objects that a Start creates.</summary>
        static void RunStarts()
        {
            bool any = true;
            while (any) {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed) {
                        any = mb.started = true;
                        IEnumerator routine = Call(mb, "Start") as IEnumerator;
                        if (routine != null)
                            StartCoroutine(mb, routine);
                    }
            }
        }

        // ---- destroying ----

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !obj.destroyed && !destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0) {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed)
                    continue;
                GameObject go = obj as GameObject;
                if (go != null) {
                    DestroyNow(go);
                } else {
                    Component c = (Component)obj;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        DestroyBehaviour(mb);
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                }
            }
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            Deactivate(mb);
            StopCoroutines(mb);
            if (mb.awoken)
                Call(mb, "OnDestroy");
            behaviours.Remove(mb);
        }

        static void DestroyNow(GameObject go)
        {
            List<GameObject> tree = new List<GameObject>();
            AddTree(go, tree);
            foreach (GameObject g in tree)
                foreach (Component c in g.components.ToArray()) {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed)
                        DestroyBehaviour(mb);
                }
            if (go.transform.parent != null)
                go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
            foreach (GameObject g in tree) {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
                c.done = true;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner)
                    c.done = true;
        }

        static void Advance(Coroutine c)
        {
            c.waitingFor = null;
            c.frame = FrameCount;
            while (!c.done) {
                if (c.stack.Count == 0) {
                    c.done = true;
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!moved) {
                    c.stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) {
                    c.stack.Push((IEnumerator)current);
                    continue;
                }
                c.waitingFor = current;
                if (current is WaitForSeconds)
                    c.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame || c.frame == FrameCount)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= c.resumeTime - 1e-5f;
            if (w is WaitUntil)
                return ((WaitUntil)w).predicate();
            if (w is Coroutine)
                return ((Coroutine)w).done;
            if (w is AsyncOperation)
                return ((AsyncOperation)w).isDone;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !c.owner.destroyed && Ready(c, endOfFrame))
                    Advance(c);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void Invoke(MonoBehaviour mb, string method, float delay)
        {
            invokes.Add(Tuple.Create(mb, method, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (Tuple<MonoBehaviour, string, float> invoke in invokes.ToArray())
                if (Time.time >= invoke.Item3 - 1e-5f) {
                    invokes.Remove(invoke);
                    if (!invoke.Item1.destroyed)
                        Call(invoke.Item1, invoke.Item2);
                }
        }

        // ---- physics ----

        static void CheckTriggers()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled)
                            colliders.Add(c);
            Bounds[] bounds = new Bounds[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
                bounds[i] = colliders[i].bounds;
            HashSet<long> now = new HashSet<long>();
            List<Tuple<Collider, Collider>> entered = new List<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider a = colliders[i], b = colliders[j];
                    // Overlapping bounds with one trigger are enough here; Unity also needs a
                    // Rigidbody on one of the two objects.
                    if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j]))
                        continue;
                    long key = Math.Min(a.instanceId, b.instanceId) * 100000000L + Math.Max(a.instanceId, b.instanceId);
                    now.Add(key);
                    if (!touching.Contains(key))
                        entered.Add(Tuple.Create(a, b));
                }
            touching = now;
            // Only OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit as in Unity.
            foreach (Tuple<Collider, Collider> pair in entered) {
                SendTrigger(pair.Item1, pair.Item2);
                SendTrigger(pair.Item2, pair.Item1);
            }
        }

        static void SendTrigger(Collider self, Collider other)
        {
            if (self.destroyed || other.destroyed)
                return;
            // Disabled scripts get no message here; Unity sends trigger messages to disabled
            // MonoBehaviours too.
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (mb.isActiveAndEnabled)
                    Call(mb, "OnTriggerEnter", other);
        }

        // ---- Instantiate ----

        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) {
                t.parentTransform = parent;
                parent.children.Add(t);
            } else {
                roots.Add(copy);
            }
            if (position.HasValue) {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            if (!IsPrefab(copy)) {
                deferDepth++;
                foreach (MonoBehaviour mb in copy.GetComponentsInChildren<MonoBehaviour>(true)) {
                    behaviours.Add(mb);
                    if (mb.gameObject.activeInHierarchy)
                        awakeQueue.Add(mb);
                }
                EndDefer();
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            map[source] = copy;
            foreach (Component c in source.components) {
                Component cc = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                if (!(c is Transform))
                    copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children) {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                bool engineType = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    f.SetValue(target, CloneValue(f.GetValue(source), map));
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null)
                return null;
            Object o = v as Object;
            if (o != null) {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || v is string)
                return v;
            if (type.IsArray) {
                Array source = (Array)v;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CloneValue(source.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)v)
                    copy.Add(CloneValue(item, map));
                return copy;
            }
            if (Attribute.IsDefined(type, typeof(SerializableAttribute))) {
                object copy = Activator.CreateInstance(type, true);
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other reference, such as a Dictionary or a class without [Serializable], is
            // shared with the original; Unity serializes none of these, so its clone keeps the
            // field's initial value.
            return v;
        }
    }

    /// <summary>Runs the tasks that the game's ContinueWith calls queue, on the frame loop's thread.</summary>
    class FrameScheduler : TaskScheduler
    {
        Queue<Task> queue = new Queue<Task>();

        protected override void QueueTask(Task task) { queue.Enqueue(task); }
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return TryExecuteTask(task); }
        protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }

        public void Pump()
        {
            while (queue.Count > 0)
                TryExecuteTask(queue.Dequeue());
        }
    }
}
