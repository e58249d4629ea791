/*
 * Keeps the tasks model given by init and forwards close presses to it; the view is ignored, and
 * init must run before model or closePressed is used.
 */
using Engine;
using Net;

namespace Kitchen
{

	public class WinTasksPresenter : IWinTasksPresenter
	{
		private IWinTasksModel _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IWinTasksModel)model;
		}

		public IWinTasksModel model
		{
			get { return _model; }
		}

		public void closePressed()
		{
			_model.close();
		}

		public void destroy()
		{
		}
	}
}
