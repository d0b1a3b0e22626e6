using UnityEngine;

/// <summary>
/// A store product as IAP reports it: its id and the store's price text.
/// </summary>
public class IAPProduct
{
	public string productID;
	public string price;
	
	public IAPProduct(string productID, string price)
	{
		this.productID = productID;
		this.price = price;
	}
}
