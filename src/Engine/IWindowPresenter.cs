/*
 * Presenter that is initialised with a window model and a window view, and later destroyed.
 */
namespace Engine
{
	public interface IWindowPresenter
	{
		void init(IWindowModel model, IWindowView view);

		void destroy();
	}
}
