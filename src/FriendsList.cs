/*
 * Fills one row of a friends list (name, rank, score, picture, source type) and handles sending a
 * nitro gift to that friend. After a gift request succeeds, GiftSucess checks the button and
 * stores an end time eight hours past the plugin's local clock under the friend's user ID.
 * SendGift sends a new request while the button still shows the unchecked sprite; otherwise it
 * pops up the time left until that stored end time. SetItemManager must run before a request,
 * since SendGift writes this row into itemManager.btnGift.
 */
using UnityEngine;
using System;

public class FriendsList : MonoBehaviour {
	public string userID;

	ItemManager itemManager;
	public UISlicedSprite btnSprite;
	public UISlicedSprite barLast;

	/// <summary>
	/// Minutes to wait between gifts to one friend: 8*60 is 480, eight hours.
	/// </summary>
	private int timeToWaitForGift = 8*60;

	public void SetLast(bool last){
		if (last == true) {
			barLast.enabled = true;
		} else {
			barLast.enabled = false;
		}
	}
	public void SetItemManager() {
		itemManager = transform.parent.GetComponent<ItemManager>();
	}

	public void GiftSucess(){
		btnSprite.spriteName = "friends_nitro_checked";
		btnSprite.MakePixelPerfect();
		System.DateTime giftTimerEnd = FacebookPlugin.instance.localDateTime;
		giftTimerEnd = giftTimerEnd.AddMinutes(timeToWaitForGift);
		GameKeys.SetGiftTime(userID, giftTimerEnd.ToString());
	}
		
	public void SendName(string name){
		// Names longer than 15 characters are cut to their first 15.
		if (name.Length > 15) {
			name = name.Substring (0, 15);
		}
		transform.Find("Name").GetComponent<UILabel>().text = name;
	}

	public void SendType(int type){
		// Type 0 gets the Game Center background and hides the gas button; any other value is
		// shown as Facebook.
		if (type == 0) {
			transform.Find ("PictureBack").GetComponent<UISlicedSprite> ().spriteName = "friends_gamecenter_bg";
			transform.Find ("SendGas").GetComponent<UISlicedSprite> ().enabled = false;
		} else {
			transform.Find ("PictureBack").GetComponent<UISlicedSprite> ().spriteName = "friends_facebook_bg";
		}
	}

	public void SendPosition(int pos){
		transform.Find("Position").GetComponent<UILabel>().text = pos.ToString();
	}

	public void SendScore(long score){
		transform.Find("Score").GetComponent<UILabel>().text = score.ToString();
	}

	public void SendPicture(Texture2D image){
		Debug.Log ("SendPicture: " + gameObject.name);
		transform.Find("Picture").GetComponent<UITexture>().enabled = true;
		transform.Find("Picture").GetComponent<UITexture>().material = new Material(Shader.Find("Unlit/Transparent Colored"));
		transform.Find("Picture").GetComponent<UITexture>().material.mainTexture = image;
	}

	public void DisablePicture(){
		Debug.Log ("DisablePicture: " + gameObject.name);
		transform.Find("Picture").GetComponent<UITexture>().enabled = false;
	}

	public void SetColor(){
		transform.Find("Name").GetComponent<UILabel>().color = new Color(1, 1, 0, 1);
		transform.Find("Score").GetComponent<UILabel>().color = new Color(1, 1, 0, 1);
	}

	public void SendUserID(string id){
		userID = id;
	}

	private void SendGift(){
		// A local time not past DateTime's minimum counts as no server time, giving the offline
		// popup.
		if (FacebookPlugin.instance.localDateTime > Convert.ToDateTime ("01/01/0001")) {
			if (btnSprite.spriteName == "friends_nitro") {
				string title = "Presente";
				string message = "Nitro";
				string dataAdd = "1";
				itemManager.btnGift = gameObject;
				FacebookPlugin.instance.SendRequest (title, message, dataAdd, userID, true);
			} else {
				// The saved end time minus now is the wait left.
				TimeSpan diff = Convert.ToDateTime(GameKeys.GetGiftTime(userID)).Subtract(FacebookPlugin.instance.localDateTime);
				float hours = Mathf.Round(Convert.ToSingle(diff.TotalHours));
				float minutes = Mathf.Round(Convert.ToSingle(diff.TotalMinutes));
				string message = string.Empty;
				// Hours rounds to 0 only under half an hour, e.g. 20 minutes gives "20" minutes;
				// otherwise TotalHours is shown whole, e.g. 3.6 h as "4".
				if (hours <= 0) {
					message = string.Format(Localization.instance.Get("gift_time_limit_minutes"), minutes.ToString("00"));
				} else {
					message = string.Format(Localization.instance.Get("gift_time_limit_hours"), diff.TotalHours.ToString("0"));
				}
				PopupManager.instance.Show (Localization.instance.Get ("gift_server_title"), message, Localization.instance.Get("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);
			}	
		} else {
			PopupManager.instance.Show (Localization.instance.Get ("gift_server_title"), Localization.instance.Get ("gift_server_offline"), Localization.instance.Get ("ok"), string.Empty, PopupManager.PopupLayout.Information, true, false);
		}			
	}
}
