/*
 * Presenter for the offer bank, with the TBankWithOffer window shell, laid out the same way as
 * BankPresenter. init casts the model to IBankWithOfferModel. The close button closes it as
 * cancelled, and buyItem forwards the chosen XML item. The model property lets the view read the
 * model's state.
 */
using Engine;
using System.Xml;
using utils;
using Zenject;

namespace Kitchen
{
    public interface IBankWithOfferPresenter : IWindowPresenter
    {
        IBankWithOfferModel model { get; }

        void closePressed();

        void buyItem(XmlNode data);
    }

    public class BankWithOfferPresenter : IBankWithOfferPresenter
    {
        private IBankWithOfferModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBankWithOfferModel)model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public IBankWithOfferModel model
        {
            get { return _model; }
        }

        public void buyItem(XmlNode data)
        {
            _model.buyItem(data);

        }
    }


    public class TBankWithOffer : Engine.Window
    {
        public TBankWithOffer(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }

    }
}
