/*
 * Shows a panel of control-scheme icons and highlights the scheme stored in GameKeys. Choosing a
 * scheme stores it and redraws the icons.
 */
using UnityEngine;

public class ControlSettingsManager : MonoBehaviour {
	public UIPanel panel;
	
	public UISprite[] Icons;
	public string[] iconNames;
	public string[] iconSelectedNamed;
	
	private void UpdateIcons() {
		int current = GameKeys.GetControlScheme();
		// The three arrays share an index, so both name arrays need at least Icons.Length entries.
		for (int i=0;i<Icons.Length; i++) {
			if (i == current) {
				Icons[i].spriteName = iconSelectedNamed[i];
			} else {
				Icons[i].spriteName = iconNames[i];
			}
		}
	}
	
	public void SelectScheme(int scheme) {
		GameKeys.SetControlScheme(scheme);
		UpdateIcons();
	}
	
	public void Close() {
		this.panel.gameObject.SetActiveRecursively(false);
	}
	
	public void Show() {
		this.panel.gameObject.SetActiveRecursively(true);
		bool firstStart = GameKeys.NeverChoseControlScheme();
		// The first time the panel opens, scheme 1 is stored if the player has any stars,
		// otherwise scheme 0.
		if (firstStart) {
			if (GameKeys.GetPlayerStars() > 0) {
				SelectScheme(1);	
			} else {
				SelectScheme(0);
			}
		} else {
			UpdateIcons();
		}
	}
}
