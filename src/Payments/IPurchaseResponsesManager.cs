using UnityEngine.Events;

namespace Payments
{
    /// <summary>
    /// Handles the answers of purchases; raises onPurchaseFailureCloseWindow when the window
    /// telling of a failed purchase closes.
    /// </summary>
    public interface IPurchaseResponsesManager
    {
        UnityEvent onPurchaseFailureCloseWindow { get; }
    }
}
