// Stand-in for Unity's player loop: object registry, Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy
// messages by reflection, coroutines, Invoke, SendMessage, end-of-frame Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // live objects, creation order
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Animator> animators = new List<Animator>();
        internal static Func<Animator, AnimationClip> clips;
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        internal static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        internal static int frame;
        internal static bool inFrame, inEndOfFrame, quit;

        // ---- messages ----

        /// <summary>Instance method by name on the type or its bases (any visibility); arity -1 = prefer none, then one.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int arity)
        {
            string key = type.FullName + ":" + name + ":" + arity;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == arity && !m.ContainsGenericParameters) { found = m; break; }
            methodCache[key] = found;
            return found;
        }

        static void Call(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(b, args);
                if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void Message(MonoBehaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, 0);
            if (m != null) Call(b, m, null);
        }

        internal static void SendMessage(GameObject g, string name, object arg, bool hasArg)
        {
            int n = 0;
            if (g.activeInHierarchy)
                foreach (var c in g.comps.ToArray())
                {
                    var b = c as MonoBehaviour;
                    if ((object)b == null || b.destroyed) continue;
                    var m = hasArg ? FindMethod(b.GetType(), name, 1) : null;
                    if (m != null) { Call(b, m, new[] { arg }); n++; continue; }
                    m = FindMethod(b.GetType(), name, 0);
                    if (m != null) { Call(b, m, null); n++; }
                }
            if (n == 0) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- registry and activation ----

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.go.live && b.go.activeInHierarchy; }

        internal static void Added(Component c)
        {
            if (c is Animator && c.go.live) animators.Add((Animator)c);
            var b = c as MonoBehaviour;
            if ((object)b == null || !c.go.live) return;
            behaviours.Add(b);
            if (c.go.activeInHierarchy) Enable(b);
        }

        static void Enable(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Message(b, "Awake"); }
            if (b.enabled && !b.onEnabled && Runs(b)) { b.onEnabled = true; Message(b, "OnEnable"); }
        }

        static void Disable(MonoBehaviour b)
        {
            if (b.onEnabled) { b.onEnabled = false; Message(b, "OnDisable"); }
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            if (!b.awoken || !Runs(b)) return;
            if (b.enabled) Enable(b); else Disable(b);
        }

        /// <summary>After activeSelf or the parent changed: Awake/OnEnable or OnDisable down the hierarchy.</summary>
        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (!g.live) return;
            bool now = g.activeInHierarchy;
            if (now && !was) Walk(g, true);
            else if (was && !now) Walk(g, false);
        }

        static void Walk(GameObject g, bool on)
        {
            foreach (var c in g.comps.ToArray())
            {
                var b = c as MonoBehaviour;
                if ((object)b == null || b.destroyed) continue;
                if (!on) { Disable(b); StopCoroutines(b, null); }
                else if (g.activeInHierarchy) Enable(b);
            }
            foreach (var ch in g.tr.children.ToArray())
                if (ch.go.activeFlag) Walk(ch.go, on);
        }

        /// <summary>A live object moved under a template becomes part of the template.</summary>
        internal static void MakePrefab(GameObject g)
        {
            g.isPrefab = true;
            objects.Remove(g);
            foreach (var c in g.comps) { var b = c as MonoBehaviour; if ((object)b != null) behaviours.Remove(b); if (c is Animator) animators.Remove((Animator)c); }
            foreach (var ch in g.tr.children) MakePrefab(ch.go);
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object o)
        {
            if ((object)o == null || o.destroyed || toDestroy.Contains(o)) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            toDestroy.Add(o);
        }

        internal static void FlushDestroy()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            var g = o as GameObject;
            var c = o as Component;
            if ((object)g != null)
            {
                if (g.live && g.activeInHierarchy) Walk(g, false);
                Kill(g);
                if ((object)g.tr.parentT != null) g.tr.parentT.children.Remove(g.tr);
            }
            else if ((object)c != null)
            {
                var b = c as MonoBehaviour;
                if ((object)b != null) { Disable(b); StopCoroutines(b, null); if (b.awoken && c.go.live) Message(b, "OnDestroy"); }
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            bool live = g.live;
            g.destroyed = true;
            foreach (var c in g.comps.ToArray())
            {
                var b = c as MonoBehaviour;
                if ((object)b != null) { StopCoroutines(b, null); if (b.awoken && live) Message(b, "OnDestroy"); }
                c.destroyed = true;
            }
            foreach (var ch in g.tr.children.ToArray()) Kill(ch.go);
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!Runs(b))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = b, root = routine };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b, IEnumerator routine)
        {
            foreach (var co in routines)
                if (ReferenceEquals(co.owner, b) && (routine == null || ReferenceEquals(co.root, routine))) co.done = true;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
                co.wait = y;
                co.waitFrame = frame;
                if (y is WaitForSeconds) co.waitUntil = Time.time + ((WaitForSeconds)y).seconds;
                if (y is WaitForEndOfFrame) co.waitFrame = inFrame && !inEndOfFrame ? frame : frame + 1;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            var y = co.wait;
            if (y is WaitForEndOfFrame || frame <= co.waitFrame) return false;
            if (y is WaitForSeconds) return Time.time >= co.waitUntil;
            if (y is Coroutine) return ((Coroutine)y).done;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (y is WWW) return ((WWW)y).isDone;
            return true;
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (var co in routines.ToArray())
            {
                if (co.done) continue;
                if (!Runs(co.owner)) { co.done = true; continue; }
                bool go = endOfFrame ? co.wait is WaitForEndOfFrame && co.waitFrame <= frame : Ready(co);
                if (go) Step(co);
            }
            routines.RemoveAll(co => co.done);
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float delay)
        {
            invokes.Add(Tuple.Create(b, name, Time.time + delay));
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.Item1.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time < inv.Item3) continue;
                invokes.Remove(inv);
                var m = FindMethod(inv.Item1.GetType(), inv.Item2, 0);
                if (m != null) Call(inv.Item1, m, null);
                else Debug.LogError("Trying to Invoke method: " + inv.Item1.GetType().Name + "." + inv.Item2 + " couldn't be called.");
            }
        }

        // ---- frame ----

        internal static void Frame(float dt)
        {
            frame++;
            inFrame = true;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realTime += dt;
            Input.BeginFrame();
            foreach (var op in operations.ToArray()) op.Tick();
            operations.RemoveAll(op => op.isDone);
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && b.enabled && Runs(b)) { b.started = true; Message(b, "Start"); }
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabled && Runs(b)) Message(b, "Update");
            RunRoutines(false);
            RunInvokes();
            animators.RemoveAll(a => a.destroyed);
            foreach (var a in animators.ToArray()) a.Tick(Time.deltaTime);
            foreach (var b in behaviours.ToArray())
                if (b.started && b.enabled && Runs(b)) Message(b, "LateUpdate");
            inEndOfFrame = true;
            RunRoutines(true);
            inEndOfFrame = false;
            FlushDestroy();
            inFrame = false;
        }

        // ---- scenes ----

        internal static void LoadScene(string name, bool single)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (single)
            {
                foreach (var g in objects.ToArray())
                    if (g.live && (object)g.tr.parentT == null && !g.dontDestroy) DestroyNow(g);
                FlushDestroy();
            }
            build();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if ((object)srcGo == null)
            {
                var copy = original.ShallowClone();
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            var root = CloneTree(srcGo, null, map);
            root.objName = srcGo.objName + "(Clone)";
            root.tr.localPosition = srcGo.tr.position;
            foreach (var pair in map)
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            Register(root);
            if (root.activeFlag) Walk(root, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.objName, false) { activeFlag = src.activeFlag, layer = src.layer, tag = src.tag };
            map[src] = g;
            map[src.tr] = g.tr;
            g.tr.localPosition = src.tr.localPosition;
            g.tr.localScale = src.tr.localScale;
            g.tr.localEulerAngles = src.tr.localEulerAngles;
            if ((object)parent != null) { g.tr.parentT = parent; parent.children.Add(g.tr); }
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.tr.children) CloneTree(ch.go, g.tr, map);
            return g;
        }

        static void Register(GameObject g)
        {
            objects.Add(g);
            foreach (var c in g.comps) { var b = c as MonoBehaviour; if ((object)b != null) behaviours.Add(b); if (c is Animator) animators.Add((Animator)c); }
            foreach (var ch in g.tr.children) Register(ch.go);
        }

        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };

        /// <summary>Copies the fields Unity serializes (public or [SerializeField], not [NonSerialized]); the others keep the
        /// new instance's initial values, as in Unity. References into the cloned hierarchy are remapped.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); Array.IndexOf(engineBases, t) < 0; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            var type = v.GetType();
            if (v is Array)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) n.Add(CopyValue(e, map, depth));
                return n;
            }
            // [Serializable] classes of the game are copied by value, as Unity's serialisation does.
            if (type.IsDefined(typeof(SerializableAttribute), false) && depth < 7 && !(type.Namespace ?? "").StartsWith("System") && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var n = Activator.CreateInstance(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
                return n;
            }
            // A value that gets this far, such as a delegate, a Dictionary or an instance of a
            // class without [Serializable], is shared between the original and the clone. Unity
            // does not serialise such fields, so in Unity the clone keeps the value its new
            // instance was constructed with.
            return v;
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); animators.Clear(); routines.Clear(); toDestroy.Clear(); operations.Clear(); invokes.Clear();
            scenes.Clear(); prefabs.Clear();
            frame = 0; inFrame = inEndOfFrame = quit = false;
            Time.time = Time.deltaTime = Time.realTime = 0; Time.timeScale = 1;
            PlayerPrefs.Clear();
            Input.Reset();
        }
    }
}
