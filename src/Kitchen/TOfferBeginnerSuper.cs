using Engine;

namespace Kitchen
{
	/// <summary>
	/// Window shell for the beginner super offer with its two sets (offers 1015 and 1016).
	/// </summary>
	public class TOfferBeginnerSuper : Window
	{
		public TOfferBeginnerSuper(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}
