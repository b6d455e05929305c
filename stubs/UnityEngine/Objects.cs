// Stand-in for Unity's object model (not Unity): UnityEngine.Object with Unity's null semantics
// (a destroyed object equals null), GameObject with components and active state, Component,
// Transform/RectTransform hierarchy, Behaviour, MonoBehaviour with coroutines, ScriptableObject,
// and Instantiate cloning a whole hierarchy with references inside it remapped to the clone.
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
        internal bool destroyed;
        string objectName;

        public string name
        {
            get => this is Component c && !ReferenceEquals(c.gameObject, null) ? c.gameObject.name : objectName;
            set { if (this is Component c && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value; else objectName = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.destroyed, yNull = ReferenceEquals(y, null) || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => exists != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) Engine.QueueDestroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, (Transform)null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // The rotation argument is ignored in this stub; Unity applies it to the clone's
            // transform.
            var clone = Instantiate(original, (Transform)null);
            (clone as GameObject ?? (clone as Component)?.gameObject).transform.position = position;
            return clone;
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, true);
        /// <summary>
        /// worldPositionStays is ignored: the clone always keeps its local position under parent,
        /// which Unity does only when worldPositionStays is false.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Instantiate(original, parent);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Engine.roots.ToList().SelectMany(r => r.GetComponentsInChildren<T>(includeInactive)).ToArray();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, prefabAsset, dormant;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            // Every GameObject gets a RectTransform in this stub, whereas Unity gives a new
            // GameObject a plain Transform.
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.roots.Add(this);
            foreach (var t in types) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            // No RequireComponent dependencies are added and DisallowMultipleComponent is not
            // enforced here, both of which Unity's AddComponent does.
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.RefreshBehaviour(mb, Engine.IsLive(this) && activeInHierarchy);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public bool CompareTag(string tag) => this.tag == tag;

        public void SendMessage(string methodName) => SendMessage(methodName, null, false);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, true);
        void SendMessage(string methodName, object value, bool withValue)
        {
            bool received = false;
            foreach (var c in components.ToList())
            {
                var method = Engine.FindMethod(c.GetType(), methodName, 1) is MethodInfo m1 && withValue ? m1 : Engine.FindMethod(c.GetType(), methodName, 0);
                if (method == null) continue;
                received = true;
                var args = method.GetParameters().Length == 1 ? new[] { value } : null;
                Engine.Guard(() => method.Invoke(c, args));
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children) Collect(child, includeInactive, found);
        }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localEulerAngles;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Vector3 position
        {
            // World position is only the sum of local positions up the parent chain; parent
            // rotation and scale are ignored, unlike Unity.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        /// <summary>
        /// rotation and eulerAngles are separate local fields in this stub and never update each
        /// other, whereas Unity keeps them in sync and composes them with parent rotations.
        /// </summary>
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parentTransform == null ? Engine.roots.IndexOf(gameObject) : parentTransform.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            var list = parentTransform?.children;
            // Root objects keep their place in this stub; Unity reorders them among the scene's
            // root objects.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            else if (!gameObject.destroyed && !gameObject.prefabAsset) Engine.roots.Add(gameObject);
            if (worldPositionStays) position = world;
            Engine.Refresh(gameObject);
        }
        /// <summary>
        /// Matches only direct children by exact name, whereas Unity's Find also accepts a
        /// slash-separated path to reach deeper descendants.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        /// <summary>
        /// Only adds to localEulerAngles and leaves localRotation unchanged, whereas Unity's Rotate
        /// changes the transform's actual rotation.
        /// </summary>
        public void Rotate(Vector3 eulers) => localEulerAngles = localEulerAngles + eulers;
        public void Translate(Vector3 translation) => localPosition = localPosition + translation;
        /// <summary>
        /// Only offsets by world position here; Unity also applies rotation and scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + p;
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }
        public Vector2 anchoredPosition, sizeDelta = new Vector2(100, 100), anchorMin, anchorMax, pivot = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Derived from sizeDelta and pivot alone: sizeDelta (100, 50) with pivot (0.5, 0.5) gives
        /// x -50, y -25, width 100, height 50. In Unity, anchors and the parent's rect also set the
        /// size, so sizeDelta equals it only when the anchors meet.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            // Writes the size straight into sizeDelta, whereas Unity first subtracts the parent's
            // span between the anchors.
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
        public void GetWorldCorners(Vector3[] corners)
        {
            var p = position; var r = rect;
            corners[0] = new Vector3(p.x + r.xMin, p.y + r.yMin, 0); corners[1] = new Vector3(p.x + r.xMin, p.y + r.yMax, 0);
            corners[2] = new Vector3(p.x + r.xMax, p.y + r.yMax, 0); corners[3] = new Vector3(p.x + r.xMax, p.y + r.yMin, 0);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Engine.RefreshBehaviour(mb, Engine.IsLive(gameObject) && gameObject.activeInHierarchy);
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DefaultExecutionOrder : Attribute
    {
        public int order;
        public DefaultExecutionOrder(int order) { this.order = order; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;
        internal int executionOrder => Engine.ExecutionOrder(GetType());

        public Coroutine StartCoroutine(IEnumerator routine) => StartNamed(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1) ?? Engine.FindMethod(GetType(), methodName, 1);
            if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var args = method.GetParameters().Length == 1 ? new[] { value } : null;
            return StartNamed((IEnumerator)method.Invoke(this, args), methodName);
        }
        Coroutine StartNamed(IEnumerator routine, string name)
        {
            if (!gameObject.activeInHierarchy || !Engine.IsLive(gameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine, name);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.methodName == methodName);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    /// <summary>Instantiate's deep copy: serialized fields are copied, references into the copied hierarchy remapped.</summary>
    internal static class Cloner
    {
        internal static T Clone<T>(T original, Transform parent, bool live) where T : Object
        {
            if (original is GameObject || original is Component)
            {
                var sourceGo = original as GameObject ?? ((Component)(object)original).gameObject;
                var map = new Dictionary<Object, Object>();
                var cloneGo = CreateShells(sourceGo, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                    else if (pair.Key is Transform t) CopyTransform(t, (Transform)pair.Value);
                cloneGo.dormant = !live;
                cloneGo.transform.SetParent(parent, false);
                if (live) Engine.Refresh(cloneGo);
                return (T)map[original];
            }
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CreateShells(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name + (source.transform.parent == null ? "(Clone)" : ""));
            Engine.roots.Remove(go);
            go.dormant = true;
            go.active = source.active;
            go.tag = source.tag;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childGo = CreateShells(child.gameObject, map);
                childGo.dormant = false;
                childGo.transform.parentTransform = go.transform;
                go.transform.children.Add(childGo.transform);
            }
            return go;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition; to.localScale = from.localScale;
            to.localRotation = from.localRotation; to.localEulerAngles = from.localEulerAngles;
            if (from is RectTransform a && to is RectTransform b)
            {
                b.anchoredPosition = a.anchoredPosition; b.sizeDelta = a.sizeDelta;
                b.anchorMin = a.anchorMin; b.anchorMax = a.anchorMax; b.pivot = a.pivot;
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            foreach (var f in Engine.SerializedFields(type)) yield return f;
            // Unity's own components keep their state in fields of the stand-in assembly.
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                if (t.Assembly == typeof(Cloner).Assembly)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && f.DeclaringType != typeof(MonoBehaviour) && f.DeclaringType != typeof(Component))
                            yield return f;
        }

        static readonly object Skip = new object();

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                var value = CopyValue(f.GetValue(from), map);
                if (value != Skip) f.SetValue(to, value);
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Delegate _: return value;
                case Events.UnityEventBase e: return e.CloneFor(map);
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { var item = CopyValue(a.GetValue(i), map); if (item != Skip) arr.SetValue(item, i); }
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) { var c = CopyValue(item, map); copy.Add(c == Skip ? null : c); }
                    return copy;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            if (!type.IsDefined(typeof(SerializableAttribute), false) || (type.Namespace ?? "").StartsWith("System")) return Skip;
            var clone = Engine.CreateSerializable(type);
            foreach (var f in Engine.SerializedFields(type))
            {
                var v = CopyValue(f.GetValue(value), map);
                if (v != Skip) f.SetValue(clone, v);
            }
            return clone;
        }
    }
}
