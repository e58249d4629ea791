/*
 * Holds the level-goals model from init and forwards close to it, so init must run before close.
 */
using Engine;
using app;

namespace Kitchen
{
	public class LevelGoalsPresenter : ILevelGoalsPresenter
	{
		private ILevelGoalsModel _model;

		public ILevelGoalsModel model => _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (ILevelGoalsModel)model;
		}

		public void destroy()
		{
		}

		public void close()
		{
			_model.close();
		}
	}
}
