/*
 * Plain data handed from the bank offer model to its view: prices, discount, purchase id, money
 * amount and offer id.
 */
namespace Kitchen
{
    public class OfferAfterBankData
    {
        public string oldCost;
        public string buyCost;
        public string purchaseId;
        public string discountPercent;
        public int offerAmount;
        public int offerId;
    }
}
