/*
 * View that shows a kitchen from its start data and receives the finished KitchenResult.
 */
using kitchenLib;

namespace Kitchen
{
    public interface IMainGameView : Engine.IWindowView
    {
        void showKitchen(StartKitchenData modelStartData);
        void kitchenFinished(KitchenResult kitchenResult);
    }
}
