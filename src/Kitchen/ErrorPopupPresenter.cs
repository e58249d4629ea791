/*
 * Presenter of the error popup; it keeps only the model and turns a close press into the model's
 * close, ignoring the view it is given.
 */
using Engine;

namespace Kitchen {
    public class ErrorPopupPresenter : IErrorPopupPresenter {
        private IErrorPopupModel _model;

        public ErrorPopupPresenter(){
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IErrorPopupModel)model;
        }

        public void closePressed(){
            _model.close();
        }
        public void destroy(){
        }
    }
}
