/*
 * Static helpers the UI bindings use to locate their data: picking a window's model, view or
 * presenter, reading and writing named properties through reflection, and finding the nearest
 * source provider in the scene hierarchy.
 */
using UnityEngine;

namespace Engine.Bindings
{
    public static class BindingHelper
    {
        /// <summary>
        /// Maps the binding's source type to the matching window member; any other value, such as
        /// none or sourceProvider, yields null.
        /// </summary>
        public static object getSourceObject(Window window, ValueSourceType type)
        {
            switch (type)
            {
                case ValueSourceType.model:
                    return window.model;
                case ValueSourceType.view:
                    return window.view;
                case ValueSourceType.presenter:
                    return window.presenter;

                default:
                    return null;
            }
        }

        public static object getData(object source, string property)
        {
            return ReflectionHelper.getPropertyFromObject(source, property);
        }

        public static void setData(object source, string property, object value)
        {
            ReflectionHelper.setPropertyForObject(source, property, value);
        }

        /// <summary>
        /// Walks from obj up through its parents and returns the first ISourceProvider found,
        /// checking obj itself first; returns null once it has passed the root.
        /// </summary>
        public static ISourceProvider findSourceProvider(GameObject obj)
        {
            while (obj != null)
            {
                var p = obj.GetComponent<ISourceProvider>();
                if (p != null)
                {
                    return p;
                }

                obj = obj.transform.parent != null
                    ? obj.transform.parent.gameObject
                    : null;
            }

            return null;
        }
    }
}
