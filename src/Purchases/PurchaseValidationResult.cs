/*
 * Codes for the outcome of validating a purchase: type holds one of the four constants, and error
 * is an optional message that defaults to null.
 */
namespace Purchases
{
    public class PurchaseValidationResult
    {
        public const int RESULT_VALID_PURCHASE = 0;
        public const int RESULT_ALREADY_PROCESSED = 1;
        public const int RESULT_INVALID_PURCHASE = 2;
        public const int RESULT_TEST = 3;

        public readonly int type;
        public readonly string error;

        public PurchaseValidationResult(int type, string error = null)
        {
            this.type = type;
            this.error = error;
        }
    }
}
