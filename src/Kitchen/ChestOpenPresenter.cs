/*
 * Connects the chest model to its view. It subscribes to the model's OnChanged in init and
 * unsubscribes in destroy, routing chestOpenViewData to the view's setChestWindow.
 */
using System.Collections.Generic;
using Engine;

namespace Kitchen
{
    public class ChestOpenPresenter : IChestOpenPresenter
    {
        private IChestOpenModel _model;
        public IChestOpenModel model { get { return _model; } }


        private ChestOpenView _view;

        public ChestOpenView view
        {
            get { return _view; }
        }

        public ChestOpenPresenter()
        {
        }

        public void init(IWindowModel model, IWindowView view)
        {
            _model = (IChestOpenModel)model;
            _view = (ChestOpenView)view;
            _model.OnChanged += OnChanged;
        }

        /// <summary>
        /// Casts the arguments to the chest group id and the ChestData list that
        /// ChestOpenModel.setData sends; other field names are ignored.
        /// </summary>
        private void OnChanged(string fieldName, object firstArg, object secondArg)
        {
            switch (fieldName)
            {
                case "chestOpenViewData":
                    _view.setChestWindow((int)firstArg, (List<ChestData>)secondArg);
                    break;
            }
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
