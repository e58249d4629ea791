using Engine;

namespace Kitchen
{
	/// <summary>
	/// Window shell for the beginner kit offer (offer 1008).
	/// </summary>
	public class TOfferBeginnersKit : Window
	{
		public TOfferBeginnersKit(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}
