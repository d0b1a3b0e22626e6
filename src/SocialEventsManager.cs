/*
 * Handles the social and reward buttons. Start registers this GameObject with the Twitter and
 * Facebook plugin singletons. Share text is built from localized strings and LevelManager's
 * overall score, and results are shown through PopupManager. Rating and Twitter posts open a
 * two-button popup, and their confirm handler is added to PopupManager.actionConfirm before Show
 * is called; Facebook posts are sent straight away. The TapJoy points event is subscribed only
 * while the component is enabled, so a disabled instance shows and credits nothing.
 */
using UnityEngine;

public class SocialEventsManager : MonoBehaviour 
{
	public UILabel labelFriendsFacebook;
	public GameObject btnFriendsFacebook;
	public GameObject btnGift;
	
	public ItemManager itemManager;
	
	void OnEnable()
	{
		// The singleton may be absent from the scene, so the subscription is skipped; OnDisable
		// makes the same check before unsubscribing.
		if(TapJoy.instance != null)
		{
			TapJoy.instance.OnTapjoyPointsReceived += TJPointsReceived;
		}
	}
	
	void OnDisable()
	{
		if(TapJoy.instance != null)
		{
			TapJoy.instance.OnTapjoyPointsReceived -= TJPointsReceived;
		}
	}

	// Use this for initialization
	void Start () 
	{
		// Replaces any inspector value with the first ItemManager found in the scene;
		// FriendsFacebook relies on it.
		itemManager = FindObjectOfType(typeof(ItemManager)) as ItemManager;
		
		if(TwitterPlugin.instance != null)
		{
			// Each plugin that exists in the scene is given this GameObject; a missing plugin is
			// simply skipped.
			TwitterPlugin.instance.socialEventsManager = gameObject;
		}

		if(FacebookPlugin.instance != null)
		{
			FacebookPlugin.instance.socialEventsManager = gameObject;
		}
		
		if(TapJoy.instance)
		{
			TapJoy.instance.StartMe();
		}
	}
	
	public void FacebookLoginFail()
	{		
		// Shows the connect button and label again so the player can retry, then explains the
		// failure in a one-button popup.
		btnFriendsFacebook.SetActiveRecursively(true);
		labelFriendsFacebook.enabled = true;
		labelFriendsFacebook.text = Localization.instance.Get("connect_facebook");
		PopupManager.instance.Show(Localization.instance.Get("facebook_title"), Localization.instance.Get("facebook_login_fail"), Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);
	}
	
	void Rate()
	{
		// The handler is added before Show so that the confirm press reaches ConfirmRate.
		PopupManager.instance.actionConfirm += ConfirmRate;
		PopupManager.instance.Show(Localization.instance.Get("thanks_for_playing"), Localization.instance.Get("rate"), Localization.instance.Get("ok"), Localization.instance.Get("cancel"), PopupManager.PopupLayout.TwoButtonsPopup, true, false);
	}

	void ConfirmRate()
	{
		// Any version that is not Amazon (Kids included), Google or iOS opens the Facebook page.
		if(Constants.version == Constants.VERSION.AMAZON || Constants.version == Constants.VERSION.AMAZONKIDS)
		{
			Application.OpenURL("https://store.example/amazon-app");
		}
		else if(Constants.version == Constants.VERSION.GOOGLE)
		{
			Application.OpenURL("https://store.example/google-app");
		}
		else if(Constants.version == Constants.VERSION.IOS)
		{
			Application.OpenURL ("https://store.example/ios-app");
		}
		else
		{
			Application.OpenURL("https://store.example/facebook-page");
		}	
	}
	
	void FacebookPostHome()
	{
		// For callback;

		Localization loc = Localization.instance;
				
		string urlGame = string.Empty;
		
		// Any version not listed in the switch leaves urlGame empty.
		switch(Constants.version)
		{
		case Constants.VERSION.IOS:
			urlGame = "https://store.example/ios-app";
			break;
		case Constants.VERSION.GOOGLE:
			urlGame = "https://store.example/google-app";
			break;
		case Constants.VERSION.FACEBOOK:
			urlGame = "https://store.example/facebook-page";
			break;
		case Constants.VERSION.AMAZON:
			urlGame = "https://store.example/amazon-app";
			break;
		case Constants.VERSION.AMAZONKIDS:
			urlGame = "https://store.example/amazon-app";
			break;
		}
				
		// The home post pairs the main menu message with the post-match title key.
		string text = loc.Get("post_mainmenu_message");
		
		FacebookPlugin.instance.FacebookLoginPost(urlGame, loc.Get("post_postmatch_title"), text);
	}
	
	void FacebookPostGame()
	{
		// For callback;

		Localization loc = Localization.instance;
		
		string urlGame = string.Empty;
		
		switch(Constants.version)
		{
		case Constants.VERSION.IOS:
			urlGame = "https://store.example/ios-app";
			break;
		case Constants.VERSION.GOOGLE:
			urlGame = "https://store.example/google-app";
			break;
		case Constants.VERSION.FACEBOOK:
			urlGame = "https://store.example/facebook-page";
			break;
		case Constants.VERSION.AMAZON:
		case Constants.VERSION.AMAZONKIDS:
			urlGame = "https://store.example/amazon-app";
			break;
		}
				
		// The localized message is a format string that receives LevelManager's overall score as
		// its first argument.
		string text = string.Format(loc.Get("post_postmatch_message"), LevelManager.instance.overallScore);
		
		FacebookPlugin.instance.FacebookLoginPost(urlGame, loc.Get("post_postmatch_title"), text);
	}	
	
	void FriendsFacebook()
	{
		// The ItemManager connection check runs as a coroutine owned by this component, with true
		// passed in.
		StartCoroutine(itemManager.CheckFacebookConnection(true));
	}
	
	void TwitterPostHome()
	{
		PopupManager.instance.actionConfirm += TwitterConfirmPostHome;
		PopupManager.instance.Show(Localization.instance.Get("twitter_title"), Localization.instance.Get("post_mainmenu_message"), Localization.instance.Get("ok"), Localization.instance.Get("cancel"), PopupManager.PopupLayout.TwoButtonsPopup, true, false);
	}
	
	void TwitterConfirmPostHome()
	{
		Localization loc = Localization.instance;
			
		string text = loc.Get("post_mainmenu_message");
		
		TwitterPlugin.instance.TwitterLoginPost(text);
	}
	
	void TwitterPostGame()
	{
		Localization loc = Localization.instance;
		
		// The text is built here for the popup and built again in TwitterConfirmPostGame, so the
		// posted text uses the score at the moment of confirming.
		string text = string.Format(loc.Get("post_postmatch_message"), LevelManager.instance.overallScore);
		
		PopupManager.instance.actionConfirm += TwitterConfirmPostGame;
		PopupManager.instance.Show(Localization.instance.Get("twitter_title"), text, Localization.instance.Get("ok"), Localization.instance.Get("cancel"), PopupManager.PopupLayout.TwoButtonsPopup, true, false);
	}
	
	void TwitterConfirmPostGame()
	{
		Localization loc = Localization.instance;
		
		string text = string.Format(loc.Get("post_postmatch_message"), LevelManager.instance.overallScore);
		
		TwitterPlugin.instance.TwitterLoginPost(text);
	}
	
	void TwitterPostSuccess()
	{
		PopupManager.instance.Show(Localization.instance.Get("twitter_title"), Localization.instance.Get("twitter_post_sucess"), Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);
	}
	
	void TwitterPostFail()
	{
		PopupManager.instance.Show(Localization.instance.Get("twitter_title"), Localization.instance.Get("twitter_post_fail"), Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);
	}
	
	void TJOfferWall()
	{
		PopupManager.instance.TJOfferWall();
	}
	
	/// <summary>
	/// Shows the credited amount, stores it through SetPlayerCash with false as the second
	/// argument, then calls StoreManager.UpdateCash after the stored value has changed.
	/// </summary>
	void TJPointsReceived(int points)
	{
		PopupManager.instance.Show(string.Empty, string.Format(Localization.instance.Get("tapjoy_coins"), points), Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);
		GameKeys.SetPlayerCash(points, false);
		StoreManager.instance.UpdateCash();
	}
	
	void Giftiz()
	{
		GiftizBinding.buttonClicked();
	}
}
