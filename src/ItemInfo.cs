/*
 * Backs one store entry. Atualize, run from Start, fills the entry's optional Icon, Title and
 * Total children from the inspector fields and the saved item amount, and caches the widgets of a
 * scene object named StoreCard. On click, soft and hard currency items fill that card with their
 * own data, IAP items close the get-cash popup and buy the matching product, and free-cash items
 * open the offer wall.
 */
using UnityEngine;

public class ItemInfo : MonoBehaviour
{
    public enum ItemCurrencyType
    {
        TITLE,
        IAP,
        HARD_CURRENCY,
        SOFT_CURRENCY,
        FREE_CASH,
    }

    public string locTitleID;
    /// <summary>
    /// Description keys: with more than one entry, OnClick picks the key at the item's current
    /// saved level, otherwise the first key is used.
    /// </summary>
    public string[] locDescriptionID;

    public string[] iapID = { "Apple/Google ID", "TStore ID" };
    public string playerPrefID;
    public ItemCurrencyType currencyType;

    public int itemPackAmount = 1;
    public float price;

    /// <summary>
    /// Private and unserialized, so only the scene lookup in Atualize sets it; while it stays null,
    /// as for FREE_CASH entries, OnClick falls through to the free-cash branch.
    /// </summary>
    GameObject storeCard;
    public string spriteName;
    UISprite storeCardIcon;
    UILocalize storeCardTitle;
    UILabel storeCardTotal;
    UILabel storeCardPrice;
    BuyItem storeCardButton;
    UILocalize storeCardDetail;

    UISprite icon;
    UILocalize title;
    UILabel total;

	// Use this for initialization
	void Start () {
        Atualize();
	
	}

    /// <summary>
    /// Public so it can be rerun to refresh Total from the saved amount; the card widgets are
    /// looked up again on each run.
    /// </summary>
    public void Atualize()
    {
        if (currencyType == ItemCurrencyType.TITLE)
        {
            title = transform.Find("Title").GetComponent<UILocalize>();
            title.key = locTitleID;
            title.Localize();
            // Removes only this component, not the GameObject, so title rows never react to
            // OnClick.
            Destroy(this);
        }
        else if(currencyType != ItemCurrencyType.FREE_CASH)
        {
            Transform tempIcon = transform.Find("Icon");
            if (tempIcon != null)
            {
                icon = tempIcon.GetComponent<UISprite>();
                icon.spriteName = spriteName;
                icon.MakePixelPerfect();
            }

            Transform tempTitle = transform.Find("Title");
            if (tempTitle != null)
            {
                title = tempTitle.GetComponent<UILocalize>();
                title.key = locTitleID;
                title.Localize();
            }

            Transform tempTotal = transform.Find("Total");
            if (tempTotal != null)
            {
                total = tempTotal.GetComponent<UILabel>();
                if (currencyType == ItemCurrencyType.IAP)
                {
                    total.text = string.Empty;
                }
                else
                {
                    total.text = GameKeys.GetItemAmount(playerPrefID).ToString();
                }
            }

            if (storeCard == null)
            {
                // GameObject.Find returns only active objects, so the card must be active when the
                // first entry starts; later runs reuse the cached reference.
                storeCard = GameObject.Find("StoreCard");
            }

            if (storeCard != null)
            {
                // The card must have Icon, Title, Total, Detail and ButtonBuy/Price children
                // carrying these components.
                storeCardIcon = storeCard.transform.Find("Icon").GetComponent<UISprite>();
                storeCardTitle = storeCard.transform.Find("Title").GetComponent<UILocalize>();
                storeCardTotal = storeCard.transform.Find("Total").GetComponent<UILabel>();
                storeCardPrice = storeCard.transform.Find("ButtonBuy/Price").GetComponent<UILabel>();
                storeCardButton = storeCard.transform.Find("ButtonBuy").GetComponent<BuyItem>();
                storeCardDetail = storeCard.transform.Find("Detail").GetComponent<UILocalize>();
            }
        }

    }

  
    void OnClick()
    {
        if (storeCard != null)
        {
            if (currencyType == ItemCurrencyType.SOFT_CURRENCY || currencyType == ItemCurrencyType.HARD_CURRENCY)
            {
                storeCard.SetActiveRecursively(true);

                storeCardIcon.spriteName = spriteName;
                // Shows the icon 20% larger than on the entry, e.g. a local scale of 50 becomes
                // 60.
                storeCardIcon.transform.localScale = icon.transform.localScale * 1.2f;
                storeCardTitle.key = locTitleID;
                storeCardTitle.Localize();
                storeCardTotal.text = GameKeys.GetItemAmount(playerPrefID).ToString();
                storeCardPrice.text = price.ToString();
                storeCardButton.itemParent = transform;

                if (locDescriptionID.Length > 1)
                {
                    storeCardDetail.key = locDescriptionID[GameKeys.GetItemLevel(playerPrefID)];
                    storeCardDetail.Localize();
                }
                else
                {
                    storeCardDetail.key = locDescriptionID[0];
                    storeCardDetail.Localize();
                }
            }
            else
            {
                if (IAP.instance)
                {
                    PopupGetCashManager.instance.Dismiss();
                    // The title key doubles as the product lookup key.
                    IAP.instance.BuyProduct(GetIapName(locTitleID));
                }
            }
        }
        else if (currencyType == ItemCurrencyType.FREE_CASH)
        {
            PopupManager.instance.TJOfferWall();
        }
    }

    /// <summary>
    /// Maps a title key to a store product constant; any unmatched key falls back to pack 01.
    /// </summary>
    string GetIapName(string product_name)
    {
        switch (product_name)
        {
            case "item_cash_pack_01":
                return Constants.PRODUCT_CASH_PACK_01;
            case "item_cash_pack_02":
                return Constants.PRODUCT_CASH_PACK_02;
            case "item_cash_pack_03":
                return Constants.PRODUCT_CASH_PACK_03;
            case "item_cash_pack_04":
                return Constants.PRODUCT_CASH_PACK_04;
        }

        return Constants.PRODUCT_CASH_PACK_01;
    }

}
