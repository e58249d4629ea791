/*
 * Window model for the log-out window that adds only close.
 */
namespace Kitchen
{
	public interface IFBLogOutModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
