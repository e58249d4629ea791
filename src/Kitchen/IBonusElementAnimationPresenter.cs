/*
 * Presenter whose only call is finished, for the bonus element animation.
 */
namespace Kitchen
{
	public interface IBonusElementAnimationPresenter : Engine.IWindowPresenter
	{
		void finished ();
	}
}
