// Stand-in for the Unity engine: Object, GameObject, Component, MonoBehaviour, lifecycle, cloning, assets. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // [NonSerialized] and [Serializable] are read on purpose when cloning.

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal string objectName = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>A destroyed object compares equal to null and converts to false.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Takes effect at the end of the frame (or after t seconds of scaled time).</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        /// <summary>Keeps the object's root across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, true, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            Engine.Clone(original, parent, instantiateInWorldSpace, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, true, (position, rotation));

        /// <summary>Objects active in the hierarchy only; components need not be enabled.</summary>
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();

        internal Object CloneShallow()
        {
            var o = (Object)MemberwiseClone();
            o.destroyed = false;
            return o;
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeFlag = true, dontDestroy, isAsset;
        [NonSerialized] internal Transform transformField;

        public GameObject()
            : this("New Game Object")
        {
        }

        /// <summary>Pass typeof(RectTransform) to give the object a RectTransform for its Transform.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformField = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transformField.go = this;
            this.components.Add(transformField);
            Engine.objects.Add(this);
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform => transformField;
        /// <summary>
        /// Any string is kept as the tag here; in Unity, assigning a tag that is not defined in the
        /// project's tag list throws a UnityException.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeFlag;

        public bool activeInHierarchy =>
            !destroyed && !isAsset && activeFlag && (transformField.parentField == null || transformField.parentField.gameObject.activeInHierarchy);

        /// <summary>
        /// A tag that is not defined simply compares unequal in this stub; Unity logs an error for
        /// an undefined tag.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (activeFlag != value)
            {
                activeFlag = value;
                Engine.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds required components first ([RequireComponent]); adding a RectTransform replaces the
        /// plain Transform. Awake/OnEnable run at once unless a scene is being built.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transformField is RectTransform))
                {
                    transformField.ReplaceWith(new RectTransform());
                }
                return transformField;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                {
                    if (need != null && GetComponent(need) == null)
                    {
                        AddComponent(need);
                    }
                }
            }
            var c = Engine.Attach(this, type);
            if (c is MonoBehaviour mb)
            {
                Engine.Sync(mb);
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Engine.Tree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transformField; t != null; t = t.parentField)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    var c = t.gameObject.GetComponent<T>();
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return default;
        }

        /// <summary>Active objects only.</summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// An undefined tag gives null in this stub, unlike Unity, which throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transformField;

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public bool CompareTag(string tag) => go.tag == tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        /// <summary>On a MonoBehaviour of an active object, toggling calls OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    if (this is MonoBehaviour mb)
                    {
                        Engine.Sync(mb);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; live: OnEnable ran and OnDisable has not; started: Start ran.
        [NonSerialized] internal bool awoken, live, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        /// <summary>Finds a parameterless method of that name (any visibility) returning IEnumerator.</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName, null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopAllCoroutines() => Engine.StopRoutines(c => c.owner == this);

        /// <summary>Calls the parameterless method of that name after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, name = methodName, due = Engine.time + time });

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only the constructor runs here; Unity also calls Awake and OnEnable on the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text = "")
        {
            this.text = text;
        }

        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        /// <summary>
        /// A blank placeholder object named after the path's last part. It is in no scene and is
        /// not found by searches, but Instantiate clones it into an active object.
        /// </summary>
        public static Object Load(string path)
        {
            // Any path, even one with nothing behind it, yields an object here, whereas Unity's
            // Resources.Load returns null when no asset lies at the path; the result is also
            // always an empty GameObject, whatever kind of asset the path names.
            if (!loaded.TryGetValue(path, out var go) || go.destroyed)
            {
                Engine.objects.Remove(go = new GameObject(path.Substring(path.LastIndexOf('/') + 1)));
                go.isAsset = true;
                loaded[path] = go;
            }
            return go;
        }

        internal static void Clear() => loaded.Clear();
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        internal int wait, stepFrame;
        internal double due;
        internal object waitOn;
    }

    /// <summary>Waits in scaled time: stalls while Time.timeScale is 0. May be reused.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    /// <summary>Object model internals: component attachment, activation, messages, destruction, cloning, search.</summary>
    internal static partial class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> heldBack = new List<MonoBehaviour>();
        internal static bool building;
        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();

        internal static Component Attach(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (building)
                {
                    heldBack.Add(mb);
                }
            }
            return c;
        }

        /// <summary>
        /// Brings one behaviour in line with its object's state: Awake once the object is active
        /// in the hierarchy, OnEnable/OnDisable as it becomes active and enabled or stops being so,
        /// and its coroutines stopped while the object is inactive. Does nothing during a build.
        /// </summary>
        internal static void Sync(MonoBehaviour mb)
        {
            if (building || mb.destroyed)
            {
                return;
            }
            if (mb.gameObject.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool on = !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
            if (on && !mb.live)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
            else if (!on && mb.live)
            {
                mb.live = false;
                Send(mb, "OnDisable");
            }
            if (!mb.gameObject.activeInHierarchy)
            {
                StopRoutines(c => c.owner == mb);
            }
        }

        internal static void Refresh(GameObject go)
        {
            if (building || go.destroyed)
            {
                return;
            }
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                Sync(mb);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        /// <summary>Self and descendants depth first; inactive branches are skipped unless includeInactive.</summary>
        internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                yield break;
            }
            yield return go;
            foreach (var child in go.transform.children.ToArray())
            {
                foreach (var g in Tree(child.gameObject, includeInactive))
                {
                    yield return g;
                }
            }
        }

        /// <summary>
        /// Only components of objects in the list are searched, so
        /// FindObjectOfType(typeof(GameObject)) and FindObjectsOfType&lt;GameObject&gt;() find
        /// nothing here, while Unity returns the active GameObjects.
        /// </summary>
        internal static IEnumerable<Object> FindAll(Type type) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);

        /// <summary>
        /// The most derived declaration of a method by name (any visibility) between the concrete
        /// type and MonoBehaviour, taking no parameter or one that accepts arg.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, Type arg)
        {
            if (methods.TryGetValue((type, name, arg), out var found))
            {
                return found;
            }
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && (m.GetParameters().Length == 0 ||
                        arg != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(arg)));
            }
            return methods[(type, name, arg)] = found;
        }

        /// <summary>Sends a message; an exception from the script is logged and kept, not thrown.</summary>
        internal static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            var m = FindMethod(mb.GetType(), message, arg?.GetType());
            if (m != null)
            {
                Call(mb, m, arg);
            }
        }

        internal static void Call(object target, MethodInfo m, object arg)
        {
            try
            {
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            EngineHost.lastException = e;
            Console.Error.WriteLine(e);
            Application.Raise(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = Tree(go, true).ToList();
                foreach (var mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray())
                {
                    if (mb.live)
                    {
                        mb.live = false;
                        Send(mb, "OnDisable");
                    }
                }
                foreach (var g in all)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        Kill(c, false);
                    }
                    g.destroyed = true;
                }
                go.transform.parentField?.children.Remove(go.transform);
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb && mb.live)
                {
                    mb.live = false;
                    Send(mb, "OnDisable");
                }
                Kill(comp, true);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Kill(Component c, bool detach)
        {
            if (c.destroyed)
            {
                return;
            }
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
                behaviours.Remove(mb);
                StopRoutines(r => r.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
            if (detach)
            {
                c.go.components.Remove(c);
            }
        }

        /// <summary>
        /// Clones the whole tree with all components. Fields are copied by reflection up the type
        /// hierarchy; references into the cloned tree are pointed at the clones, arrays, lists and
        /// [Serializable] plain objects are copied the same way, UnityEvents get their own listener
        /// list. Awake/OnEnable run once the clone is complete and placed.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? pose) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // A non-scene object such as a ScriptableObject is copied member by member here,
                // so the copy keeps the same name and shares any lists or objects it refers to;
                // Unity names the copy with a "(Clone)" suffix and copies its serialized data.
                return (T)original.CloneShallow();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var dst = CloneTree(src, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component c)
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            dst.name = src.name + "(Clone)";
            var t = dst.transform;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            if (pose.HasValue)
            {
                t.position = pose.Value.pos;
                t.rotation = pose.Value.rot;
            }
            else if (parent == null || worldStays)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            Refresh(dst);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            dst.tag = src.tag;
            dst.activeFlag = src.activeFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            foreach (var c in src.components.Where(c => !(c is Transform)))
            {
                map[c] = Attach(dst, c.GetType());
            }
            foreach (var child in src.transform.children)
            {
                var d = CloneTree(child.gameObject, map).transform;
                d.parentField = dst.transform;
                dst.transform.children.Add(d);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Every field not marked [NonSerialized] is copied, private ones included;
                    // Unity copies only serialized fields (public, or marked [SerializeField]), so
                    // in a Unity clone the other fields keep the values their constructor and
                    // initializers gave them.
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is Object && !map.ContainsKey(v) || v is string || v is Delegate || v.GetType().IsValueType)
            {
                return v;
            }
            if (map.TryGetValue(v, out var mapped))
            {
                return mapped;
            }
            var t = v.GetType();
            if (v is Events.UnityEventBase ev)
            {
                return ev.Clone();
            }
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    r.SetValue(CopyValue(a.GetValue(i), map), i);
                }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v)
                {
                    r.Add(CopyValue(e, map));
                }
                return r;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.FullName.StartsWith("System."))
            {
                var r = RuntimeHelpers.GetUninitializedObject(t);
                map[v] = r;
                CopyFields(v, r, map);
                return r;
            }
            // Other reference values, such as dictionaries or objects of classes without
            // [Serializable], are left shared by original and clone here; Unity does not serialize
            // them, so its clone keeps its own initial value for such a field.
            return v;
        }
    }
}
