/*
 * Deserializes a store receipt JSON, then splits its Payload, itself JSON with "json" and
 * "signature" members, into a PurchasePayload whose inner order data maps to PayloadJSON. Finally
 * it settles TransactionID.
 */
using System;
using Engine.Net;
using LitJson;
using UnityEngine;

namespace Purchases
{
    /// <summary>
    ///     Purchase Receipt Data.
    ///     Payload - application data.
    ///     ParsedPayload - parsed by custom receipt validation service payload.
    ///     https://docs.unity3d.com/Manual/UnityIAPPurchaseReceipts.html
    /// </summary>
    public class PurchaseReceipt
    {
        public string Store { get; private set; }
        public string TransactionID { get; private set; }
        public string Payload { get; private set; }
        public PurchasePayload ParsedPayload { get; private set; }

        public bool isSubscription;

        /// <summary>
        /// Returns null when the receipt itself fails to map. If a JsonException arises later,
        /// during payload parsing, the already-created receipt is returned with ParsedPayload or
        /// TransactionID left as they were. Exceptions other than JsonException propagate.
        /// </summary>
        public static PurchaseReceipt Parse(string receipt, string productID, bool isSubscription)
        {
            PurchaseReceipt purchaseReceipt = null;
            try
            {
                purchaseReceipt = LitJson.JsonMapper.ToObject<PurchaseReceipt>(receipt);
                purchaseReceipt.isSubscription = isSubscription;
                purchaseReceipt.ParseForCurrentPlatform(productID);
            }
            catch (JsonException je)
            {
                Debug.LogErrorFormat("Receipt parsing exception. Exception msg={0}, stacktrace={1}. Receipt={2}",
                    je.Message, je.StackTrace, receipt);
            }

            return purchaseReceipt;
        }

        // Parse Payload and update data - ParsedPayload/TransactionID
        private void ParseForCurrentPlatform(string productID)
        {
            var o = LitJson.JsonMapper.ToObject(Payload);
            string json = o["json"].ToString();
            string signature = o["signature"].ToString();
            ParsedPayload = new PurchasePayload(json, signature);
            FindPurchaseID();
        }

        /// <summary>
        /// Repeats the payload parse on an existing receipt, rebuilding ParsedPayload and rerunning
        /// the TransactionID rule.
        /// </summary>
        public void reparseLostPayload()
        {
            var o = LitJson.JsonMapper.ToObject(Payload);
            string json = o["json"].ToString();
            string signature = o["signature"].ToString();
            ParsedPayload = new PurchasePayload(json, signature);
            FindPurchaseID();
        }

        private void FindPurchaseID()
        {
            PayloadJSON parsedJson = ParsedPayload.ParsedJson;
            var purchaseTokenFromPayload = parsedJson.purchaseToken;
            // An empty TransactionID, or one equal to the purchase token, is replaced by the MD5
            // hex digest of the token followed by purchaseTime in decimal, so the same purchase
            // always yields the same id. Any other TransactionID is kept.
            if (string.IsNullOrEmpty(TransactionID) || TransactionID == purchaseTokenFromPayload)
            {
                string purchaseTime = parsedJson.purchaseTime.ToString();
                string hash = HashUtil.md5HexDigest(purchaseTokenFromPayload + purchaseTime);
                Debug.LogFormat(
                    "TransactionID is null or equals to PurchaseToken. Use TransactionID as PurchaseToken+PurchaseTime MD5. TransactionID={0} PurchaseToken={1}, PurchaseTime={2}, MD5={3}",
                    TransactionID, purchaseTokenFromPayload, purchaseTime, hash);
                TransactionID = hash;
            } else {
                Debug.LogFormat("TransactionID is not null. It will be used without changes. TransactionID={0}", TransactionID);
            }
        }
    }
}
