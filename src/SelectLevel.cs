/*
 * Handles a click on a level card. In the demo-free model, any level outside world 0 or past the
 * demo count opens the full-version prompt instead. Otherwise it selects the world and level in
 * LevelManager, resets the previously selected card's background, highlights this card and writes
 * the time goal from the saved star count.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour 
{
	public	LevelInfo				levelInfo;
	public	int						level;
	public	UILabel					labelTime;
	public	UILabel					labelLevel;
	public	UISprite[]				stars;
	
	void OnClick()
	{
		if(Constants.businessModel == Constants.BUSINESS_MODEL.DEMO_FREE){
		// Example: with a demo count of 5, level 6 of world 0 opens the full-version prompt.
		if(levelInfo.world > 0 || level > Constants.total_demo_levels)
		{
			VersionManager.PopUpFullVersionBralevik(); 
			return;
		}
			
		}
		LevelManager.instance.SelectWorld(levelInfo.world);
		LevelManager.instance.LoadLevelInfo(level);
		
		if(LevelManager.instance.lastStage != null)
		{
			LevelManager.instance.lastStage.GetComponent<UIImageButton>().normalSprite = "levelcard_bg";
			LevelManager.instance.lastStage.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_bg";
		}
		
		// level is 1-based, so level-1 indexes both the saved stars and the world's level list.
		int _stars = GameKeys.GetLevelStars(levelInfo.worldName, level-1);
		
		Localization loc = Localization.instance;
		// -1 means the level has no stars yet, so the target is time[0]; one or two stars show
		// time[2] as the goal for three; three stars show only a message.
		if(_stars == -1)
			levelInfo.levelTime.text = string.Format(loc.Get("finish_in"), LevelManager.instance.worldInfo[levelInfo.world].levels[level-1].time[0].ToString());
		else if(_stars < 3)
			levelInfo.levelTime.text = string.Format(loc.Get("for_3_stars"), LevelManager.instance.worldInfo[levelInfo.world].levels[level-1].time[2].ToString());
		else
			levelInfo.levelTime.text = loc.Get("have_3_stars");
			
		GetComponent<UIImageButton>().normalSprite = "levelcard_selected_bg";
		GetComponentInChildren<UISprite>().spriteName = "levelcard_selected_bg";
		
		// Remembered so the next clicked card can reset this one to the normal background.
		LevelManager.instance.lastStage = this.gameObject;
	}
}
