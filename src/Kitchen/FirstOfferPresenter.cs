/*
 * Presenter that links the first-offer model and view. init subscribes to the model's OnChanged,
 * and a "firstOfferData" change is stored and handed to the view to fill the offer items. Buy and
 * close presses go back to the model, and destroy unsubscribes.
 */
using System.Collections.Generic;
using LitJson;
using utils;

namespace Kitchen
{
    public class FirstOfferPresenter : IFirstOfferPresenter
    {
        private IFirstOfferModel _model;
        private FirstOfferView _view;

        private List<JsonData> _firstOfferData = new List<JsonData>();

        public IFirstOfferModel model => _model;
        public FirstOfferView view => _view;

        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IFirstOfferModel) model;
            _view = (FirstOfferView) view;

            // Using += keeps any other handlers already on the model's delegate.
            _model.OnChanged += OnChanged;
        }

        private void OnChanged(string fieldName, object o, object offerData)
        {
            // Only "firstOfferData" is handled; other field names are ignored.
            switch (fieldName)
            {
                case "firstOfferData":
                    _firstOfferData = offerData as List<JsonData>;
                    _view.setFirstOfferView(_firstOfferData);
                    break;
            }
        }

        public void buyPressed(string purchaseId)
        {
            _model.buy(purchaseId);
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
