using Engine;

namespace Kitchen
{
	/// <summary>
	/// Window shell for an action offer that comes with its own assets.
	/// </summary>
	public class TOfferWin : Window
	{
		public TOfferWin(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}
