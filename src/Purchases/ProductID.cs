/*
 * Holds one product's ids for Unity, Play Market and App Store plus its product type, with value
 * equality over all four fields.
 */
using UnityEngine.Purchasing;

namespace Purchases
{
    public class ProductID
    {
        public string unityID;
        public string playMarketID;
        public string appStoreID;
        public ProductType type;

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            ProductID o = obj as ProductID;

            return (unityID == o.unityID) && (playMarketID == o.playMarketID) && (appStoreID == o.appStoreID) && (type == o.type);
        }

        /// <summary>
        /// Starts at 13 and folds in each part as hash*7 + part, wrapping on overflow under default
        /// unchecked arithmetic. Every id must be non-null, or this throws.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = 13;
            hash = (hash * 7) + unityID.GetHashCode();
            hash = (hash * 7) + playMarketID.GetHashCode();
            hash = (hash * 7) + appStoreID.GetHashCode();
            hash = (hash * 7) + (int) type;

            return hash;
        }

        /// <summary>
        /// Returns the Play Market id whatever the platform.
        /// </summary>
        public string getStoreId()
        {
            return playMarketID;
        }
    }
}
