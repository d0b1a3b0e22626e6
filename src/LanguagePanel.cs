/*
 * On first launch, shows the language chooser. Otherwise it applies the saved language and fonts,
 * shows the logo for two seconds and starts loading splashSceneName. SetLanguage saves the choice
 * and sets the first-language flag, so later launches skip the chooser.
 */
using UnityEngine;
using System.Collections;

public class LanguagePanel : MonoBehaviour {

	public GameObject anchor;
	public UISlicedSprite normerenLogo;
	public string splashSceneName = "splashScene";
	void Start () {
		if (GameKeys.GetFirstLanguage() == 0) {
			anchor.SetActiveRecursively(true);
		} else { 
			int currentLanguage = GameKeys.GetLanguage();								
			// The stored index goes straight into the languages array.
			Localization.instance.currentLanguage = Localization.instance.languages[currentLanguage].name; 	
			print(Localization.instance.currentLanguage);
			SwitchFont.instance.UpdateFonts();
			this.StartCoroutine(this.ShowLogo());
		}
	}
	
	IEnumerator ShowLogo() {
		anchor.SetActiveRecursively(false);
		normerenLogo.enabled = true;
		yield return new WaitForSeconds(2f);
		LoadingManager.instance.StartLoading(this.splashSceneName);		
		
	}
	
	void SetLanguage(int index) {
		GameKeys.SetLanguage(index);
		Localization.instance.currentLanguage = Localization.instance.languages[index].name;
		GameKeys.SetFirstLanguage(1);
		SwitchFont.instance.UpdateFonts();
		this.StartCoroutine(this.ShowLogo());
	}
}
