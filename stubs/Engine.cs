// Stand-in for the Unity engine: objects, components, lifecycle, coroutines, Invoke, transforms, Instantiate, Time, Debug and the StandIn loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        /// <summary>
        /// Marks the object destroyed at once, so it compares equal to null right away; Unity
        /// defers the actual destruction until after the current frame's Update loop.
        /// </summary>
        public static void Destroy(Object obj) => Core.Destroy(obj);

        /// <summary>
        /// Only a GameObject can be copied here, with no parent, position or rotation arguments;
        /// Unity's Instantiate takes any Object and has overloads for those.
        /// </summary>
        public static GameObject Instantiate(GameObject original) => Cloner.Instantiate(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true;

        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            // Every GameObject made here gets a RectTransform, while Unity's new GameObject gets a
            // plain Transform.
            transform = new RectTransform();
            Core.Attach(this, transform);
            Core.objects.Add(this);
        }

        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT)
                    if (!t.go.selfActive || t.go.destroyed) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            Core.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in rc.types)
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Core.Attach(this, c);
            if (c is Behaviour b && !Core.Quiet && activeInHierarchy) Core.WakeBehaviour(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var res = new List<T>();
            foreach (var c in comps) if (c is T t) res.Add(t);
            return res.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var res = new List<T>();
            Collect(res, includeInactive);
            return res.ToArray();
        }
        void Collect<T>(List<T> res, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t) res.Add(t);
            foreach (var child in transform.children) child.go.Collect(res, includeInactive);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return; // as Unity: messages are not sent to inactive objects
            bool found = false;
            foreach (var c in comps.ToArray())
            {
                if (c.destroyed) continue;
                var m = Core.FindMethod(c.GetType(), methodName);
                if (m == null) continue;
                found = true;
                Core.Invoke(m, c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name
        {
            get => go != null ? go.name : base.name;
            set { if (go != null) go.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool awoken, started, live, on = true;
        public bool isActiveAndEnabled => on && !destroyed && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Core.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Core.FindMethod(GetType(), methodName)
                ?? throw new MissingMethodException(GetType().Name, methodName);
            var routine = (IEnumerator)Core.Invoke(m, this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Core.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Core.Finish(routine);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in Core.coroutines) if (co.owner == (object)this && co.name == methodName) Core.Finish(co);
        }
        public void StopAllCoroutines() => Core.StopCoroutines(this);

        public void Invoke(string methodName, float time) =>
            Core.invokes.Add(new Core.Pending { owner = this, name = methodName, delay = time, frame = Time.frameCount });
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator root;
        internal object wait;
        internal float waited;
        internal int frame;
        internal bool done;
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => parentT; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (var t = p; t != null; t = t.parentT) if (ReferenceEquals(t, this)) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                localPosition = p == null ? wp : p.InverseTransformPoint(wp);
                localScale = p == null ? ws : SafeDiv(ws, p.lossyScale);
            }
            Core.ActiveChanged(go, was);
        }

        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public Vector3 position
        {
            get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
            set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

        /// <summary>
        /// Uses only position and scale, since there is no rotation here, whereas Unity's
        /// TransformPoint and InverseTransformPoint also apply the rotation.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + Vector3.Scale(p, localScale);
            return parentT == null ? q : parentT.TransformPoint(q);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parentT == null ? p : parentT.InverseTransformPoint(p);
            return SafeDiv(q - localPosition, localScale);
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;
        static Vector3 SafeDiv(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    }

    public class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(Type requiredComponent) { types = new[] { requiredComponent }; }
    }

    /// <summary>The stand-in's loop, driven by the host and the tests (see the shared contract).</summary>
    public static class StandIn
    {
        public static bool Loading = true;
        public static int SceneRequested = -1;

        public static void Wake()
        {
            Loading = false;
            foreach (var go in Core.objects.ToArray())
            {
                foreach (var c in go.comps.ToArray())
                {
                    if (!go.activeInHierarchy) break;
                    if (c is Behaviour b && !b.destroyed) Core.WakeBehaviour(b);
                }
            }
        }

        public static void Frame(float dt = 0.02f)
        {
            Time.frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Core.objects.RemoveAll(o => o.destroyed);
            Core.behaviours.RemoveAll(b => b.destroyed);
            var snapshot = Core.behaviours.ToArray();
            foreach (var b in snapshot)
                if (!b.started && Core.Runs(b)) { b.started = true; Core.Call(b, "Start"); }
            // Each frame runs only Start and Update, then coroutines and Invokes; LateUpdate and
            // FixedUpdate, which Unity also calls, never run here.
            foreach (var b in snapshot)
                if (b.started && Core.Runs(b)) Core.Call(b, "Update");
            Core.ResumeCoroutines();
            Core.RunInvokes();
        }

        public static void Reset()
        {
            foreach (var go in Core.objects)
            {
                go.destroyed = true;
                foreach (var c in go.comps) c.destroyed = true;
            }
            foreach (var co in Core.coroutines) co.done = true;
            Core.objects.Clear();
            Core.behaviours.Clear();
            Core.coroutines.Clear();
            Core.invokes.Clear();
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            EventSystems.EventSystem.current.SetSelectedGameObject(null);
            SceneRequested = -1;
            Loading = true;
        }
    }

    /// <summary>The stand-in's bookkeeping: live objects, lifecycle calls, coroutines and pending Invokes.</summary>
    internal static class Core
    {
        internal sealed class Pending
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float delay, waited;
            internal int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static int quiet;
        internal static bool Quiet => StandIn.Loading || quiet > 0;
        const float Epsilon = 1e-5f;

        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

        // Finds an instance method by name, any visibility, walking up the game's classes.
        // Lifecycle lookups take only parameterless methods; others take methods of at most one parameter.
        internal static MethodInfo FindMethod(Type type, string name, bool lifecycle = false)
        {
            if (methodCache.TryGetValue((type, name, lifecycle), out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && m.GetParameters().Length <= (lifecycle ? 0 : 1)) { found = m; break; }
            return methodCache[(type, name, lifecycle)] = found;
        }

        internal static object Invoke(MethodInfo m, object target, object[] args) =>
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Call(Behaviour b, string name)
        {
            var m = FindMethod(b.GetType(), name, true);
            if (m == null) return;
            Invoke(m, b, null);
        }

        internal static bool Runs(Behaviour b) => !b.destroyed && b.awoken && b.on && b.go.activeInHierarchy;

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.comps.Add(c);
            if (c is Behaviour b) behaviours.Add(b);
        }

        internal static void WakeBehaviour(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (!b.destroyed && b.on && !b.live && b.go.activeInHierarchy) { b.live = true; Call(b, "OnEnable"); }
        }

        internal static void Sleep(Behaviour b, bool stopCoroutines)
        {
            if (b.live) { b.live = false; Call(b, "OnDisable"); }
            if (stopCoroutines && b is MonoBehaviour mb) StopCoroutines(mb);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || Quiet) return;
            if (now) Activate(go); else Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is Behaviour b && !b.destroyed) WakeBehaviour(b);
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.go.activeInHierarchy) Activate(child.go);
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray()) if (c is Behaviour b) Sleep(b, true);
            foreach (var child in go.transform.children.ToArray())
                if (child.go.selfActive) Deactivate(child.go);
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Gather(go, tree);
                // Only OnDisable runs for destroyed behaviours; unlike Unity, OnDestroy is never
                // called.
                foreach (var g in tree)
                    foreach (var c in g.comps.ToArray()) if (c is Behaviour b) { Sleep(b, true); CancelInvokes(b); }
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT = null;
                foreach (var g in tree)
                {
                    g.destroyed = true;
                    foreach (var c in g.comps) c.destroyed = true;
                }
            }
            else if (obj is Transform)
                Debug.LogError("Destroying a Transform is not allowed; destroy its GameObject");
            else if (obj is Component comp)
            {
                if (comp is Behaviour b) { Sleep(b, true); CancelInvokes(b); }
                comp.go?.comps.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.children) Gather(child.go, into);
        }

        static void CancelInvokes(Behaviour b) => invokes.RemoveAll(p => p.owner == (object)b);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            var co = new Coroutine { owner = owner, name = name, root = routine };
            if (owner.destroyed || owner.go == null || !owner.go.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        // Runs the coroutine until its next wait (or its end).
        static void Advance(Coroutine co)
        {
            try
            {
                bool more = co.root.MoveNext();
                if (co.done) return;
                if (!more) { co.done = true; return; }
                co.wait = co.root.Current;
                co.waited = 0;
                co.frame = Time.frameCount;
            }
            catch
            {
                co.done = true;
                throw;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.frame >= Time.frameCount) return false; // waits begin with the next frame
            switch (co.wait)
            {
                case WaitForSeconds w:
                    co.waited += Time.deltaTime;
                    return co.waited >= w.seconds - Epsilon;
                case WaitUntil u:
                    return u.predicate();
                // Any other yielded value, including a nested Coroutine or IEnumerator, just
                // resumes on the next frame; Unity instead waits until a yielded coroutine or
                // enumerator has finished.
                default:
                    return true;
            }
        }

        internal static void Finish(Coroutine co) => co.done = true;

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines) if (co.owner == (object)owner) co.done = true;
        }

        internal static void ResumeCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (Ready(co)) Advance(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RunInvokes()
        {
            foreach (var p in invokes.ToArray())
            {
                if (p.frame >= Time.frameCount || !invokes.Contains(p)) continue;
                if (p.owner.destroyed) { invokes.Remove(p); continue; }
                p.waited += Time.deltaTime;
                if (p.waited < p.delay - Epsilon) continue;
                invokes.Remove(p);
                var m = FindMethod(p.owner.GetType(), p.name, true);
                if (m == null) Debug.LogError("Trying to Invoke method " + p.owner.GetType().Name + "." + p.name + " couldn't be called.");
                else Invoke(m, p.owner, null);
            }
        }
    }

    /// <summary>Instantiate: copies an object tree the way Unity's serializer would.</summary>
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainStruct = new Dictionary<Type, bool>();

        internal static GameObject Instantiate(GameObject original)
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            Core.quiet++;
            try
            {
                root = CloneTree(original, map);
                foreach (var pair in map)
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
                root.name = original.name + "(Clone)";
            }
            finally { Core.quiet--; }
            if (!Core.Quiet && root.activeInHierarchy) Core.Activate(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { selfActive = src.selfActive };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            if (src.transform is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Core.Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneTree(child.go, map).transform;
                cc.parentT = go.transform;
                go.transform.children.Add(cc);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).on = sb.on;
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map, 0));
        }

        // Serialized fields: public ones of the game's classes, every field of the stand-in's own
        // component classes (their state is what Unity would serialize), never [NonSerialized], static or readonly ones.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f, t.Assembly == engine)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        /// <summary>
        /// Only public fields of the game's classes are copied; Unity also serializes private
        /// fields marked [SerializeField], which the clone here leaves as its constructor sets
        /// them.
        /// </summary>
        static bool Serialized(FieldInfo f, bool all) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
            && (all || f.IsPublic) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);

        // A copy as Unity's serializer makes it: references into the copied tree point at the copies, lists and arrays are
        // new, [Serializable] classes are copied member-wise, null strings/lists/arrays/classes come back empty.
        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
                return v != null && map.TryGetValue((Object)v, out var mapped) ? mapped : v;
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal)) return v;
            if (t == typeof(string)) return v ?? "";
            if (t.IsArray)
            {
                var e = t.GetElementType();
                var src = (Array)v;
                var a = Array.CreateInstance(e, src?.Length ?? 0);
                for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(src.GetValue(i), e, map, depth), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var e = t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(t);
                if (v != null) foreach (var x in (IList)v) list.Add(CopyValue(x, e, map, depth));
                return list;
            }
            if (t.IsValueType)
            {
                if (v == null || IsPlainStruct(t)) return v;
                var copy = RuntimeHelpers.GetUninitializedObject(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(copy, SerializableType(f.FieldType) ? CopyValue(f.GetValue(v), f.FieldType, map, depth) : f.GetValue(v));
                return copy;
            }
            if (!IsSerializableClass(t)) return v;
            if (depth >= 10) return null;
            var from = v ?? NewInstance(t);
            var obj = NewInstance(t);
            foreach (var f in Fields(t)) f.SetValue(obj, CopyValue(f.GetValue(from), f.FieldType, map, depth + 1));
            return obj;
        }

        static object NewInstance(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static bool IsPlainStruct(Type t)
        {
            if (plainStruct.TryGetValue(t, out bool plain)) return plain;
            plain = true;
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!(f.FieldType.IsPrimitive || f.FieldType.IsEnum || (f.FieldType.IsValueType && IsPlainStruct(f.FieldType)))) plain = false;
            return plainStruct[t] = plain;
        }
    }
}
