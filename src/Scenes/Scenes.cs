using UnityEngine;

/// <summary>
/// What the Unity project's build settings and Resources folder held: the four scenes by the names the
/// scripts load, and the prefabs the scripts load by path.
/// </summary>
public static class Scenes {

	public static void Register() {
		Application.RegisterLevel("Language", LanguageScene.Build);
		Application.RegisterLevel("splashScene", SplashScene.Build);
		Application.RegisterLevel(GameKeys.MAIN_MENU, MainMenuScene.Build);
		Application.RegisterLevel("Prototype", RaceScene.Build);
		MenuPrefabs.Register();
		RacePrefabs.Register();
	}
}
