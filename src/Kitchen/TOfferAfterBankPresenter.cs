/*
 * Links the bank-offer model and view. init casts both and subscribes to model changes. An
 * "offerData" change is stored and handed to the view for display. Buy and close go to the model,
 * and destroy unsubscribes.
 */
using Engine;

namespace Kitchen
{
    public class TOfferAfterBankPresenter : ITOfferAfterBankPresenter
    {
        private ITOfferAfterBankModel _model;
        private TOfferAfterBankView _view;
        private OfferAfterBankData _offerData;

        public TOfferAfterBankPresenter()
        {
        }

        public ITOfferAfterBankModel model
        {
            get => _model;
        }

        public TOfferAfterBankView view
        {
            get => _view;
        }


        public void init(IWindowModel model, IWindowView view)
        {
            //CastModulToInterface
            _model = (ITOfferAfterBankModel) model;
            _view = (TOfferAfterBankView) view;
            // Changes raised before this subscription are missed, so setData has to follow init
            // for the view to be filled.
            _model.OnChanged += OnChanged;
        }

        /// <summary>
        /// Only "offerData" is handled; its third argument must be an OfferAfterBankData.
        /// </summary>
        private void OnChanged(string fieldName, object o, object offerData)
        {
            switch (fieldName)
            {
                case "offerData":
                    _offerData = (OfferAfterBankData) offerData;
                    _view.setOfferAfterBankView(_offerData);
                    break;
                default: break;
            }
        }

        public void buyPressed(string purchseId)
        {
            _model.buy(purchseId);
        }

        public void closePressed()
        {
            _model.close();
        }


        public void destroy()
        {
            _model.OnChanged -= OnChanged;
        }
    }
}
