/*
 * Sets up the main menu scene: it matches the sound icon and listener volume to the saved audio
 * setting, hides buttons that the build constants or stored flags rule out, dismisses the loading
 * screen, may show an interstitial, and asks for a control scheme. It also handles Escape to quit,
 * starting play, sound toggling and the info popup.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    public UISprite soundIcon;
    private string sound_on = "sound_on_button01";
	private string sound_off = "sound_off_button01";
    private string gameplayScene = "Prototype";
    public GameObject buttonPlusCash;
    public GameObject buttonFreeCash;
    public GameObject buttonGiftiz;
    public UISprite buttonGiftizBackground;
    public ControlSettingsManager controlSettings;

	void Awake () {
    	
    	if(GameKeys.GetAudioOn()){ 
			soundIcon.spriteName = sound_on;
            AudioListener.volume = 1;
		}
		else {
			soundIcon.spriteName = sound_off;
            AudioListener.volume = 0;
		}
		
		//Unpause the game
		Time.timeScale = 1.0f;
		
		// The promo button is destroyed in the NO_GIFTIZ version or in the HIDDEN state; each
		// other state picks its background sprite.
		if (Constants.version == Constants.VERSION.NO_GIFTIZ) {
        	Destroy(buttonGiftiz);   
		} else {
			switch(GiftizBinding.giftizButtonState) {
				case GiftizBinding.GiftizButtonState.HIDDEN: Destroy(buttonGiftiz); break;
				case GiftizBinding.GiftizButtonState.PROMO:  buttonGiftizBackground.spriteName = "giftiz_logo"; break;
				case GiftizBinding.GiftizButtonState.WARNING:  buttonGiftizBackground.spriteName = "giftiz_logo_warning"; break;
				case GiftizBinding.GiftizButtonState.MISSIONS:  buttonGiftizBackground.spriteName = "giftiz_logo_badge"; break;
			}
		}
    }
    
    void Start() {
    	if (Constants.businessModel != Constants.BUSINESS_MODEL.COMMERCIAL) {
			buttonPlusCash.SetActiveRecursively(false);
			buttonFreeCash.SetActiveRecursively(false);
		}
		
		// The free-cash button is also hidden once the RATE_THIS_GAME pref is 1.
		if (Constants.version == Constants.VERSION.NO_GIFTIZ || PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME, 0) == 1) {
			buttonFreeCash.SetActiveRecursively(false);
			
		}
		
		LoadingManager.instance.Dismiss();
		
		// The interstitial needs LevelManager with DEFAULT store type, an ad instance, and at
		// least one star on the first world's first level.
		if ((LevelManager.instance && LevelManager.instance.storeType == LevelManager.type.DEFAULT)
			  	&& ChartBoost.instance && GameKeys.GetLevelStars(LevelManager.instance.worldInfo[0].world_name,0) >0  ) {
			ChartBoost.instance.ShowInterstitial("main_menu");
		}
		
       // The star total is saved by LevelManager.UpdateGrid. A player with stars sees the settings
       // only if no scheme was ever chosen; one with none gets scheme 0 without a prompt.
       if (GameKeys.GetPlayerStars() > 0) {
         bool firstTime = GameKeys.NeverChoseControlScheme();
         if (firstTime) controlSettings.Show();
       } else {
         controlSettings.SelectScheme(0);
       }
    }
    
    void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)){ 
			Application.Quit();
		}
	}
    
    public void PlayGame() {
        LoadingManager.instance.StartLoading(gameplayScene);
    }
    
    public void ToggleSound() {
        // SetAudioOn returns the value now stored, and the icon and volume follow it.
        bool soundOn = GameKeys.SetAudioOn(!GameKeys.GetAudioOn());
        if (soundOn) {
            soundIcon.spriteName = sound_on;
            AudioListener.volume = 1;
        } else {
            soundIcon.spriteName = sound_off;
            AudioListener.volume = 0;
        }
    }
    
    public void ShowGameInfo() {
        PopupManager.instance.Show(Localization.instance.Get("game_title"), Localization.instance.Get("game_info"), Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.About, true, false);
    }
    
    public void ShowControlSettings() {
      controlSettings.Show();
    }
}
