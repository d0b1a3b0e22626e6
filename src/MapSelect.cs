/*
 * Runs a sideways-scrolling world-card selector: the holder moves 420 local units per world, the
 * current card is shown at full alpha with its dark panel off, and the other cards are dimmed.
 * Start restores the position of the last-played world. SelectMap steps mapIndex on LevelManager
 * and tweens the holder, and canMove blocks further steps until iTween calls CanMove.
 * AutomaticSelect then refreshes the Back and Next buttons and, except under one business model,
 * highlights the furthest level with stars and writes a star-goal hint.
 */
using UnityEngine;

public class MapSelect : MonoBehaviour
{

	/// <summary>
	/// Copied from LevelManager.cards and indexed by mapIndex, while mapIndex is bounded by
	/// worlds.Length, so cards needs at least that many entries.
	/// </summary>
	Transform[] cards;
	public GameObject btnNext;
	public GameObject btnBack;
	
	/// <summary>
	/// Cleared when a slide starts and set again by CanMove, so taps during the 0.5 s tween are
	/// ignored.
	/// </summary>
	bool canMove = true;

	void Start()
	{
		cards = LevelManager.instance.cards.ToArray();
		LevelInfo info = cards[LevelManager.instance.mapIndex].GetComponent<LevelInfo>();
		info.blackPanel.enabled = false;
		
		info.levelName.alpha = 1;
		info.levelTime.alpha = 1;
		info.labelUnlok.alpha = 1;
		
		UILabel btnLabel = info.btnBuy.GetComponentInChildren<UILabel>();
		
		if (btnLabel != null)
		{
			btnLabel.alpha = 1;
		}
		
		string lastWorld = GameKeys.GetLastWorld();
		
		foreach (Transform card in LevelManager.instance.cards)
		{
			// Shifts the holder left by 420 per world number so the card of the last-played world
			// is in view; e.g. world 2 moves x by -840.
			if (card.GetComponent<LevelInfo>().worldName == lastWorld)
				transform.localPosition = new Vector3(transform.localPosition.x - card.GetComponent<LevelInfo>().world * 420, transform.localPosition.y, transform.localPosition.z);
		}
		
		// Only button visibility is refreshed on start; no level card is highlighted here.
		Check();

	}
	
	/// <summary>
	/// A type of 0 steps to the previous world and any other value steps to the next. Each step
	/// dims every card, then restores the newly current one.
	/// </summary>
	public void SelectMap(int type)
	{
		//Anterior
		if (type == 0)
		{
			if (LevelManager.instance.mapIndex > 0 && canMove)
			{
				canMove = false;
				
				foreach (Transform card in cards)
				{
					LevelInfo info = card.GetComponent<LevelInfo>();
					info.blackPanel.enabled = true;
					
					info.levelName.alpha = 0.5f;
					info.levelTime.alpha = 0.5f;
					info.labelUnlok.alpha = 0.5f;
					
					UILabel btnLabel = info.btnBuy.GetComponentInChildren<UILabel>();
					
					if (btnLabel != null)
					{
						btnLabel.alpha = 0.5f;
					}
				}
				
				// The target x is read before mapIndex changes, and oncomplete calls CanMove on
				// this object to re-enable input.
				iTween.MoveTo(gameObject, iTween.Hash("x", transform.localPosition.x + 420, "time", 0.5f, "islocal", true, "oncomplete", "CanMove", "oncompletetarget", gameObject));
				LevelManager.instance.mapIndex--;
				
				LevelInfo info2 = cards[LevelManager.instance.mapIndex].GetComponent<LevelInfo>();
				info2.blackPanel.enabled = false;
			
				info2.levelName.alpha = 1;
				info2.levelTime.alpha = 1;
				info2.labelUnlok.alpha = 1;
				
				UILabel btnLabel2 = info2.btnBuy.GetComponentInChildren<UILabel>();
				
				if (btnLabel2 != null)
				{
					btnLabel2.alpha = 1;
				}
				
				AutomaticSelect(info2);
			}
		}
		
		//Proximo
		else
		{
			// The upper bound comes from worlds.Length, so the last reachable index is
			// worlds.Length - 1.
			if (LevelManager.instance.mapIndex < LevelManager.instance.worlds.Length - 1 && canMove)
			{
				canMove = false;
				
				foreach (Transform card in cards)
				{
					LevelInfo info = card.GetComponent<LevelInfo>();
					info.blackPanel.enabled = true;

					info.levelName.alpha = 0.5f;
					info.levelTime.alpha = 0.5f;
					info.labelUnlok.alpha = 0.5f;
					
					UILabel btnLabel = info.btnBuy.GetComponentInChildren<UILabel>();
					
					if (btnLabel != null)
					{
						btnLabel.alpha = 0.5f;
					}
				}
				
				iTween.MoveTo(gameObject, iTween.Hash("x", transform.localPosition.x - 420, "time", 0.5f, "islocal", true, "oncomplete", "CanMove", "oncompletetarget", gameObject));
				LevelManager.instance.mapIndex++;
				
				LevelInfo info2 = cards[LevelManager.instance.mapIndex].GetComponent<LevelInfo>();
				info2.blackPanel.enabled = false;
				
				info2.levelName.alpha = 1;
				info2.levelTime.alpha = 1;
				info2.labelUnlok.alpha = 1;
				
				UILabel btnLabel2 = info2.btnBuy.GetComponentInChildren<UILabel>();
				
				if (btnLabel2 != null)
				{
					btnLabel2.alpha = 1;
				}
				
				AutomaticSelect(info2);
			}
		}
	}
	
	/// <summary>
	/// iTween calls this by name through its oncomplete message, so renaming it or moving it off
	/// this GameObject leaves canMove stuck at false.
	/// </summary>
	void CanMove()
	{
		canMove = true;
	}
	
	/// <summary>
	/// Hides Back at index 0 and Next at the last world index; with a single world both are hidden.
	/// </summary>
	void Check()
	{
		if (LevelManager.instance.mapIndex == 0)
		{
			btnBack.SetActiveRecursively(false);
		}
		else
		{
			btnBack.SetActiveRecursively(true);
		}
		
		if (LevelManager.instance.mapIndex == LevelManager.instance.worlds.Length - 1)
		{
			btnNext.SetActiveRecursively(false);
		}
		else
		{
			btnNext.SetActiveRecursively(true);
		}
	}
	
	//Select the better level choice to display
	public void AutomaticSelect(LevelInfo info)
	{
		Check();
		
		// Under this business model only the buttons are refreshed, with no level highlight and no
		// hint.
		if (Constants.businessModel == Constants.BUSINESS_MODEL.BRALEVIK_BUSINESS_MODEL)
			return;
		
		// Ends as the highest level index whose stored stars are non-zero, or 0 if none; e.g.
		// stars 3, -1, 0 give id 1, because -1 also counts as non-zero.
		int id = 0;
		
		for (int i = 0; i < LevelManager.instance.worldInfo[info.world].levels.Count; i++)
		{
			if (GameKeys.GetLevelStars(info.worldName, i) != 0)
				id = i;
		}
		
		Localization loc = Localization.instance;
		
		// The previously highlighted card is reset before the new one is marked, so only one card
		// looks selected.
		UIImageButton lastStage = LevelManager.instance.lastStage.GetComponent<UIImageButton>();
		
		lastStage.normalSprite = "levelcard_bg";
		lastStage.hoverSprite = "levelcard_selected_bg";
		lastStage.pressedSprite = "levelcard_selected_bg";
		
		lastStage.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_bg";
		
		LevelManager.instance.SelectWorld(info.world);
		// Level info is loaded 1-based, hence id + 1.
		LevelManager.instance.LoadLevelInfo(id + 1);
		
		UIImageButton stage = info.levels[id].GetComponent<UIImageButton>();
		
		stage.normalSprite = "levelcard_selected_bg";
		stage.hoverSprite = "levelcard_selected_bg";
		stage.pressedSprite = "levelcard_selected_bg";
		
		stage.transform.Find("Background").GetComponent<UISprite>().spriteName = "levelcard_selected_bg";
		
		// Remembered so the next call can reset this card.
		LevelManager.instance.lastStage = stage.gameObject;
		
		// A value of -1 shows the finish time time[0]; any other value below 3 shows time[2] as
		// the three-star target; 3 or more shows the completed text.
		int r = GameKeys.GetLevelStars(info.worldName, id);
		
		if (r == -1)
			info.levelTime.text = string.Format(loc.Get("finish_in"), LevelManager.instance.worldInfo[info.world].levels[id].time[0].ToString());
		else if (r < 3)
			info.levelTime.text = string.Format(loc.Get("for_3_stars"), LevelManager.instance.worldInfo[info.world].levels[id].time[2].ToString());
		else
			info.levelTime.text = loc.Get("have_3_stars");
	}
	
}
