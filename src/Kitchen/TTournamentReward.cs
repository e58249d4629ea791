using Engine;

namespace Kitchen
{
	/// <summary>
	/// Window shell for the reward of a finished tournament; it uses the shared gift view.
	/// </summary>
	public class TTournamentReward : Window
	{
		public TTournamentReward(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}
