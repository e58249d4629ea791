/*
 * A PurchaseValidator configured with the platform name "android".
 */
namespace Purchases
{
    public class AndroidPurchaseValidator : PurchaseValidator
    {
        public AndroidPurchaseValidator() : base("android")
        {
        }
    }
}
