using LitJson;


/// <summary>
/// Holds the store JSON, its signature, and the JSON mapped into PayloadJSON.
/// </summary>
public class PurchasePayload
{
    public PurchasePayload()
    {
    }

    /// <summary>
    /// Parses immediately, so malformed json throws from the constructor.
    /// </summary>
    public PurchasePayload(string json, string signature)
    {
        Json = json;
        Signature = signature;
        ParsedJson = LitJson.JsonMapper.ToObject<PayloadJSON>(Json);
    }

    public PurchasePayload(string json, string signature, PayloadJSON parsedJson)
    {
        Json = json;
        Signature = signature;
        ParsedJson = parsedJson;
    }

    public PayloadJSON ParsedJson { get; private set; }

    public string Json { get; private set; }

    public string Signature { get; private set; }
}

/// <summary>
/// Field names must match the store JSON keys exactly, because LitJson maps members by name.
/// </summary>
public class PayloadJSON
{
    /// <summary>
    ///     A unique order identifier for the transaction. This identifier corresponds to the Google payments order id.
    /// </summary>
    public string orderId;

    public string productId;

    public string purchaseToken;

    public string packageName;

    public string developerPayload;

    /// <summary>
    ///     The time the product was purchased, in milliseconds since the epoch (Jan 1, 1970).
    /// </summary>
    public long purchaseTime;

    /// <summary>
    /// The value is copied as given by the store and is not checked in this code.
    /// </summary>
    public int purchaseState;

    public bool autoRenewing;

    public bool acknowledged;
}
