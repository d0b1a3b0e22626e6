/*
 * Asks the tutorial manager for the time-distance tutorial on the first trigger entry.
 */
using UnityEngine;

public class TriggerDistanceTimeTutorial : MonoBehaviour {

	private bool show = true;

	private void OnTriggerEnter()
	{
		if(show)
		{
			TutorialManager.instance.ShowTimeDistanceTutorial();
			// Later entries do nothing.
			show = false;
		}
	}
}
