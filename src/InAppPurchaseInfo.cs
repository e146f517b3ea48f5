using System;

/// <summary>
/// A purchase as the store reports it: the product, its price and time, and the store's raw JSON.
/// </summary>
public class InAppPurchaseInfo
{
	public string json;
	public string productID;
	public double productPrice;
	public DateTime purchaseDate;
}
