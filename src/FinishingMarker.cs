/*
 * Moves a marker ahead of the player along track-piece waypoints at twice the runner's maximum
 * speed. Once its travelled distance reaches the level's target distance, it drops a finish-line
 * prefab on the ground. SetPlayer must run first: it caches the transform, copies the player's
 * piece and waypoint, and seeds the distance. A missing piece or a fork makes the marker register
 * with TrackManager as waiting until SetTrackPiece gives it a usable piece.
 */
using UnityEngine;

public class FinishingMarker : MonoBehaviour
{

	public GameObject finishingMark6;
	public GameObject finishingMark3;
	private Transform m_transform;
	private Transform player;

	public TrackPiece m_trackpiece;
	private int m_current_track;
	public int m_current_waypoint;
	float speed;
	float currentDistance;
	private bool waitingForTrackPiece = false;

	// Update is called once per frame
	void Update ()
	{
		if (player) {
			if (m_trackpiece) {
				// Movement pauses while the marker is 150 units or more from the player.
				if (Vector3.Distance (m_transform.position, player.position) < 150) {
	
					if (m_current_waypoint >= m_trackpiece.waypoints.Length) {
						// If this leaves m_trackpiece null, the frame stops before the
						// out-of-range waypoint index is used.
						TrackManager.instance.OnTrackPieceEnd (this, m_current_track);
						if (m_trackpiece == null)
							return;
					}

					Vector3 direction = m_trackpiece.waypoints [m_current_waypoint].position - m_transform.position;
					if (direction != Vector3.zero) {
						m_transform.rotation = Quaternion.LookRotation (direction);
					}
					m_transform.Translate (m_transform.forward * speed * Time.deltaTime, Space.World);

					float distance = speed * Time.deltaTime;
					// A waypoint counts as reached within one frame's step, e.g. speed 20 at 0.05
					// s gives 1 unit.
					if (Vector3.Distance (m_transform.position, m_trackpiece.waypoints [m_current_waypoint].position) <= distance) {
						m_current_waypoint++;
					}

					currentDistance += speed * Time.deltaTime;

					if (currentDistance >= LevelManager.instance.distanceTarget) {
					
						int layerMask = 1 << LayerMask.NameToLayer ("Environment");
						Vector3 rayorigin = m_transform.position;
						// The ray starts 50 units above and reaches 100 down, so Environment
						// ground within 50 units either way is found.
						Ray ray = new Ray (m_transform.position + (Vector3.up * 50), Vector3.down);
						RaycastHit hit;
						if (Physics.Raycast (ray, out hit, 100, layerMask)) {
							rayorigin = hit.point;
						}

						int lanes = m_trackpiece.laneMax - m_trackpiece.laneMin;
						// A span of 5 or more uses the six-lane mark, 2 to 4 the three-lane mark,
						// and below 2 spawns nothing.
						if(lanes >= 5){
							Instantiate (finishingMark6, rayorigin, m_transform.rotation);
						}else if(lanes >= 2){
							Instantiate (finishingMark3, rayorigin, m_transform.rotation);
						}

						// With player cleared, Update does nothing more, so one mark is spawned
						// per SetPlayer.
						player = null;
						m_trackpiece = null;
					}
				}
			} else if (!waitingForTrackPiece){
				TrackManager.instance.SetFinishingMarkerWaiting (this);
				waitingForTrackPiece = true;
				print ("Finishing Mark waiting for new track pieces.");
			}
		}
	}

	public void SetTrackPiece (TrackPiece trackpiece)
	{
		m_trackpiece = trackpiece;
		if (m_trackpiece != null) {
			m_current_waypoint = 0;
			m_current_track = trackpiece.Track_index;
			waitingForTrackPiece = false;
			if(m_trackpiece.GetComponent<TrackFork>() != null){
				TrackManager.instance.SetFinishingMarkerWaiting (this);
				waitingForTrackPiece = true;
				print ("Finishing Mark waiting for new track pieces.");
				m_trackpiece = null;
			}
		} else {
			TrackManager.instance.SetFinishingMarkerWaiting (this);
			waitingForTrackPiece = true;
			print ("Finishing Mark waiting for new track pieces.");
		}
	}

	public void ResetPosition ()
	{
		m_transform.position = player.position;
		currentDistance = GameManager.instance.distanceTraveled;
	}

	public void SetPlayer (TrackGuider playerGuider)
	{
		m_transform = transform;

		player = playerGuider.transform;
		m_transform.position = player.position;

		m_trackpiece = playerGuider.GetCurrentTrackPiece();
		m_current_track = m_trackpiece.Track_index;
		m_current_waypoint = playerGuider.GetCurrentWaypoint ();
		speed = playerGuider.runner.maxSpeed * 2;

		currentDistance = GameManager.instance.distanceTraveled;
	}
}
