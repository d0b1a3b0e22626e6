using UnityEngine;

/// <summary>
/// Race scene: swaps the HUD for the post-match panel when the run ends, and gives the rider a world
/// unlocks when its last level is completed.
/// </summary>
public class InGamePanelManager : MonoBehaviour
{
	public static InGamePanelManager instance;
	
	public GameObject panelHUD;
	public GameObject panelPostMatch;
	public PostMatchManager postMatchManager;
	
	void Awake()
	{
		instance = this;
		panelPostMatch.SetActiveRecursively(false);
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	public void ShowPostMatch(GameManager.PostMatchType type)
	{
		panelHUD.SetActiveRecursively(false);
		panelPostMatch.SetActiveRecursively(true);
		postMatchManager.UpdatePostMatch(type);
		
		LevelManager levelManager = LevelManager.instance;
		LevelManager.WorldInfo world = levelManager.worldInfo[levelManager.selectedWorld];
		if (type == GameManager.PostMatchType.COMPLETED && levelManager.currentLevel == world.levels.Count
			&& world.characterUnlock != string.Empty && !GameKeys.HaveCharacter(world.characterUnlock))
		{
			GameKeys.SetHaveCharacter(world.characterUnlock);
			UnlockedCharacterPopup.instance.ShowPrefabPopUp(world.characterUnlock);
		}
	}
}
