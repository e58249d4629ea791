/*
 * Presenter exposing its ILangsWindowModel together with a close press.
 */
namespace Kitchen
{
	public interface ILangsWindowPresenter : Engine.IWindowPresenter
	{
		void closePressed();

		ILangsWindowModel model { get; }
	}
}
