// Stand-in for UnityEngine's object model: Object (fake null), GameObject, Component, Behaviour,
// MonoBehaviour, Transform, ScriptableObject and the inspector attributes. Lifecycle work is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get { var c = this as Component; return c != null ? c.go.objName : objName; }
            set { var c = this as Component; if (c != null) c.go.objName = value; else objName = value; }
        }

        static bool Dead(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b) { bool an = Dead(a), bn = Dead(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowClone() { return (Object)MemberwiseClone(); }

        /// <summary>Takes effect at the end of the current frame (OnDisable, OnDestroy, then fake null).</summary>
        public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            // Unity honours DontDestroyOnLoad only for root objects and warns for a child, but
            // this stub sets the flag on whatever object or owning object it is given, root or
            // not.
            var go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
            if ((object)go != null) go.dontDestroy = true;
        }
        /// <summary>First component of the type on a live, active object; null if none.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (var g in Engine.objects)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.comps)
                        if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static Object Instantiate(Object original) { return Engine.Clone(original); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }
    }

    public sealed class GameObject : Object
    {
        internal Transform tr;
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeFlag = true, isPrefab, dontDestroy;
        string _tag = "Untagged";
        /// <summary>
        /// Unity rejects a layer outside 0 to 31, but this stub stores any int unchecked.
        /// </summary>
        public int layer;
        /// <summary>
        /// Unity throws when a tag that is not defined in the project is assigned, but this stub
        /// stores any string, so tests can tag objects freely.
        /// </summary>
        public string tag { get { return _tag; } set { _tag = value; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool register)
        {
            objName = name;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            if (register) Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tr; } }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy { get { return activeFlag && ((object)tr.parentT == null || tr.parentT.go.activeInHierarchy); } }
        internal bool live { get { return !isPrefab && !destroyed; } }

        /// <summary>Sends OnEnable/OnDisable down the hierarchy when activeInHierarchy changes.</summary>
        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            bool was = activeInHierarchy;
            activeFlag = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if ((object)GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Added(c);
            return c;
        }

        internal Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { foreach (var c in comps) if (c is T) return (T)(object)c; return default(T); }
        public T GetComponentInChildren<T>() { var l = new List<T>(); Collect(this, l, true); return l.Count > 0 ? l[0] : default(T); }
        public T[] GetComponentsInChildren<T>() { var l = new List<T>(); Collect(this, l, false); return l.ToArray(); }

        static bool Collect<T>(GameObject g, List<T> list, bool first)
        {
            if (!g.activeInHierarchy) return false;
            foreach (var c in g.comps)
                if (c is T) { list.Add((T)(object)c); if (first) return true; }
            foreach (var ch in g.tr.children)
                if (Collect(ch.go, list, first) && first) return true;
            return false;
        }

        /// <summary>First active object with the tag, or null.</summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (var g in Engine.objects)
                if (!g.destroyed && g._tag == tag && g.activeInHierarchy) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>()
        {
            for (var t = go.tr; (object)t != null; t = t.parentT)
                if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        /// <summary>Calls the named method (any visibility) on every component of this object.</summary>
        public void SendMessage(string methodName) { Engine.SendMessage(go, methodName, null, false); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(go, methodName, value, true); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set { if (_enabled == value) return; _enabled = value; var mb = this as MonoBehaviour; if ((object)mb != null) Engine.EnabledChanged(mb); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        /// <summary>Runs the routine up to its first yield now; null (and nothing runs) on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
        /// <summary>Calls the named method (any visibility) after delay seconds of game time.</summary>
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one, le;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return le; } set { le = value; } }
        internal Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Mul(parentT.lossyScale, ls); } }

        /// <summary>World position = parent.position + parent's lossy scale * localPosition (no rotation).</summary>
        public Vector3 position
        {
            get { return (object)parentT == null ? lp : parentT.position + Vector3.Mul(parentT.lossyScale, lp); }
            set { lp = (object)parentT == null ? value : Vector3.Div(value - parentT.position, parentT.lossyScale); }
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            Vector3 wp = position, ws = lossyScale;
            bool was = go.activeInHierarchy;
            if ((object)parentT != null) parentT.children.Remove(this);
            parentT = p;
            if ((object)p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                ls = (object)p == null ? ws : Vector3.Div(ws, p.lossyScale);
            }
            if ((object)p != null && p.go.isPrefab && !go.isPrefab) Engine.MakePrefab(go);
            else Engine.ActiveChanged(go, was);
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range makes Unity throw a UnityException, but this stub throws the
        /// List's ArgumentOutOfRangeException instead.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>Direct child by name, or a path "a/b/c" of child names.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.go.objName == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public void Translate(Vector3 translation) { position = position + translation; }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// This stub names the new instance after its type, whereas Unity leaves a new
        /// ScriptableObject's name empty.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { var o = (T)Activator.CreateInstance(typeof(T), true); o.objName = typeof(T).Name; return o; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
