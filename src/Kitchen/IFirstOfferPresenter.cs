/*
 * Presenter for the buy press, which carries a purchase id, and the close press.
 */
using Models;

namespace Kitchen
{
    public interface IFirstOfferPresenter : Engine.IWindowPresenter
    {
        void buyPressed(string purchaseId);

        void closePressed();
    }
}
