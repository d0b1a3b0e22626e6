/*
 * Drives the menus from a fresh prefs file: the first-run language choice, logo, splash and main
 * menu, then the saved language, sound and control settings, and popups and the parked store
 * blocking taps. Simulation.Reset followed by Launch acts as a relaunch on the same prefs file, so
 * saved settings have to come back.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest {

	[Fact]
	public void FirstLaunchPicksLanguageThenLogoSplashAndMenu() {
		Launch();
		Assert.Equal("English", Shown("ButtonEnglish/Label"));
		Play("click ButtonPortuguese");
		Assert.Equal("[normeren_logo]", Shown("LanguagePanel/Logo"));
		Assert.Null(Shown("ButtonEnglish/Label"));
		bool splash = false;
		// Samples every 0.03 s, at most 150 times, until MainMenu loads, so a splash shown only
		// briefly is still caught.
		for (int frame = 0; frame < 150 && Application.loadedLevelName != "MainMenu"; frame++) {
			Play("wait 0.03");
			splash |= Shown("Splash") == "[splash]";
		}
		Assert.True(splash);
		Play("wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("Jogar", Shown("ButtonPlay/Label"));
		Assert.Equal(1, GameKeys.GetLanguage());
	}

	[Fact]
	public void LaterLaunchAppliesSavedLanguage() {
		Launch("click ButtonPortuguese", "wait 3");
		// The prefs file outlives Reset, so this launch should skip the language panel.
		Simulation.Reset();
		Launch();
		Assert.Null(Shown("ButtonEnglish/Label"));
		Play("wait 3");
		Assert.Equal("Jogar", Shown("ButtonPlay/Label"));
	}

	[Fact]
	public void LanguageSelectWrapsAndRelabelsMapHints() {
		// Back from English gives Portuguese, so the list wraps at its first entry.
		LaunchToMenu("click ButtonLanguageBack");
		Assert.Equal("Português", Shown("LanguageSelect/LanguageName"));
		Play("click ButtonPlay");
		Assert.Equal("Termine em 30 s", Shown("stage0/LevelTime"));
		Play("click ButtonBack", "click ButtonLanguageNext", "click ButtonPlay");
		Assert.Equal("Finish in 30 s", Shown("stage0/LevelTime"));
		Assert.Equal(0, GameKeys.GetLanguage());
	}

	[Fact]
	public void SoundToggleIsSavedAndMutes() {
		LaunchToMenu("click ButtonSound");
		Assert.Equal("[sound_off_button01]", Shown("SoundIcon"));
		// Muting sets the listener volume to 0; after a relaunch the saved off icon shows, and a
		// tap restores 1.
		Assert.Equal(0f, AudioListener.volume);
		Simulation.Reset();
		Launch("wait 3");
		Assert.Equal("[sound_off_button01]", Shown("SoundIcon"));
		Play("click ButtonSound");
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(GameKeys.GetAudioOn());
	}

	[Fact]
	public void ParkedStoreIsNeitherListedNorTappableUntilMovedOnScreen() {
		LaunchToMenu();
		// The store is enabled but parked off screen: until ButtonPlay brings it on, its labels
		// are not listed and its back button reports as blocked.
		Assert.True(GameObject.Find("Store").GetComponent<UIPanel>().enabled);
		Assert.Null(Shown("Store/LabelStars"));
		Assert.Equal("ButtonBack is blocked", Click("ButtonBack"));
		Play("click ButtonPlay");
		Assert.Equal("0/90", Shown("Store/LabelStars"));
		Assert.Null(Click("ButtonBack"));
		Assert.Null(Shown("Store/LabelStars"));
	}

	[Fact]
	public void GameInfoPopupBlocksMenuUntilClosed() {
		LaunchToMenu("click ButtonInfo");
		Assert.Equal("Motorbike Runner", Shown("PopupTitle"));
		Assert.Equal("ButtonSound is blocked", Click("ButtonSound"));
		Play("click PopupConfirm");
		Assert.Null(Shown("PopupTitle"));
		Assert.Null(Click("ButtonSound"));
	}

	[Fact]
	public void PopupOverPopupRestoresTheMenuAndDropsEarlierHandlers() {
		// Having no cash opens one popup, and free cash opens a second over it; confirming grants
		// 500 cash and closes both.
		LaunchToMenu("click ButtonPlay", "click ButtonNext", "click ItemsGrid/item1", "click StoreCard/ButtonBuy");
		Assert.Equal("Not enough cash", Shown("PopupTitle"));
		Play("click PopupFreeCash");
		Assert.Equal("Rate this game and get 500 cash!", Shown("PopupStillMessage"));
		Play("click PopupConfirm");
		Assert.Null(Shown("PopupTitle"));
		Assert.Null(Shown("GetCashPanel/Title"));
		Assert.Equal(500, GameKeys.GetPlayerCash());
		Assert.Null(Click("ButtonCloseCard"));
	}

	[Fact]
	public void ControlSettingsPickSchemeAndIconsFollow() {
		LaunchToMenu();
		// As these tests use them, 0 is the default tilt scheme, 1 is tap and 2 is swipe.
		Assert.Equal(0, GameKeys.GetControlScheme());
		Play("click ButtonControls", "click ButtonSwipe");
		Assert.Equal("[control_swipe_selected]", Shown("ButtonSwipe/Icon"));
		Assert.Equal("[control_tilt]", Shown("ButtonTilt/Icon"));
		Assert.Equal(2, GameKeys.GetControlScheme());
		Play("click ButtonControlsClose");
		Assert.Null(Shown("ButtonSwipe/Icon"));
	}

	[Fact]
	public void ControlSettingsOpenOnFirstRunWithStars() {
		Launch("click ButtonEnglish", "wait 3");
		Assert.Null(Shown("ButtonTilt/Icon"));
		// With no saved scheme and some earned stars, the relaunch opens the control settings with
		// tap preselected.
		PlayerPrefs.DeleteKey("control_scheme");
		GameKeys.SetLevelStars("world1_name", 1, 2);
		Simulation.Reset();
		Launch("wait 3");
		Assert.Equal("[control_tap_selected]", Shown("ButtonTap/Icon"));
		Assert.False(GameKeys.NeverChoseControlScheme());
	}
}
