/*
 * Connects the buy-energy view to its model. init casts both and subscribes to the model's
 * OnChanged, and destroy removes that subscription. Each button press is forwarded to one model
 * call.
 */
using Engine;
using Kitchen;
using utils;

namespace Kitchen
{
    public class BuyEnergyPresenter : IBuyEnergyPresenter
    {
        private IBuyEnergyModel _model;
        private BuyEnergyView _view;
        #region IWindowPresenter implementation
        public void init(IWindowModel model, IWindowView view)
        {
            _model = model as IBuyEnergyModel;
            _view = view as BuyEnergyView;
            _model.OnChanged += OnModelDataChange;
        }

        private void OnModelDataChange(string field, object o, object arg3)
        {
            // Only onEnergyBuy is handled, by refreshing the view's button state. Other notices
            // are ignored.
            switch (field)
            {
                case "onEnergyBuy":
                    _view.updateButtonsStatus();
                    break;
            }
        }

        public IBuyEnergyModel model
        {
            get
            {
                return _model;
            }
        }

        public void destroy()
        {
            _model.OnChanged -= OnModelDataChange;
        }

        #endregion

        #region IBuyEnergyPresenter implementation

        public void closePressed()
        {
            _model.close(true);
        }

        public void askEnergyPressed()
        {
            _model.onAskFriends();
        }

        public void buyEnergyPressed()
        {
            _model.onBuyEnergy();
        }

        public void buyForRealPressed(System.Xml.XmlNode node)
        {
            // The purchase id comes from the node's purchase_id attribute. Both unlimited buttons
            // end in the same buyUnlimitedPack call.
            _model.onBuyReal(node.attrAsString("purchase_id"));
        }

        public void buyUnlimited1Pressed(System.Xml.XmlNode node)
        {
            _model.buyUnlimitedPack(node.attrAsString("purchase_id"));
        }

        public void buyUnlimited2Pressed(System.Xml.XmlNode node)
        {
            _model.buyUnlimitedPack(node.attrAsString("purchase_id"));
        }

        public void connectPressed()
        {
            _model.fbLogin();
        }
        #endregion
    }
}
