using Engine;

namespace Kitchen
{
	/// <summary>
	/// Window shell for the running tournament's info.
	/// </summary>
	public class TTournamentInfo : Window
	{
		public TTournamentInfo(IWindowModel model, IWindowView view, IWindowPresenter presenter) : base(model, view, presenter)
		{
		}
	}
}
