// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform) as the game's scripts call it. No scene file exists,
// so objects that a scene or the inspector would have held are made on demand (see Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;
        public virtual string name { get { return _name; } set { _name = value ?? ""; } }
        /// <summary>
        /// Returns the runtime's identity hash, which two live objects can share, unlike Unity's
        /// instance IDs, which are unique among loaded objects.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool la = Alive(a), lb = Alive(b);
            if (!la || !lb) return la == lb;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !Alive(this)); }
        public override int GetHashCode() { return GetInstanceID(); }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type t) { return Engine.FindObjectsOfType(t).FirstOrDefault(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Engine.Instantiate(original, parent, worldPositionStays); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T o = (T)Engine.Instantiate(original, null, false);
            Transform tr = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T o = (T)Engine.Instantiate(original, parent, false);
            Transform tr = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (tr != null) { tr.position = position; tr.rotation = rotation; }
            return o;
        }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, false); }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }


    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool placeholder;   // made by the stand-in where a scene or prefab would have held it
        internal bool asset;         // a prefab template from Resources: never runs
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] comps) : this(name, true)
        {
            foreach (Type t in comps) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object made here gets a RectTransform as its first component, even outside a
            // UI, where Unity gives a new GameObject a plain Transform; transform relies on it
            // being at index 0.
            var tr = new RectTransform();
            tr.go = this;
            components.Add(tr);
            if (register) Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (asset || destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool before = activeInHierarchy;
            activeSelfValue = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.ActiveChanged(this, after);
        }
        public Component AddComponent(Type t) { return Engine.AddComponent(this, t, true); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            // When nothing matches on a placeholder, the stub adds the component and returns it,
            // unless Engine refuses the type or an object above already holds one, where Unity
            // would return null.
            if (placeholder && Engine.CanAdd(t) && !Engine.HeldAbove(this, t)) return AddComponent(t);
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T found = Engine.Walk(transform, includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
            if (found == null && placeholder && Engine.CanAdd(typeof(T))) return (T)(object)AddComponent(typeof(T));   // as GetComponent on a placeholder
            return found;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Engine.Walk(transform, includeInactive).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public static GameObject Find(string path) { return Engine.FindByPath(path); }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it."); return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        public Component GetComponent(Type t) { return go.GetComponent(t); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool isActiveAndEnabled { get { return enabledValue && go != null && go.activeInHierarchy; } }
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (go != null && go.activeInHierarchy) Engine.EnabledChanged(this, value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName);
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutine(this, methodName); }
        public void StopAllCoroutines() { Engine.StopAllCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = new Vector3(0, 0, 0);
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            RectTransform rt = worldPositionStays ? null : this as RectTransform;   // Unity keeps a RectTransform's anchoredPosition
            Vector2 ap = rt != null ? rt.anchoredPosition : new Vector2(0, 0);
            bool before = go.activeInHierarchy;
            if (parentValue != null) parentValue.children.Remove(this);
            else Engine.roots.Remove(go);
            parentValue = p;
            if (p != null) p.children.Add(this);
            else if (!go.asset) Engine.roots.Add(go);
            if (p != null && p.go.asset) go.asset = true;
            if (rt != null) rt.anchoredPosition = ap;
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 ps = p != null ? p.lossyScale : new Vector3(1, 1, 1);
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            bool after = go.activeInHierarchy;
            if (before != after) Engine.ActiveChanged(go, after);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform GetChild(int index)
        {
            // On a placeholder, an index past the last child makes empty children named after the
            // parent and their position (for example "Panel_2") until the index exists; Unity
            // throws for an index out of range, and so does this stub on other objects and for
            // negative indices.
            if (index >= children.Count && go.placeholder && index >= 0)
                while (children.Count <= index) Engine.MakePlaceholder(go.name + "_" + children.Count, this);
            return children[index];
        }
        public Transform Find(string path) { return Engine.FindChild(this, path, true); }
        public Transform FindChild(string path) { return Find(path); }
        public int GetSiblingIndex() { return parentValue != null ? parentValue.children.IndexOf(this) : Engine.roots.IndexOf(go); }
        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here, while Unity also reorders root objects in the
            // scene; GetSiblingIndex still reports the root's index in Engine.roots.
            if (parentValue == null) return;
            List<Transform> l = parentValue.children;
            l.Remove(this);
            l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRot = Quaternion.Euler(value); } }
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScl;
                for (Transform t = parentValue; t != null; t = t.parentValue)
                    s = new Vector3(s.x * t.localScl.x, s.y * t.localScl.y, s.z * t.localScl.z);
                return s;
            }
        }
        public Quaternion rotation
        {
            get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
            set { localRot = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 s = new Vector3(p.x * localScl.x, p.y * localScl.y, p.z * localScl.z);
            Vector3 local = localPos + localRot * s;
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            Vector3 r = Quaternion.Inverse(localRot) * (local - localPos);
            return new Vector3(Div(r.x, localScl.x), Div(r.y, localScl.y), Div(r.z, localScl.z));
        }
        public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }
        public Vector3 up { get { return rotation * new Vector3(0, 1, 0); } set { rotation = Quaternion.FromToRotation(new Vector3(0, 1, 0), value); } }

        public void Translate(Vector3 v) { position = position + rotation * v; }
        public void Rotate(Vector3 euler) { localRot = localRot * Quaternion.Euler(euler); }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 size = new Vector2(100, 100);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        /// <summary>
        /// Here sizeDelta is always the full size of the rect, whatever the anchors; Unity's
        /// sizeDelta is the size minus the span between the anchors, so the two agree only while
        /// anchorMin equals anchorMax.
        /// </summary>
        public Vector2 sizeDelta { get { return size; } set { size = value; } }
        public Vector2 anchoredPosition
        {
            get { Vector2 a = AnchorOffset(); return new Vector2(localPosition.x - a.x, localPosition.y - a.y); }
            set { Vector2 a = AnchorOffset(); localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
        }
        /// <summary>Where the anchors put the pivot in the parent's rect, from the parent's pivot (Unity: anchoredPosition is measured from there).</summary>
        Vector2 AnchorOffset()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return new Vector2(0, 0);
            return new Vector2((anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x - p.pivot.x) * p.sizeDelta.x,
                (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y - p.pivot.y) * p.sizeDelta.y);
        }
        public Rect rect { get { return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y); } }
    }

    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
    /// <summary>
    /// The type argument is dropped, so this attribute adds nothing alongside the component that
    /// carries it, whereas Unity adds the required component when that component is added.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    /// <summary>Unity's error for a member read on an object that was destroyed.</summary>
    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
}
