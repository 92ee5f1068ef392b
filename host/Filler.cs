// The generic filler: wires a prefab template as an unwritten scene would be, before any Awake runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Filler
{
    const int MaxDepth = 6;
    static readonly MethodInfo addComponent = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes);
    static readonly MethodInfo getComponent = typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes);

    /// <summary>Array sizes the code indexes, by "DeclaringType.field".</summary>
    public static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>();
    /// <summary>The blank children the object of a field has, for code that walks or finds them, by "DeclaringType.field":
    /// paths or counts, each optionally with a component ("+,empty,item:UISprite", "9", "40:GMDragInvenItem", "cell/have Label:UILabel").</summary>
    public static readonly Dictionary<string, string> Kids = new Dictionary<string, string>();
    /// <summary>Fields whose object sits in a group object of its own (carrying the given type), for code that
    /// works on the object's parent, by "DeclaringType.field".</summary>
    public static readonly Dictionary<string, Type> Parent = new Dictionary<string, Type>();
    /// <summary>Fields whose object sits inside the group object that a sibling field holds (the object the code switches on
    /// and off), by "DeclaringType.field" or "Type.*" for every other field of the type and its subtypes; an array group gives
    /// its first element.</summary>
    public static readonly Dictionary<string, string> Inside = new Dictionary<string, string>();
    /// <summary>Transform and component fields wired to the component's own object, by "DeclaringType.field".</summary>
    public static readonly HashSet<string> Self = new HashSet<string>();
    /// <summary>Which prefab a prefab field holds: the component type of its template, by "DeclaringType.field" or "field".</summary>
    public static readonly Dictionary<string, Type> PrefabOf = new Dictionary<string, Type>();
    /// <summary>Makes (once per type) the template a prefab field points at.</summary>
    public static Func<Type, GameObject> MakePrefab;
    static readonly Dictionary<Type, GameObject> prefabs = new Dictionary<Type, GameObject>();
    /// <summary>Components the host placed by hand: a field of their type in the same template points at them.</summary>
    static readonly List<Component> placed = new List<Component>();

    public static T Add<T>(GameObject g) where T : Component
    {
        var c = g.GetComponent<T>() ?? g.AddComponent<T>();
        placed.Add(c);
        return c;
    }

    /// <summary>A template child (not live) under parent, or a template root.</summary>
    public static GameObject Child(GameObject parent, string name)
    {
        var g = EngineHost.NewPrefab(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        return g;
    }

    public static void Fill(Component c) { Fill(c, c.gameObject, 0, ""); }

    /// <summary>Gives each null serialized field of target a blank object or an instance, as Unity's serializer and an empty scene would.</summary>
    static void Fill(object target, GameObject owner, int depth, string prefix)
    {
        foreach (bool grouped in new[] { false, true })   // the groups first
        for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(f => (GroupOf(target, t, f) != null) == grouped))
            {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                var v = f.GetValue(target);
                var ft = f.FieldType;
                string name = prefix + f.Name;
                int size;
                bool sized = Sizes.TryGetValue(t.Name + "." + f.Name, out size);
                var prefab = Prefab(t, f, ft.IsArray ? ft.GetElementType() : ft);
                if (prefab != null && ft.IsArray && v == null)
                {
                    var a = Array.CreateInstance(ft.GetElementType(), sized ? size : 0);
                    for (int i = 0; i < a.Length; i++) a.SetValue(prefab, i);
                    f.SetValue(target, a);
                }
                else if (prefab != null && v as Object == null) f.SetValue(target, prefab);
                else if (Self.Contains(t.Name + "." + f.Name)) f.SetValue(target, ft == typeof(Transform) ? owner.transform : Get(owner, ft) ?? addComponent.MakeGenericMethod(ft).Invoke(owner, null));
                else if (IsRef(ft))
                {
                    string kids;
                    if (v as Object != null || f.IsDefined(typeof(HideInInspector))) continue;
                    Type holder;
                    var inside = InsideOf(target, t, f, owner);
                    var at = Parent.TryGetValue(t.Name + "." + f.Name, out holder) ? Child(inside, name + " group") : inside;
                    if (holder != null && holder != typeof(Transform)) addComponent.MakeGenericMethod(holder).Invoke(at, null);
                    v = Blank(Concrete(t, f, ft), at, name, depth);
                    f.SetValue(target, v = ft == typeof(GameObject) && v is Component ? ((Component)v).gameObject : v);
                    if (v as Object != null && Kids.TryGetValue(t.Name + "." + f.Name, out kids))
                        AddKids(v is GameObject ? (GameObject)v : ((Component)v).gameObject, kids);
                }
                else if (ft.IsArray && !f.IsDefined(typeof(HideInInspector)))
                {
                    var a = (Array)v;
                    if (a == null || sized && a.Length == 0) f.SetValue(target, a = Array.CreateInstance(ft.GetElementType(), sized ? size : 0));
                    for (int i = 0; i < a.Length; i++)
                        if (a.GetValue(i) == null || a.GetValue(i) is Object && (Object)a.GetValue(i) == null) a.SetValue(Value(Concrete(t, f, ft.GetElementType()), InsideOf(target, t, f, owner), name + " " + i, depth), i);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(ft));
                    foreach (var e in (IList)v) if (e != null && IsData(e.GetType())) Fill(e, owner, depth + 1, name + ".");
                }
                else if (ft == typeof(string)) { if (v == null) f.SetValue(target, ""); }
                else if (IsData(ft) && depth < MaxDepth)
                {
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(ft));
                    Fill(v, owner, depth + 1, name + ".");
                }
            }
    }

    static string GroupOf(object target, Type t, FieldInfo f)
    {
        string g;
        if (Inside.TryGetValue(t.Name + "." + f.Name, out g)) return g;
        for (var b = target.GetType(); b != null; b = b.BaseType)
            if (Inside.TryGetValue(b.Name + ".*", out g)) return g == f.Name ? null : g;
        return null;
    }

    /// <summary>Where a field's new object goes: inside its group's object, or on the owner.</summary>
    static GameObject InsideOf(object target, Type t, FieldInfo f, GameObject owner)
    {
        var group = GroupOf(target, t, f);
        return group == null ? owner : Holder(target.GetType().GetField(group).GetValue(target));
    }

    static GameObject Holder(object v)
    {
        if (v is Array) v = ((Array)v).GetValue(0);
        return v is GameObject ? (GameObject)v : ((Component)v).gameObject;
    }

    static object Prefab(Type owner, FieldInfo f, Type ft)
    {
        Type t;
        if (!IsRef(ft) || !PrefabOf.TryGetValue(owner.Name + "." + f.Name, out t) && !PrefabOf.TryGetValue(f.Name, out t)) return null;
        GameObject g;
        if (!prefabs.TryGetValue(t, out g)) prefabs[t] = g = MakePrefab(t);
        return ft == typeof(GameObject) ? (object)g : ft == typeof(Transform) ? g.transform : Get(g, ft);
    }

    /// <summary>The concrete type the host gives a field (or its elements) declared with a base type, or the component
    /// a GameObject field's object carries, by "DeclaringType.field".</summary>
    public static readonly Dictionary<string, Type> TypeOf = new Dictionary<string, Type>();
    static Type Concrete(Type owner, FieldInfo f, Type t) { Type c; return TypeOf.TryGetValue(owner.Name + "." + f.Name, out c) ? c : t; }

    public static void AddKids(GameObject g, string kids)
    {
        foreach (var k in kids.Split(','))
        {
            var part = k.Split(':');
            int n;
            foreach (var path in int.TryParse(part[0], out n) ? Enumerable.Range(0, n).Select(i => i.ToString()) : new[] { part[0] })
            {
                var c = g;
                foreach (var name in path.Split('/'))
                    c = c.transform.Find(name) != null ? c.transform.Find(name).gameObject : Child(c, name);
                if (part.Length < 2) continue;
                var t = typeof(UIWidget).Assembly.GetType(part[1]) ?? typeof(GMSceneBase).Assembly.GetType(part[1]);
                Fill((Component)addComponent.MakeGenericMethod(t).Invoke(c, null));
            }
        }
    }

    static bool IsRef(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

    static bool IsData(Type t)
    {
        return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && t.GetConstructor(Type.EmptyTypes) != null;
    }

    static object Value(Type t, GameObject owner, string name, int depth)
    {
        if (IsRef(t)) return Blank(t, owner, name, depth);
        if (t == typeof(string)) return "";
        if (IsData(t)) { var v = Activator.CreateInstance(t); Fill(v, owner, depth + 1, name + "."); return v; }
        return t.IsValueType ? Activator.CreateInstance(t) : null;
    }

    /// <summary>A new child object carrying the type (filled too), or the component of that type above it or placed by the host in this template.</summary>
    static Object Blank(Type t, GameObject owner, string name, int depth)
    {
        if (t.Assembly != typeof(Object).Assembly)
        {
            var root = owner.transform;
            for (var p = root; p != null; root = p, p = p.parent)
                if (Get(p.gameObject, t) != null) return Get(p.gameObject, t);
            foreach (var c in placed)
                if (t.IsInstanceOfType(c) && c != null && Under(c.transform, root)) return c;
        }
        if (t.IsAbstract || depth >= MaxDepth) return null;
        var g = Child(owner, name);
        if (!typeof(Collider).IsAssignableFrom(t)) g.AddComponent<BoxCollider>();   // touchable, as NGUI's buttons are
        if (t == typeof(GameObject)) return g;
        if (t == typeof(Transform)) return g.transform;
        var comp = (Component)addComponent.MakeGenericMethod(t).Invoke(g, null);
        Fill(comp, g, depth + 1, "");
        return comp;
    }

    static Component Get(GameObject g, Type t) { return (Component)getComponent.MakeGenericMethod(t).Invoke(g, null); }

    static bool Under(Transform t, Transform root)
    {
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    public static void Reset() { Inside.Clear(); placed.Clear(); Sizes.Clear(); PrefabOf.Clear(); prefabs.Clear(); Kids.Clear(); Self.Clear(); TypeOf.Clear(); Parent.Clear(); }
}
