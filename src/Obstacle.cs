/*
 * At start, registers this obstacle's lane and position with its assigned track piece, and warns
 * when none is assigned.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {
	
	public int lane;
	public TrackPiece trackPiece;
	
	void Start() {
		if (trackPiece) {
			trackPiece.SetObstacle(lane, transform.position);
		} else {
			Debug.LogWarning("Unassigned TrackPiece for this obstacle! "+name);
		}
	}
	
}
