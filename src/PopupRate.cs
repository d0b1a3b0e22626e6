using UnityEngine;

/// <summary>
/// Free cash for rating the game: asks through PopupManager; confirming opens the store page and, the
/// first time, credits the rating reward.
/// </summary>
public class PopupRate : MonoBehaviour
{
	public static PopupRate instance;
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	public void Show()
	{
		Localization loc = Localization.instance;
		PopupManager.instance.actionConfirm += Confirm;
		PopupManager.instance.Show(loc.Get("thanks_for_playing"), string.Format(loc.Get("rate_for_cash"), Constants.rate_reward_cash),
			loc.Get("ok"), loc.Get("cancel"), PopupManager.PopupLayout.TwoButtonsPopup, true, false);
	}
	
	void Confirm()
	{
		Application.OpenURL(StoreURL());
		// RATE_THIS_GAME = 1 pays the reward only once and hides the free-cash buttons from then on.
		if (PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME, 0) != 1)
		{
			PlayerPrefs.SetInt(GameKeys.RATE_THIS_GAME, 1);
			GameKeys.SetPlayerCash(Constants.rate_reward_cash, false);
			// Only the main menu shows the cash.
			if (Application.loadedLevelName == GameKeys.MAIN_MENU)
			{
				StoreManager.instance.UpdateCash();
			}
		}
	}
	
	string StoreURL()
	{
		switch (Constants.version)
		{
		case Constants.VERSION.AMAZON:
		case Constants.VERSION.AMAZONKIDS:
			return "https://store.example/amazon-app";
		case Constants.VERSION.GOOGLE:
			return "https://store.example/google-app";
		case Constants.VERSION.IOS:
			return "https://store.example/ios-app";
		}
		return "https://store.example/facebook-page";
	}
}
