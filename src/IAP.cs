using UnityEngine;
using Prime31;

/// <summary>
/// Kept across scenes: buys products through the Prime31 store binding and credits what was bought.
/// The result goes to a receiver by message name; the receiver is cleared after each purchase.
/// </summary>
public class IAP : MonoBehaviour
{
	public static IAP instance;
	
	public delegate void ProductInfoReceived(IAPProduct product);
	public event ProductInfoReceived ProductInfoReceivedEvent;
	
	public GameObject eventReceiver;
	public string purchasedEvent = string.Empty;
	public string failedEvent = string.Empty;
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Raises ProductInfoReceivedEvent when the store knows the product's price.
	/// </summary>
	public void RequestProduct(string productID)
	{
		string price = GoogleIAB.getPrice(productID);
		if (price != null && ProductInfoReceivedEvent != null)
		{
			ProductInfoReceivedEvent(new IAPProduct(productID, price));
		}
	}
	
	public void SetEventReceiver(GameObject receiver, string purchased, string failed)
	{
		eventReceiver = receiver;
		purchasedEvent = purchased;
		failedEvent = failed;
	}
	
	public void BuyProduct(string productID)
	{
		GameObject receiver = eventReceiver;
		string purchased = purchasedEvent;
		string failed = failedEvent;
		eventReceiver = null;
		purchasedEvent = string.Empty;
		failedEvent = string.Empty;
		
		if (GoogleIAB.purchaseProduct(productID))
		{
			Credit(productID);
			PopupManager.instance.ShowIAPSuccess();
			if (receiver && !string.IsNullOrEmpty(purchased))
			{
				receiver.SendMessage(purchased, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			PopupManager.instance.ShowIAPError();
			if (receiver && !string.IsNullOrEmpty(failed))
			{
				receiver.SendMessage(failed, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Cash packs add their cash and the all-maps and all-bikes products set those flags; a single map
	/// is opened by its receiver (LevelInfo.MapBought).
	/// </summary>
	void Credit(string productID)
	{
		switch (productID)
		{
		case Constants.PRODUCT_CASH_PACK_01:
			GameKeys.SetPlayerCash(Constants.cash_pack_01_amount, false);
			break;
		case Constants.PRODUCT_CASH_PACK_02:
			GameKeys.SetPlayerCash(Constants.cash_pack_02_amount, false);
			break;
		case Constants.PRODUCT_CASH_PACK_03:
			GameKeys.SetPlayerCash(Constants.cash_pack_03_amount, false);
			break;
		case Constants.PRODUCT_CASH_PACK_04:
			GameKeys.SetPlayerCash(Constants.cash_pack_04_amount, false);
			break;
		case Constants.PRODUCT_MAP_ALL:
		case Constants.PRODUCT_MAP_ALL_OFFER:
			GameKeys.SetHaveAllMaps();
			break;
		case Constants.PRODUCT_BIKE_ALL:
		case Constants.PRODUCT_BIKE_ALL_OFFER:
			GameKeys.SetHaveAllBikes();
			break;
		}
		// Only the main menu shows the cash.
		if (Application.loadedLevelName == GameKeys.MAIN_MENU)
		{
			StoreManager.instance.UpdateCash();
		}
	}
}
