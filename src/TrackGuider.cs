/*
 * Moves a guide transform along the waypoints of its current TrackPiece, forwards or backwards per
 * reversePath, while a Runner instantiated in Awake follows the direction transform. Update
 * advances only while the runner is within maxDistance of direction, at a speed derived from the
 * runner's. When waypoints run out it calls TrackManager.OnTrackPieceEnd, which may assign a new
 * piece through SetTrackPiece; without one the guider is handed back to TrackManager. Lanes come
 * from direction's local x, and non-player guiders stop their runner near obstacles reported
 * through SetObstacle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class TrackGuider : MonoBehaviour 
{

	public bool isPlayer;
	public float minWaypointDistance;
	public Transform direction;
	public float speed = 20;
	public float turnSpeed = 8;
	public float rotationDamping = 9;
	public Runner[] runnerPrefabs;
	public Runner runner;
	public bool reversePath = false;
	public bool canMove = false;
	private Transform m_transform;
	private TrackPiece m_trackpiece;
	private int m_current_waypoint;
	private int m_current_track;
	private float maxDistance = 4;
	/// <summary>
	/// Parallel to distanceFromObstacle by index; both lists are cleared only in Disable.
	/// </summary>
	private List<Vector3> obstaclePosition = new List<Vector3>();
	private List<float> distanceFromObstacle = new List<float>();
	public int currentLane = -10;
	// Use this for initialization
	void Awake ()
	{
		m_transform = transform;
		if(isPlayer)
		{
			string playerChar = GameKeys.GetSelectedCharacter();
			if(string.IsNullOrEmpty(playerChar))
			{
				playerChar = "Average_Joe";
			}
			// An empty selection falls back to a fixed character name before the prefab is loaded
			// from Resources.
			runner = ((GameObject)Resources.Load("Characters/"+playerChar)).GetComponent<Runner>();
		}
		else
		{
			runner = runnerPrefabs[UnityEngine.Random.Range(0,runnerPrefabs.Length)];
		}
		
		// Instantiate returns the scene copy, so from here on runner refers to the clone rather
		// than the prefab.
		runner = (Runner)Instantiate(runner, direction.position, direction.rotation);
		runner.SetDirectionGuide(direction,m_transform, isPlayer);
		
		if(isPlayer)
		{
			GameManager.instance.SetPlayer(this);
			Camera.main.GetComponent<SmoothFollow>().target = runner.cameraPivot;
		}
	}
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_trackpiece != null)
		{
			// Example: runner speed 5 with boost 1 gives a guider speed of 24 units per second.
			speed = 4 * (runner.speed + runner.speedBoost);
			canMove = Vector3.Distance(direction.position, runner.runnerTransform.position) < maxDistance;
			if(canMove)
			{
				if(!isPlayer && obstaclePosition.Count > 0)
				{
					for(int i = 0;i < obstaclePosition.Count; i++)
					{
						if(Vector3.Distance(runner.runnerTransform.position, obstaclePosition[i]) <= distanceFromObstacle[i])
						{
							// The runner is adjusted, frozen and disabled, with no resume here,
							// and the guider does not move this frame.
							runner.AdjustPosition();
							runner.speed = 0;
							runner.acceleration = 0;
							runner.enabled = false;
							return;
						}
					}
				}
				
				// One frame of travel, e.g. 24 × 0.02 s = 0.48, so a waypoint within one step
				// counts as reached; at most one waypoint is passed per frame.
				minWaypointDistance = speed * Time.deltaTime;
				if(Vector3.Distance(m_transform.position, m_trackpiece.waypoints[m_current_waypoint].position) <= minWaypointDistance)
				{
					m_current_waypoint += (reversePath) ? -1 : 1;
				}
				if((reversePath )? m_current_waypoint < 0 : m_current_waypoint >= m_trackpiece.waypoints.Length)
				{
					TrackManager.instance.OnTrackPieceEnd(this, m_current_track, reversePath, isPlayer);
					// The recheck tells whether OnTrackPieceEnd assigned a new piece, since
					// SetTrackPiece resets the index; if not, the guider is handed back and the
					// frame ends.
					if(m_trackpiece == null || (reversePath? m_current_waypoint < 0 : m_current_waypoint >= m_trackpiece.waypoints.Length))
					{
						if(reversePath)
						{
							TrackManager.instance.RetrieveOppositeVeicule(this);
						}
						else
						{
							TrackManager.instance.RetrieveForwardVeicule(this);
						}
						return;
					}
				}
				Vector3 rotationDirection = m_trackpiece.waypoints[m_current_waypoint].position - m_transform.position;
				if(rotationDirection != Vector3.zero)
				{
					m_transform.rotation = Quaternion.LookRotation(rotationDirection);
				}
				m_transform.Translate(m_transform.forward*speed*Time.deltaTime,Space.World);
				
				// Direction is kept at local z 0 and at the runner's world height, so its local x
				// alone carries the lane offset.
				Vector3 tempPos = direction.localPosition;
				tempPos.z = 0;
				direction.localPosition = tempPos;
				
				tempPos = direction.position;
				
				tempPos.y = runner.runnerTransform.position.y;
				
				direction.position = tempPos;
			}
		}
		else
		{
			if(reversePath)
			{
				TrackManager.instance.RetrieveOppositeVeicule(this);
			}
			else
			{
				TrackManager.instance.RetrieveForwardVeicule(this);
			}
		}
	}
	
	public void SetTrackPiece(TrackPiece trackpiece)
	{
		m_trackpiece = trackpiece;
		if(m_trackpiece != null)
		{
			m_current_track = trackpiece.Track_index;
			if(reversePath)
			{
				m_current_waypoint = trackpiece.waypoints.Length-1;
			}
			else
			{
				m_current_waypoint = 0;
			}
			
			if(Vector3.Distance(m_transform.position, m_trackpiece.waypoints[m_current_waypoint].position) <= minWaypointDistance)
			{
				m_current_waypoint += (reversePath)?-1:1;
				if((reversePath)?m_current_waypoint < 0 : m_current_waypoint >= m_trackpiece.waypoints.Length)
				{
					TrackManager.instance.OnTrackPieceEnd(this, m_current_track, reversePath, isPlayer);
					if(m_trackpiece == null)
					{
						return;
					}
				}
			}
			
			int lane = CurrentLane();
			
			// Out-of-range lanes are clamped and direction snapped to the lane centre: with lane
			// width W, lane 3 on a piece with laneMax 2 gives x = 2.5W, or -2.5W in reverse.
			if(m_trackpiece.laneMax < lane || m_trackpiece.laneMin > lane)
			{
				int pos = Mathf.Clamp(lane, m_trackpiece.laneMin, m_trackpiece.laneMax);
				float xPos = (reversePath? -1: 1)*GameConstants.LaneWidth/2 + pos*GameConstants.LaneWidth*(reversePath? -1: 1);
				
				Vector3 tmpPos = direction.localPosition;
				tmpPos.x = xPos;
				direction.localPosition = tmpPos;
			}
			if(!isPlayer)
			{
				m_trackpiece.GetObstaclePosition(this, CurrentLane());
			}
		}
		else
		{
			Disable();
		}
	}
	
	public void SetObstacle(Vector3 obstaclePosition, float distance)
	{
		this.obstaclePosition.Add(obstaclePosition);
		distanceFromObstacle.Add(distance);
	}
	
	public int CurrentLane()
	{
		if(reversePath)
		{
			// Inverse of the centre formula: forward x = 2.5W gives round(2.0) = 2, and reverse x
			// = -2.5W gives -round(-2.0) = 2, so lane numbers match in both directions.
			currentLane = -Mathf.RoundToInt((direction.localPosition.x + GameConstants.LaneWidth/2)/GameConstants.LaneWidth);
		}
		else
		{
			currentLane = Mathf.RoundToInt((direction.localPosition.x - GameConstants.LaneWidth/2)/GameConstants.LaneWidth);
		}
		
		// Outside the DETAILED scheme this getter also snaps direction to the lane centre, so
		// every call can move it.
		if(FingerInputHandler.instance.controlScheme != FingerInputHandler.FingerControlScheme.DETAILED)
		{
			Vector3 tmpPos = direction.localPosition;
			tmpPos.x = (reversePath? -1 :1)*GameConstants.LaneWidth/2 + currentLane * GameConstants.LaneWidth* (reversePath? -1 :1);
			direction.localPosition = tmpPos;
		}
		return currentLane;
	}
	
	public void SetWaypoint(int waypoint)
	{
		m_current_waypoint = waypoint;
		Vector3 rotationDirection = m_trackpiece.waypoints[m_current_waypoint].position - m_transform.position;
		if(rotationDirection != Vector3.zero)
		{
			m_transform.rotation = Quaternion.LookRotation(rotationDirection);
		}
	}
	
	public void SetTrackPiece(TrackPiece trackpiece, int waypoint)
	{
		SetTrackPiece(trackpiece);
		m_current_waypoint = waypoint;
	}
	
	public TrackPiece GetCurrentTrackPiece()
	{
		return m_trackpiece;
	}
	
	public int GetCurrentWaypoint()
	{
		return m_current_waypoint;
	}
	
	public void Enable()
	{
		runner.gameObject.SetActiveRecursively(true);
		runner.enabled = true;
		runner.ObstaclesAhead = 0;
	}
	
	public void Disable()
	{
		// Afterwards m_trackpiece is null, so an enabled guider's next Update hands it back to
		// TrackManager.
		obstaclePosition.Clear();
		distanceFromObstacle.Clear();
		runner.gameObject.SetActiveRecursively(false);
		runner.runnerTransform.position = new Vector3(-5000,-5000,-5000);
		runner.ObstaclesAhead = 0;
		m_trackpiece = null;
	}
	
	public void ChangeLane(int lane)
	{
		int lanePos = CurrentLane() + lane;
		// CurrentLane snaps first; the move is ignored when the target leaves the piece's range,
		// e.g. lane 2 plus 1 on a piece with laneMax 2.
		if(lanePos <= m_trackpiece.laneMax && lanePos >= m_trackpiece.laneMin )
		{
			
			direction.Translate(direction.right*GameConstants.LaneWidth*lane, Space.Self);
		}
	}
	
	public void ForceChangeLane(int lane)
	{
		m_transform.Translate(-direction.right*GameConstants.LaneWidth*lane, Space.Self);
		direction.Translate(direction.right*GameConstants.LaneWidth*(lane-1), Space.Self);
	}
	
	public void InvokeDisable(float delay)
	{
		// Invoke finds Disable by name, so renaming that method breaks this delayed call.
		Invoke("Disable", delay);
	}
	
	public void FreeMove(float directionValue)
	{
		// Lane units before rounding, using the forward formula: x = 2.5W gives 2, which blocks
		// further rightward moves on a piece with laneMax 2.
		float localXdist = (direction.localPosition.x - GameConstants.LaneWidth/2)/GameConstants.LaneWidth;
		
		if(directionValue < 0 && localXdist <= m_trackpiece.laneMin)
		{
			return;
		}	
		if(directionValue > 0 && localXdist >= m_trackpiece.laneMax)
		{
			return;
		}
		
		direction.Translate(Vector3.right * directionValue, Space.World);
		
		Vector3 runnerPosition = runner.runnerTransform.InverseTransformPoint(direction.position);
		
		if (Time.timeScale > 0) 
		{
        	// The runner steps sideways toward direction once it is more than 1 unit off in its
        	// local x, and not at all while time is paused.
        	if (runnerPosition.x > 1) 
			{
        	    runner.runnerTransform.Translate(runner.runnerTransform.right * 5 * Time.deltaTime);
        	} else if (runnerPosition.x < -1) 
			{
        	    runner.runnerTransform.Translate(runner.runnerTransform.right * -5 * Time.deltaTime);
        	}
    	}
	}
}
