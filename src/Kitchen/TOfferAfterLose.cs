/*
 * Window type for the after-lose offer screen; it only passes its parts to Window.
 */
using Engine;

namespace Kitchen
{
	public class TOfferAfterLose : Window
	{
		public TOfferAfterLose(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}

	}
}
