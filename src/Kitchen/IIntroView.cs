using Engine;

namespace Kitchen
{
	/// <summary>
	/// The intro view: shows the load progress it reads through the intro presenter.
	/// </summary>
	public interface IIntroView : IWindowView
	{
	}
}
