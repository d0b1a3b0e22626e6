/*
 * Builds the whole main-menu scene in code: a 3D camera for the garage bikes and backdrops, a UI
 * camera holding the home view, the control settings and the store, then two popups that each get
 * their own camera. Components that need each other are linked by setting their fields directly as
 * the objects are created. Most buttons send a named message through UIButtonMessage. Several
 * store buttons are created with no target and are pointed at the StoreManager object only after
 * it exists. Views that start out of sight are moved to the parked position or deactivated, not
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "MainMenu" scene: home (MainMenu, control settings, language, share buttons), and the store the
/// Play button opens (StoreManager): the world map (LevelManager's cards), the garage, the item shop, the
/// friends list and gifts, the unlock-all offer (PopUpOffer) and the get-cash panel.
/// </summary>
public static class MainMenuScene {

	/// <summary>
	/// MenuLayer is looked up by name when the class is first used and is the layer given to the
	/// menu's UI camera. The two constants are the fixed layer numbers given to the get-cash and
	/// offer cameras.
	/// </summary>
	public static readonly int MenuLayer = LayerMask.NameToLayer("2D GUI");
	public const int GetCashLayer = 24, OfferLayer = 25;

	/// Where StoreManager parks what is out of view.
	static readonly Vector3 parked = new Vector3(0, -5000, -5000);

	/// <summary>
	/// The order of steps matters: everything StoreManager refers to is created before its fields
	/// are set, and the two popups are built last.
	/// </summary>
	public static void Build() {
		// The kept LevelManager: a second copy (back from a race) destroys itself and the first rebuilds the cards.
		LevelManager levels = SceneKit.Add<LevelManager>("LevelManager", null);
		// The array length sets how many world files are loaded: i = 0 loads "Worlds/World1", up
		// to i = 2 loading "Worlds/World3". The cast passes a null result through, but any other
		// asset type throws.
		levels.worlds = new TextAsset[3];
		for (int i = 0; i < levels.worlds.Length; i++) {
			levels.worlds[i] = (TextAsset)Resources.Load("Worlds/World" + (i + 1));
		}
		// The card template comes from the menu prefabs, and the card list starts empty.
		levels.template = MenuPrefabs.Load("Menu/Card").transform;
		levels.cards = new List<Transform>();
		// The menu opens on its home view; the race's buttons pick the map or the garage.
		levels.storeType = LevelManager.type.DEFAULT;

		// The 3D view: garage bikes on their base, the map and bike backdrops.
		Camera camera3D = SceneKit.Add<Camera>("Camera3D", null);
		// 1 << 0 selects layer 0 alone, so this camera leaves the "2D GUI" menu layer to the UI
		// camera.
		camera3D.cullingMask = 1 << 0;
		Transform view = camera3D.transform;
		// The pivot sits 6 units ahead of the 3D camera and 1 unit below it, and is later handed
		// to StoreManager as characterDisplayPivot. BaseSelection starts parked out of view.
		Transform pivot = SceneKit.Obj("CharacterPivot", view, new Vector3(0, -1, 6)).transform;
		GameObject baseSelection = SceneKit.Obj("BaseSelection", view, parked);
		// Both backdrops start with their renderers off; StoreManager receives them as planeMoto
		// and planeMapa.
		Transform planeMoto = Backdrop("PlaneMoto", view, false);
		Transform planeMapa = Backdrop("PlaneMapa", view, false);

		// All menu UI below is parented to this camera, which is given MenuLayer.
		UICamera ui = SceneKit.UICam("MenuCamera", null, MenuLayer);
		Transform root = ui.transform;

		// Home.
		GameObject home = SceneKit.Obj("MainMenu", root);
		// homePanel is what ChangePanel hides when Play opens the store.
		UIPanel homePanel = home.AddComponent<UIPanel>();
		MainMenu menu = home.AddComponent<MainMenu>();
		GameObject social = SceneKit.Obj("SocialEvents", root);
		// The store is built in full but starts at the parked position.
		GameObject store = SceneKit.Obj("Store", root, parked);

		// The sound button sends ToggleSound to the MainMenu object, and its icon sprite is kept
		// in menu.soundIcon.
		menu.soundIcon = SceneKit.Sprite("SoundIcon", SceneKit.Button("ButtonSound", home.transform, home, "ToggleSound").transform, "sound_on_button01");
		Labelled("ButtonInfo", home.transform, home, "ShowGameInfo", "info");
		Labelled("ButtonControls", home.transform, home, "ShowControlSettings", "control_settings");
		// Play and ButtonPlusCash are first targeted at the store object and are retargeted to the
		// StoreManager object near the end of Build.
		GameObject play = Labelled("ButtonPlay", home.transform, store, "StartStore", "play");
		menu.buttonPlusCash = SceneKit.Button("ButtonPlusCash", home.transform, store, "PlusCash", 0);
		// Free-cash and Giftiz messages go to the SocialEvents object, which receives its
		// SocialEventsManager further down.
		menu.buttonFreeCash = Labelled("ButtonFreeCash", home.transform, social, "TJOfferWall", "free_cash");
		menu.buttonGiftiz = SceneKit.Button("ButtonGiftiz", home.transform, social, "Giftiz");
		menu.buttonGiftizBackground = SceneKit.Sprite("Background", menu.buttonGiftiz.transform, "giftiz_logo");

		// LanguageSelect sits inside the home view, and its Back and Next buttons message the
		// selector's own object.
		GameObject language = SceneKit.Obj("LanguageSelect", home.transform);
		language.AddComponent<LanguageSelect>();
		SceneKit.LocalizedLabel("LanguageName", language.transform, "language_name");
		SceneKit.Button("ButtonLanguageBack", language.transform, language, "Back");
		SceneKit.Button("ButtonLanguageNext", language.transform, language, "Next");

		// Share buttons slide in from the side (TweenGroup) when "ButtonShare" is tapped.
		GameObject share = SceneKit.Obj("SocialPanel", home.transform, new Vector3(-400, -250, 0));
		// Each row gives the button name, the message sent to the SocialEvents object, and the
		// sprite name.
		string[][] shares = {
			new string[] { "ButtonRate", "Rate", "button_rate" },
			new string[] { "ButtonFacebook", "FacebookPostHome", "button_facebook" },
			new string[] { "ButtonTwitter", "TwitterPostHome", "button_twitter" },
		};
		// Every share sprite is collected here so TweenGroup gets them all as fadeTargets.
		List<UIWidget> fades = new List<UIWidget>();
		foreach (string[] s in shares) {
			UISprite sprite = SceneKit.Button(s[0], share.transform, social, s[1]).AddComponent<UISprite>();
			sprite.spriteName = s[2];
			fades.Add(sprite);
		}
		// The tweet and post buttons are PluginEventButtons chosen by event kind; their sprites
		// have no sprite name set, but they are still faded with the rest.
		PluginEventButton tweet = SceneKit.Tappable<PluginEventButton>("ButtonTweet", share.transform);
		tweet.eventKind = PluginEventButton.PLUGIN_EVENT.TWITTER_POST;
		fades.Add(tweet.gameObject.AddComponent<UISprite>());
		PluginEventButton post = SceneKit.Tappable<PluginEventButton>("ButtonPost", share.transform);
		post.eventKind = PluginEventButton.PLUGIN_EVENT.FACEBOOK_POST;
		fades.Add(post.gameObject.AddComponent<UISprite>());
		// The share panel is built at x -400, while the tween's initial position is x -600, 200
		// units further left.
		TweenGroup tween = SceneKit.Tappable<TweenGroup>("ButtonShare", home.transform);
		tween.initialPosition = new Vector3(-600, -250, 0);
		tween.useTransformAsInitialPosition = false;
		tween.targets = new GameObject[] { share };
		tween.fadeTargets = fades.ToArray();

		// The home decoration StoreManager hides in the store, with a scrolling road.
		GameObject splash = SceneKit.Obj("SplashGroup", home.transform);
		SceneKit.Sprite("Logo", splash.transform, "game_logo");
		// The road backdrop is the one built with its renderer on. Its scroll factor moves only
		// along the second axis, at 0.5.
		Renderer road = Backdrop("Road", splash.transform, true).renderer;
		ScrollTexture scrolling = road.gameObject.AddComponent<ScrollTexture>();
		scrolling._renderer = road;
		scrolling.scrollFactor = new Vector2(0, 0.5f);

		// Control settings: tilt, tap or swipe.
		ControlSettingsManager controls = SceneKit.Add<ControlSettingsManager>("ControlSettings", root);
		menu.controlSettings = controls;
		controls.panel = SceneKit.Add<UIPanel>("ControlSettingsPanel", controls.transform);
		SceneKit.LocalizedLabel("Title", controls.panel.transform, "control_settings");
		// The three per-scheme arrays share one index. Scheme 0 "tilt" becomes "ButtonTilt", sends
		// SelectScheme with argument 0, and uses icons "control_tilt" and "control_tilt_selected".
		string[] schemes = { "tilt", "tap", "swipe" };
		controls.Icons = new UISprite[schemes.Length];
		controls.iconNames = new string[schemes.Length];
		controls.iconSelectedNamed = new string[schemes.Length];
		for (int i = 0; i < schemes.Length; i++) {
			GameObject button = Labelled("Button" + char.ToUpper(schemes[i][0]) + schemes[i].Substring(1), controls.panel.transform, controls.gameObject, "SelectScheme", "control_" + schemes[i]);
			button.GetComponent<UIButtonMessage>().argument = i;
			controls.iconNames[i] = "control_" + schemes[i];
			controls.iconSelectedNamed[i] = "control_" + schemes[i] + "_selected";
			// Each icon starts with its unselected sprite name.
			controls.Icons[i] = SceneKit.Sprite("Icon", button.transform, controls.iconNames[i]);
		}
		Labelled("ButtonControlsClose", controls.panel.transform, controls.gameObject, "Close", "close");
		// The title, the scheme buttons and the close button are children of the panel, so all of
		// them start inactive.
		controls.panel.gameObject.SetActiveRecursively(false);

		// The store.
		UIPanel storePanel = store.AddComponent<UIPanel>();
		// On Play, ChangePanel shows the store panel and hides the home panel.
		ChangePanel change = play.AddComponent<ChangePanel>();
		change.panelToShow = storePanel;
		change.contentToHide = new UIPanel[] { homePanel };
		Transform s0 = store.transform;
		// The cash label is anchored to the store panel's top-right corner, measured with the menu
		// UI camera, at a relative offset of (-0.1, -0.05).
		UILabel cash = SceneKit.Label("PlayerCash", s0, "0");
		UIAnchorPanelBased anchor = cash.gameObject.AddComponent<UIAnchorPanelBased>();
		anchor.side = UIAnchorPanelBased.Side.TopRight;
		anchor.relativeOffset = new Vector2(-0.1f, -0.05f);
		anchor.uiCamera = ui.camera;
		anchor.panelContainer = storePanel;
		UILabel stars = SceneKit.Label("LabelStars", s0, "0");
		GameObject borders = SceneKit.Sprite("CharacterBorders", s0, "character_borders").gameObject;
		// These store buttons are created without a target and are retargeted to StoreManager by
		// the loop near the end of Build.
		GameObject plusCash = SceneKit.Button("ButtonPlusCashStore", s0, null, "PlusCash", 0);
		GameObject freeCash = Labelled("ButtonStoreFreeCash", s0, social, "TJOfferWall", "free_cash");
		GameObject next = Labelled("ButtonNext", s0, null, "Next", "next");
		GameObject back = Labelled("ButtonBack", s0, null, "BackHome", "back");
		GameObject allBikes = SceneKit.Button("BannerAllBikes", s0, null, "BuyUnlockAllBikes");
		SceneKit.LocalizedLabel("Label", allBikes.transform, "iap_bike_all_title");
		// ScrollItens is the parent of the StoreCard. The scroll bar goes to StoreManager twice:
		// as manager.scroll and as its GameObject in scrollFriends.
		GameObject scrollItens = SceneKit.Obj("ScrollItens", s0);
		UIScrollBar scroll = SceneKit.Add<UIScrollBar>("ScrollFriends", s0);

		// The garage: the bike on show, its stats, browse and buy.
		GameObject garage = SceneKit.Obj("Characters", s0);
		// The garage gets its own panel and is deactivated only after StoreManager has been given
		// references into it.
		UIPanel panelCharacters = garage.AddComponent<UIPanel>();
		Transform g = garage.transform;
		// The browse arrows sit 200 units left and right, and LabelCenter takes them as the left
		// and right bounds for the bike name.
		GameObject charBack = SceneKit.Button("ButtonCharBack", g, null, "CharacterBack");
		charBack.transform.localPosition = new Vector3(-200, 0, 0);
		GameObject charNext = SceneKit.Button("ButtonCharNext", g, null, "CharacterNext");
		charNext.transform.localPosition = new Vector3(200, 0, 0);
		// The name starts on the "bike_average_joe" key, and StoreManager gets this label's
		// UILocalize component.
		UILabel charName = SceneKit.LocalizedLabel("CharacterName", g, "bike_average_joe");
		LabelCenter center = charName.gameObject.AddComponent<LabelCenter>();
		center.left = charBack.transform;
		center.right = charNext.transform;
		// The select button carries the selection text, the cash icon and the button lock label.
		// labelLock and the two lock sprites sit on the garage itself.
		GameObject select = SceneKit.Button("ButtonSelect", g, null, "SelectCharacter");
		UILabel selectionText = SceneKit.Label("SelectionText", select.transform, "");
		UISprite cashIcon = SceneKit.Sprite("CashIcon", select.transform, "cash_icon");
		UILabel buttonLock = SceneKit.Label("LabelButtonLock", select.transform, "");
		UILabel labelLock = SceneKit.Label("LabelLock", g, "");
		UISprite[] locks = { SceneKit.Sprite("Lock1", g, "lock"), SceneKit.Sprite("Lock2", g, "lock") };
		// bars[i] pairs with barNames[i], so both arrays must keep the same order and length. Each
		// bar gets a fill sprite and a star sprite.
		UIBar.type[] bars = { UIBar.type.speedy, UIBar.type.acceleration, UIBar.type.jump };
		string[] barNames = { "BarSpeed", "BarAcceleration", "BarJump" };
		for (int i = 0; i < bars.Length; i++) {
			UIBar bar = SceneKit.Add<UIBar>(barNames[i], g);
			bar.tipo = bars[i];
			SceneKit.Sprite("Barra", bar.transform, "bar_fill");
			SceneKit.Sprite("Estrela", bar.transform, "bar_star");
		}
		// The viewport takes the UI camera as its source and two corner objects in garage space at
		// (-200, 150) and (200, -150), a 400 by 300 area.
		UIViewport viewport = camera3D.gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = ui.camera;
		viewport.topLeft = SceneKit.Obj("ViewTopLeft", g, new Vector3(-200, 150, 0)).transform;
		viewport.bottomRight = SceneKit.Obj("ViewBottomRight", g, new Vector3(200, -150, 0)).transform;

		// The map: one card per world in "GridMaps", slid by MapSelect.
		GameObject map = SceneKit.Obj("Map", s0);
		// GridMaps has a panel of its own, given to StoreManager as gridMaps. Map cards are spaced
		// 420 units apart.
		UIPanel mapPanel = map.AddComponent<UIPanel>();
		GameObject gridMaps = SceneKit.Obj("GridMaps", map.transform);
		UIPanel gridPanel = gridMaps.AddComponent<UIPanel>();
		UIGrid mapGrid = gridMaps.AddComponent<UIGrid>();
		mapGrid.cellWidth = 420;
		MapSelect mapSelect = gridMaps.AddComponent<MapSelect>();
		// Both map arrows send SelectMap to GridMaps: argument 0 from back and 1 from next.
		mapSelect.btnBack = SceneKit.Button("ButtonMapBack", map.transform, gridMaps, "SelectMap", 0);
		mapSelect.btnNext = SceneKit.Button("ButtonMapNext", map.transform, gridMaps, "SelectMap", 1);
		GameObject allCities = SceneKit.Button("BannerAllCities", map.transform, null, "BuyUnlockAllCities");
		SceneKit.LocalizedLabel("Label", allCities.transform, "iap_cities_all_title");

		// The item shop: ShopManager fills "ItemsGrid" from the item definitions.
		GameObject items = SceneKit.Obj("Items", s0);
		// The items view is a draggable panel with a BoxCollider. Its grid stacks rows vertically,
		// 90 units apart.
		UIPanel itemsPanel = items.AddComponent<UIPanel>();
		UIDraggablePanel itemsDrag = items.AddComponent<UIDraggablePanel>();
		items.AddComponent<BoxCollider>();
		GameObject itemsGrid = SceneKit.Obj("ItemsGrid", items.transform);
		UIGrid grid = itemsGrid.AddComponent<UIGrid>();
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 90;
		// ShopManager receives Transform templates for item rows, title rows and the free-cash
		// row, plus the item list from MenuPrefabs.
		ShopManager shop = itemsGrid.AddComponent<ShopManager>();
		shop.template = MenuPrefabs.Load("Menu/ItemRow").transform;
		shop.titleTemplate = MenuPrefabs.Load("Menu/ItemTitleRow").transform;
		shop.FreeCashTemplate = MenuPrefabs.Load("Menu/FreeCashRow").transform;
		shop.items = MenuPrefabs.ShopItems();
		itemsGrid.AddComponent<AutoReposition>().painel = itemsDrag;
		// The limiter gets the same draggable panel and grid as the shop, with vertical limiting
		// on.
		DraggablePanelLimiter limiter = items.AddComponent<DraggablePanelLimiter>();
		limiter.draggablePanel = itemsDrag;
		limiter.grid = grid;
		limiter.limitVertical = true;

		// The card of the item tapped in the shop.
		GameObject card = SceneKit.Obj("StoreCard", scrollItens.transform);
		// The card's children all start blank or at "0".
		SceneKit.Sprite("Icon", card.transform, "");
		SceneKit.LocalizedLabel("Title", card.transform, "");
		SceneKit.Label("Total", card.transform, "0");
		SceneKit.LocalizedLabel("Detail", card.transform, "");
		GameObject buy = SceneKit.Button("ButtonBuy", card.transform, null, "Buy");
		// BuyItem is added to the same object as the Buy button, which is created without a
		// target.
		buy.AddComponent<BuyItem>();
		SceneKit.Label("Price", buy.transform, "0");
		SceneKit.Tappable<CloseStoreCard>("ButtonCloseCard", card.transform);

		// Friends (ItemManager's rows) and the gifts received (GiftList's rows).
		// StoreManager moves "Friends" in and out of view; the list scrolls inside it ("FriendsScroll",
		// which ItemManager scrolls back to the top).
		GameObject friends = SceneKit.Obj("Friends", s0, parked);
		// Friends has its own panel, given to StoreManager as panelFriends, and starts at the
		// parked position.
		UIPanel panelFriends = friends.AddComponent<UIPanel>();
		GameObject friendsScroll = SceneKit.Obj("FriendsScroll", friends.transform);
		friendsScroll.AddComponent<UIPanel>();
		UIDraggablePanel friendsDrag = friendsScroll.AddComponent<UIDraggablePanel>();
		// A drag scale of zero on x and z leaves only vertical dragging for the friends list.
		friendsDrag.scale = new Vector3(0, 1, 0);
		friendsScroll.AddComponent<BoxCollider>();
		GameObject friendsGrid = SceneKit.Obj("FriendsGrid", friendsScroll.transform);
		// Friend rows are 80 units apart. ItemManager's templates are GameObjects, unlike the
		// Transform templates the shop uses.
		UIGrid fGrid = friendsGrid.AddComponent<UIGrid>();
		fGrid.arrangement = UIGrid.Arrangement.Vertical;
		fGrid.cellHeight = 80;
		ItemManager itemManager = friendsGrid.AddComponent<ItemManager>();
		itemManager.template = MenuPrefabs.Load("Menu/FriendRow");
		itemManager.titleTemplate = MenuPrefabs.Load("Menu/FriendTitleRow");
		itemManager.painel = friendsDrag;
		// This label and button are given to SocialEventsManager as well, so both components hold
		// the same two objects.
		itemManager.labelFriendsFacebook = SceneKit.LocalizedLabel("LabelFriendsFacebook", friends.transform, "connect_facebook");
		itemManager.btnFriendsFacebook = SceneKit.Button("ButtonFriendsFacebook", friends.transform, social, "FriendsFacebook");
		itemManager.btnRequests = Labelled("ButtonRequests", friends.transform, friendsGrid, "ShowRequests", "friend_requests");
		// The requests button starts inactive.
		itemManager.btnRequests.SetActiveRecursively(false);

		// Requests starts parked. GiftList stacks its rows 80 apart and is given the friends grid
		// and the Requests root.
		GameObject requests = SceneKit.Obj("Requests", s0, parked);
		GiftList gifts = SceneKit.Add<GiftList>("GiftGrid", requests.transform);
		UIGrid giftGrid = gifts.gameObject.AddComponent<UIGrid>();
		giftGrid.arrangement = UIGrid.Arrangement.Vertical;
		giftGrid.cellHeight = 80;
		gifts.template = MenuPrefabs.Load("Menu/GiftRow").transform;
		gifts.friendsGrid = friendsGrid.transform;
		gifts.myRoot = requests.transform;
		gifts.labelTotal = SceneKit.Label("GiftTotal", requests.transform, "0");
		// The close button sends HideRequests to the GiftList object, and ItemManager gets a
		// reference to that GiftList.
		Labelled("ButtonCloseRequests", requests.transform, gifts.gameObject, "HideRequests", "close");
		itemManager.giftList = gifts;

		// SocialEventsManager joins the SocialEvents object that the free-cash, Giftiz and share
		// buttons have been messaging since they were built.
		SocialEventsManager events = social.AddComponent<SocialEventsManager>();
		events.labelFriendsFacebook = itemManager.labelFriendsFacebook;
		events.btnFriendsFacebook = itemManager.btnFriendsFacebook;
		events.itemManager = itemManager;

		// StoreManager last, so its Start follows AutoReposition's (which hides the shop grid in the menu).
		GameObject managerGo = SceneKit.Obj("StoreManager", s0);
		// The AudioSource is added to the same object as StoreManager.
		managerGo.AddComponent<AudioSource>();
		StoreManager manager = managerGo.AddComponent<StoreManager>();
		// This loop gives a target to the store buttons that were built without one. Every object
		// listed must have a UIButtonMessage, or GetComponent returns null and the assignment
		// throws.
		foreach (GameObject go in new GameObject[] { plusCash, next, back, allBikes, charBack, charNext, select, allCities }) {
			go.GetComponent<UIButtonMessage>().target = managerGo;
		}
		play.GetComponent<UIButtonMessage>().target = managerGo;
		menu.buttonPlusCash.GetComponent<UIButtonMessage>().target = managerGo;
		manager.panelCharacters = panelCharacters;
		manager.panelFriends = panelFriends;
		manager.storePanel = storePanel;
		manager.mapPanel = mapPanel;
		manager.gridMaps = gridPanel;
		manager.itemsPanel = itemsPanel;
		manager.mainMenu = menu;
		manager.charactersDisplay = MenuPrefabs.BikeDisplays();
		manager.characterDisplayPivot = pivot;
		manager.characterSelectionName = charName.GetComponent<UILocalize>();
		manager.characterSelectionText = selectionText;
		manager.characterSelectionCashIcon = cashIcon;
		manager.playerCash = cash;
		manager.camera3D = camera3D;
		manager.planeMoto = planeMoto;
		manager.planeMapa = planeMapa;
		// Scroll bar, request panel, lock sprites and banners are all objects built earlier in
		// Build.
		manager.scroll = scroll;
		manager.requestPanel = requests;
		manager.baseSelection = baseSelection;
		manager.characterBorders = borders;
		manager.imgLock = locks;
		manager.labelLock = labelLock;
		manager.labelButtonLock = buttonLock;
		manager.labelStars = stars;
		manager.bannerAllCities = allCities;
		manager.bannerAllBikes = allBikes;
		manager.splashGroup = splash;
		// The two clips are blank and carry only their names, in the order button_next,
		// button_garage.
		manager.audioClips = new AudioClip[] { Clip("button_next"), Clip("button_garage") };
		manager.scrollItens = scrollItens;
		manager.scrollFriends = scroll.gameObject;
		manager.freeCashButton = freeCash;
		manager.itemsGrid = itemsGrid;
		// The garage is deactivated after wiring, so StoreManager's references point at inactive
		// objects.
		garage.SetActiveRecursively(false);

		BuildOffer();
		BuildGetCash();
	}

	/// The unlock-all offer on its own camera, which it alone turns on while shown.
	static void BuildOffer() {
		// The offer gets its own UI camera on OfferLayer, and PopUpOffer holds that camera as
		// popupCamera.
		UICamera cam = SceneKit.UICam("OfferCamera", null, OfferLayer);
		GameObject go = SceneKit.Obj("PopUpOffer", cam.transform);
		PopUpOffer offer = go.AddComponent<PopUpOffer>();
		offer.popupCamera = cam;
		offer.titleLabel = SceneKit.Label("OfferTitle", go.transform, "");
		offer.descriptionLabel = SceneKit.Label("OfferDescription", go.transform, "");
		offer.BannerImage = SceneKit.Sprite("OfferBanner", go.transform, "offer_banner");
		offer.allMapsImages = SceneKit.Obj("AllMaps", go.transform);
		// The loop runs for i = 1 to 3 and adds sprites "map_world1" to "map_world3" under
		// AllMaps.
		for (int i = 1; i <= 3; i++) {
			SceneKit.Sprite("Map" + i, offer.allMapsImages.transform, "map_world" + i);
		}
		// The price label sits inside the confirm button. Confirm and dismiss send OnConfirm and
		// OnDismiss to the popup's own object.
		offer.priceLabel = SceneKit.Label("Price", SceneKit.Button("OfferConfirm", go.transform, go, "OnConfirm").transform, "");
		Labelled("OfferDismiss", go.transform, go, "OnDismiss", "close");
		// Both the UICamera component and its Camera are switched off at build time.
		cam.enabled = false;
		cam.camera.enabled = false;
	}

	/// The get-cash panel (PopupGetCashManager) with a tile per cash pack and the free-cash tile.
	public static void BuildGetCash() {
		// Unlike the offer, this camera is left enabled when built.
		UICamera cam = SceneKit.UICam("GetCashCamera", null, GetCashLayer);
		PopupGetCashManager getCash = SceneKit.Add<PopupGetCashManager>("GetCash", cam.transform);
		getCash.panel = SceneKit.Obj("GetCashPanel", getCash.transform);
		Transform p = getCash.panel.transform;
		SceneKit.LocalizedLabel("Title", p, "shop_cash");
		ItemInfo[] packs = MenuPrefabs.CashPacks();
		// Each pack's fields are copied onto a new tappable tile, named "CashPack1" for i = 0 and
		// onward. Every tile's icon, title and total start blank.
		for (int i = 0; i < packs.Length; i++) {
			ItemInfo tile = SceneKit.Tappable<ItemInfo>("CashPack" + (i + 1), p);
			tile.currencyType = packs[i].currencyType;
			tile.locTitleID = packs[i].locTitleID;
			tile.locDescriptionID = packs[i].locDescriptionID;
			tile.iapID = packs[i].iapID;
			tile.playerPrefID = packs[i].playerPrefID;
			tile.itemPackAmount = packs[i].itemPackAmount;
			tile.spriteName = packs[i].spriteName;
			SceneKit.Sprite("Icon", tile.transform, "");
			SceneKit.LocalizedLabel("Title", tile.transform, "");
			SceneKit.Label("Total", tile.transform, "");
		}
		// The free-cash tile has no pack data beyond its currency type, an empty description array
		// and the "free_cash" title.
		ItemInfo free = SceneKit.Tappable<ItemInfo>("GetCashFreeCash", p);
		free.currencyType = ItemInfo.ItemCurrencyType.FREE_CASH;
		free.locDescriptionID = new string[0];
		SceneKit.LocalizedLabel("Title", free.transform, "free_cash");
		getCash.buttonFreeCash = free.gameObject;
		// The close button sends Dismiss to the PopupGetCashManager object.
		Labelled("GetCashClose", p, getCash.gameObject, "Dismiss", "close");
	}

	/// A button with a label from the language files.
	public static GameObject Labelled(string name, Transform parent, GameObject target, string functionName, string key) {
		// Returns the button, not the label, so callers can attach components or set arguments on
		// it.
		GameObject go = SceneKit.Button(name, parent, target, functionName);
		SceneKit.LocalizedLabel("Label", go.transform, key);
		return go;
	}

	/// A plane with a blank material, drawn by the 3D camera.
	static Transform Backdrop(string name, Transform parent, bool shown) {
		// The new material uses the "Unlit/Texture" shader and has no texture assigned. Only the
		// road passes shown as true.
		Renderer r = SceneKit.Add<Renderer>(name, parent);
		r.material = new Material(Shader.Find("Unlit/Texture"));
		r.enabled = shown;
		return r.transform;
	}

	/// <summary>
	/// Returns a blank clip that carries only its name.
	/// </summary>
	static AudioClip Clip(string name) {
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}
