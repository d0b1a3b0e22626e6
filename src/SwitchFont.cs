using UnityEngine;

/// <summary>
/// Kept across scenes: the labels' font follows the language (Localization.languages order). The fonts
/// are blank placeholders, so each language has a font name only.
/// </summary>
public class SwitchFont : MonoBehaviour
{
	public static SwitchFont instance;
	
	// One font name per language, in Localization.languages order.
	public string[] fontNames;
	// The font the labels use for the current language.
	public string currentFont;
	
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
		currentFont = fontNames[GameKeys.GetLanguage()];
	}
}
