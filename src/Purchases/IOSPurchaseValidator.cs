/*
 * A PurchaseValidator configured with the platform name "ios".
 */
namespace Purchases
{
    public class IOSPurchaseValidator : PurchaseValidator
    {
        public IOSPurchaseValidator() : base("ios")
        {
        }
    }
}
