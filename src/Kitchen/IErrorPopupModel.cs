/*
 * Error popup model that adds only close to the window model lifecycle.
 */
namespace Kitchen
{
	public interface IErrorPopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
