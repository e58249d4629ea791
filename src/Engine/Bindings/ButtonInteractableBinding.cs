/*
 * Enables or disables a Button from a named bool property of the source; the unboxing cast
 * requires the value to be a boxed bool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings {
    public class ButtonInteractableBinding : UIBinding<Button>
    {
        public string valuePropertyName;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            var val = (bool)BindingHelper.getData(_sourceObject, valuePropertyName);

            _component.interactable = val;
        }
    }
}
