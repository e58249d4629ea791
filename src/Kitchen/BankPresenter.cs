/*
 * Presenter of the bank window, together with the TBank shell. init casts the model to IBankModel
 * and exposes it, so the view can read isGold. The close button maps to close(true), which is a
 * cancel, and item purchases go straight to the model's buyItem.
 */
using Engine;
using System.Xml;

namespace Kitchen
{
    public interface IBankPresenter : IWindowPresenter
    {
        IBankModel model { get; }

        void closePressed();

        void buyItem(XmlNode data);
    }

    public class BankPresenter : IBankPresenter
    {
        private IBankModel _model;

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBankModel)model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close(true);
        }

        public IBankModel model
        {
            get { return _model; }
        }

        public void buyItem(XmlNode data)
        {
            _model.buyItem(data);
        }
    }

    public class TBank : Engine.Window
    {
        public TBank(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
        {
        }
    }
}
