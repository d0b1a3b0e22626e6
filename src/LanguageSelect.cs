/*
 * Steps the stored language index forward or back, wrapping at both ends. It then applies that
 * language's name to Localization, updates fonts and refreshes level labels. Start needs
 * Localization.instance to exist.
 */
using UnityEngine;

public class LanguageSelect : MonoBehaviour {
	
	private int index = 0;
	private Localization localization;
	
	// Use this for initialization
	void Start () {
		localization = Localization.instance;
		int currentLanguage = GameKeys.GetLanguage();								
		localization.currentLanguage = localization.languages[currentLanguage].name; 
	}
	
	void Next()
	{
		GameKeys.SetLanguage(GameKeys.GetLanguage() + 1);
		// With three languages at index 2, Next stores 3 and then wraps to 0. Back from 0 stores
		// -1 and wraps to 2.
		if (GameKeys.GetLanguage() > (localization.languages.Length - 1)) {
			GameKeys.SetLanguage(0);
		}
		int currentLanguage = GameKeys.GetLanguage();								
		localization.currentLanguage = localization.languages[currentLanguage].name; 				
		SwitchFont.instance.UpdateFonts();
		LevelManager.instance.UpdateLabels();
	}
	
	void Back()
	{
		GameKeys.SetLanguage(GameKeys.GetLanguage() - 1);
		if (GameKeys.GetLanguage() < 0) {
			GameKeys.SetLanguage(localization.languages.Length - 1);
		}
		int currentLanguage = GameKeys.GetLanguage();								
		localization.currentLanguage = localization.languages[currentLanguage].name; 				
		SwitchFont.instance.UpdateFonts();		
		LevelManager.instance.UpdateLabels();
	}
}
