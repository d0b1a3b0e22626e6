using UnityEngine;

/// <summary>
/// The get-cash panel: the cash-pack tiles (ItemInfo of currency IAP) and, until the game was rated,
/// the free-cash tile.
/// </summary>
public class PopupGetCashManager : MonoBehaviour
{
	public static PopupGetCashManager instance;
	
	public GameObject panel;
	public GameObject buttonFreeCash;
	
	void Awake()
	{
		instance = this;
		// The tiles look the store card up now, while it is open; by the time the panel shows it may be closed.
		foreach (ItemInfo tile in panel.GetComponentsInChildren<ItemInfo>())
		{
			tile.Atualize();
		}
		panel.SetActiveRecursively(false);
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	/// <summary>
	/// The free-cash tile shows when asked, outside the Bralevik version and while the game is not rated.
	/// </summary>
	public void Show(bool showFreeCash)
	{
		panel.SetActiveRecursively(true);
		buttonFreeCash.SetActiveRecursively(showFreeCash && Constants.version != Constants.VERSION.Bralevik
			&& PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME, 0) != 1);
	}
	
	public void Dismiss()
	{
		panel.SetActiveRecursively(false);
	}
}
