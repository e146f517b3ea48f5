/// <summary>
/// Plain data holder with only public mutable fields and no logic, so every reader and writer sees
/// and changes the same values.
/// </summary>
public class StoreData
{
    public string productId;
    public StoreCurrency currency;
    public float price;
    /// <summary>
    /// Nothing here keeps this text in step with price or dollarPrice, so each one has to be set
    /// separately.
    /// </summary>
    public string formattedPrice;
    public float dollarPrice;
    public InGameCurrency yieldType;
    public int yield;
    public string localizationKey;
    public int priority;
    public string currencyCode;
    public bool showInStore;
    public string quabefenKey;
    public int duration;
    public bool offer;
    /// <summary>
    /// The store entry's fields as they came from the store configuration, by name.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, string> storeParams = new System.Collections.Generic.Dictionary<string, string>();
}
