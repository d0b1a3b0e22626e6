/*
 * A singleton purchase pop-up. Show fills the labels, subscribes UpdatePrice, requests product
 * info from IAP, and disables every other UICamera after saving its enabled state, so only
 * popupCamera stays live. OnDismiss restores those states and hides the content, so Show must run
 * before OnDismiss or OnConfirm, which rely on the saved arrays. OnConfirm dismisses first, then
 * registers this object and a handler name with IAP before buying.
 */
using UnityEngine;

public class PopUpOffer : MonoBehaviour 
{
	public static PopUpOffer instance;
	public UICamera popupCamera;
	public UISprite BannerImage;
	public GameObject allMapsImages;
	public UILabel titleLabel,descriptionLabel,priceLabel;
	private string productID;
	private UICamera[] uicameras;
	private bool[] cameraStates;
	void Awake()
	{
		if(instance == null)
		{
			instance = this;	
		}
		// Hides every child, then reactivates only the root, so this script stays active while the
		// pop-up content is hidden.
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
	}
	
	public void Show(string title, string description, string productID, bool showAllMaps, bool showBannerImage)
	{
		priceLabel.text = Localization.instance.Get("buy");
		this.productID = productID;
		// Until the matching product info arrives, priceLabel keeps the text localized from the
		// "buy" key; UpdatePrice unsubscribes itself once it sees productID.
		IAP.instance.ProductInfoReceivedEvent += UpdatePrice;
		IAP.instance.RequestProduct(productID);
		gameObject.SetActiveRecursively(true);
		titleLabel.text = title;
		descriptionLabel.text = description;
		
		if(!showAllMaps)
		{
			// The recursive activation above showed these images again, so hiding them here lasts
			// only for this showing.
			allMapsImages.SetActiveRecursively(false);
		}
		if(showBannerImage)
		{
			BannerImage.enabled = true;
		}
		else
		{
			BannerImage.enabled = false;
		}
		
		uicameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		
		// cameraStates is indexed like uicameras; the popupCamera entry stays false and is never
		// restored.
		cameraStates = new bool[uicameras.Length];
		
		for(int i = 0; i < uicameras.Length; i++)
		{
			if(uicameras[i]!= popupCamera)
			{
				cameraStates[i] = uicameras[i].enabled;
				uicameras[i].enabled = false;
			}
		}
		popupCamera.enabled = true;
		popupCamera.cachedCamera.enabled = true;
	}
	
	public void OnConfirm()
	{
		OnDismiss();
		
		IAP.instance.eventReceiver = gameObject;
		if(productID == Constants.PRODUCT_BIKE_ALL_OFFER ||productID == Constants.PRODUCT_BIKE_ALL)
		{
			IAP.instance.purchasedEvent = "PurchasedAllBikes";
		}
		else if(productID == Constants.PRODUCT_MAP_ALL_OFFER || productID == Constants.PRODUCT_MAP_ALL)
		{
			IAP.instance.purchasedEvent = "PurchasedAllMaps";
		}
		IAP.instance.BuyProduct(productID);
	}
	
	public void OnDismiss()
	{
		for(int i = 0; i < uicameras.Length; i++)
		{
			if(uicameras[i]!= popupCamera)
			{
				uicameras[i].enabled = cameraStates[i];
			}
		}
		popupCamera.enabled = false;
		popupCamera.cachedCamera.enabled = false;
		gameObject.SetActiveRecursively(false);
		gameObject.active = true;
	}
	
	void UpdatePrice(IAPProduct product)
	{
		if(product.productID == productID)
		{
			priceLabel.text = product.price;
			
			IAP.instance.ProductInfoReceivedEvent -= UpdatePrice;
		}
	}
	
	void PurchasedAllBikes()
	{
		if(Application.loadedLevelName == "MainMenu")
		{
			StoreManager.instance.UpdateButtonInfo();
			StoreManager.instance.UpdateBanners();
		}
	}
	void PurchasedAllMaps()
	{
		if(Application.loadedLevelName == "MainMenu")
		{
			LevelManager.instance.EnableWorlds();
			StoreManager.instance.UpdateBanners();
		}
	}
}
