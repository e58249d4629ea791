/*
 * Presenter that turns the model's "items" change into the panel label. It checks whether the
 * first item's id matches any node under gameXML's "ingameItems". On a match it shows that item's
 * ITEMS_PROD_ID_ text, and otherwise the generic BYE_BONUS_ELEMET text. It also forwards finished
 * to the model.
 */
using System.Xml;
using Engine;
using utils;

namespace Kitchen
{
    public class BonusElementAnimationPresenter : IBonusElementAnimationPresenter
    {
        private IBonusElementAnimationModel _model;
        private BonusElementAnimationView _view;

        public void destroy()
        {
           
        }

        public void finished()
        {
            _model.finished();
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IBonusElementAnimationModel)model;
            _view = (BonusElementAnimationView)view;
            // Plain assignment replaces any existing handler, and this must run before the model's
            // setData, or the label is never set.
            _model.OnChanged = OnModelChange;
        }

        void OnModelChange(string field, object o, object arg3)
        {
            switch (field)
            {
                case BonusElementAnimationModel.field_items:
                    XmlNode[] items = (XmlNode[])arg3;
                    var prefProducts = app.Game.instance.gameXML["ingameItems"].ChildNodes;
                    bool prefProduct = false;
                    foreach (XmlNode prefProd in prefProducts)
                    {
                        // For example, a first item with id 12 that matches an ingameItems node
                        // uses key ITEMS_PROD_ID_12.
                        if (XmlDataAdapter.attrAsInt(prefProd, "id") == XmlDataAdapter.attrAsInt(items[0], "id"))
                        {
                            prefProduct = true;
                            break;
                        }
                    }
                    string msg = prefProduct ? app.Game.instance.getText("ITEMS_PROD_ID_" + XmlDataAdapter.attrAsString(items[0], "id")) : app.Game.instance.getText("BYE_BONUS_ELEMET");
                    _view.setPanelLabel(msg);
                    break;
            }
        }
    }

}
