/*
 * Exposes the window's model to the view and closes the window when close is pressed. init must
 * run first, since closePressed uses the model it stores.
 */
using Engine;

namespace Kitchen
{
	/// <summary>
	/// Presenter for the tournament info window.
	/// </summary>
	public class TournamentInfoPresenter : ITournamentInfoPresenter
	{
		private TournamentInfoModel _model;

		public TournamentInfoModel model => _model;

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (TournamentInfoModel) model;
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
