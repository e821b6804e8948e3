// Unity engine stand-in (not Unity): objects, components and transforms, with only the members that
// src/ and the plug-in stand-ins call, behaving as shared/engine.md says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";
        public virtual string name { get { return _name; } set { _name = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object u ? this == u : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static void Destroy(Object o) { if (!Dead(o)) Engine.toDestroy.Add(o); }
        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            var go = o is Component c ? c.gameObject : o as GameObject;
            // Marks the root even when called on a child; Unity warns that DontDestroyOnLoad works
            // only for root objects.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            var t = copy is Component c ? c.transform : ((GameObject)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original is Component c ? c.gameObject : original as GameObject;
            var clone = GameObject.Clone(source, null);
            clone.name = source.name + "(Clone)";
            if (original is Component oc) return (T)(Object)clone.components[source.components.IndexOf(oc)];
            return (T)(Object)clone;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, asset, changing;
        public bool activeSelf { get; private set; } = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform._parent is null || transform._parent.go.activeInHierarchy); }
        }

        public static GameObject Find(string path)
        {
            var parts = path.Split('/');
            foreach (var go in Engine.Live())
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                // A leading "/" leaves an empty first part, so "/Main" does not find a root object
                // named Main here, while Unity reads that slash as a search among root objects
                // only.
                for (; i >= 0 && !(t is null) && t.name == parts[i]; i--) t = t._parent;
                if (i < 0) return go;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.Init(c);
            return Attach(c);
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour m)
            {
                Engine.behaviours.Add(m);
                if (activeInHierarchy) m.Activate();
            }
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            if (changing)
            {
                Debug.LogError("GameObject is already being activated or deactivated.");
                return;
            }
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Propagate(value);
        }

        internal void Propagate(bool on)
        {
            changing = true;
            try
            {
                foreach (var m in components.OfType<MonoBehaviour>().ToArray())
                    if (m.enabled && !m.destroyed) { if (on) m.Activate(); else m.Deactivate(); }
            }
            finally { changing = false; }
            foreach (var child in transform.children.ToArray())
                if (child.go.activeSelf) child.go.Propagate(on);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }
        /// <summary>
        /// A message with no receiver is silent here and inactive objects still get it; Unity logs
        /// an error when nothing receives it and sends nothing to inactive objects.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var m in components.OfType<MonoBehaviour>().ToArray())
            {
                for (var t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == (value == null ? 0 : 1));
                    if (method == null) continue;
                    Engine.Invoke(m, method, value == null ? null : new[] { value });
                    break;
                }
            }
        }

        internal void Kill()
        {
            if (destroyed) return;
            if (activeInHierarchy) Propagate(false);
            KillTree();
            transform._parent?.children.Remove(transform);
        }

        void KillTree()
        {
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour m && m.awoken) m.Call("OnDestroy");
                c.destroyed = true;
            }
            destroyed = true;
            Engine.objects.Remove(this);
            foreach (var child in transform.children.ToArray()) child.go.KillTree();
        }

        internal static GameObject Clone(GameObject source, Transform parent)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.DeclaringType != typeof(MonoBehaviour)) f.SetValue(copy, f.GetValue(c));
                go.Attach(copy);
            }
            foreach (var child in source.transform.children) Clone(child.go, go.transform);
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        /// <summary>
        /// Takes components from every ancestor whatever its active state; Unity's default leaves
        /// out inactive objects.
        /// </summary>
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = transform; !(t is null); t = t._parent) list.AddRange(t.go.components.OfType<T>());
            return list.ToArray();
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour m && go.activeInHierarchy) { if (value) m.Activate(); else m.Deactivate(); }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>
        /// Propagate and the enabled setter call this only for enabled behaviours, so a disabled
        /// one gets no Awake when its object is activated; Unity calls Awake then even for disabled
        /// behaviours.
        /// </summary>
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call("OnEnable");
        }

        internal void Deactivate()
        {
            Call("OnDisable");
            // Setting enabled to false also stops the coroutines here; Unity stops them only when
            // the game object is deactivated or destroyed.
            Engine.coroutines.RemoveAll(c => c.owner == (object)this);
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal void Call(string method)
        {
            var key = (GetType(), method);
            if (!methods.TryGetValue(key, out var info))
            {
                for (var t = GetType(); info == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = info;
            }
            // The return value is dropped, so an IEnumerator Start only builds its iterator and
            // none of its body runs; Unity runs it as a coroutine.
            if (info != null) Engine.Invoke(this, info, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform root { get { return _parent is null ? this : _parent.root; } }
        Vector3 lossyScale { get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            // Combines ancestor scales per axis before the parent's rotation; this agrees with
            // Unity's matrix result while ancestor scales are uniform.
            get { return _parent is null ? localPosition : _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition) + _parent.position; }
            set
            {
                if (_parent is null) { localPosition = value; return; }
                var p = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                var s = _parent.lossyScale;
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            bool was = go.activeInHierarchy;
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
            // Only position and rotation are kept; Unity's SetParent with worldPositionStays also
            // adjusts localScale to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (was != go.activeInHierarchy) go.Propagate(!was);
        }

        public void Translate(float x, float y, float z) { position += rotation * new Vector3(x, y, z); }

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.World) rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            else localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public Transform FindChild(string path) { return Find(path); }
        public Transform GetChild(int index) { return children[index]; }
        public int GetChildCount() { return children.Count; }
        public int childCount { get { return children.Count; } }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class ScriptableObject : Object { }

    static class Serializer
    {
        // Sets serialised fields as Unity's serializer does when a component is added.
        internal static void Init(Component c)
        {
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Serialised(f) || f.GetValue(c) != null) continue;
                    var type = f.FieldType;
                    object value = null;
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                    else if (type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsSerializable && type.GetConstructor(Type.EmptyTypes) != null)
                        value = Activator.CreateInstance(type);
                    if (value != null) f.SetValue(c, value);
                }
            }
        }

        internal static bool Serialised(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(Serialised));
            return list;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type type;
        public RequireComponent(Type type) { this.type = type; }
    }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName, int order) { } }
    public class ExecuteInEditMode : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
}
