/*
 * Forwards the cookie shape popup's close and shape clicks to the model, which init casts and
 * stores. init must run first.
 */
using Engine;

namespace Kitchen
{
    public class CookiesShapePresenter: ICookiesShapePresenter
    {
        private ICookiesShapeModel _model;

        /// <summary>
        /// The view reads recipiesXml through this.
        /// </summary>
        public ICookiesShapeModel model {
            get {
                return _model;
            }
        }

        public CookiesShapePresenter()
        {
        }
        public void init(IWindowModel model, IWindowView view)
        {
            this._model = (ICookiesShapeModel)model;
        }

        public void closePressed(){
            _model.close();
        }

        public void shapePressed(int prodId){
            _model.shapeSelected(prodId);
        }
        public void destroy() { }
    }
}
