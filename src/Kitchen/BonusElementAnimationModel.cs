/*
 * Model for a short bonus animation window. setData stores the item nodes, which raises an "items"
 * change for the presenter, and copies the first item's id into the view's static boosterId.
 * finished closes the window.
 */
using System;
using System.Xml;
using Engine;

namespace Kitchen
{
    public class BonusElementAnimationModel : IBonusElementAnimationModel
    {
        public const string field_items = "items";
        private XmlNode[] _items;
        private readonly IUIManager _uiManager;

        public BonusElementAnimationModel(IUIManager uiManager)
        {
            _uiManager = uiManager;
        }

        public Action<string, object, object> OnChanged { get; set; }

        public void init()
        {

        }

        public void destroy()
        {

        }

        public void finished()
        {
            _uiManager.closeWindow(this);
        }

        public void setData(XmlNode[] listItemsEvents)
        {
            items = listItemsEvents;
            // items must hold at least one node, because index 0 is read here and in the
            // presenter.
            BonusElementAnimationView.boosterId = utils.XmlDataAdapter.attrAsInt(items[0], "id");
        }

        public XmlNode[] items
        {
            get { return _items; }
            set
            {
                // Only a different array reference raises OnChanged; assigning the same array
                // again does nothing.
                if (_items != value)
                {
                    XmlNode[] oldValue = _items;
                    _items = value;
                    WindowModelHelper.safeCall(OnChanged, field_items, oldValue, _items);
                }
            }
        }

    }

}
