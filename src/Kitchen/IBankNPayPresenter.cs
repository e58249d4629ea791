/*
 * Presenter exposing its IBankNPayModel together with a close-press handler.
 */
namespace Kitchen
{
	public interface IBankNPayPresenter : Engine.IWindowPresenter
	{
		void closePressed();
		IBankNPayModel model { get; }
	}
}
