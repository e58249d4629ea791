/*
 * Window model for the first connect window, adding only close.
 */
namespace Kitchen
{
	public interface IFirstFBConnectModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
