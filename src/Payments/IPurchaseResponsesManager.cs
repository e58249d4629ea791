namespace Payments
{
    /// <summary>
    /// Handles the answers of purchases.
    /// </summary>
    public interface IPurchaseResponsesManager
    {
    }
}
