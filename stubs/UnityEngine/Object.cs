// Stands in for Unity's Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, coroutines and inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        string m_name = "";
        public virtual string name { get => m_name; set => m_name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && m_destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        /// <summary>
        /// Uses the short type name. Unity prints the full name with its namespace, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Host.ScheduleDestroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => Host.SceneComponents(typeof(T)).OfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.SceneComponents(type).ToList();
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        // Instantiate: clones the hierarchy, copies serialized fields, remaps references into the clone.
        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component oc ? oc.gameObject : original as GameObject;
            // Only GameObjects and Components can be cloned here. Unity's Instantiate also copies
            // other Objects, such as a ScriptableObject.
            if (src == null) throw new ArgumentException("Instantiate supports GameObjects and Components only");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            root.name = src.name + "(Clone)";
            if (parent != null) root.transform.Attach(parent, -1);
            if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
            Host.Activate(root);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name) { m_active = src.m_active };
            map[src] = go;
            if (src.transform is RectTransform srt)
            {
                var rt = (RectTransform)go.AddComponentRaw(typeof(RectTransform));
                rt.sizeDelta = srt.sizeDelta; rt.pivot = srt.pivot;
            }
            var t = go.transform;
            t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
            map[src.transform] = t;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var copy = go.AddComponentRaw(c.GetType());
                map[c] = copy; pairs.Add((c, copy));
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, map, pairs).transform.Attach(t, -1);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_enabled = sb.m_enabled;
            for (var t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine ? f.IsNotSerialized : !Kept(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            }
        }

        // Which fields and field types Unity's serializer keeps (for the project's own types).
        static bool Kept(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serialized(f.FieldType);
        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || typeof(YieldInstruction).IsAssignableFrom(t) || typeof(CustomYieldInstruction).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            if (t.Assembly == typeof(Object).Assembly) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field stays null in the copy. Unity's serializer instead fills a null field
            // of a serializable class type with a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (map.TryGetValue(v, out var done)) return done;
            if (v is Delegate d)
            {
                var parts = d.GetInvocationList().Select(p => p.Target is Object target && map.TryGetValue(target, out var nt)
                    ? Delegate.CreateDelegate(t, nt, p.Method) : p).ToArray();
                return Delegate.Combine(parts);
            }
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (!t.GetElementType().IsPrimitive) for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var n = Activator.CreateInstance(t);
                map[v] = n;
                if (v is IDictionary dict) foreach (DictionaryEntry e in dict) ((IDictionary)n)[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                else foreach (var e in (IList)v) ((IList)n).Add(CopyValue(e, map));
                return n;
            }
            bool engine = t.Assembly == typeof(Object).Assembly;
            if (!engine && !Serialized(t)) return v;
            object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            // Recording the copy before its fields are filled keeps shared references shared in
            // the clone. Unity's serializer stores plain class fields by value, so one instance
            // held by two fields becomes two instances.
            map[v] = copy;
            for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine ? !f.IsNotSerialized : Kept(f))
                        f.SetValue(copy, CopyValue(f.GetValue(v), map));
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_active = true, m_prefab;
        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            AddComponentRaw(typeof(Transform));
        }

        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool inScene => !m_destroyed && !transform.Root.gameObject.m_prefab;
        internal bool live => activeInHierarchy && inScene;

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = live;
            m_active = value;
            if (was != live) { if (value) Host.Activate(this); else Host.Deactivate(this); }
        }

        /// <summary>
        /// Matches the exact name only. Unity's Find also accepts a path with slashes, such as
        /// "Parent/Child".
        /// </summary>
        public static GameObject Find(string name) => Host.objects.FirstOrDefault(g => g.live && g.name == name);

        public void SendMessage(string methodName, object value)
        {
            foreach (var c in components.ToArray()) Host.Send(c, methodName, value);
        }

        internal Component AddComponentRaw(Type type)
        {
            if (transform != null && (type == typeof(Transform) || type == typeof(RectTransform) && transform is RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            if (c is Transform t)
            {
                var old = transform;
                transform = t;
                if (old == null) components.Add(t);
                else
                {
                    components[components.IndexOf(old)] = t;
                    old.m_destroyed = true;
                    Host.components.Remove(old);
                }
            }
            else components.Add(c);
            Host.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            var c = AddComponentRaw(typeof(T));
            Host.Wake(c);
            return (T)c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.m_destroyed) return t; return default; }
        public T[] GetComponents<T>() => components.Where(c => !c.m_destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.GetComponents<T>());
                foreach (var ch in g.transform.children) Walk(ch.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        internal bool m_awake, m_on, m_started;

        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        /// <summary>
        /// Only the getter is overridden, so assigning a component's name goes to the inherited
        /// field, which this getter never reads. In Unity, the same assignment renames the
        /// GameObject.
        /// </summary>
        public override string name => m_go?.name;
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (!m_awake || Host.loading) return;
                if (value) Host.Wake(this); else Host.Disable(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_destroyed || !m_go.live)
            {
                Console.WriteLine($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) routine.Stop(); }
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object. Unity's CreateInstance also calls Awake and OnEnable on it.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction { public abstract bool keepWaiting { get; } }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    // A started coroutine: a stack of enumerators (nested IEnumerators run inside it) and what it waits for.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double resumeAt;
        internal bool done, stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal void Stop() { done = stopped = true; stack.Clear(); }

        // Whether the wait is over for the normal resume phase of this frame.
        internal bool Ready()
        {
            if (done || wait is WaitForEndOfFrame || waitFrame >= Time.frameCount) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Host.scaledTime >= resumeAt - 1e-6;
                case Coroutine c: return c.done && !c.stopped;  // a stopped coroutine never resumes its waiter
                case CustomYieldInstruction y:
                    try { return !y.keepWaiting; }
                    catch (Exception e) { Host.Report(e); Stop(); return false; }
                default: return true;
            }
        }

        // Runs to the next yield (or the end).
        internal void Advance()
        {
            while (!done && stack.Count > 0)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Host.Report(ex); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator sub) { stack.Push(sub); continue; }
                wait = y;
                waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Host.scaledTime + w.seconds;
                return;
            }
            done = true;
            foreach (var co in Host.coroutines.ToArray()) if (co.wait == this && !co.done && co.waitFrame < Time.frameCount) co.Advance();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string menuName; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string menuItem) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}
