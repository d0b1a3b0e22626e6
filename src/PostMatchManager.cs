/*
 * Fills the result screen after a match. It sets the title and share buttons by outcome, fills
 * three booster slots from shop items whose locTitleID matches the current level's boosters, then
 * writes time, best time, overall score and cash, and may open a banner. On completion it reveals
 * the earned star icons one after another. It depends on LevelManager.instance and
 * GameManager.instance already holding the level's data.
 */
using UnityEngine;

public class PostMatchManager : MonoBehaviour {
	public UILabel cashLabel;
	public UILabel scoreLabel;
	public UILabel totalCashLabel;
	public UILabel timeLabel;
	public UILabel bestTimeLabel;
	public ItemInfo[] items;
	public UISlicedSprite[] estrelas;
	public UILocalize title;
	public GameObject btnTwitter;
	public GameObject btnFacebook;
	public ShopManager shopManager;
	
	private ItemManager itemManager;
	private int totalStars;
	// Use this for initialization
	void Start () {
		itemManager = GameObject.FindObjectOfType( typeof(ItemManager) ) as ItemManager;
	}
	
	public void UpdatePostMatch(GameManager.PostMatchType type){
		
		if(type == GameManager.PostMatchType.FAILED){
			title.key = "level_failed";
			title.Localize();
			btnFacebook.SetActiveRecursively(false);
			btnTwitter.SetActiveRecursively(false);

		} else{

			title.key = "level_completed";
			title.Localize();
			btnFacebook.SetActiveRecursively(true);
			btnTwitter.SetActiveRecursively(true);
		}
		
		
		// Each shop item is checked against all three boosters; a match copies its fields into
		// that slot and refreshes it. A slot with no match keeps whatever it held before.
		foreach(ItemInfo itemInfo in shopManager.items){
			
			for( int i = 0; i < 3; i ++){
				if( LevelManager.instance.currentBoosters[i] == itemInfo.locTitleID){
					items[i].currencyType 	= itemInfo.currencyType;
					items[i].iapID 			= itemInfo.iapID;
					items[i].locDescriptionID = itemInfo.locDescriptionID;
					items[i].locTitleID 	= itemInfo.locTitleID;
					items[i].playerPrefID 	= itemInfo.playerPrefID;
					items[i].price 			= itemInfo.price;
					items[i].spriteName 	= itemInfo.spriteName;
					items[i].Atualize();
				}
				
			}
		}
		
		//UI stats
		timeLabel.text = GameManager.instance.GetLevelTime().ToString("0.00");
		// The bracketed hex codes change the label's colour before and after the word.
		bestTimeLabel.text = "[FFD200]" + Localization.instance.Get("best") + "[FFFFFF] " + GameManager.instance.GetLevelBestTime().ToString("0.00");
		scoreLabel.text = LevelManager.instance.overallScore.ToString();
        // The overall score is posted only when the plugin exists and the high-score dictionary
        // has entries.
        if (FacebookPlugin.instance && HighScore.highScoreDict.Count > 0) {
            FacebookPlugin.instance.PostHighScore(LevelManager.instance.overallScore);
        }
		
		cashLabel.text = GameManager.instance.cashCollected.ToString();
		totalCashLabel.text = GameKeys.GetPlayerCash().ToString();
		
		//Check if use MobClix Banner
		if( Constants.useBanners && MobClixPlugin.instance != null )
		{
			MobClixPlugin.instance.CreateBanner(15, true);		
		}

		//check for collected stars
		for( int s = 0; s < 3; s++)
		{
			// All stars are hidden first, so a failed match shows none and an earlier result is
			// not left on screen.
			estrelas[s].enabled = false;
		}
		
		if(type == GameManager.PostMatchType.COMPLETED){

			// With 2 stars, Star1 runs now and Star2 after 0.5 s; 3 stars add Star3 at 1 s. Invoke
			// finds these methods by name string.
			totalStars = GameManager.instance.GetLevelStars();

			if(totalStars >= 1){
				Star1();
			}
			if(totalStars >= 2){
				Invoke("Star2", 0.5f);
			}
			if(totalStars == 3){
				Invoke("Star3", 1.0f);
			}

			// Only for a world index of 0 or less and level 1.
			if (Constants.version != Constants.VERSION.NO_GIFTIZ && LevelManager.instance.selectedWorld <= 0 && LevelManager.instance.currentLevel < 2) {
				GiftizBinding.missionComplete();
			}
		}

	}
	
	/// <summary>
	/// Each StarN method shows icon N-1 and plays its Animation forward.
	/// </summary>
	void Star1()
	{
		estrelas[0].enabled = true;
		ActiveAnimation.Play( estrelas[0].GetComponent<Animation>(), AnimationOrTween.Direction.Forward );
	}
	
	void Star2()
	{
		estrelas[1].enabled = true;
		ActiveAnimation.Play( estrelas[1].GetComponent<Animation>(), AnimationOrTween.Direction.Forward );
	}
	
	void Star3()
	{
		estrelas[2].enabled = true;
		ActiveAnimation.Play( estrelas[2].GetComponent<Animation>(), AnimationOrTween.Direction.Forward );
	}
	
}
