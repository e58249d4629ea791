/*
 * Keeps the intro model handed in by init and exposes it to the view, so init must run before
 * model is read.
 */
using Engine;

namespace Kitchen
{
	public class IntroPresener : IIntroPresenter
	{
		private IIntroModel _model;

		public IntroPresener()
		{
		}
		
		public void init(IWindowModel model, IWindowView view)
		{
			_model = (IIntroModel)model;
		}

		public void destroy()
		{
		}

		public IIntroModel model => _model;
	}

}
