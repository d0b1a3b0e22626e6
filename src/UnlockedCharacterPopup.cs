/*
 * Shows the popup for an unlocked character. The id must be in a fixed list whose order matches
 * charactersPrefabs. The matching prefab is instantiated under the pivot, and the name stored in
 * its CharacterInfo is localized into the label. Awake registers the instance and hides the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockedCharacterPopup : MonoBehaviour
{
	public static UnlockedCharacterPopup instance;
	private	List<string>	playerPrefID;
	public 	UIPanel			panelBase;
	public	UILabel			characterName;
	public 	Camera			camera3d;
	public 	GameObject		characterPivot;
	public	GameObject[]	charactersPrefabs;
	
	public UnlockedCharacterPopup()
	{
		// A list position selects the prefab, so "Cop" uses charactersPrefabs[2] and the array
		// order must follow this list.
		playerPrefID = new List<string>();
		playerPrefID.Add("Average_Joe");
		playerPrefID.Add("Biker");
		playerPrefID.Add("Cop");
		playerPrefID.Add("Japa Girl");
	}
	public GameObject	container;
	
	void Awake() {
		// Each Awake overwrites the static reference, so the most recently awakened popup is the
		// one used.
		instance = this;
		DismissPopup();
	}
	
	public void ShowPrefabPopUp(string  index)
	{
		// Unknown ids are ignored, and the popup stays as it was.
		if(!playerPrefID.Contains(index)) return;
		
		panelBase.enabled = true;
		camera3d.enabled = true;
		container.SetActiveRecursively(true);
		// The bike shown before is removed, so only the new one stands on the pivot.
		foreach (Transform shown in characterPivot.transform) Destroy(shown.gameObject);
		Transform newPopUp = charactersPrefabs[playerPrefID.IndexOf(index)].transform;
		// The copy is created at the origin, then parented, and its local transform is reset, so
		// it sits exactly on the pivot at the pivot's scale.
		newPopUp = ((GameObject)Instantiate(newPopUp.gameObject, Vector3.zero, Quaternion.identity)).transform;
		newPopUp.parent = characterPivot.transform;
		newPopUp.localPosition 	= Vector3.zero;
		newPopUp.localRotation 	= Quaternion.identity;
		newPopUp.localScale		= Vector3.one;
		// Each prefab in charactersPrefabs needs a CharacterInfo component whose characterName is
		// a localization key.
		characterName.text 		= Localization.instance.Get(newPopUp.GetComponent<CharacterInfo>().characterName);
	}
	

	public void DismissPopup()
	{
		// Hiding turns off the panel and the 3D camera and deactivates the container, but leaves
		// the spawned copy under the pivot until the next show.
		panelBase.enabled = false;
		camera3d.enabled = false;
		container.SetActiveRecursively(false);
		
	}
}
