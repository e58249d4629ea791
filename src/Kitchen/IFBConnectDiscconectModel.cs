/*
 * Window model for IFBConnectDiscconect that adds only close.
 */
namespace Kitchen
{
	public interface IFBConnectDiscconectModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
	}
}
