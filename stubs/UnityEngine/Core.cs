// Stand-in for the Unity engine: objects, components, messages, coroutines and Instantiate.
// Nothing of the real engine is rebuilt; it only lets the game's scripts run under the host in example/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }

    public class Object
    {
        public string name;
        internal bool _destroyed;

        static bool IsNull(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : IsNull(this) && other is null;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Cloner.Clone(original, position, rotation);

        /// <summary>
        /// Destroy removes the object at once and sends no OnDisable or OnDestroy. Unity defers
        /// destruction to the end of the frame and sends both messages.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go == null) return;
            // Here a child object moves its whole root hierarchy out of the scene, unlike Unity,
            // where DontDestroyOnLoad only works for root objects and warns for others.
            GameObject root = go.transform.root.gameObject;
            root._scene?.roots.Remove(root);
            root._scene = SceneManager.dontDestroy;
            root._scene.roots.Add(root);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Host.LiveObjects().SelectMany(g => g._components).OfType<T>().FirstOrDefault(c => c);
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public Component[] GetComponentsInChildren(Type type) => _gameObject.GetComponentsInChildren(type);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_awoken && _gameObject.activeInHierarchy) Messages.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float waitUntil;
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>
        /// The coroutine starts even when the object is inactive, unlike Unity, which refuses with
        /// an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine();
            co.stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Messages.Find(GetType(), methodName, 0).Invoke(this, null));

        public void StopAllCoroutines() => _coroutines.Clear();

        public static void print(object message) => Debug.Log(message);

        internal void StepCoroutines()
        {
            foreach (var co in _coroutines.ToArray())
                if (_coroutines.Contains(co) && co.waitUntil <= Time.time) Step(co);
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends.
        void Step(Coroutine co)
        {
            while (co.stack.Count > 0)
            {
                IEnumerator top = co.stack.Peek();
                if (!top.MoveNext()) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds - 1e-4f;
                else if (y is IEnumerator nested) { co.stack.Push(nested); if (nested is CustomYieldInstruction) return; continue; }
                return;
            }
            _coroutines.Remove(co);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Scene _scene;
        bool _activeSelf = true;
        /// <summary>
        /// Any string is accepted as a tag, unlike Unity, which throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            _scene = SceneManager.activeScene;
            _scene.roots.Add(this);
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, Transform transform) { this.name = name; Attach(transform); }

        public Transform transform => (Transform)_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool isLive => !_destroyed && transform.root.gameObject._scene != null;
        public Scene scene => transform.root.gameObject._scene;

        internal void SetActiveSilently(bool value) { _activeSelf = value; }
        void Attach(Component c) { c._gameObject = this; c.name = name; _components.Add(c); }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was == activeInHierarchy || !isLive || Host.building) return;
            if (value) Messages.Awaken(this);
            else Messages.Disable(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(RectTransform).IsAssignableFrom(type)) { EnsureRectTransform(); return transform; }
            if (Attribute.IsDefined(type, typeof(RequireRectTransform), true)) EnsureRectTransform();
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (isLive && activeInHierarchy && !Host.building) Messages.Wake(c);
            return c;
        }

        // UI components live on a RectTransform, as they do in Unity.
        void EnsureRectTransform()
        {
            if (transform is RectTransform) return;
            Transform old = transform;
            var rt = new RectTransform();
            rt.CopyFrom(old);
            rt._gameObject = this; rt.name = name;
            rt._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            foreach (Transform child in old._children) { child._parent = rt; rt._children.Add(child); }
            _components[0] = rt;
        }

        internal void RemoveComponent(Component c)
        {
            c._destroyed = true;
            _components.Remove(c);
        }

        internal void DestroyTree()
        {
            Transform t = transform;
            if (t._parent != null) t._parent._children.Remove(t);
            else _scene?.roots.Remove(this);
            MarkDestroyed();
        }

        void MarkDestroyed()
        {
            _destroyed = true;
            foreach (Component c in _components) c._destroyed = true;
            foreach (Transform child in transform._children) child.gameObject.MarkDestroyed();
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => _components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !_activeSelf) yield break;
            yield return this;
            foreach (Transform child in transform._children.ToArray())
                foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
        }

        public T GetComponentInChildren<T>() => Tree(false).SelectMany(g => g._components).OfType<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree(false).SelectMany(g => g._components).OfType<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type) =>
            Tree(false).SelectMany(g => g._components).Where(type.IsInstanceOfType).ToArray();

        public static GameObject Find(string name) => Host.LiveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject Instantiate(GameObject original) => Object.Instantiate(original);
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    internal class RequireRectTransform : Attribute { }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void CopyFrom(Transform t) { localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale; }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            GameObject go = gameObject;
            bool wasActive = go.activeInHierarchy, wasLive = go.isLive;
            if (_parent != null) _parent._children.Remove(this);
            else go._scene?.roots.Remove(go);
            go._scene = null;
            _parent = p;
            if (p != null) p._children.Add(this);
            else { go._scene = SceneManager.activeScene; go._scene.roots.Add(go); }
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (!Host.building && go.isLive && go.activeInHierarchy && (!wasActive || !wasLive)) Messages.Awaken(go);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) => ApplyRotation(Quaternion.Euler(eulers), relativeTo);
        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) => ApplyRotation(Quaternion.AngleAxis(angle, axis), relativeTo);

        void ApplyRotation(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }

        /// <summary>
        /// Only direct children are matched, by exact name, unlike Unity, where a slash-separated
        /// path can reach a deeper descendant.
        /// </summary>
        public Transform Find(string n) => _children.FirstOrDefault(c => c.name == n);
    }

    [RequireRectTransform]
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
    }

    // Finds and calls the message methods (Awake, Start, Update, OnTriggerEnter ...) that a script declares.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int args = -1)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m) && args < 0) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && (args < 0 || x.GetParameters().Length == args));
                if (m != null) break;
            }
            if (args < 0) cache[(type, name)] = m;
            return m;
        }

        internal static void Send(Component c, string message, object arg = null)
        {
            if (!(c is MonoBehaviour) || c._destroyed) return;
            MethodInfo m = Find(c.GetType(), message);
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Host.Report(e.InnerException); }
        }

        // Awake then OnEnable, once, for every component on the newly live or active objects.
        internal static void Awaken(GameObject root)
        {
            foreach (GameObject g in root.Tree(false).ToList())
                foreach (Component c in g._components.ToList())
                {
                    if (c._destroyed || !g.activeInHierarchy) continue;
                    if (!c._awoken) Wake(c);
                    else if (c is Behaviour b && b._enabled) Send(c, "OnEnable");
                }
        }

        internal static void Wake(Component c)
        {
            c._awoken = true;
            Send(c, "Awake");
            if (!c._destroyed && (!(c is Behaviour b) || b._enabled)) Send(c, "OnEnable");
        }

        internal static void Disable(GameObject root)
        {
            foreach (GameObject g in root.Tree(true).ToList())
                foreach (MonoBehaviour mb in g._components.OfType<MonoBehaviour>().ToList())
                {
                    // Unity stops a behaviour's coroutines when its object is deactivated.
                    mb._coroutines.Clear();
                    if (mb._awoken && mb._enabled) Send(mb, "OnDisable");
                }
        }
    }

    // Copies an object's hierarchy as Instantiate does, pointing references inside the copy at the copy.
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            copy._scene = SceneManager.activeScene;
            copy._scene.roots.Add(copy);
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            if (!Host.building && copy.activeInHierarchy) Messages.Awaken(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            Transform t = (Transform)Activator.CreateInstance(g.transform.GetType(), true);
            t.CopyFrom(g.transform);
            if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)g.transform).sizeDelta;
            var copy = new GameObject(g.name, t) { tag = g.tag, layer = g.layer };
            copy.SetActiveSilently(g.activeSelf);
            map[g] = copy; map[g.transform] = t;
            if (parent != null) { t._parent = parent; parent._children.Add(t); }
            foreach (Component c in g._components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy; cc.name = copy.name;
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in g.transform._children) CopyTree(child.gameObject, t, map);
            return copy;
        }

        // Scripts keep their serialized fields (public or [SerializeField]); the engine's own parts keep all.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to)._enabled = b._enabled;
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Any public field is copied whatever its type, so a Dictionary field ends up
                    // shared between the original and the copy. Unity copies only fields of
                    // serializable types and leaves the others at their new-instance values.
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))) || f.IsDefined(typeof(SerializeField));
                    if ((engine || serialized) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) l.Add(Remap(item, map));
                    return l;
                default: return value;
            }
        }
    }
}
