/*
 * Shows the slide tutorial whenever any collider enters this trigger.
 */
using UnityEngine;

public class TriggerSlideTutorial : MonoBehaviour {
	void OnTriggerEnter() {
		TutorialManager.instance.ShowSlideTutorial();
	}
}
