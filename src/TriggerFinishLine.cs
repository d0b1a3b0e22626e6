using UnityEngine;

/// <summary>
/// Whenever the player touches this trigger the level is completed.
/// The finish line usually is done with an object having this script and being actived at the appropriate time.
/// </summary>
public class TriggerFinishLine : MonoBehaviour 
{
	/// <summary>
	/// Any collider entering counts; there is no player check here.
	/// </summary>
	void OnTriggerEnter()
	{
		GameManager.instance.OnMissionAccomplished();
	}
}
