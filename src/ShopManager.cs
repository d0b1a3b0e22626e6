/*
 * On Awake, sets the parent's y from the business model and builds one shop row for each items
 * entry. Each row clones a template under this transform, is named "item" plus the index, and ends
 * with Atualize. Title entries copy only locTitleID. Free-cash entries are built only when the
 * version is not OVI_STORE and the rate-this-game pref is not 1. All other entries copy every
 * field.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour 
{
	public Transform template;
	public Transform titleTemplate;
	public Transform FreeCashTemplate;
	public ItemInfo[] items;
	public int cashPosition;
	// Use this for initialization
	void Awake () 
	{
		if(Constants.businessModel == Constants.BUSINESS_MODEL.INAPP)
		{
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, 201.5939f, transform.parent.localPosition.z);
		}
		else
		{
			transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, 235.0966f, transform.parent.localPosition.z);
		}
		
		// Outside the INAPP model the last total_cash_packages entries are skipped: with 10 items
		// and 4 packages, only indices 0 to 5 are built.
		for (int i = 0; i < items.Length - ((Constants.businessModel != Constants.BUSINESS_MODEL.INAPP)? Constants.total_cash_packages : 0); i++) 
		{
			if(Application.loadedLevelName != "MainMenu" && items[i].GetComponent<BoxCollider>() != null)
			{
				// This disables the collider on the source entry, not on the clone.
				items[i].GetComponent<BoxCollider>().enabled = false;
			}
			if(items[i].currencyType == ItemInfo.ItemCurrencyType.TITLE)
			{
				Transform itemTemplate = Instantiate(titleTemplate,transform.position, Quaternion.identity) as Transform;
				itemTemplate.parent = transform;
				itemTemplate.name = "item"+i.ToString();
				ItemInfo itemInfo = itemTemplate.GetComponent<ItemInfo>();
				itemInfo.locTitleID = items[i].locTitleID;
						
				itemInfo.Atualize();
				continue;
			}
			else if(items[i].currencyType == ItemInfo.ItemCurrencyType.FREE_CASH)
			{
				// When this test fails, no row is made, yet the index still advances, so names
				// jump, for example from item2 to item4.
				if(Constants.version != Constants.VERSION.OVI_STORE && PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME,0) != 1)
				{
					Transform itemTemplate = Instantiate(FreeCashTemplate,transform.position, Quaternion.identity) as Transform;
					itemTemplate.parent = transform;
					itemTemplate.name = "item"+i.ToString();
					ItemInfo itemInfo = itemTemplate.GetComponent<ItemInfo>();		
					itemInfo.Atualize();
					continue;
				}
			}
			else
			{
				Transform itemTemplate = Instantiate(template,transform.position, Quaternion.identity) as Transform;
				itemTemplate.parent = transform;
				itemTemplate.name = "item"+i.ToString();
				ItemInfo itemInfo = itemTemplate.GetComponent<ItemInfo>();
				itemInfo.currencyType = items[i].currencyType;
				itemInfo.iapID = items[i].iapID;
				itemInfo.itemPackAmount = items[i].itemPackAmount;
				itemInfo.locDescriptionID = items[i].locDescriptionID;
				itemInfo.locTitleID = items[i].locTitleID;
				itemInfo.playerPrefID = items[i].playerPrefID;
				itemInfo.price = items[i].price;
				itemInfo.spriteName = items[i].spriteName;
				itemInfo.Atualize();
			}
		}
	}
}
