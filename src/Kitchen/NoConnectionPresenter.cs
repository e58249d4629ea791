/*
 * Presenter for the connection-error window. init stores only the model, not the view, and close
 * is passed on to the model.
 */
using Engine;


namespace Kitchen
{
	public class NoConnectionPresenter : INoConnectionPresenter
	{
		private INoConnectionModel _model;

		public NoConnectionPresenter()
		{
		}

		public INoConnectionModel model
		{
			get { return _model; }
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (INoConnectionModel) model;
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
