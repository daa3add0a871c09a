// Stand-in for the Unity engine's object model (UnityEngine): objects, game objects, components,
// behaviours and transforms. Messages are found by name and sent by Host, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        internal readonly int id = ++_nextId;
        internal bool destroyed;
        private string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public static Object Instantiate(Object original) { return Host.Clone(original, null); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is dropped, and only the position reaches Host.Clone, unlike
            // Unity, which gives the copy that rotation.
            return Host.Clone(original, position);
        }

        /// <summary>Deferred to the end of the frame, as in Unity.</summary>
        public static void Destroy(Object obj) { if (obj) Host.PendingDestroy.Add(obj); }

        public static void DontDestroyOnLoad(Object obj)
        {
            // Any GameObject is flagged, nested or not, unlike Unity, where DontDestroyOnLoad
            // works only for root objects.
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            go.persistent = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var c in Host.ActiveComponents(type)) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in Host.ActiveComponents(typeof(T))) list.Add((T)(Object)c);
            return list.ToArray();
        }

        /// <summary>
        /// Gives the bare name, unlike Unity, which appends the type in brackets, as in "Enemy
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live, persistent, active = true;
        /// <summary>
        /// Any string is accepted, unlike Unity, where setting a tag that is not defined in the
        /// project throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }


        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Host.ActivationChanged(this, value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (Host.Awakes(this)) Host.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list)
        {
            if (!go.active) return;
            foreach (var c in go.components)
                if (!c.destroyed && c is T) list.Add((T)(object)c);
            foreach (var child in go.transform.children) Collect(child.gameObject, list);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Host.Objects)
                if (go.live && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy)
                    Host.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Host.StartRoutine(this, routine);
            // The returned Coroutine is a fresh object with no link to the routine, unlike Unity's
            // handle, which can be yielded to wait for that routine or passed to StopCoroutine.
            return new Coroutine();
        }
    }

    public class Transform : Component
    {
        internal Vector3 localPos;
        internal float localAngle;
        public Vector3 localScale = Vector3.one;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        private float WorldAngle { get { return _parent == null ? localAngle : _parent.WorldAngle + localAngle; } }

        public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return _parent == null ? localPos : _parent.position + Rotated(Vector3.Scale(_parent.lossyScale, localPos), _parent.WorldAngle); }
            set
            {
                if (_parent == null) { localPos = value; return; }
                var d = Rotated(value - _parent.position, -_parent.WorldAngle);
                var s = _parent.lossyScale;
                localPos = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, ((WorldAngle % 360) + 360) % 360); }
            set { localAngle = value.z - (_parent == null ? 0 : _parent.WorldAngle); }
        }

        public Transform parent
        {
            get { return _parent; }
            set
            {
                var pos = position;
                var angle = WorldAngle;
                var scale = lossyScale;
                if (_parent != null) _parent.children.Remove(this);
                _parent = value;
                if (value != null) value.children.Add(this);
                position = pos;
                eulerAngles = new Vector3(0, 0, angle);
                localScale = value == null ? scale : new Vector3(Div(scale.x, value.lossyScale.x), Div(scale.y, value.lossyScale.y), Div(scale.z, value.lossyScale.z));
            }
        }


        public void Rotate(Vector3 eulers) { localAngle += eulers.z; }
        public void Rotate(Vector3 axis, float angle) { localAngle += angle * Math.Sign(axis.z); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            float a = angle * Math.Sign(axis.z);
            position = point + Rotated(position - point, a);
            localAngle += a;
        }

        internal static Vector3 Rotated(Vector3 v, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
        }

        private static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class Coroutine : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
}
