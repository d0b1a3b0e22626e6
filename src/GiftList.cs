/*
 * Rebuilds the gift rows from the stored gift list, one template copy per entry not marked
 * deleted, then repositions the grid and shows the count.
 */
using UnityEngine;

public class GiftList : MonoBehaviour {

	public Transform template;
	public Transform friendsGrid;
	public Transform myRoot;
	public UILabel labelTotal;

	void Start () {
	}

	void HideRequests(){
		// Moves the root far off-screen rather than deactivating it.
		myRoot.transform.localPosition = new Vector3 (-50000, -50000, -50000);
	}

	public void Refresh () {
		foreach(Gift g in GetComponentsInChildren<Gift>()){
			// Old rows go first so repeated refreshes don't stack copies.
			Destroy(g.gameObject);
		}	
		
		int loop = 0;
		// Deleted entries get no row, so they are left out of the count and the last row gets the bar.
		int totalCount = System.Array.FindAll(GameKeys.GetGiftList (), g => g != GameKeys.GIFT_DELETED).Length;
		foreach(string gift in GameKeys.GetGiftList()){
			if(gift != GameKeys.GIFT_DELETED){
				Transform t = Instantiate(template, transform.position, Quaternion.identity) as Transform;
				t.name = "gift"+loop;
				t.parent = transform;
				Destroy(t.GetComponent<UIPanel>());
				Gift gg = t.GetComponent<Gift>();
				// Each entry holds position, sender ID, sender name and item, comma-separated in
				// that order.
				string[] sgift = gift.Split(',');
				gg.pos = sgift[0];
				gg.id = sgift[1];
				gg.name = sgift[2];
				gg.item = sgift[3];
				if(loop == totalCount - 1){
					gg.SetLast(true);
				} else {
					gg.SetLast(false);
				}
				gg.UpdateData();
				loop++;
			}

		}
		GetComponent<UIGrid>().repositionNow = true;
		labelTotal.text = loop.ToString ();
	}
}
