/*
 * Builds one race scene by creating every object in code and writing the references into the
 * managers' public fields. Build creates the main camera, the UI camera that roots every 2D panel,
 * the managers, the magnet trigger, the HUD, the countdown and fade, the extra-time and pause
 * panels, the sounds and the debug camera buttons. It then hands the UI root and a few objects it
 * made to BuildTutorial and BuildPostMatch. Buttons are wired by a target object and a method
 * name, so GameManager, the scene manager, the social manager and the store object must exist
 * before the buttons that name them. Panels that must stay out of sight start at the far-off
 * dispose position, and most of them also have their UIPanel disabled.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene "Prototype": one race. The track, traffic and rider come from RacePrefabs through
/// TrackManager; this builds the managers, the main camera and the HUD, tutorial, extra-time, pause
/// and post-match panels with their buttons.
/// </summary>
public static class RaceScene {

	/// <summary>
	/// A point far from the playing area where the magnet, the extra-time, pause, shop and store
	/// objects are created so that they stay out of view until moved.
	/// </summary>
	static readonly Vector3 dispose = new Vector3(-50000, -50000, -5000);

	public static void Build() {
		// The project must define a layer with this name, because NameToLayer gives -1 for an
		// unknown name.
		int ui = LayerMask.NameToLayer("2D GUI");

		// main camera, its first child holding the turbo and nitro effects
		GameObject camera = SceneKit.Obj("Main Camera", null);
		camera.tag = "MainCamera";
		Camera mainCamera = camera.AddComponent<Camera>();
		// the 3D layers only: neither this scene's UI nor the kept loading and popup cameras' layers
		mainCamera.cullingMask = ~(1 << ui) & ((1 << LanguageScene.LanguageLayer) - 1);
		camera.AddComponent<AudioListener>();
		// Kept in a local because the debug camera-angle button is given this component further
		// down.
		SmoothFollow follow = camera.AddComponent<SmoothFollow>();
		// The effects holder sits 2 units ahead along the camera's forward axis and moves with the
		// camera.
		Transform fx = SceneKit.Obj("CameraFx", camera.transform, new Vector3(0, 0, 2)).transform;
		SceneKit.Add<ParticleSystem>("Fx_turbo", fx);
		SceneKit.Add<ParticleSystem>("Fx_nitro", fx);

		// Every 2D panel below is parented to this UI camera's transform, which renders the ui
		// layer.
		Transform root = SceneKit.UICam("UICamera", null, ui).transform;

		// managers
		GameObject gmObject = SceneKit.Obj("GameManager", null);
		gmObject.AddComponent<AudioSource>();
		GameManager gm = gmObject.AddComponent<GameManager>();
		FingerInputHandler input = SceneKit.Add<FingerInputHandler>("FingerInputHandler", null);
		// Only its GameObject is kept, because the pause screen and the post-match buttons use it
		// just as a message target.
		GameObject sceneManager = SceneKit.Add<SceneManager>("SceneManager", null).gameObject;
		SocialEventsManager social = SceneKit.Add<SocialEventsManager>("SocialEventsManager", null);

		TrackManager track = SceneKit.Add<TrackManager>("TrackManager", null);
		track.playerGuider = RacePrefabs.Load("Race/PlayerGuider").GetComponent<TrackGuider>();
		TrackGuider traffic = RacePrefabs.Load("Race/TrafficGuider").GetComponent<TrackGuider>();
		// All three region slots share the same traffic guider prefab.
		track.regionVehicles = new TrackGuider[] { traffic, traffic, traffic };
		// The track pool starts empty.
		track.trackPool = new List<TrackPiece>();

		PowerUpManager powerUps = SceneKit.Add<PowerUpManager>("PowerUpManager", null);
		// One slot per path in RacePrefabs.PowerUps, filled in the same order as the paths.
		powerUps.powerUps = new Transform[RacePrefabs.PowerUps.Length];
		for (int i = 0; i < powerUps.powerUps.Length; i++) {
			powerUps.powerUps[i] = RacePrefabs.Load(RacePrefabs.PowerUps[i]).transform;
		}

		FinishingMarker marker = SceneKit.Add<FinishingMarker>("FinishingMarker", null);
		marker.finishingMark6 = RacePrefabs.Load("Race/FinishLine6");
		marker.finishingMark3 = RacePrefabs.Load("Race/FinishLine3");

		// the magnet's reach: a trigger on the coins' magnet layer that follows the rider while it acts
		GameObject magnet = SceneKit.Obj("Magnet", null, dispose);
		magnet.layer = 14;
		BoxCollider reach = magnet.AddComponent<BoxCollider>();
		// The box is six lanes wide, 4 high and 16 deep; with a LaneWidth of 2, for example, it
		// would be 12 units wide.
		reach.size = new Vector3(6 * GameConstants.LaneWidth, 4, 16);
		reach.isTrigger = true;
		// Unity only reports trigger contacts when one of the two objects has a rigidbody; making
		// it kinematic lets code move the box without physics pushing it.
		magnet.AddComponent<Rigidbody>().isKinematic = true;
		gm.magnet = magnet.AddComponent<MagnetBehaviour>();
		gm.finishingMarker = marker;

		// HUD
		GameObject hud = SceneKit.Obj("PanelHUD", root);
		gm.panelHUD = hud.AddComponent<UIPanel>();
		gm.timerLabel = SceneKit.Label("Timer", hud.transform, "00:00");
		gm.timerFeedbackAnimation = RacePrefabs.Anim(gm.timerLabel.gameObject, "timer_pulse");
		UISprite glow = SceneKit.Sprite("TimerGlow", hud.transform, "timer_glow");
		// The glow starts fully transparent, and its 0 to 1 fade is left disabled so that it does
		// not run at start.
		glow.alpha = 0f;
		TweenAlpha glowTween = glow.gameObject.AddComponent<TweenAlpha>();
		glowTween.from = 0f;
		glowTween.to = 1f;
		glowTween.enabled = false;
		gm.timerFeedbackGlow = glowTween;
		gm.distanceTraveledLabel = SceneKit.Label("Distance", hud.transform, "0");
		gm.cashCollectedLabel = SceneKit.Label("Cash", hud.transform, "0");
		gm.levelProgress = SceneKit.Add<UISlider>("LevelProgress", hud.transform);
		// Two boost slots: extra time first, turbo second, matched by index with the two icons on
		// the next line.
		gm.activeBoostInfo = new ItemInfo[] { MenuPrefabs.ShopItem(GameKeys.ITEM_EXTRA_TIME), MenuPrefabs.ShopItem(MenuPrefabs.ItemTurbo) };
		gm.activeBoostIcons = new UISprite[] { SceneKit.Sprite("BoostIcon0", hud.transform, ""), SceneKit.Sprite("BoostIcon1", hud.transform, "") };
		gm.nitroInfo = MenuPrefabs.ShopItem(GameKeys.ITEM_NITRO);
		gm.jumpInfo = MenuPrefabs.ShopItem(GameKeys.ITEM_JUMP);
		// The jump and nitro buttons send their messages to the input handler's object, not to
		// GameManager.
		GameObject jump = SceneKit.Button("ButtonJump", hud.transform, input.gameObject, "Jump");
		gm.buttonJumpSprites = new UISprite[] { SceneKit.Sprite("Background", jump.transform, "button_jump") };
		gm.labelTotalJump = SceneKit.Label("Amount", jump.transform, "0");
		GameObject nitro = SceneKit.Button("ButtonNitro", hud.transform, input.gameObject, "Nitro");
		gm.buttonNitroSprites = new UISprite[] { SceneKit.Sprite("Background", nitro.transform, "button_nitro") };
		gm.labelTotalNitro = SceneKit.Label("Amount", nitro.transform, "0");
		// Only the pause button's background sprite is created; its target is the GameManager
		// object.
		SceneKit.Sprite("Background", SceneKit.Button("ButtonPause", hud.transform, gmObject, "OnPauseGame").transform, "button_pause");
		// Created empty here; BuildPostMatch adds the StoreManager to this same object, which this
		// button already targets.
		GameObject store = SceneKit.Obj("StoreManager", null);
		gm.buttonPlusCash = SceneKit.Button("ButtonPlusCash", hud.transform, store, "PlusCash", 0);
		gm.buttonFreeCash = SceneKit.Button("ButtonFreeCash", hud.transform, social.gameObject, "TJOfferWall");

		// countdown, fade
		GameObject countdown = SceneKit.Obj("PanelCountdown", root);
		gm.panelInitialCountdownPanel = countdown.AddComponent<UIPanel>();
		gm.spriteInitialCountdown = SceneKit.Sprite("Countdown", countdown.transform, "countdown_3");
		// Starts at alpha 0, so the fade covers nothing until its alpha is raised.
		gm.fadeScreen = SceneKit.Add<UISlicedSprite>("Fade", root);
		gm.fadeScreen.spriteName = "fade";
		gm.fadeScreen.alpha = 0f;

		// extra-time offer
		GameObject extra = SceneKit.Obj("PanelFinalBoost", root, dispose);
		gm.panelFinalBoost = extra.AddComponent<UIPanel>();
		// The panel is disabled as well as parked at dispose.
		gm.panelFinalBoost.enabled = false;
		gm.iconFinalBoost = SceneKit.Sprite("Icon", extra.transform, "");
		gm.finalBoostAmount = SceneKit.Label("Amount", extra.transform, "0");
		gm.progressFinalBoostTimer = SceneKit.Add<UIFilledSprite>("Timer", extra.transform);
		gm.progressFinalBoostTimer.spriteName = "extra_time_timer";
		GameObject use = SceneKit.Button("ButtonUseExtraTime", extra.transform, gmObject, "UseExtraTime");
		gm.buttonUseFinalBoost = use.GetComponent<UIButtonMessage>();
		gm.labelUseFinalBoost = SceneKit.Label("Label", use.transform, "");
		gm.iconFinalBoostCash = SceneKit.Sprite("CashIcon", use.transform, "cash_icon01");
		gm.buttonSkipFinalBoost = SceneKit.Button("ButtonSkipExtraTime", extra.transform, gmObject, "SkipExtraTime").GetComponent<UIButtonMessage>();
		SceneKit.LocalizedLabel("Label", gm.buttonSkipFinalBoost.transform, "skip");

		// pause screen, parked away until paused
		GameObject pause = SceneKit.Obj("PauseScreen", root, dispose);
		gm.pauseScreen = pause.AddComponent<UIPanel>();
		gm.pauseScreen.enabled = false;
		SceneKit.LocalizedLabel("Title", pause.transform, "pause");
		SceneKit.LocalizedLabel("Label", SceneKit.Button("ButtonResume", pause.transform, gmObject, "OnUnpauseGame").transform, "resume");
		// Quitting from pause goes to the scene manager's MainMenu, while resuming goes back to
		// GameManager.
		SceneKit.LocalizedLabel("Label", SceneKit.Button("ButtonQuit", pause.transform, sceneManager, "MainMenu").transform, "home");

		// sounds, music, skies
		gm.coinCollectSound = RacePrefabs.Sound("coin");
		gm.soundCollision = RacePrefabs.Sound("collision");
		gm.soundCollisionHeavy = RacePrefabs.Sound("collision_heavy");
		gm.soundJump = RacePrefabs.Sound("jump");
		gm.soundNitro = RacePrefabs.Sound("nitro");
		gm.soundExtraTime = RacePrefabs.Sound("extra_time");
		gm.sound321 = RacePrefabs.Sound("countdown");
		gm.soundGo = RacePrefabs.Sound("go");
		gm.soundTimeOut = RacePrefabs.Sound("time_out");
		gm.musics = new AudioClip[] { RacePrefabs.Sound("music_city"), RacePrefabs.Sound("music_desert"), RacePrefabs.Sound("music_night") };
		gm.skyboxes = new Material[] { RacePrefabs.Mat("sky_day"), RacePrefabs.Mat("sky_dusk"), RacePrefabs.Mat("sky_night") };

		// debug camera presets (shown in debug builds only)
		gm.FPSDebug = SceneKit.Obj("FPSDebug", root);
		SwitchCameraAngle angle = SceneKit.Tappable<SwitchCameraAngle>("ButtonCameraAngle", gm.FPSDebug.transform);
		angle.smoothFollow = follow;
		// The three arrays are read as parallel presets; preset 0, for example, is distance 6,
		// height 3 and offset 8.
		angle.distance = new float[] { 6f, 9f, 4f };
		angle.height = new float[] { 3f, 5f, 2f };
		angle.offset = new float[] { 8f, 8f, 5f };
		SceneKit.Sprite("Background", angle.transform, "button_camera_angle");
		SwitchCameraDepth depth = SceneKit.Tappable<SwitchCameraDepth>("ButtonCameraDepth", gm.FPSDebug.transform);
		depth.camera = mainCamera;
		depth.label = SceneKit.Label("Label", depth.transform, "");
		// Three values, handed to the button together with the main camera.
		depth.distance = new float[] { 250f, 150f, 400f };

		BuildTutorial(root);
		// BuildPostMatch needs the HUD, the scene manager, the social manager and the still-empty
		// store object created above.
		BuildPostMatch(root, hud, sceneManager, social, store);
	}

	/// TutorialManager and its popup: text, icon, OK button and the idle animations per tutorial.
	static void BuildTutorial(Transform root) {
		TutorialManager tutorial = SceneKit.Add<TutorialManager>("TutorialManager", null);
		GameObject panel = SceneKit.Obj("PanelTutorial", root);
		tutorial.panelTutorial = panel.AddComponent<UIPanel>();
		tutorial.centerPivot = SceneKit.Obj("CenterPivot", panel.transform).transform;
		// The offset pivot sits 40 units to the right of the center pivot.
		tutorial.offsetPivot = SceneKit.Obj("OffsetPivot", panel.transform, new Vector3(40, 0, 0)).transform;
		tutorial.spriteTutorialIconBackground = SceneKit.Sprite("IconBackground", panel.transform, "tutorial_icon_bg");
		tutorial.spriteTutorialIcon = SceneKit.Sprite("Icon", panel.transform, "");
		tutorial.labelTutorialInformation = SceneKit.Label("Information", panel.transform, "");
		// The OK button sends DismissTutorial to the TutorialManager's own object.
		GameObject ok = SceneKit.Button("ButtonTutorialOK", panel.transform, tutorial.gameObject, "DismissTutorial");
		SceneKit.Sprite("Background", ok.transform, "button_ok");
		tutorial.buttonMessage = ok.GetComponent<UIButtonMessage>();
		// Each tutorial kind gets a one-element array holding one idle animation.
		tutorial.tutorialMovementAnimations = new GameObject[] { IdleAnimation("MovementHand", panel.transform) };
		tutorial.tutorialTimeDistanceAnimations = new GameObject[] { IdleAnimation("TimeDistanceArrow", panel.transform) };
		tutorial.tutorialNitroJumpAnimations = new GameObject[] { IdleAnimation("NitroJumpHand", panel.transform) };
		tutorial.tutorialSlideAnimations = new GameObject[] { IdleAnimation("SlideHand", panel.transform) };
	}

	/// <summary>
	/// Creates an object with the "idle" animation and a hand sprite child at alpha 0, so the hand
	/// stays invisible until its alpha is raised.
	/// </summary>
	static GameObject IdleAnimation(string name, Transform parent) {
		GameObject go = SceneKit.Obj(name, parent);
		RacePrefabs.Anim(go, "idle");
		SceneKit.Sprite("Sprite", go.transform, "tutorial_hand").alpha = 0f;
		return go;
	}

	/// The post-match panel (results, boosters, stars, next/replay/home, sharing), InGamePanelManager,
	/// the race's ShopManager and StoreManager, SocialEventsManager's buttons and the unlocked-bike popup.
	static void BuildPostMatch(Transform root, GameObject hud, GameObject sceneManager, SocialEventsManager social, GameObject store) {
		// Unlike the pause and extra-time panels, this panel is created at its normal position
		// with its UIPanel left enabled.
		GameObject panel = SceneKit.Obj("PanelPostMatch", root);
		panel.AddComponent<UIPanel>();
		Transform t = panel.transform;
		PostMatchManager post = panel.AddComponent<PostMatchManager>();
		post.title = SceneKit.LocalizedLabel("Title", t, "level_completed").GetComponent<UILocalize>();
		post.timeLabel = SceneKit.Label("Time", t, "");
		post.bestTimeLabel = SceneKit.Label("BestTime", t, "");
		post.scoreLabel = SceneKit.Label("Score", t, "");
		post.cashLabel = SceneKit.Label("Cash", t, "");
		post.totalCashLabel = SceneKit.Label("TotalCash", t, "");
		post.estrelas = new UISlicedSprite[3];
		for (int i = 0; i < 3; i++) {
			// The stars are named Star1 to Star3, and each gets the "star_in" animation.
			post.estrelas[i] = SceneKit.Add<UISlicedSprite>("Star" + (i + 1), t);
			post.estrelas[i].spriteName = "star";
			RacePrefabs.Anim(post.estrelas[i].gameObject, "star_in");
		}
		post.items = new ItemInfo[3];
		for (int i = 0; i < 3; i++) {
			GameObject booster = SceneKit.Obj("Booster" + (i + 1), t);
			post.items[i] = booster.AddComponent<ItemInfo>();
			// An empty array rather than null, so code that reads the description ids finds none.
			post.items[i].locDescriptionID = new string[0];
			// The slot's icon, title and total labels are created as children but not stored on
			// PostMatchManager.
			SceneKit.Sprite("Icon", booster.transform, "");
			SceneKit.LocalizedLabel("Title", booster.transform, "");
			SceneKit.Label("Total", booster.transform, "0");
		}
		foreach (string[] button in new string[][] { new string[] { "ButtonNext", "PlayGame", "next" },
				new string[] { "ButtonReplay", "Replay", "replay" }, new string[] { "ButtonHome", "Home", "home" } }) {
			SceneKit.LocalizedLabel("Label", SceneKit.Button(button[0], t, sceneManager, button[1]).transform, button[2]);
		}
		post.btnTwitter = SceneKit.Button("ButtonTwitter", t, social.gameObject, "TwitterPostGame");
		post.btnFacebook = SceneKit.Button("ButtonFacebook", t, social.gameObject, "FacebookPostGame");
		SceneKit.Sprite("Background", post.btnTwitter.transform, "button_twitter");
		SceneKit.Sprite("Background", post.btnFacebook.transform, "button_facebook");

		// the shop's item definitions that the results' booster slots copy
		GameObject shopHolder = SceneKit.Obj("Shop", root, dispose);
		post.shopManager = SceneKit.Add<ShopManager>("ShopManager", shopHolder.transform);
		post.shopManager.items = MenuPrefabs.ShopItems();
		// Deactivates the holder and the ShopManager under it, leaving only its item definitions
		// to be read.
		shopHolder.SetActiveRecursively(false);

		InGamePanelManager panels = SceneKit.Add<InGamePanelManager>("InGamePanelManager", null);
		panels.panelHUD = hud;
		panels.panelPostMatch = panel;
		panels.postMatchManager = post;

		// the store: only the star total on the results is shown in a race; its menu panels stay hidden
		StoreManager storeManager = store.AddComponent<StoreManager>();
		// The star label is placed on the results panel, so it is the only store part in view.
		storeManager.labelStars = SceneKit.Label("Stars", t, "");
		GameObject storeParts = SceneKit.Obj("StoreParts", root, dispose);
		// The parent panel is disabled, and the store panels below are created under it.
		storeParts.AddComponent<UIPanel>().enabled = false;
		storeManager.storePanel = SceneKit.Add<UIPanel>("StorePanel", storeParts.transform);
		storeManager.itemsPanel = SceneKit.Add<UIPanel>("ItemsPanel", storeParts.transform);
		storeManager.panelFriends = SceneKit.Add<UIPanel>("PanelFriends", storeParts.transform);
		storeManager.bannerAllBikes = SceneKit.Obj("BannerAllBikes", storeParts.transform);
		storeManager.bannerAllCities = SceneKit.Obj("BannerAllCities", storeParts.transform);
		storeManager.charactersDisplay = MenuPrefabs.BikeDisplays();

		// The social manager's friends label and button also sit under the hidden store parts.
		social.labelFriendsFacebook = SceneKit.Label("FriendsFacebook", storeParts.transform, "");
		social.btnFriendsFacebook = SceneKit.Obj("ButtonFriendsFacebook", storeParts.transform);

		// the popup that shows a bike a world's last level unlocked
		GameObject popup = SceneKit.Obj("UnlockedCharacterPopup", root);
		UnlockedCharacterPopup unlocked = popup.AddComponent<UnlockedCharacterPopup>();
		unlocked.panelBase = popup.AddComponent<UIPanel>();
		unlocked.camera3d = SceneKit.Add<Camera>("Camera3D", null);
		// A mask of 1 is bit 0 alone, so this camera renders only layer 0, Unity's Default layer.
		unlocked.camera3d.cullingMask = 1;
		unlocked.container = SceneKit.Obj("Container", popup.transform);
		SceneKit.LocalizedLabel("Title", unlocked.container.transform, "unlock");
		unlocked.characterName = SceneKit.Label("CharacterName", unlocked.container.transform, "");
		unlocked.characterPivot = SceneKit.Obj("CharacterPivot", unlocked.container.transform);
		// The OK button sends DismissPopup to the popup object, which holds the
		// UnlockedCharacterPopup.
		SceneKit.LocalizedLabel("Label", SceneKit.Button("ButtonUnlockedOK", unlocked.container.transform, popup, "DismissPopup").transform, "ok");
		CharacterInfo[] bikes = MenuPrefabs.BikeDisplays();
		// One prefab per bike display, in the same order as the displays.
		unlocked.charactersPrefabs = new GameObject[bikes.Length];
		for (int i = 0; i < bikes.Length; i++) {
			unlocked.charactersPrefabs[i] = bikes[i].gameObject;
		}
	}
}
