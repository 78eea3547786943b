// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
// Objects live in one world that Engine runs; Instantiate deep-copies a hierarchy, Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float delay)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, Time.time + delay);
        }
        /// <summary>
        /// This stub does nothing. Unity keeps the object alive when a new scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.World.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                if (go is T g) found.Add(g);
                found.AddRange(go.Components.OfType<T>());
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Cloner.Clone(original, parent, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _active = true;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.World.Add(this);
        }

        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_active == value) return;
            if (Engine.Loading) { _active = value; return; }
            if (value)
            {
                _active = true;
                if (activeInHierarchy && !Engine.Loading) Engine.Activate(this);
            }
            else
            {
                var was = activeInHierarchy;
                if (was) Engine.Deactivate(this);
                _active = false;
            }
        }

        internal void Attach(Component c) { c.gameObject = this; Components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!Components.Any(r.requiredType.IsInstanceOfType)) AddComponent(r.requiredType);
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(c);
            Attach(c);
            if (activeInHierarchy && !Engine.Loading) Engine.Wake(c);
            return c;
        }

        /// <summary>
        /// Any string is compared as plain text here. Unity logs an error when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => Components.OfType<T>().ToArray();
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            void Walk(GameObject go)
            {
                if (!includeInactive && !go.activeInHierarchy) return;
                list.AddRange(go.Components.OfType<T>());
                foreach (var child in go.transform.Children) Walk(child.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }
        /// <summary>
        /// This search includes inactive objects. Unity's GetComponentInParent skips components on
        /// inactive GameObjects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.World.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.tag == tag);

        /// <summary>Calls the named message on every live component of this object, as the engine does for its own events.</summary>
        internal void SendMessageToAll(string message, params object[] args)
        {
            foreach (var c in Components.ToArray())
                if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) Engine.Send(c, message, args);
        }
    }

    public class Component : Object
    {
        internal bool awoken, onEnabled, started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public override string name { get => gameObject?.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy && awoken && onEnabled != value)
                {
                    onEnabled = value;
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time);
        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public int childCount => Children.Count;
        public Transform GetChild(int index) => Children[index];
        /// <summary>
        /// A root transform gets index 0 here, and the sibling setters below do nothing for roots.
        /// Unity gives roots their order among the scene's root objects and lets these calls
        /// reorder them.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent.Children.IndexOf(this);
        public void SetAsFirstSibling() { if (_parent == null) return; _parent.Children.Remove(this); _parent.Children.Insert(0, this); }
        public void SetAsLastSibling() { if (_parent == null) return; _parent.Children.Remove(this); _parent.Children.Add(this); }
        public IEnumerator GetEnumerator() => Children.ToList().GetEnumerator();

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (_parent == newParent) return;
            Vector3 pos = position, scale = lossyScale; var rot = rotation;
            var wasActive = gameObject.activeInHierarchy;
            _parent?.Children.Remove(this);
            _parent = newParent;
            newParent?.Children.Add(this);
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                var ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
            }
            if (Engine.Loading) return;
            if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
        public void LookAt(Transform target) => LookAt(target.position);
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
    }

    /// <summary>What the engine's serializer does for Instantiate and for a new component: serialized fields get values, copies point into the copy.</summary>
    internal static class Serializer
    {
        static readonly Assembly Own = typeof(Object).Assembly;

        internal static bool IsSerializedClass(Type t) =>
            t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) &&
            t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (t.Assembly == Own || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>Serialized lists, arrays and plain serializable classes are never null in the engine.</summary>
        internal static void FillDefaults(object target, int depth = 0)
        {
            // Nested serializable classes are filled at most six levels deep here (depths 0 to 5).
            // Unity's serializer stops at a depth of ten.
            if (depth > 5) return;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == Own) continue;
                var t = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (t.IsArray && t.GetArrayRank() == 1) value = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t)) value = Activator.CreateInstance(t);
                    else if (t == typeof(string)) value = "";
                    else if (IsSerializedClass(t)) value = Activator.CreateInstance(t, true);
                    if (value != null) f.SetValue(target, value);
                }
                if (value != null && IsSerializedClass(t) && t.Assembly != Own) FillDefaults(value, depth + 1);
            }
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                // Readonly fields declared outside this assembly are still copied here. Unity's
                // serializer does not serialize readonly fields.
                if (f.IsInitOnly && f.DeclaringType.Assembly == Own) continue;
                if (TryCopy(f.GetValue(from), f.FieldType, map, out var v)) f.SetValue(to, v);
            }
        }

        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            switch (value)
            {
                case null: return true;
                case Object o: copy = map.TryGetValue(o, out var mapped) ? mapped : o; return true;
                case string _: return true;
                case Delegate _: return false;
            }
            var t = value.GetType();
            if (t.IsValueType) return true;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var src = (Array)value; var dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (var i = 0; i < src.Length; i++) if (TryCopy(src.GetValue(i), t.GetElementType(), map, out var e)) dst.SetValue(e, i);
                copy = dst; return true;
            }
            if (IsList(t))
            {
                var dst = (IList)Activator.CreateInstance(t);
                var element = t.GetGenericArguments()[0];
                if (!typeof(Delegate).IsAssignableFrom(element))
                    foreach (var item in (IList)value) if (TryCopy(item, element, map, out var e)) dst.Add(e);
                copy = dst; return true;
            }
            if (IsSerializedClass(t))
            {
                var dst = Activator.CreateInstance(t, true);
                CopyFields(value, dst, map);
                copy = dst; return true;
            }
            return false;
        }
    }

    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            // Only a GameObject or a component can be cloned here, and anything else throws.
            // Unity's Instantiate also copies other objects, such as ScriptableObjects.
            var root = original as GameObject ?? (original as Component)?.gameObject
                       ?? throw new ArgumentException("Instantiate takes a GameObject or a component");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            var wasLoading = Engine.Loading;
            Engine.Loading = true;
            GameObject Copy(GameObject src, Transform newParent)
            {
                var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
                if (!src.activeSelf) go.SetActive(false);
                map[src] = go;
                var t = go.transform;
                t.localPosition = src.transform.localPosition; t.localRotation = src.transform.localRotation; t.localScale = src.transform.localScale;
                if (newParent != null) t.SetParent(newParent, false);
                map[src.transform] = t;
                foreach (var c in src.Components.Skip(1))
                {
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    go.Attach(copy);
                    map[c] = copy;
                    pairs.Add((c, copy));
                }
                foreach (var child in src.transform.Children.ToArray()) Copy(child.gameObject, t);
                return go;
            }
            var clone = Copy(root, null);
            clone.name = root.name + "(Clone)";
            foreach (var (from, to) in pairs)
            {
                Serializer.CopyFields(from, to, map);
                if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            }
            if (parent != null) clone.transform.SetParent(parent, !position.HasValue ? false : true);
            if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            Engine.Loading = wasLoading;
            if (!wasLoading && clone.activeInHierarchy) Engine.Activate(clone);
            return (T)map[original];
        }
    }
}
