/*
 * Forwards the window's buttons to the model. Each press stores the share choice first, because
 * the model's retry and close read it while closing.
 */
using Engine;

namespace Kitchen
{
	public class TutorialCompletePresenter : ITutorialCompletePresenter
	{
		private ITutorialCompleteModel _model;
        public ITutorialCompleteModel model
        {
            get { return _model; }
        }
        
        public void init(IWindowModel model, IWindowView view)
        {
            _model = (ITutorialCompleteModel) model;
        }

        public void destroy()
        {
        }

        public void retryPressed(bool isShare)
        {
            _model.isShare = isShare;
            _model.retry();
        }

		public void closePressed(bool isShare)
		{
			_model.isShare = isShare;
			_model.close();
		}
	}
}
