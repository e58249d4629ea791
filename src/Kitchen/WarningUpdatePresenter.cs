/*
 * Keeps the model from init and maps the view's close button, next button and countdown end onto
 * the model's close, next and timeOver.
 */
using Engine;

namespace Kitchen
{
	public class WarningUpdatePresenter : IWarningUpdatePresenter
	{
		private IWarningUpdateModel _model;
		public IWarningUpdateModel model
		{
			get { return _model; }
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IWarningUpdateModel) model;
		}

		public void destroy()
		{
		}

		public void close()
		{
			_model.close();
		}

		public void nextPressed()
		{
			_model.next();
		}

		public void timeOver()
		{
			_model.timeOver();
		}
	}
}
