/*
 * Presenter for the hint popup that casts the window model in init, passes its picture id and text
 * through to the view, and forwards close presses. The getters need init to have run first.
 */
using Models;

namespace Kitchen
{
    public class HintsAfterLoosePresenter : IHintsAfterLoosePresenter
    {
        private IHintsAfterLooseModel _model;
        public IHintsAfterLooseModel model => _model;

        public string GetPicID()
        {
            return _model.GetPicID();
        }

        public string GetText()
        {
            return _model.GetText();
        }

        public void init(Engine.IWindowModel model, Engine.IWindowView view)
        {
            _model = (IHintsAfterLooseModel) model;
        }

        public void destroy()
        {
        }

        public void closePressed()
        {
            _model.close();
        }
    }
}
