/*
 * Passes close and buy presses from the tray view to the model. It also supplies two display
 * strings: a description made of two localized entries joined by a space, and the price as the raw
 * money attribute of the item XML.
 */
using Engine;
using Engine.Localization;
using utils;

namespace Kitchen
{
    public class BuyTrayPresenter : IBuyTrayPresenter
    {
        private readonly ILocalization _localization;
        private IBuyTrayModel _model;
        private BuyTrayView _view;

        public BuyTrayPresenter(ILocalization localization)
        {
            _localization = localization;
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBuyTrayModel)model;
            _view = (BuyTrayView)view;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close();
        }

        public void buyPressed()
        {
            _model.buy();
        }

        public string description
        {
            get { return _localization["SHOP_3_ITEM_CARRY_INFO_1"] + " " + _localization["SHOP_3_ITEM_CARRY_INFO_2"]; }
        }

        public string price
        {
            // Reads the same attribute that the model compares in buy, but as unparsed text.
            get { return XmlDataAdapter.attrAsString(_model.item.itemXML, "money"); }
        }
    }
}
