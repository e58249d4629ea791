/*
 * Sets an Image's fillAmount from a named property of the source; the cast unboxes, so the value
 * must be a boxed float, not an int or double.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings {
    public class ImageFillAmountBinding : UIBinding<Image>
    {
        public string valuePropertyName;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            var val = (float)BindingHelper.getData(_sourceObject, valuePropertyName);
            _component.fillAmount = val;
        }
    }
}
