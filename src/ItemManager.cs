/*
 * Builds a scrolling leaderboard from HighScore.highScoreDict. Rows named "Friend0".."FriendN-1"
 * are created off-screen and filled in descending score order, then SetParent moves them under
 * this grid. The field total records how many rows exist, and ClearItems and SetItems use it to
 * find and destroy earlier rows by name. FacebookPlugin.instance.localDateTime is set from a web
 * response's Date header and advanced each frame in Update. UpdateGiftIcons compares it with
 * stored gift times. A year-1 date marks the clock as unknown.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour 
{
	public GameObject template;
	public GameObject titleTemplate;
	private int total = 0;
	
	public UIDraggablePanel painel;
	private bool facebookHighscoreLoaded = false;
	private bool gameCenterHighscoreLoaded = false;
	public GameObject btnGift;
	public GiftList giftList;
	public UILabel labelFriendsFacebook;
	public GameObject btnFriendsFacebook;
	public GameObject btnRequests;
	
	/// <summary>
	/// showPopup is not read. Only the friend-list load is started.
	/// </summary>
	public IEnumerator CheckFacebookConnection(bool showPopup)
    {
		this.GetFriendsList();
		yield return new WaitForEndOfFrame();
    }
	
	private IEnumerator GetServerTime() {
					
    	// The page is fetched only for its Date header. If the header is missing or empty, the
    	// year-1 date is kept, and Update then leaves the clock stopped.
    	WWW www = new WWW("http://www.google.com/");
		yield return www;
		string serverDate = "01/01/0001";
        if (www != null && www.responseHeaders != null && www.responseHeaders.ContainsKey("DATE") && www.responseHeaders["DATE"] != string.Empty) {
            serverDate = www.responseHeaders["DATE"];
        }
        if (FacebookPlugin.instance != null) {
			FacebookPlugin.instance.localDateTime = Convert.ToDateTime(serverDate);
        }

    }
		
	private void OnApplicationPause(bool paused ) 
	{
		// On resume the clock is reset to unknown and fetched again, because the paused time was
		// never added.
		if (!paused && FacebookPlugin.instance != null) {         
			
			FacebookPlugin.instance.localDateTime = Convert.ToDateTime("01/01/0001");
			this.StartCoroutine(this.GetServerTime());
		}
	}


	
	private void Update() {
        if (FacebookPlugin.instance != null) {
			// The oppened flag makes the connection check start once, not every frame, after a
			// userID appears.
			if (FacebookPlugin.instance.oppened == false && FacebookPlugin.instance.userID != string.Empty) {
				FacebookPlugin.instance.oppened = true;
				this.StartCoroutine(this.CheckFacebookConnection(false));				
			}
			
			// The clock advances only while it is known. Each frame adds its deltaTime, so 60
			// frames of about 0.0167 s add about one second.
			if (FacebookPlugin.instance.localDateTime > Convert.ToDateTime("01/01/0001")) {
				FacebookPlugin.instance.localDateTime = FacebookPlugin.instance.localDateTime.AddSeconds(Time.deltaTime);
			}
        }
    }
	
	
	private void ShowRequests() {
		// The label text is parsed as an integer, so non-numeric text throws a FormatException.
		if (Convert.ToInt32(giftList.labelTotal.text) != 0) {
			FacebookPlugin.instance.GetRequests();	
			RefreshGift();
			this.giftList.myRoot.transform.localPosition = new Vector3(-471.87f,0,0);
		} else {
			PopupManager.instance.Show(Localization.instance.Get("friend_requests"), Localization.instance.Get("zero_gifts"), Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);	
		}
	}
	
	private void UpdateGiftIcons() {
		foreach (FriendsList friend in GetComponentsInChildren<FriendsList>()) {
			// The player's own row hides its gift button. A stored gift time later than the plugin
			// clock shows the checked sprite. No stored time, or an earlier one, shows the plain
			// sprite.
			if (friend.userID == FacebookPlugin.instance.userID) {
				friend.btnSprite.transform.parent.gameObject.SetActiveRecursively(false);
			} else if (GameKeys.GetGiftTime(friend.userID) != string.Empty && Convert.ToDateTime(GameKeys.GetGiftTime(friend.userID)) > FacebookPlugin.instance.localDateTime) {
				friend.btnSprite.spriteName = "friends_nitro_checked";
			} else {
				friend.btnSprite.spriteName = "friends_nitro";
			}
		}
	}
	
	private void RefreshGift() {
		this.giftList.Refresh();
		this.UpdateGiftIcons();
	}
    private void Start()
    {
		// The label depends on the flag that PrepareHighScoreList sets after granting the
		// first-connect reward.
		if (!GameKeys.GetFacebookFirstTime()) {
			this.labelFriendsFacebook.GetComponent<UILocalize>().key = "connect_facebook_gift";	
			this.labelFriendsFacebook.GetComponent<UILocalize>().Localize();
		} else {
			this.labelFriendsFacebook.GetComponent<UILocalize>().key = "connect_facebook";	
			this.labelFriendsFacebook.GetComponent<UILocalize>().Localize();
		}
        this.StartCoroutine(this.GetServerTime());

        if (FacebookPlugin.instance != null)
        {
            if (FacebookPlugin.instance.localDateTime == Convert.ToDateTime("01/01/0001"))
            {
                this.StartCoroutine(this.GetServerTime());
            }
            // The leaderboard reloads only in the main menu, and only when entries exist or a user
            // ID is set.
            if (HighScore.highScoreDict.Count > 0 || FacebookPlugin.instance.userID != string.Empty)
            {
                if (Application.loadedLevelName == GameKeys.MAIN_MENU)
                {
                    this.StartCoroutine(this.CheckFacebookConnection(false));
                }
            }
        }       

		if (GameCenter.instance != null) {
			GameCenter.instance.grid = this.gameObject;
		}
	
		if (FacebookPlugin.instance != null) {
			FacebookPlugin.instance.grid = this.gameObject;
		}
    }

	public void GetFriendsList()
	{
		this.btnFriendsFacebook.SetActiveRecursively(false);
		this.labelFriendsFacebook.GetComponent<UILocalize>().key = "loading";
		this.labelFriendsFacebook.GetComponent<UILocalize>().Localize();
		FacebookPlugin.instance.GetHighScore();
	}
		
	public void AddItem(string myName)
    {
        GameObject newObject = (GameObject)GameObject.Instantiate(template, Vector3.zero, Quaternion.identity);
        newObject.name = myName;
        // The row stays far off-screen until SetParent moves it into the grid.
        newObject.transform.position = new Vector3(999, 999, 999);
    }	
	
	public void SetParent() {
		// Every row "Friend0".."FriendN-1" is moved from off-screen into the grid.
		for (int i=0;i<total;i++) {
			GameObject newObject = GameObject.Find("Friend" + i.ToString());
			if (newObject != null) {
				newObject.transform.parent = this.transform;
				Destroy(newObject.GetComponent<UIPanel>());
				newObject.transform.localPosition = new Vector3(0,0,0);
				newObject.SendMessage("SetItemManager", SendMessageOptions.DontRequireReceiver);
			}
	        
		}
		// Reposition lays out the reparented rows, and the drag amount returns the scroll view to
		// its start.
		GetComponent<UIGrid>().Reposition();
		painel.SetDragAmount(0,0,false);
	}
	
    public void ClearItems()
    {
		// Stopping the plugins' coroutines halts their running loads before rows and entries are
		// removed.
		if (GameCenter.instance){
			GameCenter.instance.StopAllCoroutines();
		}

		if (FacebookPlugin.instance) {
			FacebookPlugin.instance.StopAllCoroutines();
		}

		for (int i = 0;i < this.total; i++) {
			GameObject newObject = GameObject.Find("Friend" + i.ToString());
			if (newObject != null) {
				// DestroyImmediate frees the name at once, so GameObject.Find in the same frame no
				// longer returns the old row.
				DestroyImmediate(newObject);
			}
		}  
		total=0;	
		HighScore.highScoreDict.Clear();
    }
	
	public void SetItems(int total) {
		// The loop uses the previous count in this.total, not the parameter, so every old row is
		// removed. The title row "Friend" is created only once.
		for (int i = 0;i < this.total; i++) {
			GameObject newObject = GameObject.Find("Friend" + i.ToString());
			if (newObject != null) {
				DestroyImmediate(newObject);
			}
		}  		
		
		if (GameObject.Find("Friend") == null) {
			var newObject = (GameObject)GameObject.Instantiate(titleTemplate, Vector3.zero, Quaternion.identity);
	        newObject.name = "Friend";
	        newObject.transform.position = new Vector3(999, 999, 999);
			newObject.transform.parent = this.transform;
			Destroy(newObject.GetComponent<UIPanel>());
			newObject.transform.localPosition = new Vector3(0,0,0);
		}
		
		for (int i = 0;i < total; i++) {
			if (i % 2 == 0) {
				this.AddItem("Friend" + i.ToString());
			} else {
				this.AddItem("Friend" + i.ToString());
			}
		}  
		// The new count is recorded only after the old rows are gone.
		this.total = total;
	}

    /// <summary>
    /// Type 0 and type 1 each set one loaded flag, and ResetConnectButtonFlag clears both.
    /// </summary>
    public void PrepareHighScoreList(int type)
    {
        if (type == 0) {
			this.gameCenterHighscoreLoaded = true;
		} else if (type == 1) {
			this.facebookHighscoreLoaded = true;
		}
			
		this.SetItems(HighScore.highScoreDict.Count);

		var list = new List<KeyValuePair<string, HighScoreData>>();

		// Copy from dictionary to list.

		foreach (var key in HighScore.highScoreDict.Keys)
		{
		    list.Add(new KeyValuePair<string, HighScoreData>(key, HighScore.highScoreDict[key]));
		}


		// Sort list by value.

		list.Sort(
		    delegate(KeyValuePair<string, HighScoreData> x, KeyValuePair<string, HighScoreData> y)
		    {
				// Comparing y to x sorts in descending order, so scores 50 and 80 give 80 first.
				return y.Value.score.CompareTo(x.Value.score);
		    }
		);
		// The dictionary is refilled in sorted order because the loop below numbers rows in
		// enumeration order, giving Friend0 to the top entry.
		HighScore.highScoreDict.Clear();
		// Copy back from list to dictionary.
		foreach (var pair in list)
		{
		    HighScore.highScoreDict[pair.Key] = pair.Value;
		}
		int i=0;
		
		foreach (var userID in HighScore.highScoreDict.Keys)		
		{
 			// SetItems created exactly Count rows, so each entry finds its row by index.
 			HighScore.highScoreDict[userID].myListGameObject = GameObject.Find("Friend" + i.ToString());
			FriendsList row = HighScore.highScoreDict[userID].myListGameObject.GetComponent<FriendsList>();
			// Only the first space-separated word of the name is shown.
			var splittedName = HighScore.highScoreDict[userID].name.Split(new Char[] {' '});
            row.SendName(splittedName[0]);
			row.SendType((int)HighScore.highScoreDict[userID].type);
            row.SendScore(HighScore.highScoreDict[userID].score);
			row.SendUserID(userID);
            // Positions start at 1, and only the final row is marked last.
            row.SendPosition(i + 1);
			if (i == (HighScore.highScoreDict.Count - 1)) {
				row.SetLast(true);
			} else {
				row.SetLast(false);	
			}
			if (HighScore.highScoreDict[userID].hasPicture) {
				row.SendPicture(HighScore.highScoreDict[userID].picture);
			} else {
				row.DisablePicture();
			}
			i++;
		}
		
		this.SetParent();
		this.labelFriendsFacebook.enabled = false;
		this.btnFriendsFacebook.SetActiveRecursively(false);
		this.btnRequests.SetActiveRecursively(true);
		FacebookPlugin.instance.GetRequests();
		RefreshGift();
		// Only on the first load, 5 of ITEM_NITRO are granted and the flag read by Start is set
		// before the popup shows.
		if (!GameKeys.GetFacebookFirstTime()) {
			GameKeys.SetItemAmount(GameKeys.ITEM_NITRO, 5, false);
			GameKeys.SetFacebookFirstTime(true);
			PopupManager.instance.Show(Localization.instance.Get("facebook_title"), Localization.instance.Get("facebook_reward"), Localization.instance.Get("ok"),string.Empty,PopupManager.PopupLayout.Information, true, false);
		}
    }

	/// <summary>
	/// The picture is applied only when the entry already has a row. Gift icons refresh either way.
	/// </summary>
	public void UpdateHighScorePicture(string userID) {
		if (HighScore.highScoreDict.ContainsKey(userID)) {
			if (HighScore.highScoreDict[userID].myListGameObject) {
				if (HighScore.highScoreDict[userID].hasPicture) {
					HighScore.highScoreDict[userID].myListGameObject.SendMessage("SendPicture", HighScore.highScoreDict[userID].picture,SendMessageOptions.DontRequireReceiver);
				} else {
					HighScore.highScoreDict[userID].myListGameObject.SendMessage("DisablePicture", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		this.UpdateGiftIcons();
	}
	
	public void GiftSucess() {
		if (btnGift != null) {
			// The success message is forwarded only when btnGift is assigned.
			this.btnGift.SendMessage("GiftSucess",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ResetConnectButtonFlag() {
		this.facebookHighscoreLoaded = false;
		this.gameCenterHighscoreLoaded = false;	
	}
}
