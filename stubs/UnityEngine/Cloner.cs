// Stand-in for the copying behind UnityEngine.Object.Instantiate (Unity engine): clones a hierarchy
// with its components; serialized fields are copied, references inside the cloned hierarchy point to
// the clones, serializable values are copied by value. The clone wakes once it is whole.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object clone(Object original, Transform parent)
        {
            if (!(original is GameObject) && !(original is Component))
                return cloneAsset(original);

            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = cloneTree(source, map, true);

            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    copyFields(from, pair.Value, map);
            foreach (var pair in map)
                if (pair.Key is GameObject from && from != source && from.activeSelf)
                    ((GameObject)pair.Value).SetActive(true);

            // Local position, rotation and scale are copied, so with no parent the clone takes the
            // source's local values, where Unity places it at the source's world position and
            // rotation.
            Transform ct = copy.transform, st = source.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (parent != null)
                ct.SetParent(parent, false);
            if (source.activeSelf)
                copy.SetActive(true);

            return map[original];
        }

        private static GameObject cloneTree(GameObject source, Dictionary<Object, Object> map, bool isRoot)
        {
            var go = new GameObject(isRoot ? source.name + "(Clone)" : source.name, false);
            go.isPlaceholder = source.isPlaceholder;
            go.isPrefabRoot = source.isPrefabRoot;
            go.tag = source.tag;
            go.layer = source.layer;
            // Every clone sleeps until the whole hierarchy holds its fields; then the ones active in
            // the original wake.
            go.SetActive(false);
            map[source] = go;
            map[source.transform] = go.transform;
            copyRect(source.transform, go.transform);

            foreach (Component c in source.liveComponents())
            {
                if (c is Transform)
                    continue;
                Component cc = go.addForClone(c.GetType());
                if (c is Behaviour b && !b.enabled)
                    ((Behaviour)cc).enabled = false;
                map[c] = cc;
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject cchild = cloneTree(child.gameObject, map, false);
                cchild.transform.SetParent(go.transform, false);
                Transform t = cchild.transform;
                t.localPosition = child.localPosition;
                t.localRotation = child.localRotation;
                t.localScale = child.localScale;
            }
            return go;
        }

        private static void copyRect(Transform from, Transform to)
        {
            var a = from as RectTransform;
            var b = to as RectTransform;
            if (a == null || b == null)
                return;
            b.anchorMin = a.anchorMin;
            b.anchorMax = a.anchorMax;
            b.pivot = a.pivot;
            b.sizeDelta = a.sizeDelta;
        }

        private static Object cloneAsset(Object original)
        {
            // Built with the type's parameterless constructor (non-public allowed) and given only
            // the serialized fields, so any other state keeps the constructor's values, where
            // Unity copies the whole asset, texture pixels included.
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            copy.name = original.name + "(Clone)";
            copyFields(original, copy, new Dictionary<Object, Object>());
            return copy;
        }

        private static void copyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields.fields(from.GetType()))
                f.SetValue(to, copyValue(f.GetValue(from), map));
        }

        private static object copyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null)
                return null;
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType)
                return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(copyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                    list.Add(copyValue(item, map));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                copyFields(value, copy, map);
                return copy;
            }
            return value;
        }
    }

    public sealed partial class GameObject
    {
        /// <summary>Adds a component for a clone: no placeholders, the cloner copies the fields.</summary>
        internal Component addForClone(Type type)
        {
            Component c = createComponent(type);
            PlayerLoop.componentAdded(c);
            return c;
        }
    }
}
