using Engine;
using Social;

namespace Kitchen
{
	/// <summary>
	/// Presenter for the opened blockpost window; next first posts the news when the player chose
	/// to share and is logged in.
	/// </summary>
	public class OpenBlockpostPresenter : IOpenBlockpostPresenter
	{
		private readonly ISocialManager _socialManager;
		private IOpenBlockpostModel _model;

		public OpenBlockpostPresenter(ISocialManager socialManager)
		{
			_socialManager = socialManager;
		}

		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IOpenBlockpostModel) model;
		}

		public void destroy()
		{
		}

		public void closePressed()
		{
			_model.close(true);
		}

		public void nextPressed(bool isShare)
		{
			if (isShare && _socialManager.isLoggedIn)
				_socialManager.wallPost(app.Game.instance.getText("POST_OPEN_WINDOW_TITLE"), null);
			_model.close(false);
		}
	}
}
