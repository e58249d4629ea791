/*
 * Shows one button for each product that shares the multishape id found in the popup's recipe XML.
 * A click goes through the presenter to the model, which closes the popup with that product id.
 * Start needs the presenter from init and the model's XML already set, then fills the buttons and
 * plays the popup sound.
 */
using System.Collections.Generic;
using System.Xml;
using Engine;
using kitchenLib;
using sound;
using UnityEngine;
using utils;
using Xmls;
using Zenject;

namespace Kitchen
{
    public class CookiesShapeView:MonoBehaviour, IWindowView
    {

        [Inject]
        private ILog _log;

        [Inject]
        private readonly TSounds _tSounds;

        [Inject]
        private readonly GameXmlWrapper _gameXml;


        [SerializeField]
        private List<ShapeItemView> _shapeItems;

        private CookiesShapePresenter _presenter;

        private XmlNode _recipiesXml;
        private int _buttonsCount;

        /// <summary>
        /// Returns the shape item's object by index in the serialized list, whether or not
        /// initShapes filled it.
        /// </summary>
        public GameObject getShape(int shapeIndex)
        {
            return _shapeItems[shapeIndex].gameObject;
        }


        public UnityEngine.GameObject getGameObject() {
            return this.gameObject;
        }

        public void init(IWindowPresenter presenter)
        {
            _presenter = (CookiesShapePresenter)presenter;
        }

        private void onShapeClick(int prodId){
            _presenter.shapePressed(prodId);
        }

        private void Start()
        {
            _recipiesXml = _presenter.model.recipiesXml;
            initShapes();
            _tSounds.PlaySound(SoundConstants.POPUP_DOWN);
        }

        private void initShapes()
        {
            _buttonsCount = 0;
            Dictionary<int, int> itemsDictionary = _gameXml.getMultishapeItems;
            // Uses only the first multishape child of the recipe XML.
            XmlNode currentItemXml = _recipiesXml.getChildrenOfType("multishape")[0];
            int currentItemId = currentItemXml.attrAsInt("id");
            // Entries whose value equals that id fill the buttons in enumeration order. For
            // example, with {101:7, 102:7, 103:9} and id 7, buttons 0 and 1 get 101 and 102, and
            // later buttons are left untouched. The number of matches must not exceed the number
            // of shape items.
            foreach (KeyValuePair<int, int> pair in itemsDictionary){
                if (pair.Value == currentItemId)
                {
                    _shapeItems[_buttonsCount].initShapeItem(pair.Key, onShapeClick);
                    _buttonsCount++;
                }
            }
        }
    }
}
