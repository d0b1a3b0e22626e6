using UnityEngine;

/// <summary>
/// Kept across scenes: the labels' font follows the language (Localization.languages order), in every
/// scene loaded after the choice too. The fonts are blank placeholders with a name.
/// </summary>
public class SwitchFont : MonoBehaviour
{
	public static SwitchFont instance;
	
	// One font per language, in Localization.languages order.
	public UIFont[] fonts;
	
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void UpdateFonts()
	{
		UIFont font = fonts[GameKeys.GetLanguage()];
		foreach (UILabel label in FindObjectsOfType(typeof(UILabel)) as UILabel[])
		{
			label.font = font;
		}
	}
	
	void OnLevelWasLoaded(int level)
	{
		UpdateFonts();
	}
}
