// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour (messages found
// by reflection, coroutines), the serialization attributes. Objects live in Player's world list; a loaded prefab is
// a template outside the world that Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        internal static bool alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool aAlive = alive(a), bAlive = alive(b);
            if (!aAlive || !bAlive) return !aAlive && !bAlive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !alive(this)); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        public static Object Instantiate(Object original)
        {
            if (!alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, out _);
            if (original is Component c)
            {
                Cloner.Clone(c.gameObject, out Dictionary<Object, Object> map);
                return map[c];
            }
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        /// <summary>
        /// The delay t is ignored here, whereas Unity destroys the object only once t seconds have
        /// passed.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if (alive(obj)) Player.destroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go) go.destroyNow();
            else if (obj is Component c) c.destroyNow();
            else if (alive(obj)) obj._destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any GameObject gets the flag, root or child, whereas Unity applies DontDestroyOnLoad
            // only to root objects and warns for others.
            if (go != null) go._keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _inWorld;
        internal bool _keep;
        Transform _transform;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }

        // inWorld false: a template (a loaded prefab, or a copy being built)
        internal GameObject(string name, bool inWorld)
        {
            this.name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (inWorld) Player.addObject(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy { get { return _inWorld && activeChain; } }

        internal bool activeChain
        {
            get
            {
                for (Transform t = _transform; t != null; t = t._parent)
                    if (!t._gameObject._activeSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Player.activeChanged(this, was);
        }

        /// <summary>
        /// Compares the strings only, so a tag that is not defined just gives false here; Unity
        /// reports an error for an undefined tag.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public static GameObject Find(string name) { return Player.findObject(name, false); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = this;
            _components.Add(c);
            if (activeInHierarchy) c.wake();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results) { GetComponentsInChildren(false, results); }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            collect(includeInactive, results);
        }

        // skips objects that are inactive themselves; an inactive parent above the search root does not count
        void collect<T>(bool includeInactive, List<T> results)
        {
            if (!includeInactive && !_activeSelf) return;
            foreach (Component c in _components)
                if (!c._destroyed && c is T t) results.Add(t);
            foreach (Transform child in _transform._children)
                child._gameObject.collect(includeInactive, results);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        public void SendMessage(string methodName, object value)
        {
            // A message that no component answers passes silently here, whereas Unity's
            // SendMessage with its default options reports an error when nothing receives it.
            foreach (Component c in _components.ToArray())
                if (c is MonoBehaviour && !c._destroyed) Messages.Call(c, methodName, value);
        }

        internal void destroyNow()
        {
            if (_destroyed) return;
            if (_inWorld && activeInHierarchy) Player.sleepTree(this, true);
            destroyTree();
            _transform._parent?._children.Remove(_transform);
            _transform._parent = null;
        }

        void destroyTree()
        {
            foreach (Transform child in _transform._children.ToArray()) child._gameObject.destroyTree();
            foreach (Component c in _components.ToArray())
            {
                if (c._awoken) Messages.Call(c, "OnDestroy");
                c._destroyed = true;
                Player.stopCoroutines(c);
            }
            _destroyed = true;
            Player.removeObject(this);
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken, _started, _onEnabled;
        // members set from a prefab file, copied by Instantiate as well as the serialized fields
        internal HashSet<string> _prefabMembers;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public override string name { get { return _gameObject.name; } set { _gameObject.name = value; } }
        public string tag { get { return _gameObject.tag; } set { _gameObject.tag = value; } }

        // What a player reads on this component (a label's text, a sprite's name), printed by Player.Show.
        internal virtual string ScreenText { get { return null; } }

        public bool CompareTag(string t) { return _gameObject.tag == t; }
        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }
        public void GetComponentsInChildren<T>(List<T> results) { _gameObject.GetComponentsInChildren(results); }

        internal bool isEnabled { get { return !(this is Behaviour b) || b.enabled; } }

        // the object became active in the world: Awake once, then OnEnable if enabled
        internal void wake()
        {
            if (_destroyed) return;
            if (!_awoken)
            {
                _awoken = true;
                Messages.Call(this, "Awake");
            }
            if (!_destroyed && isEnabled && !_onEnabled && _gameObject.activeInHierarchy)
            {
                _onEnabled = true;
                Messages.Call(this, "OnEnable");
            }
        }

        internal void sleep(bool objectDeactivated)
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                Messages.Call(this, "OnDisable");
            }
            if (objectDeactivated) Player.stopCoroutines(this);
        }

        internal void destroyNow()
        {
            // A Transform is skipped without a word here, whereas Unity reports an error when code
            // tries to destroy a Transform.
            if (_destroyed || this is Transform) return;
            sleep(true);
            if (_awoken) Messages.Call(this, "OnDestroy");
            _destroyed = true;
            _gameObject._components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!_gameObject.activeInHierarchy || !_awoken) return;
                if (value) wake();
                else sleep(false);
            }
        }

        // set without Unity's OnEnable/OnDisable (a copy being built)
        internal bool enabledField { get { return _enabled; } set { _enabled = value; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Player.addCoroutine(co);
            co.step();
            return co;
        }
    }

    // Finds Unity's messages (Awake, Update, OnClick, ...) by name, public or not, like Unity does.
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _cache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (!_cache.TryGetValue(type, out var methods)) _cache[type] = methods = new Dictionary<string, MethodInfo>();
            if (methods.TryGetValue(name, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition) { m = mi; break; }
            methods[name] = m;
            return m;
        }

        // Calls the message if the component has it; exceptions are logged, as Unity does, and the loop goes on.
        internal static object Call(Component c, string name, object arg = null)
        {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (name == "Start" && result is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
                return result;
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
                return null;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal bool _done;
        internal object _wait;
        internal int _waitFrame;
        internal int _waitPhase;
        internal float _waitUntil;
        internal Coroutine _waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { _owner = owner; _routine = routine; }

        internal void step()
        {
            while (!_done)
            {
                bool moved;
                try { moved = _routine.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    moved = false;
                }
                if (!moved || _done)
                {
                    finish();
                    return;
                }
                object y = _routine.Current;
                if (y is IEnumerator nested) y = _owner.StartCoroutine(nested);
                if (y is Coroutine child)
                {
                    if (child._done) continue;
                    child._waiter = this;
                }
                _wait = y;
                _waitFrame = Time.frameCount;
                _waitPhase = Player._phase;
                if (y is WaitForSeconds w) _waitUntil = Time.time + w._seconds;
                return;
            }
        }

        internal void finish()
        {
            if (_done) return;
            _done = true;
            Player.removeCoroutine(this);
            Coroutine waiter = _waiter;
            if (waiter != null && !waiter._done && ReferenceEquals(waiter._wait, this)) waiter.step();
        }

        // whether the wait is over in the given phase of the player loop
        internal bool ready(int phase)
        {
            if (_wait is Coroutine c) return c._done;
            if (_wait is AsyncOperation op) return op.isDone;
            if (_wait is WaitForEndOfFrame) return phase == Player.PhaseEndOfFrame && (Time.frameCount > _waitFrame || _waitPhase < Player.PhaseEndOfFrame);
            if (phase != Player.PhaseUpdate || Time.frameCount <= _waitFrame) return false;
            if (_wait is WaitForSeconds) return Time.time >= _waitUntil;
            return true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
