using UnityEngine;

/// <summary>
/// The "Language" scene, loaded first: the language picker (LanguagePanel) and its logo, and the singletons
/// that live through every scene: LoadingManager, PopupManager (with PopupRate), Localization, SwitchFont,
/// AudioManager, IAP and the service stand-ins.
/// </summary>
public static class LanguageScene {

	/// The kept UI's layers, each with its own UICamera so a popup can block the rest.
	public const int LanguageLayer = 20, LoadingLayer = 21, PopupLayer = 22, PopupTextLayer = 23;

	/// The language files in Localization.languages order (GameKeys' language index), with the name each shows.
	static readonly string[][] languages = { new string[] { "English", "English" }, new string[] { "Portuguese", "Português" } };

	public static void Build() {
		Localization localization = SceneKit.Add<Localization>("Localization", null);
		localization.languages = new TextAsset[languages.Length];
		SwitchFont fonts = SceneKit.Add<SwitchFont>("SwitchFont", null);
		fonts.fonts = new UIFont[languages.Length];
		for (int i = 0; i < languages.Length; i++) {
			localization.languages[i] = (TextAsset)Resources.Load("Languages/" + languages[i][0]);
			fonts.fonts[i] = new UIFont();
			fonts.fonts[i].name = "Font_" + languages[i][0];
		}
		SceneKit.Add<AudioManager>("AudioManager", null);
		SceneKit.Add<IAP>("IAP", null);

		// The service stand-ins, kept like the plug-ins' own objects.
		GameObject plugins = SceneKit.Obj("Plugins", null);
		plugins.AddComponent<FacebookPlugin>();
		plugins.AddComponent<GameCenter>();
		plugins.AddComponent<TwitterPlugin>();
		plugins.AddComponent<TapJoy>();
		plugins.AddComponent<ChartBoost>();
		plugins.AddComponent<MobClixPlugin>();
		plugins.AddComponent<Flurry>();
		Object.DontDestroyOnLoad(plugins);

		// The loading panel over every scene change.
		LoadingManager loading = SceneKit.Add<LoadingManager>("LoadingManager", null);
		loading.loadingPanel = SceneKit.Obj("LoadingPanel", SceneKit.UICam("LoadingCamera", loading.transform, LoadingLayer).transform);
		SceneKit.Sprite("Background", loading.loadingPanel.transform, "loading_bg");
		SceneKit.LocalizedLabel("Label", loading.loadingPanel.transform, "loading");

		BuildPopup();

		// The picker, shown on the first launch; the logo after a choice.
		UICamera cam = SceneKit.UICam("LanguageCamera", null, LanguageLayer);
		LanguagePanel panel = SceneKit.Add<LanguagePanel>("LanguagePanel", cam.transform);
		panel.anchor = SceneKit.Obj("Anchor", panel.transform);
		SceneKit.LocalizedLabel("Title", panel.anchor.transform, "choose_language");
		for (int i = 0; i < languages.Length; i++) {
			GameObject button = SceneKit.Button("Button" + languages[i][0], panel.anchor.transform, panel.gameObject, "SetLanguage", i);
			SceneKit.Label("Label", button.transform, languages[i][1]);
		}
		panel.anchor.SetActiveRecursively(false);
		panel.normerenLogo = SceneKit.Add<UISlicedSprite>("Logo", panel.transform);
		panel.normerenLogo.spriteName = "normeren_logo";
		panel.normerenLogo.enabled = false;
	}

	/// PopupManager: its camera (title, message, buttons, their positions) and the About text's camera.
	static void BuildPopup() {
		GameObject root = SceneKit.Obj("PopupManager", null);
		PopupManager popup = root.AddComponent<PopupManager>();
		// PopupRate has a Confirm of its own, so it sits apart from the object the popup buttons message.
		SceneKit.Add<PopupRate>("PopupRate", root.transform);
		popup.popupCamera = SceneKit.UICam("PopupCamera", root.transform, PopupLayer);
		Transform p = popup.popupCamera.transform;
		SceneKit.Sprite("Background", p, "popup_bg");
		popup.title = SceneKit.Label("PopupTitle", p, "");
		popup.stillMessage = SceneKit.Label("PopupStillMessage", p, "");
		popup.buttonConfirm = SceneKit.Button("PopupConfirm", p, root, "Confirm");
		popup.labelConfirm = SceneKit.Label("Label", popup.buttonConfirm.transform, "");
		popup.buttonCancel = MainMenuScene.Labelled("PopupCancel", p, root, "Cancel", "cancel");
		popup.buttonFreeCash = MainMenuScene.Labelled("PopupFreeCash", p, root, "TJOfferWall", "free_cash");
		Vector3[] positions = { new Vector3(-100, -120, 0), new Vector3(100, -120, 0), new Vector3(0, -120, 0), new Vector3(0, -200, 0) };
		popup.buttonPositions = new Transform[positions.Length];
		for (int i = 0; i < positions.Length; i++) {
			popup.buttonPositions[i] = SceneKit.Obj("ButtonPosition" + i, p, positions[i]).transform;
		}
		popup.popupTextCamera = SceneKit.UICam("PopupTextCamera", root.transform, PopupTextLayer);
		popup.message = SceneKit.Label("PopupMessage", popup.popupTextCamera.transform, "");
	}
}
