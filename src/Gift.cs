/*
 * Shows one received gift with the sender's picture copied from the matching friends-list row;
 * clicking adds one nitro, deletes the stored gift at its position and hides the OK button.
 */
using UnityEngine;

public class Gift : MonoBehaviour {

	public string pos;
	public string id;
	public string name;
	public string item;
	public UITexture picture;
	public UILabel txtGift;
	public UISlicedSprite check;
	public UISlicedSprite barLast;
	public GameObject btnOK;

	public void SetLast(bool last){
		if (last == true) {
			barLast.enabled = true;
		} else {
			barLast.enabled = false;
		}
	}
	public void UpdateData(){

		Localization loc = Localization.instance;
		txtGift.text = string.Format(loc.Get("send_gift"), name, item);

		Transform friendsGrid = transform.parent.GetComponent<GiftList>().friendsGrid;
		foreach(FriendsList f in friendsGrid.GetComponentsInChildren<FriendsList>()){
			// Every matching row copies its texture, so with duplicate IDs the last one wins.
			if(f.userID == id){
				picture.material.mainTexture = f.transform.Find("Picture").GetComponent<UITexture>().material.mainTexture;
			}
		}
	}

	void OnClick(){
		GameKeys.SetItemAmount (GameKeys.ITEM_NITRO, 1, false);
		GameKeys.DeleteGift (pos);
		check.enabled = true;
		btnOK.SetActiveRecursively (false);
	}
}
