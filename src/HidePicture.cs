/*
 * Each frame, while x exceeds -100, turns a UITexture on when its y is below 0.5 and off when
 * above it.
 */
using UnityEngine;

public class HidePicture : MonoBehaviour {
	UITexture txt;

	void Start() {
		txt = GetComponent<UITexture>();
	}

	void LateUpdate(){
		if (txt != null) {
			if (transform.position.x > -100) {
				if (transform.position.y > .5f || transform.parent.position.y < -.5f) {
					txt.enabled = false;
				}
				if (transform.position.y < .5f) {
					txt.enabled = true;
				}
			} 
		}
	}
}
