/*
 * Two-way binding for an InputField: the source property is shown as text, and every edit is
 * written back, converted according to saveAs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Engine.Bindings {
    public class InputFieldBinding : UIBinding<InputField>
    {
        public string valuePropertyName;
        public SaveValueType saveAs;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            var obj = BindingHelper.getData(_sourceObject, valuePropertyName);
            // A null property value yields empty text.
            _component.text = obj != null ? obj.ToString() : string.Empty;
        }

        protected override void initialized()
        {
            base.initialized();

            // Registered once here, after base setup, so user edits flow back into the source
            // through onTextChanged.
            _component.onValueChanged.AddListener(onTextChanged);
        }

        private void onTextChanged(string text)
        {
            object valToSet = null;
            switch (saveAs)
            {
                case SaveValueType.asInt:
                    int val;
                    // Unparsable text such as "12a", or an empty field, stores 0 rather than
                    // leaving the old value in place.
                    if (int.TryParse(text, out val))
                    {
                        valToSet = val;
                    } else {
                        valToSet = 0;
                    }
                    break;
                case SaveValueType.asString:
                    valToSet = text;
                    break;
            }

            // Any saveAs value other than the two handled cases writes null.
            BindingHelper.setData(_sourceObject, valuePropertyName, valToSet);
        }
    }
}
