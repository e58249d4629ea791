/*
 * Stores the level-complete model given to init and forwards close to it, so init must come before
 * close.
 */
using Engine;

namespace Kitchen
{
    public class LevelCompletePresenter : ILevelCompletePresenter
    {
        private ILevelCompleteModel _model;
        public ILevelCompleteModel model => _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ILevelCompleteModel)model;
		}

		public void close()
		{
			_model.close();
		}

        public void destroy()
        {
        }
    }
}
