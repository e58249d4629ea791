// Stand-in for UnityEngine.Resources and TextAsset (Unity engine). There are no asset files: text
// assets are the files under Resources/ in the output folder (path without extension); a prefab path
// gives a GameObject holding the MonoBehaviour class named like the path's last segment (any case),
// whose serialized fields of engine types are filled with blank placeholder objects named after the
// field; missing art (sprites, textures, audio...) and prefabs named after no class are blank
// placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        private static Dictionary<string, List<Type>> _behaviourTypes;
        private const int MaxPlaceholderDepth = 6;

        /// <summary>How many placeholders an array or list field of engine objects (or of slots of them) gets.</summary>
        public const int PlaceholderArrayLength = 5;

        /// <summary>The folder of the game's data files.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            string key = systemTypeInstance.FullName + "|" + path;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached)
                return cached;
            Object asset = loadUncached(path, systemTypeInstance);
            if (asset != null)
                _cache[key] = asset;
            return asset;
        }

        private static Object loadUncached(string path, Type type)
        {
            string file = findFile(path);
            if (file != null && (type == typeof(Object) || typeof(TextAsset).IsAssignableFrom(type)))
                return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            if (typeof(TextAsset).IsAssignableFrom(type))
                return null;
            // Unity's Resources.Load gives null when no asset lies at the path. This stub never
            // does that for a GameObject, a Component or a plain Object request. A path with no
            // file becomes a generated prefab: it holds the MonoBehaviour class named like the
            // path's last segment, or nothing if no class has that name. For other engine types, a
            // path with no file becomes a blank object of that type.
            string name = path.Split('/').Last();
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Type behaviour = findBehaviourType(name);
                GameObject prefab = behaviour != null ? BuildPrefab(behaviour, name) : blankPrefab(name);
                if (typeof(Component).IsAssignableFrom(type))
                    return prefab.GetComponent(type);
                return prefab;
            }
            return blank(type, name);
        }

        private static string findFile(string path)
        {
            string full = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        /// <summary>A fresh engine loads its assets anew.</summary>
        internal static void forgetLoaded()
        {
            _cache.Clear();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The asset is loaded at once, and the request is marked done before it is returned.
            // In Unity, a ResourceRequest finishes asynchronously on later frames.
            var request = new ResourceRequest(Load(path, type));
            request.setDone();
            return request;
        }

        // prefabs --------------------------------------------------------------------

        /// <summary>
        /// A prefab asset holding a new component of the given class, its fields filled. It is a
        /// placeholder too: the parts the prefab would hold are supplied when asked for.
        /// </summary>
        public static GameObject BuildPrefab(Type componentType, string name)
        {
            var go = new GameObject(name, true) { isPlaceholder = true, isPrefabRoot = true };
            go.AddComponent(componentType);
            return go;
        }

        private static GameObject blankPrefab(string name)
        {
            return new GameObject(name, true) { isPlaceholder = true };
        }

        /// <summary>The MonoBehaviour class named so (exact case first, then any case), or null.</summary>
        public static Type findBehaviourType(string name)
        {
            if (_behaviourTypes == null)
            {
                _behaviourTypes = new Dictionary<string, List<Type>>();
                foreach (Type t in allTypes())
                {
                    if (!typeof(MonoBehaviour).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition)
                        continue;
                    string k = t.Name.ToLowerInvariant();
                    if (!_behaviourTypes.ContainsKey(k))
                        _behaviourTypes[k] = new List<Type>();
                    _behaviourTypes[k].Add(t);
                }
            }
            List<Type> list;
            if (!_behaviourTypes.TryGetValue(name.ToLowerInvariant(), out list))
                return null;
            return list.FirstOrDefault(t => t.Name == name) ?? list[0];
        }

        /// <summary>For an abstract component field (a Graphic...), the nearest concrete subclass, by name.</summary>
        private static Type concreteFor(Type abstractType)
        {
            return allTypes().Where(t => abstractType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                .OrderBy(t => { int d = 0; for (Type b = t; b != abstractType; b = b.BaseType) d++; return d; })
                .ThenBy(t => t.Name, StringComparer.Ordinal).FirstOrDefault();
        }

        private static IEnumerable<Type> allTypes()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type t in types)
                    yield return t;
            }
        }

        private static Object blank(Type type, string name)
        {
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        /// <summary>
        /// Fills the serialized fields of a new prefab or placeholder component as Unity's loading of
        /// a prefab would leave them: engine objects become blank placeholders named after the field,
        /// strings empty, collections empty, serializable classes new.
        /// </summary>
        internal static void fillPlaceholders(Component c)
        {
            int depth = 0;
            for (Transform t = c.transform; t != null && t.gameObject.isPlaceholder; t = t.gameObject.isPrefabRoot ? null : t._parent)
                depth++;
            fillObject(c, c.gameObject, depth);
        }

        private static void fillObject(object target, GameObject owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields.fields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                    continue;
                // Unity leaves an engine-object reference null when the asset never assigned it.
                // Here a field still null after construction gets a generated placeholder instead.
                // That is a child GameObject or one of its components, a blank object, or a filled
                // array or list.
                object value = placeholderFor(f.FieldType, f.Name, owner, depth);
                if (value != null)
                    f.SetValue(target, value);
            }
        }

        private static object placeholderFor(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(string))
                return "";
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                var items = new List<object>();
                // Engine objects, art included (blank), get placeholders.
                if (typeof(Object).IsAssignableFrom(element))
                    for (int i = 0; i < PlaceholderArrayLength; i++)
                        items.Add(placeholderFor(element, name + i, owner, depth));
                else if (isSlot(element) && depth < MaxPlaceholderDepth)
                    for (int i = 0; i < PlaceholderArrayLength; i++)
                    {
                        // A slot's parts sit under a placeholder named after the field and index.
                        var slot = new GameObject(name + i, owner.isAsset) { isPlaceholder = true };
                        slot.transform.SetParent(owner.transform, false);
                        items.Add(placeholderFor(element, name + i, slot, depth));
                    }
                if (items.Contains(null))
                    items.Clear();
                IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                        list[i] = items[i];
                    else
                        list.Add(items[i]);
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type))
                {
                    if (type.IsAbstract)
                        type = concreteFor(type);
                    if (depth >= MaxPlaceholderDepth || type == null)
                        return null;
                    var child = new GameObject(name, owner.isAsset) { isPlaceholder = true };
                    child.transform.SetParent(owner.transform, false);
                    if (type == typeof(GameObject))
                        return child;
                    return child.GetComponent(type);
                }
                return blank(type, name);
            }
            if (type.IsClass && !typeof(Delegate).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object value = Activator.CreateInstance(type, true);
                if (depth < MaxPlaceholderDepth)
                    fillObject(value, owner, depth + 1);
                return value;
            }
            return null;
        }

        /// <summary>A serializable class whose serialized fields are all engine objects: a slot of UI parts.</summary>
        private static bool isSlot(Type type)
        {
            FieldInfo[] fields = type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) ? SerializedFields.fields(type) : null;
            return fields != null && fields.Length > 0 && fields.All(f => typeof(GameObject) == f.FieldType || typeof(Component).IsAssignableFrom(f.FieldType));
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        private readonly Object _asset;

        internal ResourceRequest(Object asset)
        {
            _asset = asset;
        }

        public Object asset
        {
            get { return _asset; }
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset() : this(new byte[0])
        {
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                var s = Encoding.UTF8.GetString(_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>Unity's rule of what a prefab keeps: public or [SerializeField] instance fields.</summary>
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] fields(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result))
                return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("k__BackingField"))
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    list.Add(f);
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }
    }
}
