using Engine;
using kitchenLib;

namespace Kitchen
{
	/// <summary>
	/// Shows the kitchen when the model gets its start data and passes pause and finish on to the
	/// model.
	/// </summary>
	public class MainGamePresenter : IMainGamePresenter
	{
		private IMainGameModel _model;
		private IMainGameView _view;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IMainGameModel) model;
			_view = (IMainGameView) view;
			_model.OnChanged += OnModelChanged;
		}

		private void OnModelChanged(string field, object oldVal, object newVal)
		{
			switch (field)
			{
				case MainGameModel.field_startData:
					_view.showKitchen((StartKitchenData) newVal);
					break;
			}
		}

		public void destroy()
		{
			_model.OnChanged -= OnModelChanged;
		}

		public void pausePressed()
		{
			_model.pause();
		}

		public void setApplicationPause(bool pause)
		{
			_model.setApplicationPause(pause);
		}

		public void kitchenFinished(KitchenResult kitchenResult)
		{
			_model.kitchenFinished(kitchenResult);
		}
	}
}
