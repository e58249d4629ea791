/*
 * Presenter whose only added member exposes its IIntroModel.
 */
using Engine;

namespace Kitchen
{
	public interface IIntroPresenter : IWindowPresenter
	{
		IIntroModel model { get; }
	}
}
