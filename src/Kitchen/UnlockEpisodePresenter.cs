/*
 * Keeps the unlock-episode model from init and forwards the view's close request to it.
 */
using Engine;

namespace Kitchen
{
	public class UnlockEpisodePresenter : IUnlockEpisodePresenter
	{
		private IUnlockEpisodeModel _model;
		public IUnlockEpisodeModel model
		{
			get { return _model; }
		}
		
		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IUnlockEpisodeModel) model;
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
