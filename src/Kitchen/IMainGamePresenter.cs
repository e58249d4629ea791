/*
 * Presenter handling pause presses, application pause, and a finished KitchenResult.
 */
using kitchenLib;

namespace Kitchen
{
	public interface IMainGamePresenter : Engine.IWindowPresenter
	{
        void pausePressed();
        void setApplicationPause(bool pause);
        void kitchenFinished(KitchenResult kitchenResult);
    }
}
