/*
 * Presenter for the special offer: the close button cancels the window, while the buy button
 * closes it with an ok result.
 */
using app;
using Engine;
using LitJson;
using externalLib;
using Zenject;

namespace Kitchen {
   public class SpecialOfferPresenter : ISpecialOfferPresenter {

        public SpecialOfferPresenter() {}
		private ISpecialOfferModel _model;

        public void init(IWindowModel model, IWindowView view) {
            _model = (ISpecialOfferModel)model;
        }

        public void destroy() {}
        public void closePressed() {
            _model.close(true);
        }

        public void buyPressed() {
            _model.close(false);
        }
    }
}
