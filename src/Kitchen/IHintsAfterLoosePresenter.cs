/*
 * Presenter exposing the same picture id and text, plus a close press.
 */
using Models;

namespace Kitchen
{
	public interface IHintsAfterLoosePresenter : Engine.IWindowPresenter
	{
		void closePressed();

        string GetPicID();
        string GetText();
    }
}
