// Stand-in for the Unity engine's player loop (UnityEngine): the scene list, loading, the frame
// (Start, Update, triggers, OnGUI, coroutines, deferred destroys) and Instantiate. The start in
// example/ and the tests drive it; no script in src/ calls Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
        }

        public static readonly List<string> Scenes = new List<string>();
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly List<GameObject> LoadQueue = new List<GameObject>();
        private static List<Routine> _routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();
        private static bool _loading;
        private static int _cloning;
        internal static string PendingLoad;

        /// <summary>While true, new game objects are assets (prefabs): they never run.</summary>
        public static bool MakingAssets;

        /// <summary>Sounds, music, opened URLs and quit requests, in order, for the start to show.</summary>
        public static readonly List<string> Events = new List<string>();
        public static bool QuitRequested;

        public static void AddScene(string name, Action build)
        {
            Scenes.Add(name);
            Builders[name] = build;
        }

        public static IEnumerable<GameObject> LiveObjects
        {
            get { return Objects.Where(go => go.live && !go.destroyed); }
        }

        internal static void Register(GameObject go)
        {
            go.live = !MakingAssets;
            if (!go.live) return;
            Objects.Add(go);
            if (_loading) LoadQueue.Add(go);
        }

        internal static bool Awakes(GameObject go) { return go.live && !_loading && _cloning == 0 && go.activeInHierarchy; }

        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            foreach (var go in Objects.ToArray())
                if (go.live && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
        }

        /// <summary>Loads a scene now: every object not kept by DontDestroyOnLoad is destroyed first.</summary>
        public static void Load(string name)
        {
            PendingLoad = null;
            foreach (var go in Objects.ToArray())
                if (go.transform.parent == null && !go.persistent) DestroyTree(go);
            Objects.RemoveAll(go => go.destroyed);
            Application.loadedLevelName = name;
            Application.loadedLevel = Scenes.IndexOf(name);
            _loading = true;
            try { Builders[name](); }
            finally { _loading = false; }
            var queue = LoadQueue.ToArray();
            LoadQueue.Clear();
            foreach (var go in queue) AwakenObject(go);
        }

        /// <summary>One frame of dt seconds of unscaled time.</summary>
        public static void Step(float dt)
        {
            // Only timeScale scales the step, whereas Unity also caps deltaTime at
            // Time.maximumDeltaTime.
            DestroyPending();
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += dt;
            var frame = Objects.ToArray();
            foreach (var mb in Behaviours(frame))
                if (!mb.started) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in Behaviours(frame).Where(mb => mb.started).ToList())
                if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "Update");
            // Triggers are checked once a frame, after every Update, and neither FixedUpdate nor
            // LateUpdate is ever sent, whereas Unity runs trigger checks on its fixed physics step
            // before Update.
            Physics2D.Simulate();
            GUI.Drawn.Clear();
            foreach (var mb in Behaviours(Objects.ToArray()))
                if (mb.started) Send(mb, "OnGUI");
            // Coroutines resume after OnGUI here, whereas Unity resumes those that yielded null
            // right after Update. OnGUI is also sent once a frame, where Unity may send it several
            // times.
            var routines = _routines;
            _routines = new List<Routine>();
            foreach (var r in routines)
                if (r.Owner && r.Owner.gameObject.activeInHierarchy) Advance(r);
            DestroyPending();
            Input.EndFrame();
            if (PendingLoad != null) Load(PendingLoad);
        }

        /// <summary>Destroys are done at the end of the frame, or before the next one when they
        /// were asked for between frames (while a scene loads).</summary>
        private static void DestroyPending()
        {
            var pending = PendingDestroy.ToArray();
            PendingDestroy.Clear();
            foreach (var o in pending)
            {
                if (o is GameObject) DestroyTree((GameObject)o);
                else DestroyComponent((Component)o);
            }
            Objects.RemoveAll(go => go.destroyed);
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject[] objects)
        {
            foreach (var go in objects)
            {
                if (!go.live || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && mb.awoken && mb.enabled && go.activeInHierarchy) yield return mb;
                }
            }
        }

        internal static void Awaken(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        private static void AwakenObject(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray()) Awaken(c);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (!go.live || _loading || _cloning > 0) return;
            foreach (var c in go.components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (!mb.awoken) { if (active) Awaken(mb); }
                else if (mb.enabled) Send(mb, active ? "OnEnable" : "OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (var c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        /// <summary>Sends a message by name to one behaviour: private or inherited, as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var type = mb.GetType();
            MethodInfo method;
            if (!Methods.TryGetValue((type, message), out method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                Methods[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                var result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator) StartRoutine(mb, (IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(type.Name + "." + message + ": " + e.InnerException);
            }
        }

        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Send((MonoBehaviour)c, message, arg);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Advance(new Routine { Owner = owner, Body = body });
        }

        private static void Advance(Routine r)
        {
            try
            {
                // Whatever the body yields, it resumes next frame: a WaitForSeconds or a nested
                // coroutine is not waited for, unlike in Unity.
                if (r.Body.MoveNext()) _routines.Add(r);
            }
            catch (Exception e)
            {
                Debug.LogError(r.Owner.GetType().Name + " coroutine: " + e);
            }
        }

        /// <summary>Instantiate: copies the hierarchy and its serialized fields, pointing references
        /// inside the copy at the copy, then wakes it.</summary>
        internal static Object Clone(Object original, Vector3? position)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            _cloning++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            }
            finally { _cloning--; }
            copy.name = source.name + "(Clone)";
            if (position.HasValue)
            {
                copy.transform.position = position.Value;
                copy.transform.localAngle = 0;
            }
            if (copy.live && !_loading) WakeTree(copy);
            return map[original];
        }

        private static void WakeTree(GameObject go)
        {
            AwakenObject(go);
            foreach (var child in go.transform.children.ToArray()) WakeTree(child.gameObject);
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPos = source.transform.localPos;
            go.transform.localAngle = source.transform.localAngle;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType());
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                    bool copied;
                    var value = CopyValue(f.GetValue(source), map, out copied);
                    if (copied) f.SetValue(target, value);
                }
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map, out bool copied)
        {
            copied = true;
            // A null stays null in the copy, whereas Unity's serializer gives a null array, List
            // or [Serializable] class field an empty or new instance.
            if (value == null) return null;
            var o = value as Object;
            if (!(o is null)) { Object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            var type = value.GetType();
            if (type.IsValueType || value is string) return value;
            bool ignored;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, out ignored), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)value) list.Add(CopyValue(e, map, out ignored));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                var copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, map);
                return copy;
            }
            copied = false;
            return null;
        }
    }
}
