using UnityEngine;

/// <summary>
/// The main menu's prefabs, as the Unity project's Resources held them: the world card, the garage's bikes,
/// the shop's item definitions and row templates, the friend and gift rows.
/// </summary>
public static class MenuPrefabs {

	/// The garage's bikes: prefab name (RacePrefabs.Bikes: "Characters/<prefab>", the worlds' unlock_character),
	/// name key, price, the world that unlocks it, speed, acceleration, jump bars and jumps per race.
	public static readonly object[][] Bikes = {
		new object[] { "Average_Joe", "bike_average_joe", 0, "world1_name", 200f, 140f, 180f, 3 },
		new object[] { "Biker", "bike_biker", 1000, "world1_name", 220f, 170f, 190f, 3 },
		new object[] { "Cop", "bike_cop", 2500, "world2_name", 240f, 190f, 200f, 4 },
		new object[] { "Japa Girl", "bike_japa_girl", 4000, "world3_name", 260f, 210f, 220f, 5 },
	};

	/// The turbo booster's id (GameManager.activeBoostInfo[1]).
	public const string ItemTurbo = "item_turbo";

	/// The shop's items in ShopManager order: title key, currency, price, pack amount, sprite, descriptions.
	/// Cash packs stay last (ShopManager drops the last Constants.total_cash_packages outside INAPP).
	static readonly object[][] items = {
		new object[] { "shop_items", ItemInfo.ItemCurrencyType.TITLE, 0f, 0, "", new string[0] },
		new object[] { GameKeys.ITEM_NITRO, ItemInfo.ItemCurrencyType.SOFT_CURRENCY, 100f, 1, "item_nitro", new string[] { "Item_Nitro_Desc" } },
		new object[] { GameKeys.ITEM_JUMP, ItemInfo.ItemCurrencyType.SOFT_CURRENCY, 100f, 1, "item_jump", new string[] { "Item_Jump_Desc" } },
		new object[] { GameKeys.ITEM_EXTRA_TIME, ItemInfo.ItemCurrencyType.SOFT_CURRENCY, 150f, 1, "item_extratime", new string[] { "Item_ExtraTime_Desc" } },
		new object[] { ItemTurbo, ItemInfo.ItemCurrencyType.SOFT_CURRENCY, 200f, 1, "item_turbo", new string[] { "Item_Turbo_Desc" } },
		new object[] { "free_cash", ItemInfo.ItemCurrencyType.FREE_CASH, 0f, 0, "item_free_cash", new string[0] },
		new object[] { "item_cash_pack_01", ItemInfo.ItemCurrencyType.IAP, 0f, 1000, "item_cash_01", new string[0] },
		new object[] { "item_cash_pack_02", ItemInfo.ItemCurrencyType.IAP, 0f, 3000, "item_cash_02", new string[0] },
		new object[] { "item_cash_pack_03", ItemInfo.ItemCurrencyType.IAP, 0f, 7000, "item_cash_03", new string[0] },
		new object[] { "item_cash_pack_04", ItemInfo.ItemCurrencyType.IAP, 0f, 15000, "item_cash_04", new string[0] },
	};

	public static void Register() {
		Resources.Register("Menu/Card", Card);
		Resources.Register("Menu/ItemRow", delegate { return ItemRow("ItemRow", ItemInfo.ItemCurrencyType.SOFT_CURRENCY); });
		Resources.Register("Menu/ItemTitleRow", delegate { return ItemRow("ItemTitleRow", ItemInfo.ItemCurrencyType.TITLE); });
		Resources.Register("Menu/FreeCashRow", delegate { return ItemRow("FreeCashRow", ItemInfo.ItemCurrencyType.FREE_CASH); });
		Resources.Register("Menu/FriendRow", FriendRow);
		Resources.Register("Menu/FriendTitleRow", FriendTitleRow);
		Resources.Register("Menu/GiftRow", GiftRow);
		foreach (object[] b in Bikes) {
			object[] bike = b;
			Resources.Register("Menu/Bikes/" + bike[0], delegate { return Bike(bike); });
		}
		foreach (object[] i in items) {
			object[] item = i;
			Resources.Register("Menu/Items/" + item[0], delegate { return Item(item); });
		}
	}

	public static GameObject Load(string path) {
		return (GameObject)Resources.Load(path);
	}

	/// One shop item's definition (an asset), as the race's HUD reads it too.
	public static ItemInfo ShopItem(string id) {
		return Load("Menu/Items/" + id).GetComponent<ItemInfo>();
	}

	/// The shop's item definitions (assets), in order.
	public static ItemInfo[] ShopItems() {
		ItemInfo[] result = new ItemInfo[items.Length];
		for (int i = 0; i < items.Length; i++) {
			result[i] = ShopItem((string)items[i][0]);
		}
		return result;
	}

	/// The cash packs' definitions (IAP items).
	public static ItemInfo[] CashPacks() {
		System.Collections.Generic.List<ItemInfo> packs = new System.Collections.Generic.List<ItemInfo>();
		foreach (ItemInfo item in ShopItems()) {
			if (item.currencyType == ItemInfo.ItemCurrencyType.IAP) packs.Add(item);
		}
		return packs.ToArray();
	}

	/// The garage's bikes (CharacterInfo assets), in order.
	public static CharacterInfo[] BikeDisplays() {
		CharacterInfo[] result = new CharacterInfo[Bikes.Length];
		for (int i = 0; i < Bikes.Length; i++) {
			result[i] = Load("Menu/Bikes/" + Bikes[i][0]).GetComponent<CharacterInfo>();
		}
		return result;
	}

	/// Puts go and everything under it on layer.
	public static void SetLayer(GameObject go, int layer) {
		go.layer = layer;
		foreach (Transform child in go.transform) {
			SetLayer(child.gameObject, layer);
		}
	}

	/// One world's card: names, time hint, lock, buy button, total stars and ten level buttons.
	static GameObject Card() {
		GameObject card = SceneKit.Obj("Card", null);
		LevelInfo li = card.AddComponent<LevelInfo>();
		Transform t = card.transform;
		li.levelImage = SceneKit.Add<UISlicedSprite>("LevelImage", t);
		li.blackPanel = SceneKit.Sprite("BlackPanel", t, "black_panel");
		li.levelName = SceneKit.LocalizedLabel("LevelName", t, "world1_name");
		li.levelTime = SceneKit.Label("LevelTime", t, "");
		li.levelTime.enabled = false;
		li.labelTotalStars = SceneKit.Label("TotalStars", t, "0/30");
		li.imgLock = SceneKit.Add<UISlicedSprite>("Lock", t);
		li.imgLock.spriteName = "lock";
		li.labelUnlok = SceneKit.Label("LabelUnlock", t, "");
		li.btnBuy = SceneKit.Button("ButtonBuy", t, card, "BuyLevel");
		li.priceLabel = SceneKit.Label("Price", li.btnBuy.transform, "");
		li.stages = SceneKit.Obj("Stages", t);
		li.levels = new SelectLevel[10];
		for (int i = 0; i < li.levels.Length; i++) {
			GameObject go = SceneKit.Obj("Level" + (i + 1), li.stages.transform, new Vector3(-180 + 40 * i, -60, 0));
			go.AddComponent<BoxCollider>().enabled = false;
			SelectLevel level = li.levels[i] = go.AddComponent<SelectLevel>();
			level.levelInfo = li;
			level.level = i + 1;
			go.AddComponent<UIImageButton>();
			SceneKit.Sprite("Background", go.transform, "levelcard_locked_bg");
			level.labelLevel = SceneKit.Label("LabelLevel", go.transform, "");
			level.stars = new UISprite[3];
			for (int s = 0; s < 3; s++) {
				level.stars[s] = SceneKit.Sprite("Star" + (s + 1), go.transform, "star");
				level.stars[s].enabled = false;
			}
		}
		SetLayer(card, MainMenuScene.MenuLayer);
		return card;
	}

	/// A shop row: the tile ItemInfo fills (Icon, Title, Total); title rows have only a Title.
	static GameObject ItemRow(string name, ItemInfo.ItemCurrencyType type) {
		GameObject row = SceneKit.Obj(name, null);
		ItemInfo info = row.AddComponent<ItemInfo>();
		info.currencyType = type;
		info.locDescriptionID = new string[0];
		SceneKit.LocalizedLabel("Title", row.transform, type == ItemInfo.ItemCurrencyType.FREE_CASH ? "free_cash" : "");
		if (type != ItemInfo.ItemCurrencyType.TITLE) {
			row.AddComponent<BoxCollider>();
		}
		if (type == ItemInfo.ItemCurrencyType.SOFT_CURRENCY) {
			SceneKit.Sprite("Icon", row.transform, "");
			SceneKit.Label("Total", row.transform, "0");
		}
		SetLayer(row, MainMenuScene.MenuLayer);
		return row;
	}

	/// An item definition: the values ShopManager copies into its rows.
	static GameObject Item(object[] item) {
		GameObject go = SceneKit.Obj((string)item[0], null);
		ItemInfo info = go.AddComponent<ItemInfo>();
		info.locTitleID = (string)item[0];
		info.playerPrefID = (string)item[0];
		info.currencyType = (ItemInfo.ItemCurrencyType)item[1];
		info.price = (float)item[2];
		info.itemPackAmount = (int)item[3];
		info.spriteName = (string)item[4];
		info.locDescriptionID = (string[])item[5];
		info.iapID = new string[] { (string)item[0], (string)item[0] };
		return go;
	}

	/// A garage bike: what the store shows and rotates; its stats fill the UIBars.
	static GameObject Bike(object[] bike) {
		GameObject go = SceneKit.Obj((string)bike[0], null);
		CharacterInfo info = go.AddComponent<CharacterInfo>();
		info.prefabName = (string)bike[0];
		info.characterName = (string)bike[1];
		info.price = (int)bike[2];
		info.worldWillUnlock = (string)bike[3];
		info.speedy = (float)bike[4];
		info.acceleration = (float)bike[5];
		info.jump = (float)bike[6];
		info.inGameJumps = (int)bike[7];
		info.cached_transform = go.transform;
		info.cached_animation = go.AddComponent<Animation>();
		info.cached_animation.clipNames = new string[] { "idle" };
		return go;
	}

	/// A friend's high-score row (FriendsList): name, score, rank, picture and the gift button.
	static GameObject FriendRow() {
		GameObject row = SceneKit.Obj("FriendRow", null);
		row.AddComponent<UIPanel>();
		FriendsList friend = row.AddComponent<FriendsList>();
		Transform t = row.transform;
		SceneKit.Add<UISlicedSprite>("PictureBack", t).spriteName = "friends_facebook_bg";
		UITexture picture = SceneKit.Add<UITexture>("Picture", t);
		picture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		picture.gameObject.AddComponent<HidePicture>();
		SceneKit.Label("Position", t, "");
		SceneKit.Label("Name", t, "");
		SceneKit.Label("Score", t, "");
		GameObject send = SceneKit.Button("SendGas", t, row, "SendGift");
		send.AddComponent<UISlicedSprite>().spriteName = "friends_send_bg";
		friend.btnSprite = SceneKit.Add<UISlicedSprite>("Icon", send.transform);
		friend.btnSprite.spriteName = "friends_nitro";
		friend.barLast = SceneKit.Add<UISlicedSprite>("BarLast", t);
		friend.barLast.spriteName = "friends_bar";
		SetLayer(row, MainMenuScene.MenuLayer);
		return row;
	}

	static GameObject FriendTitleRow() {
		GameObject row = SceneKit.Obj("FriendTitleRow", null);
		row.AddComponent<UIPanel>();
		SceneKit.LocalizedLabel("Title", row.transform, "friends");
		SetLayer(row, MainMenuScene.MenuLayer);
		return row;
	}

	/// A received gift (Gift): tapping the row claims it.
	static GameObject GiftRow() {
		GameObject row = SceneKit.Obj("GiftRow", null);
		row.AddComponent<UIPanel>();
		Gift gift = row.AddComponent<Gift>();
		Transform t = row.transform;
		gift.picture = SceneKit.Add<UITexture>("Picture", t);
		gift.picture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		gift.txtGift = SceneKit.Label("Text", t, "");
		gift.check = SceneKit.Add<UISlicedSprite>("Check", t);
		gift.check.spriteName = "friends_nitro_checked";
		gift.check.enabled = false;
		gift.barLast = SceneKit.Add<UISlicedSprite>("BarLast", t);
		gift.barLast.spriteName = "friends_bar";
		gift.btnOK = SceneKit.Button("ButtonOK", t, row, "OnClick");
		SceneKit.Sprite("Icon", gift.btnOK.transform, "button_ok");
		SetLayer(row, MainMenuScene.MenuLayer);
		return row;
	}
}
