// Stand-in for the game engine's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and the script attributes. Plain C#; the life cycle itself is run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool _Destroyed;
        string _Name = "";

        public virtual string name { get => _Name; set => _Name = value ?? ""; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o._Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// This is reference equality only, so a destroyed object's Equals(null) gives false here,
        /// while the engine's Equals, like ==, treats a destroyed object as equal to null.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// This gives only the name, while the engine's ToString adds the type in parentheses after
        /// it.
        /// </summary>
        public override string ToString() => name;

        /// <summary>Destroyed at the end of the frame, as the engine does.</summary>
        public static void Destroy(Object o) { if (!IsNull(o)) EngineLoop.QueueDestroy(o); }

        /// <summary>
        /// A null original fails here with a NullReferenceException inside Clone, while the engine
        /// throws an ArgumentException.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Awake and OnEnable of the clone run inside Clone, before the position and rotation
            // below are set, so they see the original's placement, while the engine places the
            // clone before calling them.
            Object clone = Cloner.Clone(original);
            Transform t = clone is GameObject g ? g.transform : ((Component)clone).transform;
            t.position = position;
            t.rotation = rotation;
            return clone;
        }

        /// <summary>Live components of the type on active objects, in the order they were added.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineLoop.AllObjects.Where(g => g.activeInHierarchy).SelectMany(g => g._Components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _Components = new List<Component>();
        bool _ActiveSelf = true;

        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            EngineLoop.AllObjects.Add(this);
        }

        void Attach(Component c) { c.gameObject = this; _Components.Add(c); }

        public bool activeSelf => _ActiveSelf;
        public bool activeInHierarchy => _ActiveSelf && !_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            _ActiveSelf = value;
            EngineLoop.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type);
            Serializer.FillDefaults(c);
            Attach(c);
            EngineLoop.Register(c);
            return c;
        }

        internal void AttachClone(Component c) { Attach(c); }
        internal void RemoveComponent(Component c) { _Components.Remove(c); }

        public T GetComponent<T>() => _Components.OfType<T>().FirstOrDefault(c => !(c as Object)._Destroyed);
        public Component GetComponent(Type t) => _Components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c._Destroyed);
        public T[] GetComponents<T>() => _Components.Where(c => !c._Destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type t) => _Components.Where(c => t.IsInstanceOfType(c) && !c._Destroyed).ToArray();

        public void SendMessage(string method) => EngineLoop.SendMessage(this, method, null, false);
        public void SendMessage(string method, object value) => EngineLoop.SendMessage(this, method, value, true);

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => EngineLoop.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name ?? ""; set { if (gameObject != null) gameObject.name = value; } }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public Component[] GetComponents(Type t) => gameObject.GetComponents(t);
        public void SendMessage(string method) => gameObject.SendMessage(method);
        public void SendMessage(string method, object value) => gameObject.SendMessage(method, value);

        /// <summary>Called on a component made by Instantiate once its fields are copied.</summary>
        internal virtual void OnCloned(Component source) { }
    }

    public class Behaviour : Component
    {
        bool _Enabled = true;
        internal bool _Awake, _EnabledState, _Started;

        public bool enabled
        {
            get => _Enabled;
            set { if (_Enabled == value) return; _Enabled = value; EngineLoop.EnabledChanged(this); }
        }

    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        Transform _Parent;
        internal readonly List<Transform> _Children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _Parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            if (_Parent == value) return;
            Vector3 p = position, s = lossyScale; Quaternion r = rotation;
            bool was = gameObject.activeInHierarchy;
            _Parent?._Children.Remove(this);
            _Parent = value;
            _Parent?._Children.Add(this);
            if (worldPositionStays)
            {
                position = p; rotation = r;
                Vector3 ps = _Parent == null ? Vector3.one : _Parent.lossyScale;
                localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
            }
            EngineLoop.ActivationChanged(gameObject, was);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public Vector3 lossyScale => _Parent == null ? localScale : Vector3.Scale(_Parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _Parent == null ? localPosition : _Parent.TransformPoint(localPosition);
            set => localPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _Parent == null ? localRotation : _Parent.rotation * localRotation;
            set => localRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value;
        }

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
        }

        public int childCount => _Children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, while the
        /// engine throws a UnityException.
        /// </summary>
        public Transform GetChild(int i) => _Children[i];
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1;
        public RequireComponent(Type t0) { m_Type0 = t0; }
        public RequireComponent(Type t0, Type t1) { m_Type0 = t0; m_Type1 = t1; }
    }
}
