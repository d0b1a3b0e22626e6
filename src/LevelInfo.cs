/*
 * Drives one world's card in level select. Start maps the world's store key to a product ID, hides
 * unused level slots, sets the unlock text and requests the price, which UpdatePrice fills in when
 * it arrives. BuyLevel registers MapBought as the receiver of the purchase result. MapBought and
 * EnabledWorld both enable the world, call SetLevelStars(worldName, 0, 1) and hand the card to
 * LevelManager.BuyWorld. Only MapBought refreshes the store banners.
 */
using UnityEngine;

public class LevelInfo : MonoBehaviour {
	public string iapIndex;
	public UILabel levelName;
	public UILabel levelTime;
	public UISlicedSprite imgLock;
	public int world;
	public GameObject stages;
	public UILabel labelUnlok;
	public GameObject btnBuy;
	public UISlicedSprite levelImage;
	public SelectLevel[] levels;
	public UISprite blackPanel;
	public string worldName;
	public int totalStars;
	public UILabel labelTotalStars;
	public UILabel priceLabel;
	
	public void Start()
	{		
		// Any key not listed leaves iapIndex at its serialized value.
		switch (LevelManager.instance.worldInfo[world].iapIndex) {
		case "ba":
			this.iapIndex = Constants.PRODUCT_MAP_BA;
			break;
		case "highway":
			this.iapIndex = Constants.PRODUCT_MAP_HIGHWAY;
			break;
		case "rio":
			this.iapIndex = Constants.PRODUCT_MAP_RIO;
			break;
		case "suburbia":
			this.iapIndex = Constants.PRODUCT_MAP_SUBURBIA;
			break;
		}
		// The value goes negative when the player already has more stars than the price. For
		// example, a price of 30 and 12 stars gives 18.
		int remainingStars = LevelManager.instance.worldInfo[world].priceStars - GameKeys.GetPlayerStars();
		// Slots beyond the world's level count are hidden. With 8 slots and 6 levels, slots 6 and
		// 7 are hidden.
		for (int i = LevelManager.instance.worldInfo[world].levels.Count; i < levels.Length; i++) {
			levels[i].gameObject.SetActiveRecursively(false);
		}
		if (!Constants.cities_unlock_cash_only) {
			labelUnlok.text = string.Format(Localization.instance.Get("unlock_for"),remainingStars,LevelManager.instance.worldInfo[world].price);
		} else {
			labelUnlok.text = Localization.instance.Get("unlock_for_cash");
		}
		priceLabel.text = Localization.instance.Get("buy");
		if (IAP.instance) {
			IAP.instance.ProductInfoReceivedEvent += this.UpdatePrice;
			IAP.instance.RequestProduct(this.iapIndex);
		}
	}
	
	
	void BuyLevel() 
	{		
		// Under the BRALEVIK business model, no purchase is started.
		if (Constants.businessModel == Constants.BUSINESS_MODEL.BRALEVIK) {
			VersionManager.PopUpFullVersionBralevik();
			return;
		}
		
		if (IAP.instance) {
			IAP.instance.SetEventReceiver(gameObject,"MapBought",string.Empty);
			IAP.instance.BuyProduct(this.iapIndex);
		}
	}
	
	void MapBought() 
	{
		GameKeys.SetEnabledWord(worldName,1);
		GameKeys.SetLevelStars(worldName,0,1);
		LevelManager.instance.BuyWorld(world, gameObject);
		
		if (StoreManager.instance) {
			StoreManager.instance.UpdateBanners();
		}
		
	}
		
	
	void Confirm() 
	{
		PopupGetCashManager.instance.Show(true);
	}
	
	public void EnabledWorld() 
	{
		GameKeys.SetEnabledWord(worldName,1);
		GameKeys.SetLevelStars(worldName,0,1);
		LevelManager.instance.BuyWorld(world, gameObject);
	}
	
    public void UpdatePrice(IAPProduct product)
    {
        if (product.productID == this.iapIndex)
        {            
            // The handler unsubscribes after its own product arrives, and ignores events for other
            // product IDs.
            IAP.instance.ProductInfoReceivedEvent -= this.UpdatePrice;
			this.priceLabel.text = product.price;
        }
    }
}
