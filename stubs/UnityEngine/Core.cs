// Stand-in for the core of the Unity engine (UnityEngine): objects, components, the Unity messages, coroutines,
// invokes, time, input, screen, application, PlayerPrefs and Debug. Unity does not run here: this plain
// replacement lets the game's own scripts run, driven frame by frame by EngineHost (see EngineHost.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return Engine.Clone(go, null);
            var component = (Component)original;
            var map = new Dictionary<object, object>();
            Engine.Clone(component.gameObject, map);
            return (Object)map[component];
        }

        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !Engine.pendingDestroy.Contains(obj)) Engine.pendingDestroy.Add(obj);
        }

        /// <summary>
        /// The mark goes on the topmost ancestor when a child is passed here. Unity applies
        /// DontDestroyOnLoad only to root objects, or to components on them, and warns for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Engine.Components<T>()) return c;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object { return new List<T>(Engine.Components<T>()).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal bool dontDestroy;
        Transform ownTransform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            bool rect = Array.IndexOf(types, typeof(RectTransform)) >= 0;
            Attach(rect ? new RectTransform() : new Transform());
            Engine.Objects.Add(this);
            foreach (var t in types)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) ownTransform = t;
            components.Add(c);
        }

        public Transform transform { get { return ownTransform; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (ownTransform.parent == null || ownTransform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Engine.ActivationChanged(this, value);
        }

        /// <summary>
        /// A tag that is not defined simply compares unequal in this stub. Unity logs an error for
        /// an undefined tag.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            c.OnAdded();
            if (c is MonoBehaviour mb && activeInHierarchy && !Engine.holding) Engine.Activate(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components)
            {
                if (c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// A method that no component here has is skipped silently. Unity's SendMessage requires a
        /// receiver by default and logs an error when none answers.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (var c in components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) Engine.Call(mb, methodName, value);
            }
        }

        /// <summary>
        /// The name is matched whole in this stub. Unity also reads a name containing '/' as a path
        /// down the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.Objects)
            {
                if (go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } }
        public override string name { get { return go.name; } set { go.name = value; } }

        /// Called when the component is attached by AddComponent or by Instantiate (after its fields are copied).
        protected internal virtual void OnAdded() { }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        /// <summary>
        /// This stub has no setter, so a behaviour always stays enabled. In Unity, enabled can be
        /// assigned, and switching it calls OnEnable or OnDisable.
        /// </summary>
        public bool enabled
        {
            get { return isEnabled; }
        }

        public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var routine = Engine.Call(this, methodName, value) as IEnumerator;
            return routine == null ? null : Engine.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(i => i.owner == this && (methodName == null || i.method == methodName));
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 lossyScale
        {
            get
            {
                if (parentTransform == null) return localScale;
                var p = parentTransform.lossyScale;
                return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var s = lossyScale;
            return position + rotation * new Vector3(point.x * s.x, point.y * s.y, point.z * s.z);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var s = lossyScale;
            var p = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / p.x, worldScale.y / p.y, worldScale.z / p.z);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero) rotation = Quaternion.LookRotation(direction);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// The anchored position here is just the local x and y, with anchors and pivot ignored.
        /// Unity measures it from the anchors, taking the pivot into account.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction { }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool lastAtEnd;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// This value is fixed at 0.02 with no setter. Unity's default is also 0.02, but there it
        /// can be changed.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    /// <summary>
    /// The members' numeric values here follow their order. In Unity they differ, with keys taking
    /// character-code values such as Backspace 8, Return 13 and A 97.
    /// </summary>
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Menu,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public static class Input
    {
        internal static Vector3 mouse;
        internal static bool[] buttons = new bool[3], lastButtons = new bool[3];
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !lastButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && lastButtons[button]; }
        public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }

        internal static void EndFrame()
        {
            Array.Copy(buttons, lastButtons, buttons.Length);
            lastKeys = new HashSet<KeyCode>(keys);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrickBreaker");

        /// A real folder; the host or a test may point it elsewhere.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        /// <summary>
        /// This always gives LinuxPlayer in this stub, whatever the machine. In Unity it reports
        /// the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// This only raises the host's quit flag. Unity's Quit shuts the player down, and is
        /// ignored in the Editor.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    /// Kept in PlayerPrefs.json in persistentDataPath; every change is written through.
    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (values == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }
        static void Set(string key, string value) { Values[key] = value; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : int.Parse(v); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void Save() { File.WriteAllText(loadedFrom ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonSerializer.Serialize(Values)); }
        internal static void Forget() { values = null; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message)
        {
            EngineHost.Errors.Add(message.ToString());
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception) { LogError(exception); }
    }

    /// The engine's own bookkeeping: every live object, the message calls, activation, coroutines, invokes, clones.
    internal static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float rate;
        }

        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Action> later = new List<Action>();
        internal static bool holding;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<T> Components<T>(bool includeInactive = false)
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c is T t && (includeInactive || !(c is Behaviour b) || b.enabled)) yield return t;
                }
            }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
                }
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// Calls a method by name, private ones too, as Unity does for its messages; a missing method does nothing.
        internal static object Call(MonoBehaviour mb, string name, object arg = null)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.started && !pendingStart.Contains(mb)) pendingStart.Add(mb);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                Call(mb, "OnEnable");
                QueueStart(mb);
            }
        }

        static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) Subtree(child.gameObject, list);
            }
        }

        internal static void ActivationChanged(GameObject root, bool nowActive)
        {
            var subtree = new List<GameObject>();
            Subtree(root, subtree);
            if (!nowActive)
            {
                foreach (var c in coroutines)
                {
                    if (subtree.Contains(c.owner.gameObject)) c.done = true;
                }
            }
            if (holding) return;
            foreach (var go in subtree)
            {
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || go.activeInHierarchy != nowActive) continue;
                    if (nowActive) Activate(mb);
                    else if (mb.enabled && mb.awoken) Call(mb, "OnDisable");
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is Component component)
            {
                if (component is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            if (!(obj is GameObject go))
            {
                obj.destroyed = true;   // an asset, such as a texture
                return;
            }
            foreach (Transform child in go.transform) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour) DestroyNow(c);
            }
            go.transform.SetParent(null, false);
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            Objects.Remove(go);
            coroutines.RemoveAll(c => c.owner.gameObject == go);
            invokes.RemoveAll(i => i.owner.gameObject == go);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
                return null;
            }
            var c = new Coroutine { owner = owner, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c, false);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var c in coroutines)
            {
                if (c.owner == owner && (name == null || c.methodName == name)) c.done = true;
            }
        }

        static void Step(Coroutine c, bool atEnd)
        {
            c.lastFrame = Time.frameCount;
            c.lastAtEnd = atEnd;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                c.wait = top.Current;
                if (c.wait is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
        }

        internal static void StepCoroutines(bool atEnd)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                bool ready;
                if (c.wait is WaitForEndOfFrame) ready = atEnd && !(c.lastAtEnd && c.lastFrame == Time.frameCount);
                else if (atEnd || c.lastFrame == Time.frameCount) ready = false;
                else if (c.wait is WaitForSeconds) ready = Time.time >= c.resumeAt;
                else if (c.wait is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Step(c, atEnd);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (Time.time < i.at || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        internal static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                var ready = pendingStart.FindAll(mb => mb.isActiveAndEnabled || mb.destroyed);
                if (ready.Count == 0) return;
                foreach (var mb in ready)
                {
                    pendingStart.Remove(mb);
                    if (mb.destroyed || mb.started) continue;
                    mb.started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine, "Start");
                }
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (var mb in Components<MonoBehaviour>())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, message);
            }
        }

        /// Instantiate: clones the hierarchy, copies the fields Unity would serialise, points references inside the
        /// clone at the clone's own objects, then wakes the clone if it is active.
        internal static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            map = map ?? new Dictionary<object, object>();
            var pairs = new List<(Component, Component)>();
            var root = CloneObject(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = original.transform.position;
            root.transform.localRotation = original.transform.rotation;
            root.transform.localScale = original.transform.lossyScale;
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            foreach (var (from, to) in pairs) to.OnAdded();
            if (root.activeInHierarchy && !holding)
            {
                var list = new List<GameObject>();
                Subtree(root, list);
                foreach (var go in list)
                {
                    foreach (var c in go.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && go.activeInHierarchy) Activate(mb);
                    }
                }
            }
            return root;
        }

        static GameObject CloneObject(GameObject original, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.active = original.active;
            map[original] = copy;
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var c in original.components)
            {
                Component twin = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) copy.Attach(twin);
                map[c] = twin;
                pairs.Add((c, twin));
            }
            foreach (Transform child in original.transform) CloneObject(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        static bool Serialised(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == typeof(Engine).Assembly) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialised(f)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out var twin) ? twin : o;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            var type = value.GetType();
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                if (map.TryGetValue(value, out var done)) return done;
                var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }
}
