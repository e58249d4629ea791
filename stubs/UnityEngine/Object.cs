// Stand-in for UnityEngine.Object (Unity engine): identity, names, Unity's null comparison of
// destroyed objects, Instantiate (a clone of the hierarchy with its serialized fields) and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Object
    {
        private static int _nextId;
        private readonly int _instanceId = ++_nextId;
        private string _name;
        internal bool _destroyed;

        /// <summary>Kept only: nothing is saved with a scene here.</summary>
        public HideFlags hideFlags { get; set; }

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public override string ToString()
        {
            return (name ?? "") + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (other != null && o == null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return _instanceId;
        }

        private static bool isNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = isNull(a), bn = isNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !isNull(o);
        }

        /// <summary>Destroys now: components and game objects override this.</summary>
        internal virtual void destroyNow()
        {
            _destroyed = true;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (isNull(obj))
                return;
            PlayerLoop.scheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!isNull(obj))
                obj.destroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject root in GameObject.sceneRoots())
            {
                foreach (GameObject go in root.selfAndDescendants())
                {
                    if (!go.activeInHierarchy)
                        continue;
                    if (type.IsInstanceOfType(go))
                        found.Add(go);
                    foreach (Component c in go._components)
                        if (type.IsInstanceOfType(c) && !c._destroyed)
                            found.Add(c);
                }
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null, false);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent, false);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (isNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            // worldPositionStays is not passed on, so it has no effect on the clone. In Unity,
            // true keeps the original's world position under the new parent.
            return Cloner.clone(original, parent);
        }
    }

    public enum HideFlags
    {
        None,
        DontSave
    }
}
