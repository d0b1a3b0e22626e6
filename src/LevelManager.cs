/*
 * Parses one XML text asset per world into WorldInfo and Level records, keeps progress through
 * GameKeys, builds the main-menu map of world cards, and copies the chosen level's settings into
 * public fields that other scripts read. Awake makes the first instance a persistent singleton and
 * runs MountGrid, CalculateTotalScore and UpdateGrid in that order, because the later two index
 * worldInfo, which MountGrid fills. The grid is rebuilt each time the MainMenu scene loads again.
 * SelectWorld sets which world LoadLevelInfo and NextLevel read, so it has to be called before
 * them when the world changes.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	
	/// <summary>
	/// Only a starting value: LoadLevelInfo overwrites it with the loaded level's carlevel.
	/// </summary>
	public float carLevel = 50;
	
	/// <summary>
	/// Singleton set by the first Awake; any later copy destroys itself.
	/// </summary>
	public static LevelManager instance;
	
	/// <summary>
	/// Sum of positive star counts over all worlds, rebuilt by UpdateGrid, compared against each
	/// world's priceStars and saved with GameKeys.SetPlayerStars.
	/// </summary>
	private int playerStars;
			
	/// <summary>
	/// One XML asset per world; index j here is also worldInfo[j] and cards[j].
	/// </summary>
	public TextAsset[] worlds;
	public int selectedWorld;
	public string currentWorldName;
	public int currentLevel;
	public float distanceTarget;
	/// <summary>
	/// Text form of the level's time[0], the same value the finish_in hint shows.
	/// </summary>
	public string timeLimit;
	public float cashChance;
	public float powerupChance;
	
	public int currentSkybox;
	public float obstacleChance;
	public int currentRegion;
	public int currentMusic;
	
	
	public int overallScore;
	
	public int[] possibleConnections;
	/// <summary>
	/// The loaded level's three time thresholds, copied from Level.time by LoadLevelInfo.
	/// </summary>
	public float[] currentTimes;
	
	/// <summary>
	/// One card per world, in worldInfo order, rebuilt by each UpdateGrid.
	/// </summary>
	public List<Transform> cards;
	public Transform template;
	public Transform templateBuyAllCities;
	
	/// <summary>
	/// Button object of the level card that UpdateGrid highlighted as the one to play.
	/// </summary>
	public GameObject lastStage;
	
	/// <summary>
	/// Index of the world card that UpdateGrid selected.
	/// </summary>
	public int mapIndex = 0; 
	
	public Transform grid;
	public string[] currentBoosters;


	public WorldInfo[] worldInfo;
	
	/// <summary>
	/// MainMenu shows its interstitial only when this is DEFAULT.
	/// </summary>
	public type storeType;

	public enum type { MAP, CHAR, DEFAULT };
	
	
	/// <summary>
	/// Parsed settings of one level; MountGrid always gives time and boosters exactly three
	/// entries.
	/// </summary>
	public struct Level {
		public float distance;
		public float[] time; 
		public string[] boosters;
		public string initialtrack;
		public string validconnections;
		public float carlevel;
		public float powerupChance;
		public float cashChance;
		public float obstacleChance;
		public int skybox;
		public int region;
		public int music;
	}
	
	/// <summary>
	/// Parsed settings of one world; levels holds the level1..level10 nodes that were present, in
	/// that order.
	/// </summary>
	public struct WorldInfo 
	{
		public string world_name;
		public string sprite;
		public float price;
		public int priceStars;
		public string iapIndex;
		public string characterUnlock;
		
		public List<Level> levels;
		
	}
	
	void Awake() {
		if (instance == null) { 
			instance = this;
			DontDestroyOnLoad(gameObject);	
			// Allocated before MountGrid, which writes into it by index.
			worldInfo =  new WorldInfo[ worlds.Length];
			MountGrid();
			
			CalculateTotalScore();
			UpdateGrid();
			
			
			
		} else {
			Destroy(gameObject);
		}
	}
	
	void OnLevelWasLoaded(int level){
		// The singleton survives scene loads, so its cards are rebuilt in each new MainMenu scene;
		// the instance check limits this to the singleton.
		if(Application.loadedLevelName == "MainMenu" && instance == this) {
			UpdateGrid();
		}
	}


	/// <summary>
	/// level is 1-based: level 3 reads levels[2], so 0 or a value above the level count throws. The
	/// last world and level and the track data are saved to GameKeys before the fields are filled.
	/// </summary>
	public void LoadLevelInfo(int level){
		GameKeys.SetLastLevel(level);
		GameKeys.SetLastWorld(worldInfo[selectedWorld].world_name);
		
		GameKeys.SetInitialTrack(worldInfo[selectedWorld].levels[level-1].initialtrack);
		GameKeys.SetValidConnections(worldInfo[selectedWorld].levels[level-1].validconnections);
		
		
		carLevel = worldInfo[selectedWorld].levels[level-1].carlevel;
		currentLevel = level;
		distanceTarget = worldInfo[selectedWorld].levels[level-1].distance;
		timeLimit = worldInfo[selectedWorld].levels[level-1].time[0].ToString();
		currentWorldName = worldInfo[selectedWorld].world_name;
		cashChance = worldInfo[selectedWorld].levels[level-1].cashChance;
		powerupChance = worldInfo[selectedWorld].levels[level-1].powerupChance;
		
		
		currentSkybox =  worldInfo[selectedWorld].levels[level-1].skybox;
		obstacleChance = worldInfo[selectedWorld].levels[level-1].obstacleChance;
		currentRegion = worldInfo[selectedWorld].levels[level-1].region;
		currentMusic = worldInfo[selectedWorld].levels[level-1].music;
		
		
		// New arrays each call, so arrays from an earlier level that other scripts still hold are
		// not changed.
		currentBoosters = new string[3];
		currentTimes = new float[3];
		
		for(int i=0; i< 3; i++){
			currentBoosters[i] = worldInfo[selectedWorld].levels[level-1].boosters[i].ToString();
			currentTimes[i] = worldInfo[selectedWorld].levels[level-1].time[i];
		}
			
	}
	
	
	
	/// <summary>
	/// i is the world index and t is its card. The world is marked enabled and level index 0 gets
	/// stars -1, which the grid code reads as unlocked but not played. The card is then unlocked
	/// and its first level is shown as selected, with star icons hidden. No currency is handled
	/// here.
	/// </summary>
	public void BuyWorld(int i, GameObject t){
		
		LevelInfo  li =  t.GetComponent<LevelInfo>();
					
		GameKeys.SetEnabledWord(this.worldInfo[i].world_name,1);
		GameKeys.SetLevelStars(this.worldInfo[i].world_name,0,-1);
		
		li.stages.SetActiveRecursively(true);
		li.imgLock.enabled = false;
		
		li.btnBuy.SetActiveRecursively(false);		
		li.labelUnlok.enabled = false;
		li.levelTime.enabled = true;
		Localization loc = Localization.instance;
		// The hint uses the first level's time[0], as for an unplayed level in UpdateGrid.
		li.levelTime.text = string.Format(loc.Get("finish_in"), this.worldInfo[ i].levels[0].time[0].ToString());
	
	  						
		li.levels[0].labelLevel.text = "1";
						
		li.levels[0].stars[0].enabled = false;
		li.levels[0].stars[1].enabled = false;
		li.levels[0].stars[2].enabled = false;
						
		li.levels[0].GetComponent<BoxCollider>().enabled = true;
							
		UIImageButton imgbtnLevel =  li.levels[0].GetComponent<UIImageButton>();
		li.levels[0].level = 1;
		imgbtnLevel.normalSprite = "levelcard_selected_bg";
		imgbtnLevel.hoverSprite = "levelcard_selected_bg";
		imgbtnLevel.pressedSprite = "levelcard_selected_bg";
		imgbtnLevel.GetComponentInChildren<UISprite>().spriteName = "levelcard_selected_bg";
		
	}
	
	
	
	/// <summary>
	/// For each asset, loads the XML and reads the root world node. A missing required child makes
	/// SelectSingleNode return null, and reading its InnerText then throws. Float values are parsed
	/// with the invariant culture, so "1.5" reads the same on any device locale.
	/// </summary>
	void MountGrid (){
		
			for(int j =0; j < worlds.Length; j++){
			var doc = new XmlDocument();
			var stream = new System.IO.MemoryStream(worlds[j].bytes);
			var reader = new XmlTextReader(stream);
			doc.Load(reader);	
			XmlNode wor = doc.SelectSingleNode("world");
				
		    worldInfo[j].world_name = wor.SelectSingleNode("name").InnerText;
		    worldInfo[j].sprite = wor.SelectSingleNode("sprite").InnerText;
            if ( !Constants.cities_unlock_cash_only) {
                worldInfo[j].price = Convert.ToSingle(wor.SelectSingleNode("price").InnerText, CultureInfo.InvariantCulture);
            }
            else {
                // In cash-only mode the price is scaled, for example 100 with a multiplier of 2
                // becomes 200.
                worldInfo[j].price = Convert.ToSingle(wor.SelectSingleNode("price").InnerText, CultureInfo.InvariantCulture) * Constants.price_multiplier;
            }
		    worldInfo[j].priceStars = Convert.ToInt32(wor.SelectSingleNode("price_stars").InnerText);
            if (wor.SelectSingleNode("iap_index") != null) {
                worldInfo[j].iapIndex = wor.SelectSingleNode("iap_index").InnerText.Trim();
                // After trimming, a value of one character or less counts as no IAP index.
                if (worldInfo[j].iapIndex.Length <= 1) worldInfo[j].iapIndex = string.Empty;
            }
            else {
                worldInfo[j].iapIndex = string.Empty;
            }
            if (wor.SelectSingleNode("unlock_character") != null) {
                worldInfo[j].characterUnlock = wor.SelectSingleNode("unlock_character").InnerText.Trim();
                if (worldInfo[j].characterUnlock.Length < 1) worldInfo[j].characterUnlock = string.Empty;
            }
            else {
                worldInfo[j].characterUnlock = string.Empty;
            }
		    worldInfo[j].levels = new List<Level>();

			
			// Only level1 to level10 are looked up. A missing node is skipped and later levels
			// move down: level1 and level3 alone end up at list indices 0 and 1.
			for(int i = 0; i < 10; i++){ 
				XmlNode lev = wor.SelectSingleNode("level"+(i+1));
				
			if(lev != null){
					
					Level level = new Level();

					level.initialtrack =		 lev.SelectSingleNode("initialtrack").InnerText;
					level.validconnections =	 lev.SelectSingleNode("validconnections").InnerText;
					level.carlevel = 			 Convert.ToSingle(lev.SelectSingleNode("carlevel").InnerText, CultureInfo.InvariantCulture);
					level.distance =			 Convert.ToSingle(lev.SelectSingleNode("distance").InnerText, CultureInfo.InvariantCulture);
					level.powerupChance =		 Convert.ToSingle(lev.SelectSingleNode("powerupchance").InnerText, CultureInfo.InvariantCulture);
					level.cashChance =			 Convert.ToSingle(lev.SelectSingleNode("cashchance").InnerText, CultureInfo.InvariantCulture);
					level.skybox =		 	     Convert.ToInt32(lev.SelectSingleNode("skybox").InnerText);
					level.region = 		 		 Convert.ToInt32(lev.SelectSingleNode("region").InnerText);
					level.obstacleChance = 		 Convert.ToSingle(lev.SelectSingleNode("obstaclechance").InnerText, CultureInfo.InvariantCulture);
					level.music =				 Convert.ToInt32(lev.SelectSingleNode("music").InnerText);
					
							
					// Both are comma lists of which only the first three entries are used; fewer
					// than three throws. "10,20,30" gives time {10,20,30}. Booster entries are not
					// trimmed, so "a, b" keeps the space before b.
					string[] timeString = lev.SelectSingleNode("time").InnerText.Split(',');
					string[] boosters = lev.SelectSingleNode("level_boosters").InnerText.Split(',');
		
					level.time =  new float[3];
					level.boosters  =  new string[3];
					for(int b=0; b < 3; b++){
	 					level.time[b] = Convert.ToSingle(timeString[b], CultureInfo.InvariantCulture);
	 					level.boosters[b] = boosters[b];
					}
							
					worldInfo[j].levels.Add(level);
				}
			}
			
			// Runs in the first world's iteration only on a first launch, because SetFirstPlay(1)
			// stops it for later worlds. It enables that world, makes it the last-played world at
			// level 1, and grants 3 nitro and 2 extra-time items.
			if (GameKeys.GetFirstPlay() == 0) {
				GameKeys.SetEnabledWord( worldInfo[j].world_name, 1);
				GameKeys.SetLevelStars(worldInfo[j].world_name, 1, -1);
				GameKeys.SetFirstPlay(1);
				GameKeys.SetLastWorld(worldInfo[j].world_name);
				GameKeys.SetLastLevel(1);				
				GameKeys.SetItemAmount(GameKeys.ITEM_NITRO, 3, true);
				GameKeys.SetItemAmount(GameKeys.ITEM_EXTRA_TIME, 2, true);
			}
       	}

      
	}
	
	/// <summary>
	/// The hint uses the last-played level, capped to the world's level count: a last level of 7 in
	/// a 5-level world uses index 4. Stars -1 show finish_in with time[0], 0 to 2 show for_3_stars
	/// with time[2], 3 shows have_3_stars. The card's Start is then run again.
	/// </summary>
	public void UpdateLabels(){
	
		// Needs a GridMaps object in the loaded scene.
		grid = GameObject.Find("GridMaps").transform;
		Localization loc = Localization.instance;
		
		foreach(LevelInfo li in grid.GetComponentsInChildren<LevelInfo>()){
			int levelNum = GameKeys.GetLastLevel();
			if(levelNum > this.worldInfo[li.world].levels.Count ) levelNum = this.worldInfo[li.world].levels.Count;
			if(GameKeys.GetLevelStars(li.worldName, levelNum-1) == -1) 
				li.levelTime.text = string.Format(loc.Get("finish_in"), this.worldInfo[ li.world ].levels[levelNum-1].time[0].ToString());
			else if(GameKeys.GetLevelStars(li.worldName, levelNum-1) < 3)
                li.levelTime.text = string.Format(loc.Get("for_3_stars"), this.worldInfo[li.world].levels[levelNum-1].time[2].ToString());
        
            else
              	li.levelTime.text = loc.Get("have_3_stars");
              	
          	li.Start();
		}
	}
	
			
	/// <summary>
	/// Two passes. The first creates a card per world from template, adds up stars and sets up each
	/// reachable level button. The second finds the last-played level, selects its world, or the
	/// next one after a finished final level, loads that level's info, dims every card but one and
	/// sets its time hint. Cards are then laid out and the star total saved.
	/// </summary>
	void UpdateGrid(){
		if (Constants.businessModel == Constants.BUSINESS_MODEL.DEMO) GameKeys.SetLastWorld(this.worldInfo[0].world_name);
		grid = GameObject.Find("GridMaps").transform;
		Localization loc = Localization.instance;
		
		// Only the list is cleared; the card objects were children of the previous scene's grid.
		cards.Clear();
		
		playerStars=0;
		for(int j = 0; j < worldInfo.Length; j ++){
		
	  		
  		
	  		Transform newCard = GameObject.Instantiate(template, this.transform.position, Quaternion.identity) as Transform;
	  		
	  		cards.Add(newCard);
	  		
	  		newCard.name = "stage" + j.ToString();
	  		
	  		newCard.parent = grid;
	  		
	  		LevelInfo li = newCard.GetComponent<LevelInfo>();
	  		li.worldName = worldInfo[j].world_name;
	  		li.levelName.GetComponent<UILocalize>().key =  worldInfo[j].world_name ;
	  		li.levelName.GetComponent<UILocalize>().Localize();
	  		li.world = j;
	  		li.levelImage.spriteName =  worldInfo[j].sprite;
	  		
	  		li.totalStars = 0;
	  		// In DEMO only the first total_demo_levels levels of each world count. Stars 0 and -1
	  		// add nothing. The label is only written once a positive count is found, against a
	  		// maximum of 30 (10 levels with 3 stars each).
	  		for (int k = 0; k < (Constants.businessModel == Constants.BUSINESS_MODEL.DEMO ? Constants.total_demo_levels : this.worldInfo[j].levels.Count); k++) {
	  			int stars = GameKeys.GetLevelStars( worldInfo[j].world_name, k);
				if(stars != 0) {
	  				if(stars > 0){
	  					li.totalStars += stars;
	  					li.labelTotalStars.text =   li.totalStars.ToString() +"/30";
	  				}
	  			}
		  	}
		  	
		  	playerStars +=  li.totalStars;
		  		
		  	for( int actualLevel =0; actualLevel < worldInfo[j].levels.Count; actualLevel++) {
				int stars = GameKeys.GetLevelStars( worldInfo[j].world_name, actualLevel ) ;
				// Any nonzero value, -1 or 1 to 3, makes the level playable; -1 leaves the
				// template's star icons as they are.
				if(stars != 0){
		  
		  			li.levels[actualLevel].labelLevel.text = (actualLevel+1).ToString() ;
		  
		  			li.levels[actualLevel].GetComponent<BoxCollider>().enabled = true;
		  			UIImageButton imgbtnLevel =  li.levels[actualLevel].GetComponent<UIImageButton>();
		  			imgbtnLevel.normalSprite = "levelcard_bg";
		  			imgbtnLevel.hoverSprite = "levelcard_selected_bg";
		  			imgbtnLevel.pressedSprite = "levelcard_selected_bg";
		  			imgbtnLevel.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_bg";

		  			if (stars == 1) {
		  				li.levels[actualLevel].stars[0].enabled = true;
		  				li.levels[actualLevel].stars[1].enabled = false;
		  				li.levels[actualLevel].stars[2].enabled = false;
		  	
		  			} else if (stars == 2) {
		  				li.levels[actualLevel].stars[0].enabled = true;
		  				li.levels[actualLevel].stars[1].enabled = true;
		  				li.levels[actualLevel].stars[2].enabled = false;
		  	
		  			} else if (stars == 3) {
		  				li.levels[actualLevel].stars[0].enabled = true;
		  				li.levels[actualLevel].stars[1].enabled = true;
		  				li.levels[actualLevel].stars[2].enabled = true;
		  	
		  			}
		  
				}  

				// An enabled world hides its lock and buy button; any other world has its stages
				// hidden.
				if(GameKeys.GetEnabledWord(worldInfo[j].world_name) != 0){

					li.imgLock.enabled = false;
		  			li.btnBuy.SetActiveRecursively(false);
		  			li.labelUnlok.enabled = false;
		  			li.levelTime.enabled = true;
		  				
		  		} else{
		  			li.stages.SetActiveRecursively(false);
		  		}
			}
	  	}
	  		
	  	
	  		
	  	for(int j =0; j<worldInfo.Length; j++){
	  	 	
	  		LevelInfo lin =  cards[j].GetComponent<LevelInfo>();
	  		
	  		
			for( int actualLevel =0; actualLevel<worldInfo[j].levels.Count; actualLevel++){
		  		// Unlock by stars: outside DEMO and cash-only mode, a world with a star price that
		  		// the player's total meets and that is not yet enabled is enabled. For example
		  		// priceStars 20 with 24 stars unlocks it.
		  		if (Constants.businessModel != Constants.BUSINESS_MODEL.DEMO && worldInfo[j].priceStars > 0 && playerStars >= worldInfo[j].priceStars && GameKeys.GetEnabledWord(worldInfo[j].world_name) == 0 && !Constants.cities_unlock_cash_only) {
			 		lin.EnabledWorld();
		 			}
		 			UIImageButton imgbtnLevel =  lin.levels[actualLevel].GetComponent<UIImageButton>();
	 			
		 		int level = GameKeys.GetLastLevel();
		 		// Capped like UpdateLabels: a last level of 12 in a 10-level world becomes 10.
		 		if(level > this.worldInfo[j].levels.Count ) level = this.worldInfo[j].levels.Count;
				// Only the button matching the last world and last level enters this branch, and
				// that branch drives the selection.
				if(worldInfo[j].world_name == GameKeys.GetLastWorld() && actualLevel+1 == level ){
		 			
		 			imgbtnLevel.normalSprite = "levelcard_selected_bg";
		 			imgbtnLevel.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_selected_bg";
		 			
		 			if (Constants.businessModel == Constants.BUSINESS_MODEL.DEMO) {
		 				level = Mathf.Clamp(level, 0, Constants.total_demo_levels);
		 			}
		 			
		 			if(j < this.worldInfo.Length){
		 	  			// After the final level of a world, if the next world is enabled and the
		 	  			// loaded level is also that final one, the highlight moves to the next
		 	  			// world's first level and level is reset to 1 for LoadLevelInfo. Outside
		 	  			// DEMO, selectedWorld moves to that world as well.
		 	  			if(level == this.worldInfo[j].levels.Count){
		 	  				if(j < this.worldInfo.Length-1  && GameKeys.GetEnabledWord(this.worldInfo[j+1].world_name) == 1 && this.currentLevel == this.worldInfo[j].levels.Count){  
		 	  					Debug.Log("LAST LEVEL "+ level);
		 	  					if (Constants.businessModel != Constants.BUSINESS_MODEL.DEMO) {
									this.SelectWorld(lin.world + 1);
									mapIndex = j + 1;
		 	  					}
		 	  					UIImageButton imgbtnLevel2 =  cards[j+1].GetComponent<LevelInfo>().levels[0].GetComponent<UIImageButton>();
			 		 			imgbtnLevel2.normalSprite = "levelcard_selected_bg";
			 		 			imgbtnLevel2.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_selected_bg";
			 		 			
			 		 			imgbtnLevel.normalSprite = "levelcard_bg";
			 		 			imgbtnLevel.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_bg";
			 		 			
			 		 			Debug.Log("ENTROU AQUI");
			 		 			
			 		 			lastStage =  imgbtnLevel2.gameObject;
			 		 			level=1;
						  } else if (Constants.businessModel != Constants.BUSINESS_MODEL.DEMO || level <= Constants.total_demo_levels) {
							this.SelectWorld(lin.world);
							mapIndex = j;
							lastStage =  imgbtnLevel.gameObject;
						  }					
					} else if (Constants.businessModel != Constants.BUSINESS_MODEL.DEMO || level <= Constants.total_demo_levels) {
						this.SelectWorld(lin.world);
						mapIndex = j;
						lastStage =  imgbtnLevel.gameObject;
					}
		 	  	} else if (Constants.businessModel != Constants.BUSINESS_MODEL.DEMO || level <= Constants.total_demo_levels) {
		 	  		this.SelectWorld(lin.world);
					mapIndex = j;
					lastStage =  imgbtnLevel.gameObject;
				}
				// Still inside the branch above, so this runs only for the last-played level of the
				// last-played world.
				LoadLevelInfo(level);
				// DontRequireReceiver lets the call go through even if nothing on the grid handles
				// Check.
				grid.SendMessage("Check", SendMessageOptions.DontRequireReceiver);
				
				
				
				// Every card is dimmed first, then card j, the last-played world's card, is
				// restored to full alpha below.
				foreach(Transform card in cards)
				{
					LevelInfo levelInfo = card.GetComponent<LevelInfo>();									
					levelInfo.blackPanel.enabled = true;
					levelInfo.levelName.alpha = 0.5f;
					levelInfo.levelTime.alpha = 0.5f;
					levelInfo.labelUnlok.alpha = 0.5f;
					
					
					UILabel label = levelInfo.btnBuy.GetComponentInChildren<UILabel>();
					if ( label != null)
					{						
						label.alpha = 0.5f;
					}
				}
				
				LevelInfo levelCard = cards[j].GetComponent<LevelInfo>() ;		
				levelCard.blackPanel.enabled = false;
				levelCard.levelName.alpha = 1;
				levelCard.levelTime.alpha = 1;
				levelCard.labelUnlok.alpha = 1;
				
				UILabel levelLabel = levelCard.btnBuy.GetComponentInChildren<UILabel>();
				if ( levelLabel != null)
					{						
						levelLabel.alpha = 1;
					}
				
				// The time hint is for that last-played level.
				int currentStars = GameKeys.GetLevelStars(worldInfo[j].world_name, actualLevel);
		  		// Same three hint tiers as UpdateLabels, for actualLevel rather than the possibly
		  		// reset level.
		  		if( currentStars == -1){
		 			lin.levelTime.text = string.Format(loc.Get("finish_in"), this.worldInfo[j].levels[actualLevel].time[0].ToString());
				}else if(currentStars < 3 ){
		    		lin.levelTime.text = string.Format(loc.Get("for_3_stars"), this.worldInfo[j].levels[actualLevel].time[2].ToString());
				}else{
		    		lin.levelTime.text = loc.Get("have_3_stars");
				}
				}
			}
		}
	  	
	  	// Laid out once, after every card has been parented to the grid.
	  	grid.GetComponent<UIGrid>().Reposition();
	  	
	  	// MainMenu reads this total to decide on the control-scheme prompt.
	  	GameKeys.SetPlayerStars( playerStars );
		
	}
	
	
	/// <summary>
	/// Only stores the index; LoadLevelInfo and NextLevel read it later.
	/// </summary>
	public void SelectWorld(int world){

		selectedWorld = world;
		
	}
	
	
	/// <summary>
	/// Loads the level after currentLevel (1-based, from LoadLevelInfo).
	/// Returns false past the last one.
	/// </summary>
	public bool NextLevel(){
		// With 10 levels and currentLevel 10 this is false and nothing is loaded.
		if(currentLevel < worldInfo[selectedWorld].levels.Count){
			LoadLevelInfo(currentLevel + 1);
		
			print(currentWorldName +" - "+currentLevel);
            return true;
		}
        else {
            return false;
        }

	}
	
        /// <summary>
        /// Each key is the world name followed by the 0-based level index, so level index 2 of
        /// world "W" reads "W2".
        /// </summary>
        public void CalculateTotalScore() {
            int score = 0;
            for (int i = 0; i < worldInfo.Length; i++) {
              for( int j = 0; j < worldInfo[i].levels.Count; j++){
                  score += GameKeys.GetLevelScore(worldInfo[i].world_name + j);
              }
          }
          overallScore = score;
        }
	/// <summary>
	/// Starts at 1, so the first card is left as it is; cards must already have been built by
	/// UpdateGrid.
	/// </summary>
	public void EnableWorlds(){
		for(int i = 1; i < cards.Count; i ++){
            cards[i].GetComponent<LevelInfo>().EnabledWorld();
		}
    }
}
