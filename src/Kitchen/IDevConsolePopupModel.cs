/*
 * Developer console model that adds or sets a resource by kind, forces a win or a loss, copies
 * progress to the clipboard, changes tutorial state, sets the active host, adds as tester, sends
 * the log, and closes.
 */
namespace Kitchen
{
	public interface IDevConsolePopupModel : Engine.IWindowModel, Engine.IObservable
	{
		void close();
		void addResource(string kind);
		void setResource(string kind);
		void win();
        void copyProgressToClipboard ();

        void changeTutorialState(bool state);
        void setActiveHost(string name);
		void lose();
		void addAsTester();
        void sendLog();
    }
}
