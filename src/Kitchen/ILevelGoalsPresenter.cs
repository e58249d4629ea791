/*
 * Level-goals presenter whose only added action is close.
 */
namespace Kitchen
{
	public interface ILevelGoalsPresenter : Engine.IWindowPresenter
	{
		void close();
	}
}
