/*
 * Shows a library sprite in a UI Image: when the bound field changes, its value is read as a
 * library item name and the loaded sprite goes through ItemIcon.getIcon.
 */
using Engine.Bindings;
using Zenject;
using app;
using kitchenLib.uiLib;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Bindings
{
    public class LibraryImageBinding : UIBinding<Image>
    {
        public string valuePropertyName;

        [Inject]
        private ILibrary _library;

        protected override bool needToUpdate(string field)
        {
            return valuePropertyName == field;
        }

        protected override void applyBinding()
        {
            string path = (string) BindingHelper.getData(_sourceObject, valuePropertyName);
            _component.sprite = ItemIcon.getIcon(_library.createObject<Sprite>(path));
        }
    }
}
