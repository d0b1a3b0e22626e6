/*
 * Sends menu buttons to scene loads through the LoadingManager singleton. MainMenu, Replay and
 * Home first set Time.timeScale back to 1, so a paused match does not stay frozen, and then set
 * LevelManager's storeType before loading.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {

	public void PlayGame()
	{
		// A load already in progress turns the press into a no-op, so repeated taps cannot start a
		// second load.
		if(LoadingManager.instance.isLoading)
		{
			return;
		}
		
		// When NextLevel returns true, the current scene is reloaded by its own name; otherwise
		// play falls back to the main menu.
		if(LevelManager.instance.NextLevel())
		{
			LoadingManager.instance.StartLoading(Application.loadedLevelName);
		}
		else
		{
			LoadingManager.instance.StartLoading("MainMenu");
		}
	}
	
	public void MainMenu()
	{
		Time.timeScale = 1f;
		LevelManager.instance.storeType = LevelManager.type.DEFAULT;
		LoadingManager.instance.StartLoading("MainMenu");
	}
	
	public void Replay()
	{
		Time.timeScale = 1f;
		LevelManager.instance.storeType = LevelManager.type.CHAR;
		LoadingManager.instance.StartLoading(GameKeys.MAIN_MENU);
	}
	
	public void Home()
	{
		Time.timeScale = 1f;
		
		// Progress advances only when the match was completed, so going home from a failed match
		// leaves the unlocked level unchanged.
		if(GameManager.instance.postMatchType == GameManager.PostMatchType.COMPLETED)
		{
			int lastKeyLevel = GameKeys.GetLastLevel();
			// The cap is the demo level total in demo builds, or else the selected world's level
			// count. With a cap of 10, a stored 4 becomes 5 and a stored 10 stays 10.
			if(lastKeyLevel < ((Constants.businessModel == Constants.BUSINESS_MODEL.DEMO) ? Constants.total_demo_levels : LevelManager.instance.worldInfo[LevelManager.instance.selectedWorld].levels.Count))
			{
				GameKeys.SetLastLevel(lastKeyLevel + 1);
			}
		}
		LevelManager.instance.storeType = LevelManager.type.MAP;
		LoadingManager.instance.StartLoading(GameKeys.MAIN_MENU);
	}
}
