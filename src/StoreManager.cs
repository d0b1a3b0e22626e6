/*
 * Drives the main-menu store screen: a rotating 3D carousel of rider/bike prefabs, a map view and
 * an items list, with the layout chosen by LevelManager.instance.storeType (CHAR for the garage,
 * otherwise the map view). StartStore clones the character prefabs once, puts only the current one
 * on the display pivot and parks the rest far off-screen, then arranges panels for the active
 * view. CharacterNext and CharacterBack cycle current_character with wraparound and hand owned or
 * free bikes to SelectCharacter, which selects, buys or shows a not-enough-cash popup, then saves
 * the index and picks two other random riders. Most panels are hidden by moving them to
 * character_dispose_position, and BackHome restores the main menu. UpdateBanners shows the buy-all
 * offers only under the Google Play business model.
 */
using UnityEngine;

public class StoreManager : MonoBehaviour
{
	/// <summary>
	/// Singleton set in Awake and cleared in OnDestroy; the layer loops in Next and StartStore read
	/// charactersDisplay through it.
	/// </summary>
	public static StoreManager instance;

	public UIPanel panelCharacters;
	public UIPanel panelFriends;
	public UIPanel storePanel;
	public UIPanel mapPanel;
	public UIPanel gridMaps;

	public UIPanel itemsPanel;
	public UIGrid friendsGrid;
	public MainMenu mainMenu;
	
	/// <summary>
	/// Holds prefab references until StartStore runs; each slot is then replaced by its
	/// instantiated clone, so afterwards the entries are scene objects.
	/// </summary>
	public CharacterInfo[] charactersDisplay;

	public Transform characterDisplayPivot;
	public UILocalize characterSelectionName;
	public UILabel characterSelectionText;
	public UISprite characterSelectionCashIcon;
	public UILabel playerCash;

	/// <summary>
	/// Index into charactersDisplay; loaded from PlayerPrefs in StartStore and kept in range by the
	/// wraparound in CharacterNext and CharacterBack.
	/// </summary>
	public int current_character = 0;

	public Camera camera3D;
	public Transform planeMoto;
	public Transform planeMapa;

	public UIScrollBar scroll;

	public GameObject requestPanel;
	
	/// <summary>
	/// Captured in Start before StartStore can move the map panel; StartStore's map branch puts the
	/// panel back here.
	/// </summary>
	private Vector3 mapPosition;
	/// <summary>
	/// Captured in Start; BackHome returns the main menu here after StartStore parked it
	/// off-screen.
	/// </summary>
	private Vector3 mainMenuPosition;
	
	/// <summary>
	/// Degrees per second about the up axis, applied in Update; 12 gives one full turn every 30
	/// seconds.
	/// </summary>
	private float displayRotationSpeed = 12.0f;
	
	/// <summary>
	/// Off-screen parking spot; panels and idle characters moved here stay active but out of view.
	/// </summary>
	private Vector3 character_dispose_position = new Vector3(0, -5000, -5000);

	public GameObject baseSelection;
	public GameObject characterBorders;
	public UISprite[] imgLock;
	public UILabel labelLock;
	public UILabel labelButtonLock;
	public UILabel labelStars;

    public GameObject bannerAllCities;
    public GameObject bannerAllBikes;

	/// <summary>
	/// Guards StartStore's one-time cloning; without it a second call would instantiate the array
	/// entries again.
	/// </summary>
	private bool m_initialized = false;
	
    public GameObject splashGroup;

	public AudioClip[] audioClips;

	public GameObject scrollItens;
	public GameObject scrollFriends;
	
	public GameObject freeCashButton;
	
	public GameObject itemsGrid;
	
	private void Awake()
	{
		// The first StoreManager becomes the instance; any later one destroys its own GameObject.
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}

		if(freeCashButton)
		{
			// The free-cash button is hidden for VERSION_4 builds or once the rate-this-game flag
			// is stored as 1.
			if(Constants.version == Constants.VERSION.VERSION_4 
				|| PlayerPrefs.GetInt(GameKeys.RATE_THIS_GAME, 0) == 1)
			{
				freeCashButton.SetActiveRecursively(false);
			}
		}
	}

	private void OnDestroy()
	{
		// Only the registered instance clears the field, so a destroyed duplicate does not null
		// out the live one.
		if(instance == this)
		{
			instance = null;
		}
	}

	public void UpdateLabelStars()
	{
		// Shows earned stars over the total, for example 7 earned against 30 gives "7/30".
		labelStars.text = GameKeys.GetPlayerStars() + "/" + GameKeys.GAME_STARS;
	}

	/// <summary>
	/// Acts as a play button in the CHAR view, starting the game only for an owned or free bike; in
	/// any other view it opens the character view if the current world is enabled, otherwise it
	/// shows the locked popup.
	/// </summary>
	public void Next()
	{
		if(LevelManager.instance.storeType == LevelManager.type.CHAR)
		{
			scrollItens.SetActiveRecursively(true);
			scrollFriends.SetActiveRecursively(false);
			
			// audioClips[0] sounds here and audioClips[1] on the switch below, so the array needs
			// at least two clips.
			audio.clip = audioClips[0];
			audio.Play();
			
			// A price of 0 counts as owned even when no purchase was recorded.
			if(GameKeys.HaveCharacter(charactersDisplay[current_character].prefabName) 
				|| charactersDisplay[current_character].price == 0)
			{
				mainMenu.PlayGame();
				EnableLockSprite(false);
			}
			else
			{
				PopupManager.instance.Show(Localization.instance.Get("character_popup_title"),
				                           Localization.instance.Get("character_popup_detail"),
				                           Localization.instance.Get("ok")
				                           ,string.Empty,
				                           PopupManager.PopupLayout.Information,
				                           true, false);
				EnableLockSprite(true);
			}
		}
		else
		{
			// GetEnabledWord returns 0 for a world that is still locked.
			if(GameKeys.GetEnabledWord(LevelManager.instance.currentWorldName) == 0) // blocked
			{
				Debug.Log(LevelManager.instance.currentWorldName);
				PopupManager.instance.Show( Localization.instance.Get("character_popup_title"),
					                       	Localization.instance.Get("character_popup_detail"),
					                       	Localization.instance.Get("ok")
					                       ,string.Empty,
					                       	PopupManager.PopupLayout.Information,
					                       	true, false );
			}
			else // make visible
			{
				audio.clip = audioClips[1];
				audio.Play();
	
				scrollItens.SetActiveRecursively(true);
				scrollFriends.SetActiveRecursively(false);
				
				panelCharacters.enabled = true;
				panelCharacters.gameObject.SetActiveRecursively(true);
				characterBorders.SetActiveRecursively(true);
				
				itemsPanel.enabled = true;
				itemsGrid.SetActiveRecursively(true);
				
				ItemInfo[] itens = itemsGrid.GetComponentsInChildren<ItemInfo>();
				// Only the nitro entries in the items grid are refreshed through Atualize.
				foreach (ItemInfo prefab in itens) 
				{
					if(prefab.locTitleID == GameKeys.ITEM_NITRO)
					{
						prefab.Atualize();
					}
				}
				
				UIDraggablePanel draggablePanel = itemsPanel.GetComponent<UIDraggablePanel>();
				draggablePanel.enabled = true;
				// Gives the draggable items panel a tiny vertical momentum; StartStore's CHAR
				// branch does the same.
				draggablePanel.currentMomentum = new Vector2(0f, 0.001f);
				
				// Set before UpdateBanners so that call runs the bike check and skips the city
				// check.
				LevelManager.instance.storeType = LevelManager.type.CHAR;

				foreach (CharacterInfo character in StoreManager.instance.charactersDisplay) 
				{
					foreach (Transform child in character.GetComponentsInChildren<Transform>())
					{
						// Puts every character on the Default layer; StartStore's map branch moves
						// them to "2D GUI" instead.
						child.gameObject.layer = LayerMask.NameToLayer("Default");
					}
				}
				
				planeMapa.renderer.enabled = false;
				planeMoto.renderer.enabled = true;
				// The friends, request and map panels are parked rather than deactivated, matching
				// StartStore's CHAR branch.
				panelFriends.transform.localPosition = character_dispose_position;
				requestPanel.transform.localPosition = character_dispose_position;
				panelFriends.enabled = false;
				mapPanel.enabled = false;
				gridMaps.enabled = false;
				mapPanel.cachedTransform.localPosition = character_dispose_position;
				
				bannerAllCities.SetActiveRecursively(false);
				
				UpdateBanners();
			}
		}
	}

	private void Start()
	{
		// Only the MainMenu scene sets up the store; any other scene disables the panels and hides
		// both banners.
		if(Application.loadedLevelName == "MainMenu")
		{
			// Called by name after 0.1 seconds, so renaming AjustFriends means changing this
			// string too.
			Invoke("AjustFriends", 0.1f);
	        mapPosition = mapPanel.cachedTransform.localPosition;
	        mainMenuPosition = mainMenu.transform.localPosition;
			storePanel.enabled = true;
	        // Any storeType other than DEFAULT opens the store immediately; DEFAULT shows the
	        // splash instead.
	        if (LevelManager.instance.storeType != LevelManager.type.DEFAULT)
	        {
		        panelFriends.transform.localPosition = character_dispose_position;
		        StartStore();
	            storePanel.cachedTransform.localPosition = new Vector3(0,0,0);
	        }
			else{
				if(splashGroup != null)
				{
					splashGroup.SetActiveRecursively(true);
				}
			}
			UpdateBanners();
		}
		else
		{
			panelFriends.enabled = false;
			// In non-menu scenes the items panel is pushed far out of view instead of being
			// deactivated.
			itemsPanel.transform.localPosition = new Vector3(-50000, 500000, 50000);
			storePanel.enabled = false;
			
			bannerAllBikes.SetActiveRecursively(false);
			bannerAllCities.SetActiveRecursively(false);
		}
		
		// BANNER DEL
		bannerAllBikes.SetActiveRecursively(false);
	}
	
	public void UpdateBanners()
	{
		// Under any other business model both banners stay hidden.
		if(Constants.businessModel == Constants.BUSINESS_MODEL.GOOGLE_PLAY)
		{
			if(GameKeys.HaveAllMaps())
			{
				bannerAllCities.SetActiveRecursively(false);
			}
			else
			{
				bool lockedCity = false;
				
				// The city check only runs in the MAP or DEFAULT views, and the bike check only
				// in CHAR. In any other view the banner is hidden even when items are missing.
				if(LevelManager.instance.storeType == LevelManager.type.MAP
					|| LevelManager.instance.storeType == LevelManager.type.DEFAULT)
				{
					// The loop starts at 1, so world 0 never counts as locked.
					for(int i=1; i < LevelManager.instance.worldInfo.Length; i++)
					{
						if(GameKeys.GetEnabledWord(LevelManager.instance.worldInfo[i].world_name) == 0)
						{
							lockedCity = true;
							break;
						}
					}
				}
				
				if(lockedCity)
				{
					bannerAllCities.SetActiveRecursively(true);
				}
				else
				{
					bannerAllCities.SetActiveRecursively(false);
				}
			}
			
			if(GameKeys.HaveAllBikes())
			{
				bannerAllBikes.SetActiveRecursively(false);
			}
			else
			{
				bool lockedBike = false;
				
				if(LevelManager.instance.storeType == LevelManager.type.CHAR)
				{
					// As with worlds, entry 0 is skipped, so only bikes from index 1 up can show
					// the banner.
					for(int i=1; i < charactersDisplay.Length; i++)
					{
						if(!GameKeys.HaveCharacter(charactersDisplay[i].prefabName))
						{
							lockedBike = true;
							break;
						}
					}
				}
				
				if(lockedBike)
				{
					bannerAllBikes.SetActiveRecursively(true);
				}
				else
				{
					bannerAllBikes.SetActiveRecursively(false);
				}
			}
		}
		else
		{
			bannerAllBikes.SetActiveRecursively(false);
			bannerAllCities.SetActiveRecursively(false);
		}
	}

	private void AjustFriends()
	{
		scroll.scrollValue = 0.012f;
	}

	/// <summary>
	/// Safe to call repeatedly: the cloning block runs once, while the view layout, cash, button
	/// text and stars are refreshed on every call.
	/// </summary>
	public void StartStore()
	{
		if(!m_initialized)
		{
			// get selected character
	        if(Constants.businessModel != Constants.BUSINESS_MODEL.NEXTEL)
			{
				// PlayerPrefs returns 0 when nothing is saved; the stored index must lie within
				// charactersDisplay, since it is used directly as an index.
				current_character = PlayerPrefs.GetInt(GameKeys.SELECTED_CHARACTER_INDEX);
			}
	        else
			{
				// This branch forces index 0 and calls SelectCharacter before cloning, so it reads
				// the prefab assets still in the array.
				current_character = 0;
				SelectCharacter();
			}
			
			// initiate all prefab chars
			for(int i = 0; i < charactersDisplay.Length; i++)
			{
				// Every clone replaces its prefab entry and starts at the dispose position, turned
				// 180 degrees about Y.
				charactersDisplay[i] = (CharacterInfo) Instantiate(
					charactersDisplay[i],
					character_dispose_position,
					Quaternion.Euler(0, 180, 0));
				
                // remove unwanted "Clone" suffix
                charactersDisplay[i].name = charactersDisplay[i].name.Replace("(Clone)", string.Empty);
			}
	
			// This literal text is replaced by the localized text when UpdateButtonInfo runs
			// below.
			characterSelectionText.text = "Selected";
			characterSelectionCashIcon.alpha = 0;
	
			charactersDisplay[current_character].cached_transform.position = characterDisplayPivot.position;
			
			// The selection base is reparented to the current bike, and its local rotation and
			// offset are reset after the parent changes; CharacterNext and CharacterBack repeat
			// these three steps.
			baseSelection.transform.parent = charactersDisplay[current_character].transform;
			baseSelection.transform.localEulerAngles = new Vector3(270, 270, 0);
			baseSelection.transform.localPosition = new Vector3(0f,-0.1669922f,0);
			
			// guarante number of jumps to the current bike
			GameKeys.SetItemAmount( GameKeys.ITEM_JUMP, charactersDisplay[current_character].inGameJumps, true );
			
			// play animation
			charactersDisplay[current_character].cached_animation.wrapMode = WrapMode.Loop;
			charactersDisplay[current_character].cached_animation.Play();
			
			// Set before SetSecondAndThirdRiders so a later call skips the cloning even if this
			// one is cut short.
			m_initialized = true;
			
			// set second and third characters
			SetSecondAndThirdRiders();
		}
		
		UpdateButtonInfo();
		UpdateCash();
		// The main menu is parked on every call; BackHome brings it back to mainMenuPosition.
		mainMenu.transform.localPosition = character_dispose_position;

        // MAP and DEFAULT both get the map layout, with the friends list and map shown and the
        // item grid and character panel hidden.
        if (LevelManager.instance.storeType != LevelManager.type.CHAR)
        {
	        //GARAGEM
			foreach (CharacterInfo character in StoreManager.instance.charactersDisplay) 
			{
	            foreach (Transform child in character.GetComponentsInChildren<Transform>()) 
				{
					// Characters go to the "2D GUI" layer here, and back to Default in the CHAR
					// branch and in Next.
					child.gameObject.layer = LayerMask.NameToLayer("2D GUI");
				}
	        }
	        planeMapa.renderer.enabled = true;
	        planeMoto.renderer.enabled = false;

			camera3D.enabled = true;
            panelFriends.transform.localPosition = new Vector3(214.1589f, 201.5939f, 0);
			
			itemsGrid.SetActiveRecursively(false);
			
			panelFriends.enabled = true;
	        mapPanel.enabled = true;
	        mapPanel.cachedTransform.localPosition = mapPosition;
			gridMaps.enabled = true;
			
			scrollItens.SetActiveRecursively(false);
			scrollFriends.SetActiveRecursively(true);
			
			panelCharacters.enabled = false;
			panelCharacters.gameObject.SetActiveRecursively(false);
			characterBorders.SetActiveRecursively(true);
        }
        else
        {
			scrollItens.SetActiveRecursively(true);
			scrollFriends.SetActiveRecursively(false);
			
			panelCharacters.enabled = true;
			panelCharacters.gameObject.SetActiveRecursively(true);
			characterBorders.SetActiveRecursively(true);
			
			// The character view scrolls to 1, while AjustFriends sets its own value for the
			// friends list.
			scroll.scrollValue = 1f;
			
	        planeMapa.renderer.enabled = false;
	        planeMoto.renderer.enabled = true;
	
			foreach (CharacterInfo character in StoreManager.instance.charactersDisplay) 
			{
				foreach (Transform child in character.GetComponentsInChildren<Transform>())
				{
					child.gameObject.layer = LayerMask.NameToLayer("Default");
				}
			}
			
			camera3D.enabled = true;

			itemsPanel.enabled = true;
	        mapPanel.enabled = false;
	        mapPanel.cachedTransform.localPosition = character_dispose_position;
			itemsGrid.SetActiveRecursively(true);
			
			panelFriends.transform.localPosition = character_dispose_position;
			
			UIDraggablePanel draggablePanel = itemsPanel.GetComponent<UIDraggablePanel>();
			draggablePanel.enabled = true;
			draggablePanel.currentMomentum = new Vector2(0f, 0.001f);
        }
		
		// The splash is hidden at the end whichever view was chosen.
		if(splashGroup != null)
		{
			splashGroup.SetActiveRecursively(false);
		}
		
		UpdateLabelStars();
	}

	/// <summary>
	/// Undoes the store layout: parks the map, store and request panels, restores the main menu and
	/// resets storeType to DEFAULT before UpdateBanners, so the city check runs and the bike banner
	/// hides.
	/// </summary>
	private void BackHome()
	{
		if(splashGroup != null)
		{
			splashGroup.SetActiveRecursively(true);
		}
		
		mapPanel.cachedTransform.localPosition = character_dispose_position;
		storePanel.cachedTransform.localPosition = character_dispose_position;
		requestPanel.transform.localPosition = character_dispose_position;
		mainMenu.transform.localPosition = mainMenuPosition;
        mainMenu.GetComponent<UIPanel>().enabled = true;
        LevelManager.instance.storeType = LevelManager.type.DEFAULT;
        
        UpdateBanners();
	}

	/// <summary>
	/// Two of the three cases give the same result: the selected, free or owned bike shows the
	/// "selected" text with no cash icon and no lock, while a locked bike shows its price, for
	/// example "500", with the icon and lock visible.
	/// </summary>
	public void UpdateButtonInfo()
	{
        // update button text and cash/lock image
		characterSelectionName.key = charactersDisplay[current_character].characterName;
        characterSelectionName.Localize();
		
        // Bikes are matched by prefabName, which is why StartStore strips "(Clone)" from the
        // instance names.
        if (GameKeys.GetSelectedCharacter() == charactersDisplay[current_character].prefabName)
        {
			characterSelectionText.text = Localization.instance.Get("selected");
			characterSelectionCashIcon.alpha = 0;
			EnableLockSprite(false);
        }
        else if (charactersDisplay[current_character].price == 0 || GameKeys.HaveCharacter(charactersDisplay[current_character].prefabName))
        {
        	characterSelectionText.text = Localization.instance.Get("selected");
			characterSelectionCashIcon.alpha = 0;
			EnableLockSprite(false);
        }
        else
        {
			characterSelectionText.text = charactersDisplay[current_character].price.ToString();
			characterSelectionCashIcon.alpha = 1;
			EnableLockSprite(true);
        }

	}

	/// <summary>
	/// Parks and stops the shown bike, then advances with wraparound: with five entries index 4
	/// becomes 5 and wraps to 0.
	/// </summary>
	private void CharacterNext()
	{
		charactersDisplay[current_character].cached_transform.position = character_dispose_position;
		charactersDisplay[current_character].cached_animation.Stop();

		current_character++;
		
	    if (current_character >= charactersDisplay.Length)
		{
			current_character = 0;
		}
		
		// muda o pai da base, que envolve as das rodas da moto
		baseSelection.transform.parent = charactersDisplay[current_character].transform;
		baseSelection.transform.localEulerAngles = new Vector3(270, 270, 0);
		baseSelection.transform.localPosition = new Vector3(0f,-0.1669922f, 0);
		
		UpdateButtonInfo();
		
		charactersDisplay[current_character].cached_transform.position = characterDisplayPivot.position;
		charactersDisplay[current_character].cached_animation.wrapMode = WrapMode.Loop;
		charactersDisplay[current_character].cached_animation.Play();
        
		// Browsing onto an owned or free bike selects it at once; a locked bike only shows the
		// lock and no purchase is tried.
		if (GameKeys.HaveCharacter(charactersDisplay[current_character].prefabName) 
			|| charactersDisplay[current_character].price == 0)
		{
			SelectCharacter();
			EnableLockSprite(false);
		}
		else
		{
			EnableLockSprite(true);
		}
	}

	/// <summary>
	/// Mirrors CharacterNext in reverse: from index 0 it wraps to Length - 1.
	/// </summary>
	private void CharacterBack()
	{
		charactersDisplay[current_character].cached_transform.position = character_dispose_position;
		charactersDisplay[current_character].cached_animation.Stop();

		current_character--;
		
		if (current_character < 0)
		{
			current_character = charactersDisplay.Length - 1;
		}
		
		// muda o pai da base, que envolve as das rodas da moto
		baseSelection.transform.parent = charactersDisplay[current_character].transform;
		baseSelection.transform.localEulerAngles = new Vector3(270, 270, 0);
		baseSelection.transform.localPosition = new Vector3(0f,-0.1669922f, 0);
		
		UpdateButtonInfo();
		
		charactersDisplay[current_character].cached_transform.position = characterDisplayPivot.position;
		charactersDisplay[current_character].cached_animation.wrapMode = WrapMode.Loop;
		charactersDisplay[current_character].cached_animation.Play();

		if (GameKeys.HaveCharacter(charactersDisplay[current_character].prefabName) 
			|| charactersDisplay[current_character].price == 0)
		{
			SelectCharacter();
			EnableLockSprite(false);
		}
		else
		{
			EnableLockSprite(true);
		}
	}

	/// <summary>
	/// Runs in a fixed order: the business-model gate, then select, buy or popup, then saving the
	/// index, choosing rival riders, refreshing the cash and button, sending the analytics event
	/// and setting the jump count for the bike.
	/// </summary>
	private void SelectCharacter()
	{
		// Under this model only index 0 can be selected; any other bike opens the full-version
		// popup and returns early.
		if (Constants.businessModel == Constants.BUSINESS_MODEL.NEXTEL && current_character != 0)
		{
			VersionManager.PopUpFullVersionBralevik();
	        characterSelectionText.text = Localization.instance.Get("unlock");
	        return;
		}

        if (GameKeys.HaveCharacter(charactersDisplay[current_character].prefabName))
        {
			GameKeys.SetSelectedCharacter(charactersDisplay[current_character].prefabName);
            print("Selected: " + charactersDisplay[current_character].characterName);
			
			EnableLockSprite(false);
        }
		else
        {
        	// A free bike not yet owned lands here and is bought for 0 cash; otherwise, with 1200
        	// cash and a price of 1000, the purchase goes through and the negated price is passed
        	// to SetPlayerCash.
        	if (GameKeys.GetPlayerCash() >= charactersDisplay[current_character].price)
        	{
				GameKeys.SetHaveCharacter(charactersDisplay[current_character].prefabName);
				GameKeys.SetSelectedCharacter(charactersDisplay[current_character].prefabName);
				GameKeys.SetPlayerCash(-charactersDisplay[current_character].price, false);
	            print("Buy: " + charactersDisplay[current_character].characterName);

				EnableLockSprite(false);
				UpdateBanners();
        	}
        	else if (Constants.businessModel == Constants.BUSINESS_MODEL.GOOGLE_PLAY)
        	{
				// Confirm is attached to the popup's confirm action and opens the get-cash popup.
				PopupManager.instance.actionConfirm += Confirm;
				Localization localizationEngine = Localization.instance;
				PopupManager.instance.Show(localizationEngine.Get("not_enough_cash"),
				                           localizationEngine.Get("buy_more_cash"),
				                           localizationEngine.Get("ok")
				                           ,string.Empty,
				                           PopupManager.PopupLayout.TwoButtonsPopup,
				                           true, true);
        	}
        	else
        	{
				Localization localizationEngine = Localization.instance;
				PopupManager.instance.Show(localizationEngine.Get("not_enough_cash"),
				                           localizationEngine.Get("you_need_more_cash"),
				                           localizationEngine.Get("ok")
				                           ,string.Empty,
				                           PopupManager.PopupLayout.TwoButtonsPopup,
				                           true, false);
        	}
        }
		
		PlayerPrefs.SetInt(GameKeys.SELECTED_CHARACTER_INDEX, current_character);

		// set second and third characters
		SetSecondAndThirdRiders();

		UpdateCash();
		UpdateButtonInfo();
		
		// log char name
		if(Flurry.instance != null)
		{
			Flurry.instance.ClearData();
			Flurry.instance.AddData(GameKeys.FLURRY_CHARACTER_BIKE, charactersDisplay[current_character].characterName);
			Flurry.instance.SendData(GameKeys.FLURRY_CHARACTER_SELECTION);
		}

		PlayerPrefs.SetInt(GameKeys.SELECTED_CHARACTER_INDEX, current_character);
		
		// guarante number of jumps to the current bike
		GameKeys.SetItemAmount( GameKeys.ITEM_JUMP, charactersDisplay[current_character].inGameJumps, true );
	}

	/// <summary>
	/// Confirm is hooked up by SelectCharacter and ConfirmPlus by PlusCash; both open the same
	/// get-cash popup.
	/// </summary>
	private void Confirm()
	{
		PopupGetCashManager.instance.Show(true);
	}
	
	private void ConfirmPlus()
	{
		PopupGetCashManager.instance.Show(true);
	}

	/// <summary>
	/// Only refreshes the cash label.
	/// </summary>
	private void SelectItem(ItemInfo item)
	{
		UpdateCash();
	}

	private void Update()
	{
        // Only the bike on display spins; the others sit at the dispose position.
        if (charactersDisplay[current_character] != null)
		{
	        charactersDisplay[current_character].cached_transform.Rotate(Vector3.up, displayRotationSpeed * Time.deltaTime);
		}
	}

	public void UpdateCash()
	{
        playerCash.text = GameKeys.GetPlayerCash().ToString();
	}

	public void PlusCash(int cash)
	{
		Localization localizationEngine = Localization.instance;
        // The buy-cash popup appears only when the business model is neither of the two excluded
        // ones.
        if (Constants.businessModel != Constants.BUSINESS_MODEL.NEXTEL &&  Constants.businessModel != Constants.BUSINESS_MODEL.CHINA_MOBILE)
        {
	       	PopupManager.instance.actionConfirm += ConfirmPlus;
				PopupManager.instance.Show(localizationEngine.Get("cash"),
				                           localizationEngine.Get("buy_more_cash"), 
				                           localizationEngine.Get("buy")
				                           ,string.Empty,
				                           PopupManager.PopupLayout.TwoButtonsPopup,
				                           true, true);
        }
	}

	/// <summary>
	/// Picks two distinct random indexes that both differ from current_character by redrawing until
	/// they fit; the array must hold at least three entries or the loops cannot finish.
	/// </summary>
	private void SetSecondAndThirdRiders()
	{
		// check repetained indexes
		int second = current_character;
		int third = current_character;
		
		while(second == current_character)
		{
			// Random.Range with int bounds excludes the maximum; with four entries and current 2,
			// draws repeat until they give 0, 1 or 3.
			second = Random.Range( 0, charactersDisplay.Length );
		}
		
		while(third == current_character || third == second)
		{
			third = Random.Range( 0, charactersDisplay.Length );
		}
		
		GameKeys.SetSecondCharacter(charactersDisplay[second].prefabName);
		GameKeys.SetThirdCharacter(charactersDisplay[third].prefabName);
	}

	private void EnableLockSprite(bool enableLock)
	{
		if(enableLock)
		{
			foreach (UISprite sprite in imgLock)
			{
				sprite.enabled = true;
			}
			
			// The lock text pairs the localized "character_unlock_beat" line with the localized
			// world name from worldWillUnlock, on two lines.
			labelLock.text = Localization.instance.Get("character_unlock_beat")+
				"\n"+Localization.instance.Get(charactersDisplay[current_character].worldWillUnlock);
			
			labelButtonLock.text = Localization.instance.Get("button_lock_label");
			labelButtonLock.enabled = true;
		}
		else
		{
			foreach (UISprite sprite in imgLock)
			{
				sprite.enabled = false;
			}
			
			labelLock.text = string.Empty;
			
			labelButtonLock.enabled = false;
		}
	}
	
	/// <summary>
	/// Opens the offer popup for the all-maps product; BuyUnlockAllBikes does the same for all
	/// bikes with the two flags swapped.
	/// </summary>
	public void BuyUnlockAllCities()
	{
		Localization localizationEngine = Localization.instance;
		string title = localizationEngine.Get("iap_cities_all_title");
		string details = localizationEngine.Get("iap_cities_all_desc");
		
		PopUpOffer.instance.Show(title, details, Constants.PRODUCT_MAP_ALL, true, false);
	}
	
	public void BuyUnlockAllBikes()
	{
		Localization localizationEngine = Localization.instance;
		string title = localizationEngine.Get("iap_bike_all_title");
		string details = localizationEngine.Get("iap_bike_all_desc");
		
		PopUpOffer.instance.Show(title, details, Constants.PRODUCT_BIKE_ALL, false, true);
	}
}
