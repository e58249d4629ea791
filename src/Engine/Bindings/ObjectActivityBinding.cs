/*
 * Shows or hides its GameObject from a bool or int property of the source, optionally inverted.
 */
using UnityEngine;

namespace Engine.Bindings {
    public class ObjectActivityBinding : UIBinding<Transform>
    {
        public string valuePropertyName;
        public bool inverseValue;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            var value = BindingHelper.getData(_sourceObject, valuePropertyName);

            var isActive = false;

            // Int values count as true when non-zero; any other type logs an error and falls back
            // to false before inversion, so with inverseValue set the object ends up active.
            if (value is bool)
            {
                isActive = (bool)value;
            }
            else if (value is int)
            {
                isActive = (int)value != 0;
            } else {
                _log.logErrorFormat("wrong property type: objType={0}, property={1}, expected bool or int", _sourceObject.GetType().FullName, valuePropertyName);
            }

            if (inverseValue)
            {
                isActive = !isActive;
            }

            // SetActive is only called when the state actually changes.
            if(_component != null && _component.gameObject.activeSelf != isActive) {
                _component.gameObject.SetActive(isActive);
            }
        }
    }
}
