using UnityEngine;

/// <summary>
/// The "splashScene" scene: the splash picture; SplashScreen goes on to the main menu.
/// </summary>
public static class SplashScene {

	public static void Build() {
		UICamera cam = SceneKit.UICam("SplashCamera", null, LanguageScene.LanguageLayer);
		SceneKit.Sprite("Splash", cam.transform, "splash").gameObject.AddComponent<SplashScreen>();
	}
}
