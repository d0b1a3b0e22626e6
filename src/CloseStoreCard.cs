using UnityEngine;

/// <summary>
/// This script closes StoreCard 
/// </summary>
public class CloseStoreCard : MonoBehaviour {
	
	private GameObject storeCard;
	
	void Start(){
		// Looked up once by name, so StoreCard must be active at Start.
		storeCard = GameObject.Find("StoreCard");
	}
	
	// This method is called when the StoreCard Close button is clicked.
	void OnClick () {
		storeCard.SetActiveRecursively(false);
	}
}
