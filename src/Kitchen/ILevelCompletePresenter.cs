/*
 * Level-complete presenter whose only added action is close.
 */
namespace Kitchen
{
	public interface ILevelCompletePresenter : Engine.IWindowPresenter
	{
		void close();
	}
}
