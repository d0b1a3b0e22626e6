using UnityEngine;

public class LabelCenter : MonoBehaviour {
	public Transform left, right;
	
	// Update is called once per frame
	void Update () 
	{		
		// Keeps this object centred horizontally between the two anchors while leaving its own y
		// and z unchanged.
		this.transform.position = new Vector3((left.position.x + right.position.x) / 2,this.transform.position.y,this.transform.position.z);
	}
}
