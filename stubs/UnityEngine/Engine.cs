// The engine stand-in's runtime: the frame loop, the script lifecycle (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy), coroutines, Invoke, Destroy, Instantiate, scene
// loading, and the scene-content stand-ins that play the part of the engine's
// scenes and prefabs. Plain, single-threaded and headless.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn
{
    public static class Engine
    {
        public const string DontDestroyScene = "DontDestroyOnLoad";
        const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<(Object obj, float at)> s_TimedDestroys = new List<(Object, float)>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Task task, Action done)> s_Requests = new List<(Task, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static Assembly[] s_ScriptAssemblies = Array.Empty<Assembly>();
        static string s_PendingScene;
        static AsyncOperation s_PendingSceneOp;

        class InvokeEntry { public MonoBehaviour owner; public string method; public float at; public float repeat; }
        sealed class Timer : IDisposable { public float at; public float period; public Action action; public bool cancelled; public void Dispose() => cancelled = true; }
        static readonly List<Timer> s_Timers = new List<Timer>();

        static System.IO.TextWriter s_Output;
        /// <summary>Where Debug prints (standard output unless a host sets it).</summary>
        public static System.IO.TextWriter Output { get => s_Output ?? Console.Out; set => s_Output = value; }

        /// <summary>The name of the active scene ("" before the first load).</summary>
        public static string ActiveScene { get; private set; } = "";
        public static int FrameCount { get; private set; }
        public static float GameTime { get; private set; }
        public static float DeltaTime { get; private set; }
        /// <summary>The active scene's first frame has run its Start calls.</summary>
        internal static bool SceneStarted { get; private set; }
        /// <summary>Raised after a scene has been loaded (LoadSceneNow).</summary>
        public static event Action<string> SceneLoaded;

        /// <summary>Starts the engine on the game's script assemblies; clears every object of an earlier run.</summary>
        public static void Boot(params Assembly[] scriptAssemblies)
        {
            foreach (var r in s_Roots.ToArray()) DestroyNow(r);
            s_Roots.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear();
            s_TimedDestroys.Clear(); s_Invokes.Clear(); s_Requests.Clear(); s_Timers.Clear();
            s_PendingScene = null; s_PendingSceneOp = null;
            ActiveScene = ""; FrameCount = 0; GameTime = 0f; DeltaTime = 0f;
            s_ScriptAssemblies = scriptAssemblies;
            Resources.ResetAssets();
            Application.ResetState();
            UnityEngine.Random.ResetState();
            SceneValues.Load();
        }

        public static IEnumerable<Assembly> ScriptAssemblies => s_ScriptAssemblies;
        internal static bool IsScriptType(Type t) => t.Assembly != typeof(Engine).Assembly && !t.Assembly.FullName.StartsWith("System") && !t.Assembly.FullName.StartsWith("Microsoft");

        public static Type FindType(string name)
        {
            foreach (var asm in s_ScriptAssemblies.Append(typeof(Engine).Assembly))
            {
                var t = asm.GetType(name, false);
                if (t != null) return t;
            }
            foreach (var asm in s_ScriptAssemblies.Append(typeof(Engine).Assembly))
                foreach (var t in SafeTypes(asm))
                    if (t.Name == name || t.FullName == name) return t;
            return null;
        }
        public static IEnumerable<Type> SafeTypes(Assembly asm)
        {
            try { return asm.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        // ---------------------------------------------------------------- the frame loop

        /// <summary>Runs one frame: network answers, Start, Update, coroutines, Invoke, LateUpdate,
        /// end of frame, destroys, the pending scene load; then waits for requests in flight.</summary>
        public static void Frame()
        {
            DispatchRequests();
            FrameCount++;
            // Delta time is a fixed step of one over Application.targetFrameRate here, or 1/30
            // when that is 0 or below (at 60 it is about 0.0167). Unity, by contrast, measures the
            // real time between frames.
            int rate = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
            DeltaTime = 1f / rate;
            GameTime += DeltaTime;

            foreach (var b in s_Behaviours.ToArray())
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    CallMessage(b, "Start");
                }
            }
            SceneStarted = true;
            // No FixedUpdate message is ever sent by this loop, unlike Unity, which calls it on
            // its fixed physics step.
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) CallMessage(b, "Update");
            RunInvokes();
            RunCoroutines(false);
            foreach (var b in s_Behaviours.ToArray())
                if (b.m_Started && b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
            RunCoroutines(true);

            foreach (var (obj, at) in s_TimedDestroys.ToArray())
                if (at <= GameTime) { s_TimedDestroys.Remove((obj, at)); Destroy(obj, 0f); }
            FlushDestroys();
            if (s_PendingScene != null)
            {
                var name = s_PendingScene; var op = s_PendingSceneOp;
                s_PendingScene = null; s_PendingSceneOp = null;
                LoadSceneNow(name);
                // The operation completes here whatever allowSceneActivation says, and its
                // progress jumps straight to 1. In Unity, a load with allowSceneActivation false
                // holds at 0.9 without activating the scene.
                op?.Complete();
            }
            WaitForRequests();
        }

        // ---------------------------------------------------------------- network requests

        /// <summary>Tracks a request in flight: the frame loop waits for it at the end of the frame,
        /// and <paramref name="done"/> runs on the loop at the start of the next one.</summary>
        public static void TrackRequest(Task task, Action done)
        {
            lock (s_Requests) s_Requests.Add((task, done));
        }
        static void WaitForRequests()
        {
            Task[] tasks;
            lock (s_Requests) tasks = s_Requests.Select(r => r.task).ToArray();
            try { Task.WaitAll(tasks); } catch { }
        }
        static void DispatchRequests()
        {
            while (true)
            {
                (Task task, Action done) next = default;
                lock (s_Requests)
                {
                    int i = s_Requests.FindIndex(r => r.task.IsCompleted);
                    if (i < 0) return;
                    next = s_Requests[i];
                    s_Requests.RemoveAt(i);
                }
                try { next.done(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---------------------------------------------------------------- messages

        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(InstanceAll).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == paramCount && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        static void CallMessage(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m == null) return;
            var r = Call(m, b, null);
            if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, name);
        }

        /// <summary>Calls a script method; an exception is printed with its stack and the loop goes on.</summary>
        public static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void SendMessage(GameObject go, string method, object value, bool hasArg)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour)) continue;
                var m = FindMethod(c.GetType(), method, hasArg ? 1 : 0) ?? (hasArg ? null : FindMethod(c.GetType(), method, 1));
                if (m == null) continue;
                var ps = m.GetParameters();
                Call(m, c, ps.Length == 0 ? null : new[] { value });
            }
        }

        // ---------------------------------------------------------------- objects and the hierarchy

        internal static void RegisterNewObject(GameObject go)
        {
            go.m_Scene = ActiveScene;
            s_Roots.Add(go);
        }

        internal static string SceneOf(GameObject go) => go.transform.root.gameObject.m_Scene ?? ActiveScene;
        internal static int RootIndex(Transform t) => s_Roots.IndexOf(t.gameObject);

        public static IEnumerable<GameObject> Roots => s_Roots.Where(r => !r.m_Destroyed).ToArray();

        public static IEnumerable<GameObject> Hierarchy(GameObject go, bool activeOnly)
        {
            if (go.m_Destroyed || (activeOnly && !go.m_ActiveSelf)) yield break;
            yield return go;
            foreach (var c in go.transform.m_Children.ToArray())
                foreach (var g in Hierarchy(c.gameObject, activeOnly)) yield return g;
        }

        public static IEnumerable<GameObject> AllObjects(bool activeOnly)
        {
            foreach (var r in s_Roots.ToArray())
                foreach (var g in Hierarchy(r, activeOnly)) yield return g;
        }

        internal static void SetParent(Transform t, Transform p, bool worldPositionStays)
        {
            if (t.m_Parent == p) return;
            var go = t.gameObject;
            bool wasActive = go.activeInHierarchy;
            var wp = t.position; var wr = t.rotation; var ws = t.lossyScale;
            var states = SnapshotActive(go);
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(go);
            t.m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(t);
                go.m_IsAsset = p.gameObject.m_IsAsset;
            }
            else if (!go.m_IsAsset)
            {
                s_Roots.Add(go);
                go.m_Scene = ActiveScene;
            }
            if (worldPositionStays)
            {
                t.position = wp; t.rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                t.m_LocalScale = new Vector3(ps.x == 0 ? 0 : ws.x / ps.x, ps.y == 0 ? 0 : ws.y / ps.y, ps.z == 0 ? 0 : ws.z / ps.z);
            }
            ApplyActiveChanges(states);
        }

        static List<(GameObject go, bool was)> SnapshotActive(GameObject go)
            => Hierarchy(go, false).Select(g => (g, g.activeInHierarchy)).ToList();

        static void ApplyActiveChanges(List<(GameObject go, bool was)> states)
        {
            foreach (var (g, was) in states)
            {
                if (g.m_Destroyed || g.m_IsAsset) continue;
                bool now = g.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !(c is Behaviour b)) continue;
                    if (now) Activate(b); else Deactivate(b, true);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            var states = SnapshotActive(go);
            go.m_ActiveSelf = value;
            ApplyActiveChanges(states);
        }

        static void Activate(Behaviour b)
        {
            if (!b.m_Awoken)
            {
                b.m_Awoken = true;
                CallMessage(b, "Awake");
            }
            if (b.m_Enabled && !b.m_EnableCalled && !b.m_Destroyed && b.gameObject.activeInHierarchy)
            {
                b.m_EnableCalled = true;
                CallMessage(b, "OnEnable");
            }
        }

        /// <summary>Runs Start now, as it ran at its scene's start for a script the scene held (one that a look-up added).</summary>
        internal static void StartNow(Behaviour b)
        {
            if (b.m_Started || !b.isActiveAndEnabled) return;
            b.m_Started = true;
            CallMessage(b, "Start");
        }

        static void Deactivate(Behaviour b, bool stopCoroutines)
        {
            if (b.m_EnableCalled)
            {
                b.m_EnableCalled = false;
                CallMessage(b, "OnDisable");
            }
            if (stopCoroutines && b is MonoBehaviour mb) StopAllCoroutines(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.gameObject == null || b.gameObject.m_IsAsset) return;
            if (b.m_Enabled) { if (b.gameObject.activeInHierarchy) Activate(b); }
            else Deactivate(b, false);
        }

        internal static Transform TransformOf(Object o) => o is GameObject g ? g.transform : (o as Component)?.transform;

        // ---------------------------------------------------------------- components

        static bool CanAdd(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;

        public static Component AddComponent(GameObject go, Type type) => AddComponent(go, type, true, true);

        internal static Component AddComponent(GameObject go, Type type, bool fill, bool activate)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            if (!CanAdd(type)) { Debug.LogError("AddComponent: " + type + " is not a component class that can be added"); return null; }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (c is MonoBehaviour mb && !go.m_IsAsset) s_Behaviours.Add(mb);
            if (fill) SceneContent.FillFields(c);
            if (activate && c is Behaviour b && !go.m_IsAsset && go.activeInHierarchy) Activate(b);
            return c;
        }

        internal static Component GetComponent(GameObject go, Type type, bool contentAdd)
        {
            foreach (var c in go.m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // On a scene-content object, a missing component is added and returned here, unlike
            // Unity's GetComponent, which returns null when nothing matches.
            if (contentAdd && go.m_IsContent && CanAdd(type)) return AddComponent(go, type);
            return null;
        }

        internal static List<Component> GetComponents(GameObject go, Type type, bool contentAdd)
        {
            var list = go.m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToList();
            // An empty result on a content object likewise gets one newly added component, where
            // Unity gives an empty list.
            if (list.Count == 0 && contentAdd && go.m_IsContent && CanAdd(type)) list.Add(AddComponent(go, type));
            return list;
        }

        internal static Component GetComponentInChildren(GameObject go, Type type, bool includeInactive)
        {
            foreach (var g in Hierarchy(go, !includeInactive))
                foreach (var c in g.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // On a content object, a failed search adds the component to this object itself,
            // unlike Unity, which returns null.
            if (go.m_IsContent && CanAdd(type)) return AddComponent(go, type);
            return null;
        }

        internal static List<Component> GetComponentsInChildren(GameObject go, Type type, bool includeInactive)
            => Hierarchy(go, !includeInactive).SelectMany(g => g.m_Components).Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToList();

        internal static Component GetComponentInParent(GameObject go, Type type)
        {
            for (var t = go.transform; t != null; t = t.m_Parent)
                foreach (var c in t.gameObject.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            // A miss on a content object adds the component rather than giving null as Unity does.
            if (go.m_IsContent && CanAdd(type)) return AddComponent(go, type);
            return null;
        }

        // ---------------------------------------------------------------- finding

        internal static Transform FindChild(Transform t, string path)
        {
            var cur = t;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = cur.m_Children.FirstOrDefault(c => c.name == part && !c.m_Destroyed);
                if (next == null)
                {
                    if (!cur.gameObject.m_IsContent) return null;
                    // On a content object, a missing path part is created as a new child, unlike
                    // Unity's Transform.Find, which returns null.
                    next = SceneContent.NewChild(cur.gameObject, part).transform;
                }
                cur = next;
            }
            return cur;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var path = name.TrimStart('/');
            var parts = path.Split('/');
            foreach (var g in AllObjects(true))
            {
                if (g.name != parts[parts.Length - 1]) continue;
                if (parts.Length == 1) return g;
                if (PathOf(g).EndsWith("/" + path) || PathOf(g) == path) return g;
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            for (var t = go.transform; t != null; t = t.m_Parent) names.Add(t.name);
            names.Reverse();
            return string.Join("/", names);
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (var g in AllObjects(true))
            {
                if (type.IsInstanceOfType(g)) return g;
                foreach (var c in g.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            // When no active object matches, SceneContent.AddForLookup is asked for one, where
            // Unity's FindObjectOfType returns null.
            return SceneContent.AddForLookup(type);
        }

        internal static List<Object> FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var g in AllObjects(true))
            {
                if (type.IsInstanceOfType(g)) list.Add(g);
                list.AddRange(g.m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)));
            }
            return list;
        }

        // ---------------------------------------------------------------- destroy

        /// <summary>Keeps the object's root across scene loads; an object of the scene's content that is
        /// not a root (a view that a look-up added) is first taken out as a root of its own.</summary>
        internal static void DontDestroyOnLoad(Object target)
        {
            var t = TransformOf(target);
            if (t == null) return;
            if (t.m_Parent != null && t.gameObject.m_IsContent && t.m_Parent.m_Parent == null && t.m_Parent.name == ActiveScene) SetParent(t, null, true);
            t.root.gameObject.m_Scene = DontDestroyScene;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0f) { s_TimedDestroys.Add((obj, GameTime + t)); return; }
            if (obj.m_PendingDestroy) return;
            obj.m_PendingDestroy = true;
            s_DestroyQueue.Add(obj);
        }

        static void FlushDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = Hierarchy(go, false).ToList();
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is Behaviour b) Deactivate(b, true);
                foreach (var g in all)
                    foreach (var c in g.m_Components.ToArray())
                        if (c is Behaviour b && b.m_Awoken) CallMessage(b, "OnDestroy");
                var t = go.transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t); else s_Roots.Remove(go);
                foreach (var g in all)
                {
                    foreach (var c in g.m_Components) Forget(c);
                    g.m_Destroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                if (comp is Behaviour b)
                {
                    Deactivate(b, true);
                    if (b.m_Awoken) CallMessage(b, "OnDestroy");
                }
                comp.gameObject?.m_Components.Remove(comp);
                Forget(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Remove(mb);
                StopAllCoroutines(mb);
                s_Invokes.RemoveAll(i => i.owner == mb);
            }
        }

        // ---------------------------------------------------------------- instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An original that is not a GameObject or component, such as a ScriptableObject,
                // is cloned shallowly here, so its lists and class-typed fields stay shared with
                // the original. Unity instead copies the serialized data.
                var clone = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                clone.m_Destroyed = false;
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyObjects(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            copy.m_IsAsset = false;
            foreach (var g in Hierarchy(copy, false)) g.m_IsAsset = false;
            RegisterNewObject(copy);
            foreach (var g in Hierarchy(copy, false))
                foreach (var c in g.m_Components)
                    if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
            var states = Hierarchy(copy, false).Select(g => (g, false)).ToList();
            if (parent != null)
            {
                s_Roots.Remove(copy);
                copy.transform.m_Parent = parent;
                parent.m_Children.Add(copy.transform);
                copy.m_IsAsset = parent.gameObject.m_IsAsset;
                // Only the world position is set from the source here; rotation and scale are not,
                // unlike Unity, where instantiating in world space keeps world rotation and scale
                // too.
                if (worldPositionStays) copy.transform.position = source.transform.position;
            }
            ApplyActiveChanges(states);
            return original is Component oc ? (Object)map[oc] : copy;
        }

        static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { m_IsContent = src.m_IsContent, m_ActiveSelf = src.m_ActiveSelf, layer = src.layer, tag = src.tag };
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.m_Children)
                if (!child.m_Destroyed) CopyObjects(child.gameObject, go.transform, map);
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            foreach (var f in SceneContent.SerializedFields(from.GetType(), true))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        internal static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is UnityEngine.Events.UnityEventBase ev) return ev.CopyWith(map);
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                var n = Activator.CreateInstance(t, true);
                foreach (var f in SceneContent.SerializedFields(t, true)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            return v;
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            var co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Owner == null || co.m_Owner.m_Destroyed) { Finish(co); return; }
                var top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!moved)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                co.m_Waiting = null; co.m_EndOfFrame = false;
                switch (cur)
                {
                    case WaitForSeconds w: co.m_Waiting = w; co.m_ResumeTime = GameTime + w.m_Seconds; return;
                    case WaitForEndOfFrame _: co.m_EndOfFrame = true; return;
                    case Coroutine c: co.m_Waiting = c; return;
                    case AsyncOperation op: co.m_Waiting = op; return;
                    case CustomYieldInstruction cy: co.m_Waiting = cy; return;
                    case IEnumerator nested: co.m_Stack.Push(nested); continue;
                    // WaitForFixedUpdate, yield null and any other value land here, so each
                    // resumes after the next frame's Update. Unity resumes WaitForFixedUpdate
                    // after its physics step, which this loop does not have.
                    default: return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            s_Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.m_Waiting)
            {
                case WaitForSeconds _: return GameTime >= co.m_ResumeTime - 1e-5f;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done || co.m_EndOfFrame != endOfFrame) continue;
                if (co.m_Owner == null || co.m_Owner.m_Destroyed) { Finish(co); continue; }
                if (!co.m_Owner.gameObject.activeInHierarchy) continue;
                if (Ready(co)) Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in s_Coroutines.Where(c => c.m_Owner == owner && c.m_Root == routine).ToArray()) Finish(co);
        }
        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_Owner == owner) Finish(routine);
        }
        internal static void StopCoroutine(MonoBehaviour owner, string methodName)
        {
            foreach (var co in s_Coroutines.Where(c => c.m_Owner == owner && c.m_MethodName == methodName).ToArray()) Finish(co);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in s_Coroutines.Where(c => c.m_Owner == owner).ToArray()) Finish(co);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
            => s_Invokes.Add(new InvokeEntry { owner = owner, method = method, at = GameTime + time, repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method)
            => s_Invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => s_Invokes.Any(i => i.owner == owner && (method == null || i.method == method));

        /// <summary>Runs an action on the frame loop after <paramref name="delay"/> seconds of game time (and
        /// every <paramref name="period"/> seconds after that when it is above 0); disposing cancels it.</summary>
        public static IDisposable Schedule(float delay, float period, Action action)
        {
            var t = new Timer { at = GameTime + delay, period = period, action = action };
            s_Timers.Add(t);
            return t;
        }

        static void RunInvokes()
        {
            foreach (var t in s_Timers.ToArray())
            {
                if (t.cancelled) { s_Timers.Remove(t); continue; }
                if (t.at > GameTime + 1e-5f) continue;
                if (t.period > 0f) t.at += t.period; else s_Timers.Remove(t);
                try { t.action(); } catch (Exception e) { Debug.LogException(e); }
            }
            foreach (var i in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(i) || i.at > GameTime + 1e-5f) continue;
                if (i.repeat > 0f) i.at += i.repeat; else s_Invokes.Remove(i);
                if (i.owner == null || i.owner.m_Destroyed) { s_Invokes.Remove(i); continue; }
                var m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); continue; }
                var r = Call(m, i.owner, null);
                // A method that returns an IEnumerator is started as a coroutine here, unlike
                // Unity, whose Invoke does not run coroutine methods.
                if (r is IEnumerator e) StartCoroutine(i.owner, e, i.method);
            }
        }

        // ---------------------------------------------------------------- scenes

        /// <summary>Asks for a scene load; it takes effect at the end of the frame.</summary>
        internal static AsyncOperation RequestScene(string name)
        {
            s_PendingScene = name;
            s_PendingSceneOp = new AsyncOperation();
            return s_PendingSceneOp;
        }

        /// <summary>Loads a scene now: destroys the roots that are not kept, makes a root
        /// content object holding every script class named XScene* (each on a child of its own, named
        /// after it, as a scene holds each controller on its object), fills their fields, applies their
        /// scene-values.txt values (once all are filled, so that a value may name another's field), then wakes them.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (var r in s_Roots.ToArray())
                if (r.m_Scene != DontDestroyScene) DestroyNow(r);
            ActiveScene = name;
            SceneStarted = false;
            var root = new GameObject(name) { m_IsContent = true };
            var prefix = ScenePrefix(name);
            var types = s_ScriptAssemblies.SelectMany(SafeTypes)
                .Where(t => t.Name.StartsWith(prefix) && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters)
                .OrderBy(t => t.Name == prefix + "Manager" ? 0 : 1).ThenBy(t => t.Name, StringComparer.Ordinal).ToList();
            var added = types.Select(t => AddComponent(SceneContent.NewChild(root, t.Name), t, false, false)).ToList();
            foreach (var c in added) SceneContent.FillFields(c, false);
            foreach (var c in added) SceneValues.Apply(c);
            foreach (var c in added)
                if (c is Behaviour b && !b.m_Destroyed && root.activeInHierarchy) Activate(b);
            SceneLoaded?.Invoke(name);
        }

        internal static string ScenePrefix(string sceneName)
        {
            var word = sceneName.StartsWith("SCENE_") ? sceneName.Substring(6) : sceneName;
            var parts = word.Split('_').Where(p => p.Length > 0).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1).ToLowerInvariant());
            return string.Concat(parts) + "Scene";
        }
    }
}
