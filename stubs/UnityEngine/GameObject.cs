// Stand-in for UnityEngine.GameObject (Unity engine): components, activation and the scene's roots.
// A placeholder object (a blank stand-in for a prefab part the project has no asset for) supplies
// any component asked of it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        private static readonly List<GameObject> _roots = new List<GameObject>();

        [ThreadStatic]
        internal static GameObject constructing;

        internal readonly List<Component> _components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;

        /// <summary>A prefab asset: not in the scene, never awake, only cloned.</summary>
        internal bool isAsset;

        /// <summary>A blank placeholder: supplies any component asked of it.</summary>
        public bool isPlaceholder { get; internal set; }

        /// <summary>Set by the container that injected this object: a part supplied later is injected
        /// before it wakes, as the prefab part it stands for would have been.</summary>
        internal Action<object> injector;

        /// <summary>The root of a prefab built from a class (and of its clones): placeholders nest from here.</summary>
        internal bool isPrefabRoot;

        /// <summary>
        /// Any string can be assigned here, while Unity accepts only tags defined in the project's
        /// tag list.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object here gets a RectTransform as its transform, where Unity gives a new
            // GameObject a plain Transform.
            _transform = (Transform)createComponent(typeof(RectTransform));
            if (!asset)
                _roots.Add(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || !_activeSelf || isAsset)
                    return false;
                Transform p = _transform._parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            PlayerLoop.activationChanged(this, was);
        }

        public bool CompareTag(string otherTag)
        {
            return tag == otherTag;
        }

        // components ---------------------------------------------------------------

        private Component createComponent(Type type)
        {
            GameObject previous = constructing;
            constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                constructing = previous;
            }
            c._gameObject = this;
            _components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType.IsAbstract || componentType.IsInterface)
                throw new ArgumentException("Cannot add an abstract component: " + componentType);
            if (typeof(Transform).IsAssignableFrom(componentType))
                return _transform;
            Component c = createComponent(componentType);
            if (isPlaceholder || isAsset)
                Resources.fillPlaceholders(c);
            PlayerLoop.componentAdded(c);
            return c;
        }

        internal IEnumerable<Component> liveComponents()
        {
            return _components.Where(c => !c._destroyed);
        }

        private Component supply(Type type)
        {
            // Only a live placeholder takes this branch. It creates the asked-for component, fills
            // its placeholders and hands it to the nearest injector up its parents before the
            // player loop sees it. Unity returns null when no component matches.
            if (isPlaceholder && !_destroyed && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface)
            {
                if (typeof(Transform).IsAssignableFrom(type))
                    return _transform;
                Component c = createComponent(type);
                Resources.fillPlaceholders(c);
                for (Transform t = _transform; t != null; t = t._parent)
                    if (t.gameObject.injector != null)
                    {
                        t.gameObject.injector(c);
                        break;
                    }
                PlayerLoop.componentAdded(c);
                return c;
            }
            return null;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
                if (!c._destroyed && type.IsInstanceOfType(c))
                    return c;
            return supply(type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return liveComponents().OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject go in selfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy && !isAsset)
                    continue;
                foreach (Component c in go._components)
                    if (!c._destroyed && type.IsInstanceOfType(c))
                        return c;
            }
            return supply(type);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            foreach (GameObject go in selfAndDescendants())
            {
                if (!includeInactive && !go.activeInHierarchy && !isAsset)
                    continue;
                list.AddRange(go.liveComponents().Where(type.IsInstanceOfType));
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                // Inactive objects are searched as well here, whereas Unity's GetComponentInParent
                // without includeInactive skips inactive game objects.
                T c = t.gameObject.liveComponents().OfType<T>().FirstOrDefault();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in _components.ToArray())
                if (c is MonoBehaviour mb && !c._destroyed)
                    received |= PlayerLoop.callMessage(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored: each object along the way is sent
            // DontRequireReceiver, so a message no one receives logs nothing. Unity with
            // RequireReceiver logs an error in that case.
            for (Transform t = _transform; t != null; t = t._parent)
                t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        // hierarchy ------------------------------------------------------------------

        internal IEnumerable<GameObject> selfAndDescendants()
        {
            yield return this;
            foreach (Transform child in _transform._children.ToArray())
                foreach (GameObject go in child.gameObject.selfAndDescendants())
                    yield return go;
        }

        /// <summary>The scene's root objects, in creation order.</summary>
        public static List<GameObject> sceneRoots()
        {
            _roots.RemoveAll(g => g._destroyed);
            return _roots.ToList();
        }

        internal static void rootChanged(GameObject go, bool isRoot)
        {
            _roots.Remove(go);
            if (isRoot && !go.isAsset && !go._destroyed)
                _roots.Add(go);
        }

        internal static void clearScene(bool keepDontDestroyOnLoad)
        {
            foreach (GameObject go in sceneRoots())
                if (!(keepDontDestroyOnLoad && go._dontDestroyOnLoad))
                    go.destroyNow();
        }

        public static GameObject Find(string name)
        {
            if (name == null)
                return null;
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject root in sceneRoots())
            {
                if (!root.activeInHierarchy)
                    continue;
                if (path.Length > 1 || name.StartsWith("/"))
                {
                    if (root.name != path[0])
                        continue;
                    Transform t = root.transform.Find(string.Join("/", path.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy)
                        return t.gameObject;
                    continue;
                }
                foreach (GameObject go in root.selfAndDescendants())
                    if (go.activeInHierarchy && go.name == name)
                        return go;
            }
            return null;
        }

        internal override void destroyNow()
        {
            if (_destroyed)
                return;
            bool was = activeInHierarchy;
            foreach (Transform child in _transform._children.ToArray())
                child.gameObject.destroyNow();
            if (was)
                PlayerLoop.deactivateTree(this);
            foreach (Component c in _components.ToArray())
                if (!c._destroyed)
                    PlayerLoop.destroyComponent(c);
            _destroyed = true;
            if (_transform._parent != null)
                _transform._parent._children.Remove(_transform);
            _roots.Remove(this);
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
