/*
 * Presenter whose only action is the close press of the chest window.
 */
using itemsLib;
namespace Kitchen
{
	public interface IChestOpenPresenter : Engine.IWindowPresenter
	{
		void closePressed();
	}
}
