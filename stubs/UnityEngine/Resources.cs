// Stand-in for UnityEngine.Resources, Instantiate's deep copy, UnityEngine.SceneManagement and AsyncOperation.
// Resources.Load reads <program folder>/Resources/<path>.<ext>: .json is a prefab (built as a template outside the
// world, which Instantiate copies), blank .wav an AudioClip, .mat a Material, .txt a TextAsset. Scenes are those the
// start registers with Player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        static readonly (string ext, Type type)[] _kinds =
        {
            (".json", typeof(GameObject)), (".wav", typeof(AudioClip)), (".mat", typeof(Material)), (".txt", typeof(TextAsset))
        };

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            if (_cache.TryGetValue(key, out Object found)) return found;
            string basePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", path);
            Object result = null;
            foreach (var kind in _kinds)
            {
                bool wanted = systemTypeInstance.IsAssignableFrom(kind.type)
                    || (kind.type == typeof(GameObject) && typeof(Component).IsAssignableFrom(systemTypeInstance));
                if (!wanted || !File.Exists(basePath + kind.ext)) continue;
                string file = basePath + kind.ext;
                if (kind.type == typeof(GameObject))
                {
                    GameObject prefab = Prefabs.Load(file);
                    result = systemTypeInstance.IsAssignableFrom(typeof(GameObject)) ? (Object)prefab : prefab.GetComponent(systemTypeInstance);
                }
                else if (kind.type == typeof(TextAsset)) result = new TextAsset(File.ReadAllText(file));
                else result = (Object)Activator.CreateInstance(kind.type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                    kind.type == typeof(Material) ? new object[] { Path.GetFileName(path) } : new object[0], null);
                if (result != null) result.name = Path.GetFileName(path);
                break;
            }
            _cache[key] = result;
            return result;
        }

        /// <summary>
        /// Returns an operation that is already done and unloads nothing, not even the load cache;
        /// Unity unloads unreferenced assets over the following frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

        internal static void reset() { _cache.Clear(); }
    }

    // Builds a prefab file into a template object tree: an object with name, active, layer, tag, position, rotation,
    // scale, components (type, enabled, fields) and children, each child such an object.
    internal static class Prefabs
    {
        static Dictionary<string, Type> _types;

        internal static GameObject Load(string file)
        {
            var fields = new List<(Component, JObject)>();
            GameObject root = build(JObject.Parse(File.ReadAllText(file)), null, fields);
            foreach (var (c, values) in fields)
                foreach (JProperty p in values.Properties()) setMember(c, p.Name, p.Value, root, file);
            return root;
        }

        static GameObject build(JObject j, Transform parent, List<(Component, JObject)> fields)
        {
            var go = new GameObject((string)j["name"] ?? "GameObject", false);
            go._activeSelf = (bool?)j["active"] ?? true;
            go.layer = (int?)j["layer"] ?? 0;
            go.tag = (string)j["tag"] ?? "Untagged";
            Transform t = go.transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            JToken v;
            if ((v = j["position"] ?? j["localPosition"]) != null) t.localPosition = (Vector3)toValue(v, typeof(Vector3), null, null);
            if ((v = j["rotation"] ?? j["localEulerAngles"]) != null) t.localEulerAngles = (Vector3)toValue(v, typeof(Vector3), null, null);
            if ((v = j["scale"] ?? j["localScale"]) != null) t.localScale = (Vector3)toValue(v, typeof(Vector3), null, null);
            foreach (JObject cj in (j["components"] as JArray ?? new JArray()).OfType<JObject>())
            {
                string typeName = (string)cj["type"];
                Type type = findType(typeName);
                if (type == null)
                {
                    Debug.LogError("Prefab " + go.name + ": no component type " + typeName);
                    continue;
                }
                Component c = type == typeof(Transform) ? t : go.AddComponent(type);
                if (cj["enabled"] != null && c is Behaviour b) b.enabled = (bool)cj["enabled"];
                if (cj["fields"] is JObject f) fields.Add((c, f));
            }
            foreach (JObject child in (j["children"] as JArray ?? new JArray()).OfType<JObject>()) build(child, t, fields);
            return go;
        }

        static Type findType(string name)
        {
            for (int pass = 0; pass < 2; pass++)
            {
                if (_types == null || pass == 1)
                {
                    _types = new Dictionary<string, Type>();
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = a.GetTypes(); }
                        catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                        foreach (Type t in types)
                        {
                            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) continue;
                            _types[t.FullName] = t;
                            if (!_types.ContainsKey(t.Name) || t.Namespace == null) _types[t.Name] = t;
                        }
                    }
                }
                if (_types.TryGetValue(name, out Type found)) return found;
            }
            return null;
        }

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static void setMember(Component c, string name, JToken value, GameObject root, string file)
        {
            try
            {
                FieldInfo f = null;
                for (Type t = c.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) f.SetValue(c, toValue(value, f.FieldType, root, file));
                else
                {
                    PropertyInfo p = c.GetType().GetProperty(name, All);
                    if (p == null || !p.CanWrite)
                    {
                        Debug.LogError(file + ": " + c.GetType().Name + " has no field " + name);
                        return;
                    }
                    p.SetValue(c, toValue(value, p.PropertyType, root, file), null);
                }
                (c._prefabMembers ?? (c._prefabMembers = new HashSet<string>())).Add(name);
            }
            catch (Exception e)
            {
                Debug.LogError(file + ": " + c.GetType().Name + "." + name + ": " + e.Message);
            }
        }

        static float[] floats(JToken v) { return v.Select(x => (float)x).ToArray(); }

        static object toValue(JToken v, Type type, GameObject root, string file)
        {
            if (v == null || v.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type)) return reference((string)v, type, root, file);
            if (type == typeof(string)) return (string)v;
            if (type.IsEnum)
                return v.Type == JTokenType.String ? Enum.Parse(type, ((string)v).Replace('|', ','), true) : Enum.ToObject(type, (long)v);
            if (type == typeof(Vector3)) { float[] a = floats(v); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0f); }
            if (type == typeof(Vector2)) { float[] a = floats(v); return new Vector2(a[0], a[1]); }
            if (type == typeof(Color)) { float[] a = floats(v); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
            if (type == typeof(Rect)) { float[] a = floats(v); return new Rect(a[0], a[1], a[2], a[3]); }
            if (type == typeof(Quaternion)) { float[] a = floats(v); return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]); }
            if (type.IsArray)
            {
                var items = (v as JArray ?? new JArray(v)).Select(x => toValue(x, type.GetElementType(), root, file)).ToArray();
                Array arr = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (JToken x in v as JArray ?? new JArray(v)) list.Add(toValue(x, type.GetGenericArguments()[0], root, file));
                return list;
            }
            ConstructorInfo eventCtor = type.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
            if (eventCtor != null && v.Type == JTokenType.String) return eventEntry((string)v, eventCtor, root, file);
            if (v is JObject o && !type.IsPrimitive)
            {
                object obj = type.GetConstructor(All, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);
                foreach (JProperty p in o.Properties())
                {
                    FieldInfo f = type.GetField(p.Name, All);
                    if (f != null) f.SetValue(obj, toValue(p.Value, f.FieldType, root, file));
                }
                return obj;
            }
            return v.ToObject(type);
        }

        // "path:Method": the component at path (from the prefab root) that has Method
        static object eventEntry(string entry, ConstructorInfo ctor, GameObject root, string file)
        {
            int at = entry.LastIndexOf(':');
            string method = entry.Substring(at + 1);
            GameObject go = find(root, at < 0 ? "." : entry.Substring(0, at));
            MonoBehaviour target = go?._components.OfType<MonoBehaviour>().FirstOrDefault(m => hasMethod(m.GetType(), method));
            if (target == null)
            {
                Debug.LogError(file + ": no component with " + method + " at " + entry);
                return null;
            }
            return ctor.Invoke(new object[] { target, method });
        }

        static bool hasMethod(Type type, string method)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.GetMethods(All | BindingFlags.DeclaredOnly).Any(m => m.Name == method)) return true;
            return false;
        }

        static GameObject find(GameObject root, string path)
        {
            if (path == "." || path == "") return root;
            Transform t = root.transform.Find(path);
            if (t == null && path.StartsWith(root.name + "/", StringComparison.Ordinal)) t = root.transform.Find(path.Substring(root.name.Length + 1));
            return t?.gameObject;
        }

        // a path in the prefab's tree, else an asset that Resources loads
        static Object reference(string path, Type type, GameObject root, string file)
        {
            GameObject go = find(root, path);
            Object result = null;
            if (go != null)
                result = type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
            else
                result = Resources.Load(path, type);
            if (result == null) Debug.LogError(file + ": no " + type.Name + " at " + path);
            return result;
        }
    }

    // Instantiate: copies a tree of objects; references into the copied tree are pointed at the copies.
    internal static class Cloner
    {
        sealed class ByReference : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }

        static readonly object Skip = new object();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Clone(GameObject original, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(new ByReference());
            GameObject copy = copyTree(original, null, map);
            copy.name = original.name + "(Clone)";
            var done = new Dictionary<object, object>(new ByReference());
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) copyMembers(c, (Component)pair.Value, map, done);
            addToWorld(copy);
            if (copy.activeInHierarchy) Player.wakeTree(copy);
            return copy;
        }

        static GameObject copyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            go._activeSelf = src._activeSelf;
            Transform t = go.transform, st = src.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._gameObject = go;
                go._components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st._children) copyTree(child._gameObject, t, map);
            return go;
        }

        static void addToWorld(GameObject go)
        {
            Player.addObject(go);
            foreach (Transform child in go.transform._children) addToWorld(child._gameObject);
        }

        // The stand-ins' own components keep all their state; the game's keep what Unity serializes (public or
        // [SerializeField] fields) and what their prefab file set.
        static void copyMembers(Component src, Component dst, Dictionary<Object, Object> map, Dictionary<object, object> done)
        {
            dst._prefabMembers = src._prefabMembers;
            if (src is Behaviour b) ((Behaviour)dst).enabledField = b.enabled;
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(All))
                {
                    if (f.IsInitOnly || f.IsLiteral) continue;
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && serializable(f.FieldType);
                    bool fromPrefab = src._prefabMembers != null && src._prefabMembers.Contains(f.Name);
                    if (!stub && !serialized && !fromPrefab) continue;
                    object v = copy(f.GetValue(src), map, done);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
            // Properties that the prefab file set are copied too; Unity's Instantiate copies
            // serialized fields only, never properties.
            if (src._prefabMembers == null) return;
            foreach (string name in src._prefabMembers)
            {
                PropertyInfo p = src.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (p == null || !p.CanRead || !p.CanWrite) continue;
                object v = copy(p.GetValue(src, null), map, done);
                if (v != Skip) p.SetValue(dst, v, null);
            }
        }

        static bool serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !isSystem(t);
        }

        static bool isSystem(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal); }

        static object copy(object v, Dictionary<Object, Object> map, Dictionary<object, object> done)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return Skip;
            // The same source object met twice yields one shared copy, which also keeps cycles;
            // Unity's serializer gives each field that holds a plain [Serializable] class its own
            // copy.
            if (done.TryGetValue(v, out object already)) return already;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                done[v] = na;
                for (int i = 0; i < a.Length; i++)
                {
                    object e = copy(a.GetValue(i), map, done);
                    na.SetValue(e == Skip ? null : e, i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                done[v] = nl;
                foreach (object e in (IList)v)
                {
                    object ne = copy(e, map, done);
                    nl.Add(ne == Skip ? null : ne);
                }
                return nl;
            }
            if (isSystem(t)) return Skip;
            object n = FormatterServices.GetUninitializedObject(t);
            done[v] = n;
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(All))
                {
                    object fv = copy(f.GetValue(v), map, done);
                    if (fv != Skip) f.SetValue(n, fv);
                }
            return n;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string _scene;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        // a frame after the request the scene is loaded (0.9); it is activated once allowed
        internal void advance()
        {
            if (progress < 0.9f) progress = 0.9f;
            if (!allowSceneActivation) return;
            Player._sceneLoads.Remove(this);
            Player.loadSceneNow(_scene);
            progress = 1f;
            isDone = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined; Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    // Scenes are the ones the start registers (Player.RegisterScene). A load happens at the next frame.
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Player._activeScene }; }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!registered(sceneName)) return;
            Player._pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!registered(sceneName)) return null;
            var op = new AsyncOperation { _scene = sceneName };
            Player._sceneLoads.Add(op);
            return op;
        }

        // Only one scene is loaded at a time, and Unity does not unload the last loaded scene.
        [Obsolete("Use SceneManager.UnloadSceneAsync.")]
        public static bool UnloadScene(string sceneName) { return false; }

        static bool registered(string sceneName)
        {
            if (Player.hasScene(sceneName)) return true;
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }
    }
}
