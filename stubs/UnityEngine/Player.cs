// Stand-in for Unity's player loop (not Unity API): the world of objects, frames (Start, FixedUpdate + 2D physics,
// Update, coroutines, LateUpdate, end of frame, destroys), scenes registered by the start, and the ways the start
// and tests play: tap/press/release/drag an object, hold keys, print the text screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Player
    {
        internal const int PhaseStart = 0, PhaseFixed = 1, PhaseUpdate = 2, PhaseEndOfFrame = 3;
        internal static int _phase = PhaseStart;

        static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<Object> _toDestroy = new List<Object>();
        static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> _sceneLoads = new List<AsyncOperation>();
        internal static string _pendingScene;
        internal static string _activeScene = "";
        static float _fixedAccumulator;

        /// <summary>
        /// Wait counts frames of this fixed length, whereas a Unity player's frame lengths follow
        /// the real clock.
        /// </summary>
        public const float FrameSeconds = 1f / 60f;

        #region world
        internal static void addObject(GameObject go)
        {
            go._inWorld = true;
            _objects.Add(go);
        }

        internal static void removeObject(GameObject go) { _objects.Remove(go); }

        internal static GameObject[] objects() { return _objects.ToArray(); }

        internal static void activeChanged(GameObject go, bool was)
        {
            if (!go._inWorld || go._destroyed) return;
            bool now = go.activeInHierarchy;
            if (was == now) return;
            if (now) wakeTree(go);
            else sleepTree(go, true);
        }

        internal static void wakeTree(GameObject go)
        {
            if (!go._activeSelf || go._destroyed) return;
            foreach (Component c in go._components.ToArray()) c.wake();
            foreach (Transform t in go.transform._children.ToArray()) wakeTree(t._gameObject);
        }

        // the object went inactive (its own activeSelf may be false already); its active descendants go too
        internal static void sleepTree(GameObject go, bool objectDeactivated)
        {
            foreach (Component c in go._components.ToArray()) c.sleep(objectDeactivated);
            foreach (Transform t in go.transform._children.ToArray())
                if (t._gameObject._activeSelf) sleepTree(t._gameObject, objectDeactivated);
        }

        internal static void destroyLater(Object obj)
        {
            if (!_toDestroy.Contains(obj)) _toDestroy.Add(obj);
        }

        static string pathOf(GameObject go)
        {
            return go.transform._parent == null ? go.name : pathOf(go.transform._parent._gameObject) + "/" + go.name;
        }

        // the newest active object whose name, or end of path ("Play/Label"), matches
        internal static GameObject findObject(string path, bool newest)
        {
            GameObject found = null;
            foreach (GameObject go in _objects)
            {
                if (!matches(go, path)) continue;
                if (!newest) return go;
                found = go;
            }
            return found;
        }

        static bool matches(GameObject go, string path)
        {
            return go.activeInHierarchy && (go.name == path || ("/" + pathOf(go)).EndsWith("/" + path.TrimStart('/'), StringComparison.Ordinal));
        }
        #endregion

        #region coroutines
        internal static void addCoroutine(Coroutine co) { _coroutines.Add(co); }

        internal static void removeCoroutine(Coroutine co) { _coroutines.Remove(co); }

        internal static void stopCoroutines(Component owner)
        {
            foreach (Coroutine co in _coroutines.ToArray())
                if (co._owner == (object)owner) co.finish();
        }

        static void runCoroutines(int phase)
        {
            _phase = phase;
            foreach (Coroutine co in _coroutines.ToArray())
                if (!co._done && co.ready(phase)) co.step();
        }
        #endregion

        #region scenes
        public static void RegisterScene(string sceneName, Action build) { _scenes[sceneName] = build; }

        internal static bool hasScene(string sceneName) { return _scenes.ContainsKey(sceneName); }

        // destroys the roots not kept by DontDestroyOnLoad and builds the scene
        internal static void loadSceneNow(string sceneName)
        {
            foreach (GameObject go in _objects.ToArray())
                if (!go._destroyed && go.transform._parent == null && !go._keep) go.destroyNow();
            _activeScene = sceneName;
            _scenes[sceneName]();
        }
        #endregion

        #region frame
        public static void Frame()
        {
            Input.beginFrame();
            Time.beginFrame();
            _phase = PhaseStart;

            if (_pendingScene != null)
            {
                string s = _pendingScene;
                _pendingScene = null;
                loadSceneNow(s);
            }
            foreach (AsyncOperation op in _sceneLoads.ToArray()) op.advance();
            runStarts();

            _fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && _fixedAccumulator >= Time.fixedDeltaTime - 1E-06f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time._inFixedStep = true;
                _phase = PhaseFixed;
                sendToAll("FixedUpdate");
                Physics2D.step(Time.fixedDeltaTime);
                Time._inFixedStep = false;
                runCoroutines(PhaseFixed);
            }

            _phase = PhaseUpdate;
            runStarts();
            sendToAll("Update");
            runCoroutines(PhaseUpdate);
            sendToAll("LateUpdate");
            runCoroutines(PhaseEndOfFrame);

            // Destroys run after the end-of-frame coroutines here; Unity carries out Destroy after
            // the Update loop but before rendering, so before WaitForEndOfFrame resumes. The loop
            // repeats, so anything queued while destroying also goes this frame.
            while (_toDestroy.Count > 0)
            {
                Object[] dying = _toDestroy.ToArray();
                _toDestroy.Clear();
                foreach (Object o in dying) Object.DestroyImmediate(o);
            }
            _phase = PhaseStart;
        }

        // Runs frames for that many unscaled seconds (at least one frame).
        public static void Wait(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameSeconds));
            for (int i = 0; i < frames; i++) Frame();
        }

        static void runStarts()
        {
            foreach (GameObject go in objects())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go._components.ToArray())
                {
                    if (c._started || !c._awoken || c._destroyed || !(c is MonoBehaviour mb) || !mb.enabled || !go.activeInHierarchy) continue;
                    c._started = true;
                    Messages.Call(c, "Start");
                }
            }
        }

        static void sendToAll(string message)
        {
            foreach (GameObject go in objects())
            {
                if (go._destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go._components.ToArray())
                    if (c._started && !c._destroyed && c is MonoBehaviour mb && mb.enabled && go.activeInHierarchy) Messages.Call(c, message);
            }
        }

        internal static IEnumerable<T> all<T>() where T : Component
        {
            foreach (GameObject go in _objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go._components)
                    if (c is T t && !c._destroyed) yield return t;
            }
        }
        #endregion

        #region playing
        // The newest active object whose name or end of path matches; "PATH#N" is the Nth of them, oldest first.
        public static GameObject Find(string path)
        {
            int hash = path.LastIndexOf('#');
            if (hash < 0) return findObject(path, true);
            string name = path.Substring(0, hash);
            int nth = int.Parse(path.Substring(hash + 1));
            foreach (GameObject go in _objects)
                if (matches(go, name) && --nth == 0) return go;
            return null;
        }

        public static bool Tap(string path)
        {
            GameObject go = Find(path);
            if (go == null) return notFound(path);
            go.SendMessage("OnPress", true);
            if (go.activeInHierarchy) go.SendMessage("OnPress", false);
            if (go.activeInHierarchy) go.SendMessage("OnClick");
            return true;
        }

        public static bool Press(string path) { return send(path, "OnPress", true); }

        public static bool Release(string path) { return send(path, "OnPress", false); }

        public static bool Drag(string path, Vector2 delta) { return send(path, "OnDrag", delta); }

        static bool send(string path, string message, object value)
        {
            GameObject go = Find(path);
            if (go == null) return notFound(path);
            go.SendMessage(message, value);
            return true;
        }

        static bool notFound(string path)
        {
            Debug.LogWarning("no active object " + path);
            return false;
        }

        public static void KeyDown(KeyCode key) { Input.keyDown(key); }

        public static void KeyUp(KeyCode key) { Input.keyUp(key); }

        // The active objects under the cameras (all roots if there is no camera), indented by depth, each with what
        // its components show (ScreenText); objects with nothing to show in them or below them are left out.
        public static string Show()
        {
            var sb = new StringBuilder();
            var roots = _objects.Where(g => g.activeInHierarchy && g.GetComponent<Camera>() != null).ToList();
            if (roots.Count == 0) roots = _objects.Where(g => g.activeInHierarchy && g.transform._parent == null).ToList();
            foreach (GameObject root in roots) show(root, 0, sb);
            return sb.ToString();
        }

        static bool show(GameObject go, int depth, StringBuilder sb)
        {
            var texts = new List<string>();
            foreach (Component c in go._components)
            {
                if (c._destroyed || !c.isEnabled) continue;
                string t = c.ScreenText;
                if (!string.IsNullOrEmpty(t)) texts.Add(t.Replace("\n", "\\n"));
            }
            var below = new StringBuilder();
            foreach (Transform child in go.transform._children)
                if (child._gameObject._activeSelf) show(child._gameObject, depth + 1, below);
            if (texts.Count == 0 && below.Length == 0) return false;
            sb.Append(' ', depth * 2).Append(go.name);
            if (texts.Count > 0) sb.Append(": ").Append(string.Join(" | ", texts));
            sb.Append('\n').Append(below);
            return true;
        }

        // Forgets every object, coroutine, scene, loaded prefab, key and the clock (for tests that boot again).
        public static void Reset()
        {
            foreach (GameObject go in _objects.ToArray())
            {
                go._destroyed = true;
                foreach (Component c in go._components) c._destroyed = true;
            }
            _objects.Clear();
            _coroutines.Clear();
            _toDestroy.Clear();
            _scenes.Clear();
            _sceneLoads.Clear();
            _pendingScene = null;
            _activeScene = "";
            _fixedAccumulator = 0f;
            _phase = PhaseStart;
            Time.reset();
            Input.reset();
            Resources.reset();
            Physics2D.reset();
            Social.reset();
            Random.InitState(0);
        }
        #endregion
    }
}
