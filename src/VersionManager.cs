/*
 * Shows a two-button popup offering the full version, and confirming opens the full-version
 * address from Constants. Each call adds the handler to actionConfirm again.
 */
using UnityEngine;

#pragma warning disable 1591

public class VersionManager : MonoBehaviour
{
	public static void PopUpFullVersionBralevik()
	{
		PopupManager.instance.actionConfirm += OpenFullVersionBralevik;
		Localization loc = Localization.instance;
		
		PopupManager.instance.Show(loc.Get("full_version"),loc.Get("get_full_version"),
			loc.Get("get"), loc.Get("cancel"), PopupManager.PopupLayout.TwoButtonsPopup, true, false);
	}
	
	private static void OpenFullVersionBralevik()
	{
		Debug.Log("Open URL");
		Application.OpenURL(Constants.platformURL_Bralevik_Full_Version);
	}
}
