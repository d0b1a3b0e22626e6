/*
 * Runs one race level: the first instance becomes the shared singleton in Awake. Start builds the
 * HUD, the audio sources and the performance settings, then schedules a countdown that freezes
 * Time.timeScale and is timed in real time. Each Update advances a gameplay clock and the distance
 * travelled against the level's time limit and target distance. When time runs out, Update first
 * offers one extra-time screen, which the player pays for with an item or cash, and fails the
 * mission once that offer has been used or skipped. OnGameOver saves score, cash and turbo use,
 * and its GameOver guard lets that work happen once. Delayed steps and repeating timers use Invoke
 * by method name, and the sounds share several AudioSources added to this object.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	
	/// <summary>
	/// Set by the first GameManager to wake. Later copies destroy their own GameObject, and
	/// OnDestroy clears this only while it still points at that object.
	/// </summary>
	public static GameManager instance;
	
	public int difficultyLevel;
	public int cashCollected;
	/// <summary>
	/// Accumulated from the player's speed each frame. It drives the progress bar and finishing
	/// marker against targetDistance, and is rounded into score at game over.
	/// </summary>
	public float distanceTraveled;	
	
	public UIFilledSprite healthBar;
	public UILabel cashCollectedLabel;
	public UILabel distanceTraveledLabel;
	public UILabel timerLabel;
	public Animation timerFeedbackAnimation;
	public TweenAlpha timerFeedbackGlow;
	public UISlider levelProgress;
	public MagnetBehaviour magnet;
	public FinishingMarker finishingMarker;	
	/// <summary>
	/// Latches after the marker receives the player, so the marker's SetPlayer runs once per race.
	/// </summary>
	bool finishingMarkerInstantiated;
		
	public enum PostMatchType { COMPLETED, FAILED };
	
	public bool GameOver;
	public bool StopVehicles;
	
	TrackGuider playerGuider;
	
	/// <summary>
	/// Read from PlayerPrefs in Awake. A positive value schedules InitialBoost from SetPlayer and
	/// becomes the starting distanceTraveled.
	/// </summary>
	int initial_distance;
	bool initial_boost;
	
	
	public int currentGameLevel;
	public float gameplayTimeCounter;
	/// <summary>
	/// Recomputed every Update as timeLimit minus gameplayTimeCounter, so it goes negative once the
	/// limit is passed.
	/// </summary>
	private float timeLeft;
	private float timeLimit;
	
	private float targetDistance;
	private bool timeFeedback;
	/// <summary>
	/// Real-time seconds the extra-time offer stays open. The insufficient-cash popups in
	/// UseExtraTime add 20 or 5 to it, and nothing here resets it.
	/// </summary>
	private float finalBoostDuration = 5f;
	
	public UISprite[] activeBoostIcons;
	/// <summary>
	/// Paired with activeBoostIcons by index. Throughout this class, entry 0 is the extra-time item
	/// and entry 1 is the turbo item.
	/// </summary>
	public ItemInfo[] activeBoostInfo;
	public UIPanel pauseScreen;
	
	// HUD
	public UILabel labelTotalNitro;
	public UILabel labelTotalJump;
	public UISprite[] buttonNitroSprites;
	public UISprite[] buttonJumpSprites;
	public ItemInfo nitroInfo;
	public ItemInfo jumpInfo;
	public int totalNitro;
	public int totalJumps;
	
	// FINAL BOOST
	public UIPanel panelHUD;
	public UIPanel panelFinalBoost;
	public UISprite iconFinalBoost;
	public UIButtonMessage buttonUseFinalBoost;
	public UIButtonMessage buttonSkipFinalBoost;
	public UIFilledSprite progressFinalBoostTimer;
	public UILabel finalBoostAmount;
	public UILabel labelUseFinalBoost;
	public UISprite iconFinalBoostCash;
	
	// FADING
	public UISlicedSprite fadeScreen;
	
	// COUNTDOWN
	public UIPanel panelInitialCountdownPanel;
	public UISprite spriteInitialCountdown;
	/// <summary>
	/// Measured with realtimeSinceStartup because the countdown runs while Time.timeScale is 0.
	/// </summary>
	float gameStartedRealTime;
	bool initialCountdown;

	
	// Sounds
	public AudioClip coinCollectSound;
	
	// MISC
	bool usedFinalBoost;
	/// <summary>
	/// True while the extra-time panel is up. It keeps Update from failing the mission while time
	/// is out.
	/// </summary>
	bool showingFinalBoost;
	
	float finalBoostStarted;
	
	public Material[] skyboxes;
	
	// Sounds
	public AudioClip soundCollision;
	public AudioClip soundCollisionHeavy;
	public AudioClip soundJump;
	public AudioClip soundNitro;
	public AudioClip soundExtraTime;
	public AudioClip sound321;
	public AudioClip soundGo;
	public AudioClip soundTimeOut;
	
	// Music
	public AudioClip[] musics;
	
	public GameObject buttonPlusCash;
	public GameObject buttonFreeCash;
	
	public GameObject FPSDebug;

	// private
	AudioSource sourceMusic;	
	
	AudioSource sourceCollectCoin;
	AudioSource sourcePowerUps;
	AudioSource sourceNitroSounds;
	AudioSource sourceCollisionSounds;	
	AudioSource sourceTimingOut;
	
	public int score;
	
	// Performance
	private float[] averageFPS = new float[30]; // 30 = 3 segundos
	int averageFPSindex;	
	int performanceLevel;
	
	/// <summary>
	/// While true, Update stops checking the offer timer, so a popup or store purchase is not cut
	/// short.
	/// </summary>
	bool waitngCashPurchase;
	
	public PostMatchType postMatchType;
	
	/// <summary>
	/// Panels are hidden by moving them to this far-off point, and in some places also by disabling
	/// them.
	/// </summary>
	Vector3 disposePosition = new Vector3(-50000,-50000,-5000);
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			
			// Clearing the stored value after reading it makes a saved initial distance apply to a
			// single race.
			initial_distance = PlayerPrefs.GetInt(GameKeys.INITIAL_DISTANCE);
			if (initial_distance > 0) {
				PlayerPrefs.SetInt(GameKeys.INITIAL_DISTANCE, 0);
			}
			
			currentGameLevel = 0;
			gameplayTimeCounter = 0f;
			
			if (!Constants.debugMode)
				FPSDebug.SetActiveRecursively(false);
		}
		else
		{
			// A second GameManager removes itself, leaving the existing instance in charge.
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{	
		// send flurry data
		if (Flurry.instance)
		{
			Flurry.instance.ClearData();
			Flurry.instance.AddData("Level Selected", LevelManager.instance.currentLevel.ToString());
			Flurry.instance.SendData("World Selected : " +LevelManager.instance.currentWorldName );
			
			Flurry.instance.ClearData();
			Flurry.instance.AddData("World Selected", LevelManager.instance.currentWorldName);
			Flurry.instance.SendData("World Played");
		}
		
		for (int i=0; i<activeBoostInfo.Length; i++)
		{
			// Icons are filled only as far as both arrays reach. Items with zero stock are dimmed
			// to 0.25 alpha.
			if (i >= activeBoostIcons.Length) break;
			
			activeBoostIcons[i].spriteName = activeBoostInfo[i].spriteName;
			activeBoostIcons[i].MakePixelPerfect();
			
			int amount = GameKeys.GetItemAmount(activeBoostInfo[i].playerPrefID);
			
			if (amount > 0)
				activeBoostIcons[i].alpha = 1f;
			else
				activeBoostIcons[i].alpha = 0.25f;
		}
		
		totalNitro = GameKeys.GetItemAmount(nitroInfo.playerPrefID);
		totalJumps = GameKeys.GetItemAmount(jumpInfo.playerPrefID);
		UpdateNitroHUD();
		UpdateJumpHUD();
		
		distanceTraveledLabel.text = Mathf.RoundToInt(distanceTraveled).ToString();
		cashCollectedLabel.text = cashCollected.ToString();		
		
		// Time.timeScale is static and is set to 0 by the pause, countdown and extra-time code, so
		// it is set to normal speed here.
		Time.timeScale = 1f;
		
		string[] times = LevelManager.instance.timeLimit.Split(',');
		// Only the first comma-separated entry is used as the limit. For example, "90,60,45" gives
		// 90 seconds.
		timeLimit = System.Convert.ToSingle(times[0]);
		
		targetDistance = LevelManager.instance.distanceTarget;
		
		panelFinalBoost.cachedTransform.position = disposePosition;
		panelFinalBoost.enabled = false;
		
		// The skybox and music indices come from LevelManager and must lie inside the skyboxes and
		// musics arrays.
		RenderSettings.skybox = skyboxes[LevelManager.instance.currentSkybox];		
		
		sourceMusic = GetComponent<AudioSource>();		
		sourceMusic.clip = musics[LevelManager.instance.currentMusic];
		if (AudioListener.volume > 0)
			sourceMusic.Play();
		else
			sourceMusic.Stop();

		
		// Separate sources let a coin, a power-up, the looping nitro, a collision and the time-out
		// beep play at once without replacing each other.
		sourceCollectCoin = gameObject.AddComponent<AudioSource>();
		sourceCollectCoin.clip = coinCollectSound;
		sourceCollectCoin.loop = false;
		sourceCollectCoin.volume = 0.2f;
		
		sourcePowerUps = gameObject.AddComponent<AudioSource>();
		
		sourceCollisionSounds = gameObject.AddComponent<AudioSource>();
		
		sourceNitroSounds = gameObject.AddComponent<AudioSource>();
		sourceNitroSounds.clip = soundNitro;
		sourceNitroSounds.loop = true;
		
		sourceTimingOut = gameObject.AddComponent<AudioSource>();
		sourceTimingOut.clip = soundTimeOut;
		sourceTimingOut.loop = false;
		sourceTimingOut.playOnAwake = false;
		
		// Adjust performance parameters
		performanceLevel = GameKeys.GetPerformanceLevel();
		// -1 is the level saved by CheckAverageFPS in an earlier run. It shortens the far clip to
		// 150 and turns music off; any other value uses 250.
		if (performanceLevel == -1) // bad performance
		{
			AdjustFarClip(150f);
			sourceMusic.Stop();
		}
		else
		{
			AdjustFarClip(250f);
		}		
		
		// Adjust IAP
		if (Constants.businessModel != Constants.BUSINESS_MODEL.FREIMIUM)
		{
			buttonPlusCash.SetActiveRecursively(false);
			buttonFreeCash.SetActiveRecursively(false);
		}
		
		if (Constants.version == Constants.VERSION.BlackXLite)
		{
			buttonFreeCash.SetActiveRecursively(false);			
		}
		
		// The default outcome is failure. Only OnMissionAccomplished switches it to COMPLETED, so
		// OnMissionFailed passes FAILED.
		postMatchType = PostMatchType.FAILED;
		// StartCountdown dereferences playerGuider, which only SetPlayer assigns, so that call
		// must have happened within these 0.2 s.
		Invoke("StartCountdown", 0.2f);
	}
	
	public void StartCountdown()
	{
		// Update compares real time against this mark: "2" at 1 s, "1" at 2 s, "go" at 3 s, and
		// normal speed again at 4 s.
		gameStartedRealTime = Time.realtimeSinceStartup;
		
		Time.timeScale = 0f;
		initialCountdown = true;
		spriteInitialCountdown.spriteName = "countdown_3";
		spriteInitialCountdown.MakePixelPerfect();		
		
		Transform playerTransform = playerGuider.runner.runnerTransform;
		
		// Two more characters are loaded by name from Resources/Characters and placed one and two
		// lanes to the side of and ahead of the player. Their engines are silenced, and each is
		// told to destroy itself after 6 seconds.
		Runner runnerPrefab2 = ((GameObject)Resources.Load("Characters/" + GameKeys.GetSecondCharacter())).GetComponent<Runner>();
		Runner runnerPrefab3 = ((GameObject)Resources.Load("Characters/" + GameKeys.GetThirdCharacter())).GetComponent<Runner>();
		
		runnerPrefab2 = (Runner)Instantiate(runnerPrefab2, playerTransform.position, playerTransform.rotation);
		runnerPrefab2.runnerTransform.Translate(playerTransform.right * GameConstants.LaneWidth);
		runnerPrefab2.runnerTransform.Translate(playerTransform.forward * GameConstants.LaneWidth);
		runnerPrefab2.StopEngineSound();
		runnerPrefab2.TimedDestroy(6f); // destroy
		
		runnerPrefab3 = (Runner)Instantiate(runnerPrefab3, playerTransform.position, playerTransform.rotation);
		runnerPrefab3.runnerTransform.Translate(playerTransform.right * (GameConstants.LaneWidth*2f));
		runnerPrefab3.runnerTransform.Translate(playerTransform.forward * (GameConstants.LaneWidth*2f));
		runnerPrefab3.StopEngineSound();
		runnerPrefab3.TimedDestroy(6f); // destroy
		
		LoadingManager.instance.Dismiss();
		
		// Countdown sound
		PlayPowerUpSound(sound321, false, 0f);
	}
	
	void CheckAverageFPS()
	{
		// get average
		float avg = 0f;
		for (int i=0; i<averageFPS.Length; i++)
		{
			avg += averageFPS[i];
		}
		
		print(avg / averageFPS.Length);
		
		// Below 15 fps on average, -1 is saved and the cheaper settings apply at once. For
		// example, samples summing to 420 average 14 and stop the music, while a sum of 480
		// averages 16 and saves 1.
		if (avg / averageFPS.Length < 15f) // bad performance
		{
			GameKeys.SetPerformanceLevel(-1);
			AdjustFarClip(150f);
			sourceMusic.Stop();
		}
		else
		{
			GameKeys.SetPerformanceLevel(1);
			AdjustFarClip(250f);
		}
	}
	
	/// <summary>
	/// Reschedules itself every 0.1 s. A frame with zero deltaTime, such as during pause, takes no
	/// slot. The call after the 30th sample evaluates instead, and because the index never resets,
	/// that happens once per GameManager.
	/// </summary>
	void GetAverageFPS()
	{
		if (Time.deltaTime > 0)
		{
			if (averageFPSindex < averageFPS.Length)
			{
				averageFPS[averageFPSindex] = 1f/Time.deltaTime;
				averageFPSindex ++;
				Invoke("GetAverageFPS", 0.1f);
			}
			else
			{
				CheckAverageFPS();
			}
		}
		else
		{
			Invoke("GetAverageFPS", 0.1f);
		}
	}
	
	void AdjustFarClip(float farclip)
	{
		print ("Adjust Far clip " + farclip);
		Camera.main.farClipPlane = farclip;
	}
	
	public void SpendNitro()
	{
		// The decremented count is written back through GameKeys with true; SpendJump changes only
		// the in-memory count.
		totalNitro --;
		
		GameKeys.SetItemAmount(nitroInfo.playerPrefID, totalNitro, true);
		
		UpdateNitroHUD();
	}
	
	public void UpdateNitroHUD()
	{
		labelTotalNitro.text = totalNitro.ToString();
		// Zero or fewer items dim the label and every button sprite to 0.25 alpha; otherwise all
		// are shown at full alpha.
		if (totalNitro <= 0)
		{
			labelTotalNitro.alpha = 0.25f;
			
			for (int i=0; i<buttonNitroSprites.Length; i++)
			{
				buttonNitroSprites[i].alpha = 0.25f;
			}
		}
		else
		{
			labelTotalNitro.alpha = 1f;
			
			for (int i=0; i<buttonNitroSprites.Length; i++)
			{
				buttonNitroSprites[i].alpha = 1f;
			}
		}		
	}
	
	public void SpendJump()
	{
		totalJumps--;
		UpdateJumpHUD();
	}

	public void UpdateJumpHUD()
	{
		labelTotalJump.text = totalJumps.ToString();
		if (totalJumps <= 0)
		{
			
			labelTotalJump.alpha = 0.25f;			
			for (int i=0; i<buttonJumpSprites.Length; i++)
			{
				buttonJumpSprites[i].alpha = 0.25f;
			}
		}
		else
		{
			
			labelTotalJump.alpha = 1f;			
			for (int i=0; i<buttonJumpSprites.Length; i++)
			{
				buttonJumpSprites[i].alpha = 1f;
			}
		}		
	}

	/// <summary>
	/// Called with the player's guider; it hands the player to input, starts the magnet and applies
	/// turbo. The 0.7 s delay for InitialBoost starts from this call.
	/// </summary>
	public void SetPlayer (TrackGuider playerGuider)
	{
		this.playerGuider = playerGuider;

		FingerInputHandler.instance.SetPlayer(playerGuider);
		
		// Start behaviours
		magnet.Initialize();
		
		InitializeTurbo();
		
		if (initial_distance > 0) {
			Invoke ("InitialBoost", 0.7f);
		}
	}
	
	void InitializeTurbo()
	{
		// Owning at least one turbo item multiplies the runner's max speed and acceleration. The
		// item is taken in OnGameOver, not here.
		int available = GameKeys.GetItemAmount(activeBoostInfo[1].playerPrefID);
		if (available > 0)
		{
			playerGuider.runner.maxSpeed *= GameConstants.turboMaxSpeedFactor;
			playerGuider.runner.acceleration *= GameConstants.turboAccelerationFactor;
		}
	}
	
	void InitialBoost() {
		print ("Initial Boost!");
		FingerInputHandler.instance.player.SetInitialBoost(TrackManager.instance.GetWaypointsForBoost(), 1.5f);
		// Setting the distance directly makes the label and progress bar jump to the stored value.
		distanceTraveled = initial_distance;
		initial_boost = true;
	}
	
	/// <summary>
	/// Elapsed race time; extra time raises timeLimit and timeLeft alike, so it is left out.
	/// </summary>
	public float GetLevelTime()
	{
		return timeLimit - timeLeft;
	}
	
	public float GetLevelBestTime()
	{
		return GameKeys.GetLevelTime(LevelManager.instance.currentWorldName, LevelManager.instance.currentLevel);
	}
	
	public int GetLevelStars()
	{
		// currentTimes[2] is the 3-star limit and [1] the 2-star limit. With limits 60, 45 and 30,
		// a time of 28 gives 3 stars, 40 gives 2, and 50 gives 1.
		if (GetLevelTime() <= LevelManager.instance.currentTimes[2])
		{
			return 3;
		}
		else if(GetLevelTime() <= LevelManager.instance.currentTimes[1])
		{
			return 2;
		}
		else
		{
			return 1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// Pressing K stores 1000 as the initial distance for the next race, and pressing A
		// completes the level at once.
		if (Input.GetKeyDown(KeyCode.K))
		{
			PlayerPrefs.SetInt(GameKeys.INITIAL_DISTANCE, 1000);
		}
		
		if (Input.GetKeyDown(KeyCode.A))
		{
			OnMissionAccomplished();
		}
		
		// During the countdown, Time.timeScale is 0, so deltaTime is 0. The clock and distance
		// stay still while the countdown branch below runs on real time.
		if (!GameOver && playerGuider) 
		{
			gameplayTimeCounter += Time.deltaTime;
			
			timeLeft = timeLimit - gameplayTimeCounter;
			timerLabel.text = FormatSeconds(timeLeft);
			
			if (playerGuider.canMove)
			{
				distanceTraveled += playerGuider.speed * Time.deltaTime;
				distanceTraveledLabel.text = (score+Mathf.RoundToInt(distanceTraveled)).ToString();
				
				levelProgress.sliderValue = distanceTraveled / targetDistance;
			}
			
			// Check para instanciar marcador de chegada
			if (!finishingMarkerInstantiated && targetDistance - distanceTraveled <= 500f)
			{
				print ("Started Finishing Marker");
				finishingMarker.SetPlayer(playerGuider);
				finishingMarkerInstantiated = true;
			}
			
			if (timeLeft <= 0f)
			{
				// The first time out opens the offer, because CheckForExtraTime returns true.
				// After usedFinalBoost is set, the next frame with no time left fails, unless the
				// offer panel is still showing.
				if (!CheckForExtraTime() && !showingFinalBoost)
				{
					OnMissionFailed();
				}
			}
			else if (!timeFeedback && timeLeft < 15f)
			{
				// timeFeedback latches so the animation and repeating beep start once.
				// UseExtraTime clears it so they can start again.
				timeFeedback = true;
				timerFeedbackAnimation.Play();
				timerFeedbackGlow.enabled = true;
				
				PlayTimeOutSound();
			}
			
			if ( showingFinalBoost && !waitngCashPurchase)
			{
				// This is timed in real time because ShowExtraTime freezes scaled time. With a 5 s
				// duration, 2 s after the offer opened the fill is 0.6, and at 5 s the offer is
				// skipped.
				progressFinalBoostTimer.fillAmount = 1f - ((Time.realtimeSinceStartup - finalBoostStarted)/finalBoostDuration);
				if (Time.realtimeSinceStartup - finalBoostStarted >= finalBoostDuration)
				{
					SkipExtraTime();
					showingFinalBoost = false;
					PopupManager.instance.Dismiss();
				}
			}
			
			if (initialCountdown)
			{
				// Thresholds are tested from the highest down. The sprite-name checks make each
				// step's sprite and sound happen once, not every frame.
				float deltaCount = Time.realtimeSinceStartup - gameStartedRealTime;
				
				if (deltaCount >= 4f)
				{
					Time.timeScale = 1f;
					initialCountdown = false;
					
					panelInitialCountdownPanel.enabled = false;
					panelInitialCountdownPanel.gameObject.SetActiveRecursively(false);
					
					// Tutorials
					if (LevelManager.instance.selectedWorld == 0)
					{
						int level = LevelManager.instance.currentLevel;
						
						if (level == 1)
						{
							TutorialManager.instance.ShowMovementTutorial();
						}
						
						if (level == 4)
						{
							TutorialManager.instance.ShowNitroJumpTutorial();
						}
						
						if (level == 5)
						{
							TutorialManager.instance.ShowTurboTutorial();
						}
					}
					
					// FPS sampling begins after the countdown, and only when no earlier run saved
					// the -1 level.
					if (performanceLevel != -1)
						GetAverageFPS();
					return;
				}
				
				else if (deltaCount >= 3f)
				{
					if (spriteInitialCountdown.spriteName != "countdown_go")
					{
						spriteInitialCountdown.spriteName = "countdown_go";
						spriteInitialCountdown.MakePixelPerfect();
						
						PlayPowerUpSound(soundGo, false, 0f);
					}
				}
				else if (deltaCount >= 2f)
				{
					
					if (spriteInitialCountdown.spriteName != "countdown_1")
					{
						spriteInitialCountdown.spriteName = "countdown_1";
						spriteInitialCountdown.MakePixelPerfect();
						
						PlayPowerUpSound(sound321, false, 0f);
					}
				}
				else if (deltaCount >= 1f)
				{
					
					if (spriteInitialCountdown.spriteName != "countdown_2")
					{
						spriteInitialCountdown.spriteName = "countdown_2";
						spriteInitialCountdown.MakePixelPerfect();
						
						PlayPowerUpSound(sound321, false, 0f);
					}
				}
			}
		}
	}
	
	void PlayTimeOutSound()
	{
		// Reschedules itself every second until OnGameOver or UseExtraTime cancels it.
		sourceTimingOut.Play();
		Invoke("PlayTimeOutSound", 1f);
	}
		
	#region Handling time and score
	string FormatSeconds(float elapsed)
	{
		// Truncates to centiseconds, then splits them into minutes and seconds. For example,
		// 125.37 gives 12537, which is 2 minutes and 5 seconds, shown as "02:05".
		int centiseconds = (int) (elapsed * 100.0f);
		
		int minutes = centiseconds / (60 * 100);
		int seconds = (centiseconds % (60 * 100)) / 100;
		
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}	
	
	#endregion
	
	#region Collecting money
	public void OnCollectCoin()
	{
		// Cash is held for this race only and passed to GameKeys at game over.
		cashCollected += GameConstants.cash_value;
		cashCollectedLabel.text = cashCollected.ToString();
		
		sourceCollectCoin.Play();
	}
	#endregion	
	
	#region finish levels and super boost
	public void OnMissionAccomplished ()
	{
		float levelTime = GetLevelTime();
		float levelBestTime = GetLevelBestTime();
		
		// A best time of 0 means none is stored, so the first completion always records.
		if (levelTime < levelBestTime || levelBestTime == 0f)
		{
			GameKeys.SetLevelTime(LevelManager.instance.currentWorldName,
				LevelManager.instance.currentLevel, levelTime);
		}
		
		int previousStars = GameKeys.GetLevelStars(LevelManager.instance.currentWorldName, 
			LevelManager.instance.currentLevel-1);
			
		// A negative stored value counts as no stars.
		if ( previousStars < 0) previousStars = 0;
		
		if (GetLevelStars() > previousStars)
		{
			// Only the gain is added to the player's total; going from 1 stored star to 3 adds 2.
			GameKeys.SetPlayerStars(GameKeys.GetPlayerStars() +  GetLevelStars() - previousStars );
			
			GameKeys.SetLevelStars(LevelManager.instance.currentWorldName, 
				LevelManager.instance.currentLevel, GetLevelStars());
		}
		
		postMatchType = PostMatchType.COMPLETED;
		OnGameOver(postMatchType);
	}
	
	public void OnMissionFailed()
	{
		OnGameOver(postMatchType);
	}
	
	public void OnGameOver(PostMatchType type)
	{
		// The guard makes this run once, even though it can be reached from completion, time-out
		// and the skip paths.
		if (!GameOver)
		{
			StoreManager.instance.UpdateLabelStars();
			
			// The final score adds the rounded distance to any points already in score.
			score += Mathf.RoundToInt(distanceTraveled);
			
			GameKeys.SetLevelScore(LevelManager.instance.currentWorldName + (LevelManager.instance.currentLevel - 1), score);
			LevelManager.instance.CalculateTotalScore();
			
			// stop time
			CancelInvoke("PlayTimeOutSound");
			// StopTime runs after 0.5 s, and StopVehicles is raised after 3 s.
			Invoke("StopTime", 0.5f);
			
			GameOver=true;
			Invoke("StopVehiclesBehaviour", 3f);
			GameKeys.SetPlayerCash(cashCollected, false);
			
			// post match popup
			InGamePanelManager.instance.ShowPostMatch(type);
			
			// IF USED TURBO, REMOVE
			int available = GameKeys.GetItemAmount(activeBoostInfo[1].playerPrefID);
			if (available > 0)
			{
				GameKeys.SetItemAmount(activeBoostInfo[1].playerPrefID, -1, false);
			}
		}
	}
	
	void StopVehiclesBehaviour()
	{
		StopVehicles = true;
	}
	
	//COUNTDOWN
	
	void StartFinalBoost()
	{
		usedFinalBoost = true;
		finalBoostStarted = Time.realtimeSinceStartup;
		showingFinalBoost = true;
	}
	
	public void ShowExtraTime()
	{
		buttonUseFinalBoost.functionName = "UseExtraTime";
		if (buttonSkipFinalBoost)
			buttonSkipFinalBoost.functionName = "SkipExtraTime";
		
		// With an item in stock, the button reads "use"; otherwise it shows the price next to a
		// cash icon.
		if (GameKeys.GetItemAmount(activeBoostInfo[0].playerPrefID) > 0)
		{
			labelUseFinalBoost.text = Localization.instance.Get("use");
			iconFinalBoostCash.enabled = false;
		}
		else
		{
			labelUseFinalBoost.text = activeBoostInfo[0].price.ToString();
			iconFinalBoostCash.enabled = true;
		}
		
		iconFinalBoost.spriteName = activeBoostInfo[0].spriteName;
		iconFinalBoost.MakePixelPerfect();
		
		// The HUD is moved away and the offer panel is centred. Time is frozen after the offer
		// timer starts.
		panelHUD.cachedTransform.position = disposePosition;
		panelHUD.enabled = false;
		
		panelFinalBoost.cachedTransform.position = Vector3.zero;
		panelFinalBoost.enabled = true;
		
		finalBoostAmount.text = GameKeys.GetItemAmount(activeBoostInfo[0].playerPrefID).ToString();
		
		StartFinalBoost();
	
		Time.timeScale = 0f;
	}
	
	public void SkipExtraTime()
	{
		// Restores the HUD and game speed and fails the level. Update and ErrorSkipExtraTime clear
		// showingFinalBoost after calling this.
		panelHUD.cachedTransform.position = Vector3.zero;
		panelFinalBoost.cachedTransform.position = disposePosition;
		Time.timeScale = 1f;
		OnMissionFailed();
	}
	
	public void UseExtraTime()
	{
		// Three paths: an owned item is consumed, or stored cash plus this race's cash pays the
		// price, or a popup opens and nothing is granted.
		bool useFreeExtraTime = false;
		
		if (GameKeys.GetItemAmount(activeBoostInfo[0].playerPrefID) <= 0)
		{
			if (GameKeys.GetPlayerCash() + cashCollected < activeBoostInfo[0].price)
			{
				// no cash
				if (Constants.businessModel == Constants.BUSINESS_MODEL.FREIMIUM)
				{
					PopupManager.instance.actionConfirm += GetCashPack;
					PopupManager.instance.actionCancel += ErrorSkipExtraTime;
					
					Localization l = Localization.instance;
					
					PopupManager.instance.Show(l.Get("not_enough_cash"), l.Get("buy_more_cash"), l.Get ("buy"), l.Get ("cancel"),
						PopupManager.PopupLayout.TwoButtonsPopup, true, false);	
					// The offer timer measures real time from when it opened, so time spent in the
					// popup is added to its allowance.
					finalBoostDuration += 20f; // pop-up duration
					
					waitngCashPurchase = true;	
				}
				else // Paid or special ones
				{
					waitngCashPurchase = true;
					
					Localization l = Localization.instance;
										
					PopupManager.instance.actionConfirm += ErrorSkipExtraTime;
					PopupManager.instance.actionCancel += ErrorSkipExtraTime;
					PopupManager.instance.Show(l.Get("not_enough_cash"), l.Get ("you_need_more_cash"), l.Get ("ok"), string.Empty,
						PopupManager.PopupLayout.OneButtonPopup, true, false);
					finalBoostDuration += 5f; // pop-up duration
					
					
				}
				
				return;
			}
			else
			{				
				useFreeExtraTime = true;
			}			
		}
		
		panelHUD.cachedTransform.position = Vector3.zero;
		panelHUD.enabled = true;
		showingFinalBoost = false;
		panelFinalBoost.cachedTransform.position = disposePosition;
		
		// Sound for power ups
		PlayPowerUpSound(soundExtraTime, false, 0f);

		
		// Grants 30 more seconds by raising the limit, so the elapsed counter keeps the real time.
		timeLimit += 30f;
		// The time-out beep stops, and starts again if the timer drops below 15 seconds once more.
		CancelInvoke("PlayTimeOutSound");
		timeFeedback = false;
		Time.timeScale = 1f;
		
		// Race cash is spent first, and any shortfall goes to stored cash. With a price of 500 and
		// 200 collected, -300 goes to SetPlayerCash and the race cash drops to 0. With 700
		// collected, 200 remains.
		if (useFreeExtraTime)
		{
			if (cashCollected < Mathf.RoundToInt(activeBoostInfo[0].price))
			{
				GameKeys.SetPlayerCash(cashCollected - Mathf.RoundToInt(activeBoostInfo[0].price), false);
				cashCollected = 0;
			}
			else
			{
				cashCollected -= Mathf.RoundToInt(activeBoostInfo[0].price);
			}			
		}
		else
		{
			// Remove added extra time
			GameKeys.SetItemAmount(activeBoostInfo[0].playerPrefID, -1, false);
		}			
		
		usedFinalBoost = true;
	}	
	
	void UseExtraTimeCash()
	{
		
	}
	
	public bool CheckForExtraTime()
	{
		// checka se tem extra time a ser usado
		if (!usedFinalBoost)
		{
			// usedFinalBoost is set inside ShowExtraTime through StartFinalBoost, so the offer
			// appears once per race.
			ShowExtraTime();
			return true;
		}
		return false;
	}
	#endregion	
	
	#region other system functions
	void OnPauseGame()
	{
		// Ignored during the countdown. Pausing mutes everything through the global listener
		// volume.
		if (!initialCountdown)
		{
			AudioListener.volume = 0f;
			pauseScreen.enabled = true;
			Time.timeScale  = 0f;
			
			pauseScreen.transform.position = new Vector3(0,0,-2f);
		}
	}
	
	void OnUnpauseGame()
	{
		// Volume comes back only when the audio setting is on.
		if (GameKeys.GetAudioOn())
		{
			AudioListener.volume = 1f;
		}
		pauseScreen.enabled = false;
		Time.timeScale = 1f;
		
		pauseScreen.transform.position = disposePosition;
	}
	
	void StopTime()
	{
		// Erase level info
		currentGameLevel = 0;
		// Runs 0.5 s after game over, clearing the level clock and silencing the player, nitro and
		// power-up sounds.
		gameplayTimeCounter = 0f;
		
		playerGuider.runner.StopAnimations();
		playerGuider.runner.StopEngineSound();
		
		StopNitroSound();
		StopPowerUpSound();
	}
	#endregion
	
	public void PlayPowerUpSound(AudioClip clip, bool loop, float duration)
	{
		PlayPowerUpSound(clip, loop, duration, 1f);
	}
	
	public void PlayPowerUpSound(AudioClip clip, bool loop, float duration, float volume)
	{
		// The source is shared, so a new clip replaces the one playing. Cancelling the pending
		// stop keeps an older timer from cutting it off. A duration of 0 schedules no stop.
		CancelInvoke("StopPowerUpSound");
		
		sourcePowerUps.clip = clip;
		sourcePowerUps.volume = volume;
		sourcePowerUps.loop = loop;
		sourcePowerUps.Play();
		
		if (duration > 0f)
		{
			Invoke("StopPowerUpSound", duration);
		}
	}
	
	public void PlayCollisionSound()
	{
		sourceCollisionSounds.clip = soundCollision;
		sourceCollisionSounds.loop = false;
		sourceCollisionSounds.Play();
	}
	
	public void PlayCollisionHeavySound()
	{
		sourceCollisionSounds.clip = soundCollisionHeavy;
		sourceCollisionSounds.loop = false;
		sourceCollisionSounds.Play();
	}
	
	public void PlayNitroSound(float duration)
	{
		// The nitro clip loops, so a duration of 0 leaves it playing until StopNitroSound runs, as
		// StopTime does.
		CancelInvoke("StopNitroSound");
		
		sourceNitroSounds.Play();
		
		if (duration > 0f)
		{
			Invoke("StopNitroSound", duration);
		}
	}
	
	void StopNitroSound()
	{
		sourceNitroSounds.Stop();
	}
	
	public void PlayJumpSound()
	{
		PlayPowerUpSound(soundJump, false, 0f);
	}
	
	void StopPowerUpSound()
	{
		sourcePowerUps.Stop();
	}
	
	void UpdateFadeAlpha (float alpha)
	{
		fadeScreen.alpha = alpha;
	}
	
	public void FadeScreen(float fadeInDuration, float fadeOutDuration, float delayBetweenInOut)
	{
		// Two linear tweens drive fadeScreen alpha through UpdateFadeAlpha. With arguments 0.5,
		// 0.5 and 1, the screen is fully faded at 0.5 s, holds until 1.5 s, and is clear at 2 s.
		iTween.ValueTo( gameObject, iTween.Hash( "time", fadeInDuration,
			"from", 0, "to", 1, 
			"onupdate", "UpdateFadeAlpha", "easetype", iTween.EaseType.linear));
		iTween.ValueTo( gameObject, iTween.Hash( "delay", fadeInDuration+delayBetweenInOut, "time", fadeOutDuration,
			"from", 1, "to", 0, 
			"onupdate", "UpdateFadeAlpha", "easetype", iTween.EaseType.linear));
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	
	// CASH MANAGEMENT
	void ConfirmCashPurchase()
	{
		// Success callback named in GetCashPack. It retries UseExtraTime, which now pays if the
		// purchase raised stored cash enough.
		UseExtraTime();
		
		waitngCashPurchase = false;
	}
	
	/// <summary>
	/// Failure callback named in GetCashPack. It replaces the popup with a message whose buttons
	/// both end the offer as a skip.
	/// </summary>
	void FailedCashPurchase()
	{
		PopupManager.instance.Dismiss();
		
		Localization l = Localization.instance;
		
		PopupManager.instance.actionConfirm += ErrorSkipExtraTime;
		PopupManager.instance.actionCancel += ErrorSkipExtraTime;
		PopupManager.instance.Show(l.Get("purchase_failed_title"), l.Get ("purchase_failed_description"), l.Get ("ok"), string.Empty,
			PopupManager.PopupLayout.OneButtonPopup, true, false);
	}
	
	void ErrorSkipExtraTime()
	{
		// Ends the offer as a failure and closes the popup. It is bound to the popup buttons in
		// UseExtraTime and FailedCashPurchase.
		SkipExtraTime();
		showingFinalBoost = false;
		PopupManager.instance.Dismiss();
		
		waitngCashPurchase = false;
	}
	
	void GetCashPack()
	{
		waitngCashPurchase = true;
		
		if (IAP.instance)
		{	
			// Results come back by method name to ConfirmCashPurchase or FailedCashPurchase on
			// this object.
			IAP.instance.SetEventReceiver(gameObject, "ConfirmCashPurchase", "FailedCashPurchase");
			IAP.instance.BuyProduct(Constants.PRODUCT_CASH_PACK_02);
		}
	}
}
