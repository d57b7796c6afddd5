// Stand-in for the Unity player itself (plain: the host's loop, scenes, asset mode and the serializer's copy rules).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Host
    {
        internal class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public Coroutine handle;
            public object wait;
            public float until;
            public int frame;
        }

        public static bool MakingAssets;
        public static bool QuitRequested;
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> monos = new List<MonoBehaviour>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Component> starts = new List<Component>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static readonly HashSet<long> overlaps = new HashSet<long>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> nextHeld = new HashSet<KeyCode>();
        static List<Component> loaded;
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static float fixedTime;
        internal static string activeScene = "";

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void HoldKey(KeyCode key)
        {
            nextHeld.Add(key);
        }

        public static void Wait(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60f); i++) Frame();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            objects.Clear();
            monos.Clear();
            invokes.Clear();
            routines.Clear();
            starts.Clear();
            destroys.Clear();
            scenes.Clear();
            overlaps.Clear();
            nextHeld.Clear();
            Errors.Clear();
            pendingScene = null;
            pendingLoad = null;
            QuitRequested = false;
            MakingAssets = false;
            fixedTime = 0f;
            Time.Reset();
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keep && !go.destroyed) DestroyNow(go);
            }
            activeScene = name;
            loaded = new List<Component>();
            try
            {
                scenes[name]();
            }
            finally
            {
                List<Component> list = loaded;
                loaded = null;
                foreach (Component c in list)
                {
                    if (!c.destroyed && c.go.activeInHierarchy) Wake(c);
                }
            }
        }

        internal static void LoadLater(string name, AsyncOperation operation)
        {
            pendingScene = name;
            pendingLoad = operation;
        }

        public static void Frame()
        {
            heldBefore.Clear();
            heldBefore.UnionWith(held);
            held.Clear();
            held.UnionWith(nextHeld);
            nextHeld.Clear();
            // Every frame advances exactly 1/60 s of game time. Unity instead uses the measured
            // frame time, capped by its maximum allowed timestep, so here the number of
            // FixedUpdate steps per frame is fully deterministic.
            Time.Advance(1f / 60f);
            RunStarts();
            fixedTime += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (fixedTime >= Time.fixedDeltaTime)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                foreach (Rigidbody body in Scene<Rigidbody>()) body.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;
            foreach (NavMeshAgent agent in Scene<NavMeshAgent>())
            {
                if (agent.isActiveAndEnabled) agent.Move(frameDelta);
            }
            // Only OnTriggerEnter is ever sent, checked once per frame rather than per physics
            // step, and for any enabled trigger whose bounds meet another collider on a different
            // object. Unity also sends OnTriggerStay and OnTriggerExit, requires a Rigidbody on
            // one side, and sends collision messages; none of these happen in this stub.
            Triggers();
            RunStarts();
            Broadcast("Update");
            foreach (Pending p in invokes.ToArray())
            {
                if (p.owner.destroyed) invokes.Remove(p);
                else if (Time.time >= p.at)
                {
                    invokes.Remove(p);
                    Call(p.owner, p.method, null);
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.handle.done || r.owner.destroyed || !r.owner.go.activeInHierarchy) routines.Remove(r);
                else if (Ready(r)) Step(r);
            }
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (Time.time >= d.Value)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            monos.RemoveAll(m => m.destroyed);
            if (pendingLoad != null)
            {
                // An async load reaches 0.9 after three frames and completes two frames after
                // that. This timeline is fixed, whereas Unity's depends on how long the real load
                // takes.
                pendingLoad.progress = Mathf.Min(pendingLoad.progress + 0.3f, 0.9f);
                if (pendingLoad.progress < 0.9f || pendingLoad.frames++ < 2) return;
                pendingLoad.progress = 1f;
                pendingLoad.isDone = true;
                pendingLoad = null;
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        static List<T> Scene<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is T t) list.Add(t);
                }
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in monos.ToArray())
            {
                if (m.started && !m.destroyed && m.isActiveAndEnabled) Call(m, message, null);
            }
        }

        static void RunStarts()
        {
            foreach (Component c in starts.ToArray())
            {
                if (c.destroyed) starts.Remove(c);
                else if (c is Behaviour b && b.isActiveAndEnabled)
                {
                    starts.Remove(c);
                    c.started = true;
                    Call(c, "Start", null);
                }
            }
        }

        static void Triggers()
        {
            List<Collider> colliders = Scene<Collider>().FindAll(c => c.enabled);
            foreach (Collider a in colliders)
            {
                if (!a.isTrigger) continue;
                foreach (Collider b in colliders)
                {
                    if (a == b || (b.isTrigger && b.GetInstanceID() < a.GetInstanceID()) || a.go == b.go) continue;
                    long key = (long)Math.Min(a.GetInstanceID(), b.GetInstanceID()) << 32 | (uint)Math.Max(a.GetInstanceID(), b.GetInstanceID());
                    if (!a.bounds.Intersects(b.bounds)) overlaps.Remove(key);
                    else if (overlaps.Add(key))
                    {
                        a.go.SendMessage("OnTriggerEnter", b);
                        b.go.SendMessage("OnTriggerEnter", a);
                    }
                }
            }
        }

        internal static void Call(Component c, string name, object arg)
        {
            Type type = c.GetType();
            string key = type.FullName + "." + name;
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1) method = m;
                    }
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { arg }, null);
                if (result is IEnumerator e && c is MonoBehaviour mono) StartRoutine(mono, e);
            }
            catch (Exception e)
            {
                Errors.Add(e);
                Debug.LogError(e);
            }
        }

        internal static void Appear(Component c)
        {
            if (c.go.asset) return;
            if (loaded != null) loaded.Add(c);
            else if (c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed)
            {
                Call(c, "OnEnable", null);
                if (!c.started && !starts.Contains(c)) starts.Add(c);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.go.asset || !b.go.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else Call(b, "OnDisable", null);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (go.asset || loaded != null) return;
            foreach (Component c in go.components.ToArray())
            {
                if (nowActive) Wake(c);
                else if (c is Behaviour b && b.enabled) Call(c, "OnDisable", null);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.active) ActiveChanged(child.gameObject, nowActive);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        /// <summary>
        /// Destroying here sends neither OnDisable nor OnDestroy, which Unity sends to the
        /// destroyed components. A Transform passed here is only flagged, whereas Unity refuses to
        /// destroy a Transform and logs an error.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c && !(obj is Transform))
            {
                c.go.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine { owner = owner, handle = new Coroutine() };
            r.stack.Push(routine);
            Step(r);
            if (!r.handle.done) routines.Add(r);
            return r.handle;
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines)
            {
                if (r.owner == owner) r.handle.done = true;
            }
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case null:
                    return Time.frameCount > r.frame;
                case WaitForSeconds _:
                    return Time.time >= r.until;
                case WaitForSecondsRealtime _:
                    return Time.unscaledTime >= r.until;
                case AsyncOperation op:
                    return op.isDone;
                case Coroutine c:
                    return c.done;
            }
            // Any other yielded object, including WaitForEndOfFrame and WaitForFixedUpdate,
            // resumes in the next frame's coroutine pass. Unity resumes those at the end of the
            // frame or after the next FixedUpdate.
            return true;
        }

        static void Step(Routine r)
        {
            while (r.stack.Count > 0)
            {
                bool more;
                try
                {
                    more = r.stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Debug.LogError(e);
                    break;
                }
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                object y = r.stack.Peek().Current;
                if (y is IEnumerator inner)
                {
                    r.stack.Push(inner);
                    continue;
                }
                r.wait = y;
                r.frame = Time.frameCount;
                if (y is WaitForSeconds w) r.until = Time.time + w.seconds;
                if (y is WaitForSecondsRealtime real) r.until = Time.unscaledTime + real.seconds;
                return;
            }
            r.handle.done = true;
        }

        internal static T Clone<T>(T original, Transform parent, bool setPose, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is Material material) return (T)(Object)new Material(material);
            // An original that is not a material, game object or component, such as a
            // ScriptableObject, reaches a null component here and throws. Unity copies such
            // objects.
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                    Defaults(pair.Value, 0);
                }
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (setPose)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            AppearTree(copy);
            return (T)map[original];
        }

        static void AppearTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) Appear(c);
            foreach (Transform child in go.transform.children.ToArray()) AppearTree(child.gameObject);
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.active = source.active;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(added);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool Serialized(FieldInfo f, bool engine)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Behaviour)) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f, t.Assembly == typeof(Host).Assembly)) yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                if (TryCopy(f.GetValue(from), map, 0, out object value)) f.SetValue(to, value);
            }
        }

        static bool TryCopy(object value, Dictionary<object, object> map, int depth, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return true;
            if (value is Object o)
            {
                if (map.TryGetValue(o, out object mapped)) copy = mapped;
                return true;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array a = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    if (TryCopy(array.GetValue(i), map, depth + 1, out object item)) a.SetValue(item, i);
                }
                copy = a;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(TryCopy(item, map, depth + 1, out object c) ? c : null);
                }
                copy = list;
                return true;
            }
            if (type.IsValueType && type.Assembly == typeof(Host).Assembly) return true;
            // A class or struct nested more than seven levels below the component is not copied;
            // the copy keeps whatever its constructor set. Unity's serializer allows up to ten
            // levels.
            if (!(type.IsValueType || type.IsSerializable) || depth > 7) return false;
            copy = type.IsValueType ? value : New(type);
            foreach (FieldInfo f in Fields(type))
            {
                if (TryCopy(f.GetValue(value), map, depth + 1, out object c)) f.SetValue(copy, c);
            }
            return true;
        }

        static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void Defaults(object target, int depth)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && !typeof(Object).IsAssignableFrom(t))
                {
                    object value = New(t);
                    Defaults(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }
    }
}
