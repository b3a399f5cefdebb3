// Stand-in for the game engine's player loop: life-cycle messages, coroutines, SendMessage,
// Instantiate and Destroy. A start (the engine player's part) calls EngineLoop.Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        static readonly List<Behaviour> _Behaviours = new List<Behaviour>();
        static readonly List<CoroutineRun> _Coroutines = new List<CoroutineRun>();
        static readonly List<Object> _DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> _Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float _FixedAccumulator;

        /// <summary>Exceptions that scripts threw; the loop logs them and goes on, as the engine does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static int frameCount { get; private set; }

        /// <summary>Forgets every object, coroutine, key and time, and points the data folder at dataPath.</summary>
        public static void Reset(string dataPath)
        {
            // The old scene goes as on quitting: disabled and destroyed, so no handler of it stays subscribed.
            foreach (var g in AllObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            AllObjects.Clear(); _Behaviours.Clear(); _Coroutines.Clear(); _DestroyQueue.Clear(); Exceptions.Clear();
            _FixedAccumulator = 0; frameCount = 0;
            Time.Reset(); Input.Reset(); Application.Reset(dataPath); PlayerPrefs.Reload();
        }

        /// <summary>One frame of the given unscaled length.</summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Input.BeginFrame();
            RunStarts();
            _FixedAccumulator += deltaTime * Time.timeScale;
            while (_FixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _FixedAccumulator -= Time.fixedDeltaTime;
                Time.BeginFixed();
                Broadcast("FixedUpdate");
                RunStarts();
            }
            Time.BeginFrame(deltaTime);
            RunStarts();
            Broadcast("Update");
            StepCoroutines(false);
            Broadcast("LateUpdate");
            // OnGUI is called once a frame here, with no GUI events, while the engine calls it at
            // least twice a frame (layout, then repaint) and again for each input event.
            Broadcast("OnGUI");
            StepCoroutines(true);
            foreach (var o in _DestroyQueue.ToList()) DestroyNow(o);
            _DestroyQueue.Clear();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause(paused) to every running behaviour.</summary>
        public static void ApplicationPause(bool paused)
        {
            foreach (var b in Running()) Call(b, "OnApplicationPause", new object[] { paused });
        }

        static IEnumerable<Behaviour> Running() =>
            _Behaviours.ToList().Where(b => b._Awake && b._EnabledState && !b._Destroyed && b.gameObject.activeInHierarchy);

        static void RunStarts()
        {
            foreach (var b in Running())
                if (!b._Started) { b._Started = true; Call(b, "Start", null); }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Running())
                if (b._Started && b._EnabledState) Call(b, message, null);
        }

        internal static void Register(Component c)
        {
            if (c is Behaviour b) { _Behaviours.Add(b); if (c.gameObject.activeInHierarchy) Wake(b); }
        }

        static void Wake(Behaviour b)
        {
            if (b._Destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b._Awake) { b._Awake = true; Call(b, "Awake", null); }
            if (b.enabled && !b._EnabledState && b.gameObject.activeInHierarchy)
            {
                b._EnabledState = true;
                Call(b, "OnEnable", null);
            }
        }

        static void Sleep(Behaviour b)
        {
            if (!b._EnabledState) return;
            b._EnabledState = false;
            Call(b, "OnDisable", null);
        }

        static IEnumerable<GameObject> Subtree(GameObject g)
        {
            yield return g;
            foreach (var c in g.transform._Children.ToList())
                foreach (var d in Subtree(c.gameObject)) yield return d;
        }

        internal static void ActivationChanged(GameObject g, bool wasActive)
        {
            bool now = g.activeInHierarchy;
            if (now == wasActive) return;
            foreach (var o in Subtree(g).ToList())
            {
                foreach (var b in o._Components.OfType<Behaviour>().ToList())
                {
                    if (now) Wake(b);
                    else
                    {
                        Sleep(b);
                        StopCoroutines(b);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy || !b._Awake) return;
            if (b.enabled) Wake(b); else Sleep(b);
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (_Methods.TryGetValue((type, name, args), out var found)) return found;
            MethodInfo m = null;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return _Methods[(type, name, args)] = m;
        }

        static void Call(Behaviour b, string name, object[] args)
        {
            if (!(b is MonoBehaviour)) return;
            MethodInfo m = Find(b.GetType(), name, args?.Length ?? 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, args);
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)b, e);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void SendMessage(GameObject g, string method, object value, bool withValue)
        {
            bool found = false;
            foreach (var b in g._Components.OfType<MonoBehaviour>().ToList())
            {
                // A value may also go to a method that takes none, as in the engine.
                MethodInfo m = (withValue ? Find(b.GetType(), method, 1) : null) ?? Find(b.GetType(), method, 0);
                if (m == null) continue;
                found = true;
                try { m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null); }
                catch (TargetInvocationException e) { Report(e.InnerException); }
            }
            if (!found) Debug.LogError($"SendMessage {method} has no receiver!");
        }

        // Coroutines

        class CoroutineRun
        {
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public Coroutine Handle;
            public object Wait;
            public float WaitUntil;
            public int Frame;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var run = new CoroutineRun { Owner = owner, Routine = routine, Handle = new Coroutine() };
            _Coroutines.Add(run);
            Advance(run);
            return run.Handle;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (var run in _Coroutines.Where(r => r.Owner == (object)owner).ToList())
            {
                run.Handle.isDone = true;
                _Coroutines.Remove(run);
            }
        }

        static void Advance(CoroutineRun run)
        {
            bool more;
            try { more = run.Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more)
            {
                run.Handle.isDone = true;
                _Coroutines.Remove(run);
                return;
            }
            run.Wait = run.Routine.Current;
            // A yielded IEnumerator runs as a nested coroutine of the same owner.
            if (run.Wait is IEnumerator nested) run.Wait = StartCoroutine(run.Owner, nested);
            run.Frame = frameCount;
            if (run.Wait is WaitForSeconds w) run.WaitUntil = Time.time + w.m_Seconds;
        }

        static bool Ready(CoroutineRun run, bool endOfFrame)
        {
            if (!endOfFrame && run.Frame == frameCount) return false;
            switch (run.Wait)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= run.WaitUntil - 1e-5f;
                case Coroutine c: return !endOfFrame && c.isDone;
                // The network here answers within a frame: the loop waits for the reply.
                case WWW www: return !endOfFrame && www.WaitDone();
                default: return !endOfFrame;
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var run in _Coroutines.ToList())
            {
                if (!_Coroutines.Contains(run) || !Ready(run, endOfFrame)) continue;
                // A finished coroutine that this one waits on lets it go on at once.
                do Advance(run); while (_Coroutines.Contains(run) && run.Wait is Coroutine c && c.isDone);
            }
        }

        // Destroy

        internal static void QueueDestroy(Object o) { if (!_DestroyQueue.Contains(o)) _DestroyQueue.Add(o); }

        /// <summary>
        /// A Transform given here is removed like any other component, while the engine refuses to
        /// destroy a Transform component and logs an error instead.
        /// </summary>
        internal static void DestroyNow(Object o)
        {
            if (o._Destroyed) return;
            if (o is GameObject g)
            {
                foreach (var child in g.transform._Children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in g._Components.ToList()) DestroyComponent(c);
                g.transform.parent?._Children.Remove(g.transform);
                AllObjects.Remove(g);
                g._Destroyed = true;
            }
            else if (o is Component c) { DestroyComponent(c); c.gameObject.RemoveComponent(c); }
            else o._Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.gameObject.activeInHierarchy) Sleep(b);
                StopCoroutines(b);
                if (b._Awake) Call(b, "OnDestroy", null);
                _Behaviours.Remove(b);
            }
            c._Destroyed = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal bool isDone;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>The engine's serializer: fills empty fields, and copies fields for Instantiate.</summary>
    static class Serializer
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f) => f.IsPublic || f.IsDefined(typeof(SerializeField), false);

        internal static bool IsSerializableClass(Type t) =>
            t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
            && t != typeof(string) && !t.IsArray && t.GetConstructor(Type.EmptyTypes) != null && !(t.Namespace ?? "").StartsWith("System");

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                // Public fields marked NonSerialized are filled here too, while the engine's
                // serializer leaves them alone.
                if (!Serialized(f) || f.IsInitOnly || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t == typeof(AnimationCurve)) f.SetValue(target, new AnimationCurve());
                else if (IsSerializableClass(t))
                {
                    object v = Activator.CreateInstance(t);
                    FillDefaults(v, depth + 1);
                    f.SetValue(target, v);
                }
            }
        }
    }

    /// <summary>Instantiate: clones a hierarchy, pointing references inside it at the clone's parts.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy = CloneObject(source, null, map, pairs);
            foreach (var (from, to) in pairs)
            {
                // Every instance field is copied, private and unmarked ones included, while the
                // engine's Instantiate copies only serialized fields and leaves the rest as the
                // new instance's constructor sets them.
                foreach (var f in Serializer.Fields(from.GetType()))
                {
                    if (f.IsInitOnly) continue;
                    object value = f.GetValue(from);
                    if (Copyable(f.FieldType, value)) f.SetValue(to, Copy(value, map));
                }
                if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
                to.OnCloned(from);
            }
            foreach (var (_, to) in pairs) EngineLoop.Register(to);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name) { layer = source.layer, tag = source.tag };
            if (!source.activeSelf) copy.SetActive(false);
            Transform st = source.transform, ct = copy.transform;
            if (parent != null) ct.SetParent(parent, false);
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            map[source] = copy; map[st] = ct;
            foreach (var c in source._Components.Where(c => !(c is Transform) && !c._Destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                copy.AttachClone(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in st._Children.ToList()) CloneObject(child.gameObject, ct, map, pairs);
            return copy;
        }

        static bool Copyable(Type t, object v) =>
            t.IsValueType || t == typeof(string) || v is Object || v is Array || v is IList || v == null || Serializer.IsSerializableClass(v.GetType());

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList l:
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) list.Add(Copy(x, map));
                    return list;
            }
            if (v.GetType().IsValueType) return v;
            object copy = Activator.CreateInstance(v.GetType());
            foreach (var f in Serializer.Fields(v.GetType()))
                if (!f.IsInitOnly) f.SetValue(copy, Copy(f.GetValue(v), map));
            return copy;
        }
    }
}
