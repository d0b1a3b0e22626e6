/*
 * When a Runner collides, tells trackFork which way it takes and, if forceLaneChange is nonzero,
 * forces a lane change; a Player also disables the trigger.
 */
using UnityEngine;

/// <summary>
/// Escolher forquilha
/// </summary>

public class TriggerChooseForkway : MonoBehaviour {
	public TrackFork trackFork;
	public int way;
	public int forceLaneChange=0;

	float moveAmount = 0.01f;

	void OnCollisionEnter( Collision other ) 
	{
		if (!enabled)
			return;

		Runner r = other.transform.GetComponent<Runner>();
		if (r) 
		{
			trackFork.SetWay(r, way);
			if (forceLaneChange!=0)
				r.GetGuider().ForceChangeLane(forceLaneChange);

			if (r.GetComponent<Player>()!=null)
				this.enabled=false;
		}
	}

	void FixedUpdate() {
		transform.Translate(Vector3.left * moveAmount);
		// Flipping the sign makes each step undo the last.
		moveAmount *= -1;
	}
}
