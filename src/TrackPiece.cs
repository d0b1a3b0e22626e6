/*
 * A track segment. StartTrack aligns the piece, hides all obstacles, rolls for coins and power-ups
 * and raises onActivated. DisableTrack removes coins and power-ups, hides obstacles, forgets its
 * vehicles, raises onDeactvated and destroys objects registered through SetObjectToDestroy.
 * StartVehicles asks TrackManager to place vehicles at a run of pivot children, each tied to its
 * nearest waypoint, and ActivateVehicles enables those registered through SetVeicule. Obstacles
 * recorded through SetObstacle are matched by lane against vehicles, which GetObstaclePosition
 * gives growing stopping distances so they queue.
 */
using UnityEngine;
using System.Collections.Generic;
public class TrackPiece : MonoBehaviour 
{
	public delegate void OnActivated();
	public event OnActivated onActivated;
	
	public delegate void OnDeactvated();
	public event OnDeactvated onDeactvated;
	
	public TrackPiece[] possibleConnections;
	public TrackPiece[] possibleConnections02;
	public TrackPiece[] possibleConnections03;
	/// <summary>
	/// ActivateObstacles chooses among the three obstacle sets by TrackManager.validConnections: 1,
	/// 2, or any other value.
	/// </summary>
	public GameObject[] possibleObstacles;
	public GameObject[] possibleObstacles02;
	public GameObject[] possibleObstacles03;
	
	//Point to connect the next road
	public Transform startingPoint;
	public Transform endingPoint;
	
	/// <summary>
	/// Inclusive lane range; the defaults allow six lanes, -3 to 2.
	/// </summary>
	public int laneMin = -3;
	public int laneMax = 2;
	
	public Transform[] waypoints;
	
	public Transform[] coinLinePivots;
	public Transform oppositePivots;
	public Transform forwardPivots;
	public Transform powerupPivots;

	private int track_index;
	
	private List<GameObject> objectsToDestroy;
	private List<TrackGuider> vehicles = new List<TrackGuider>();
	/// <summary>
	/// DisableObstacles recreates this list empty, so both StartTrack and DisableTrack forget
	/// recorded obstacles.
	/// </summary>
	private List<ObstaclePositions> obstaclePositions;
	
	public int Track_index
	{
		get
		{
			return track_index;
		}
		set
		{
			track_index = value;
		}
	}
	
	public void StartTrack()
	{
		if(startingPoint != null)
		{
			// Moves the root by its offset from startingPoint: a root at z 10 with startingPoint
			// at z 8 ends at z 12.
			transform.position += transform.position - startingPoint.position;
		}
		
		// StartTrack leaves every obstacle inactive; only ActivateObstacles turns one on.
		DisableObstacles();
		StartCash();
		StartPowerUps();
		if(onActivated != null)
		{
			onActivated();
		}
	}
	
	public void DisableTrack()
	{
		DisableCash();
		DisablePowerUps();
		DisableObstacles();
		vehicles.Clear();
		if(onDeactvated != null)
		{
			onDeactvated();
		}
		if(objectsToDestroy != null)
		{
			for(int i = 0; i < objectsToDestroy.Count; i++)
			{
				Destroy(objectsToDestroy[i]);
			}
			objectsToDestroy = null;
		}
	}
	
	private void DisableObstacles()
	{
		for(int i = 0; i < possibleObstacles.Length; i++)
		{
			possibleObstacles[i].SetActiveRecursively(false);
		}
		for(int i = 0; i < possibleObstacles02.Length; i++)
		{
			possibleObstacles02[i].SetActiveRecursively(false);
		}
		for(int i = 0; i < possibleObstacles03.Length; i++)
		{
			possibleObstacles03[i].SetActiveRecursively(false);
		}
		obstaclePositions = new List<ObstaclePositions>();
	}
	
	private void StartPowerUps()
	{
		if(powerupPivots)
		{
			float chance = LevelManager.instance.powerupChance;
			foreach(Transform powerup in powerupPivots)
			{
				// Range(0,100) gives 0..99, so a chance of 0 never succeeds and 100 always does.
				if(UnityEngine.Random.Range(0, 100) < chance)
				{
					Transform mPowerUp = (Transform)Instantiate(PowerUpManager.instance.GetPowerUp(),powerup.position, powerup.rotation);
					mPowerUp.parent = powerup;
				}
			}
		}
	}
	
	private void DisablePowerUps()
	{
		if(powerupPivots)
		{
			foreach(Transform powerup in powerupPivots)
			{
				// StartPowerUps parents at most one power-up to each pivot, so destroying the
				// first child clears it.
				if(powerup.GetChildCount() > 0)
				{
					Destroy(powerup.GetChild(0).gameObject);
				}
			}
		}
	}
	
	private void StartCash()
	{
		float chance = LevelManager.instance.cashChance;
		for(int i = 0; i < coinLinePivots.Length; i++)
		{
			if(coinLinePivots[i] == null)
			{
				continue;
			}
			if(Random.Range(0,100) < chance)
			{	
				// With DontRequireReceiver, a pivot with no CreateObject handler is skipped
				// without an error.
				coinLinePivots[i].SendMessage("CreateObject",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	private void DisableCash()
	{
		for(int i = 0; i < coinLinePivots.Length; i++)
		{
			if(coinLinePivots[i] == null)
			{
				continue;
			}
			coinLinePivots[i].SendMessage("RemoveObject",SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void StartVehicles()
	{
		// carLevel is a percentage; 30 becomes 0.3.
		float carChance = LevelManager.instance.carLevel/100f;
		
		if(oppositePivots)
		{
			int total = oppositePivots.childCount;
			if(total > 0)
			{
				// Pivots from index sort through sort + totalActive inclusive are used: 10 pivots
				// at 0.3 give totalActive 3 and sort in 0–6, so sort 4 picks children 4 to 7.
				int totalActive = Mathf.RoundToInt(total * carChance);
				int sort = Random.Range(0,(total-totalActive));
				int counter = 0;
				foreach(Transform pivot in oppositePivots)
				{
					if(counter > sort + totalActive)
					{
						break;
					}
					if(counter >= sort)
					{
						int waypointToSet = 0;
						// Linear scan for the waypoint nearest the pivot; ties keep the lower
						// index.
						float dist = Vector3.Distance(waypoints[0].position, pivot.position);
						for(int j = 1; j < waypoints.Length; j++)
						{
							float _dist = Vector3.Distance(waypoints[j].position,pivot.position);
							if(_dist < dist)
							{
								dist = _dist;
								waypointToSet = j;
							}
						}
						
						
						TrackManager.instance.SetOppositeVehicle(pivot.position, this ,waypointToSet);
					}
					counter++;
				}
			}
		}
		if(forwardPivots)
		{
			int total = forwardPivots.childCount;
			
			if(total > 0)
			{
				// Forward pivots use the same run selection as opposite ones.
				int totalActive = Mathf.RoundToInt(total * carChance);
				int sort = Random.Range(0,(total-totalActive));
				int counter = 0;
				foreach(Transform pivot in forwardPivots)
				{
					if(counter > sort + totalActive)
					{
						break;
					}
					if(counter >= sort)
					{
						int waypointToSet = 0;
						float dist = Vector3.Distance(waypoints[0].position, pivot.position);
						for(int j = 1; j < waypoints.Length; j++)
						{
							float _dist = Vector3.Distance(waypoints[j].position,pivot.position);
							if(_dist < dist)
							{
								dist = _dist;
								waypointToSet = j;
							}
						}
						TrackManager.instance.SetForwardVehicle(pivot.position, this, waypointToSet);
					}
					counter++;
				}
			}
		}
	}
	
	public void SetVeicule(TrackGuider vehicle)
	{
		vehicles.Add(vehicle);
	}
	
	public void ActivateVehicles()
	{
		for(int i = 0; i < vehicles.Count; i++)
		{
			vehicles[i].enabled = true;
			vehicles[i].Enable();
			vehicles[i].runner.AdjustPosition();
		}
	}
	
	public void SetObstacle(int lane,Vector3 positon)
	{
		if(obstaclePositions == null)
		{
			obstaclePositions = new List<ObstaclePositions>();
		}
		ObstaclePositions obstacle = new ObstaclePositions();
		obstacle.lane = lane;
		// totalVehicles counts how many vehicles have been queued behind this obstacle.
		obstacle.totalVehicles = 0;
		obstacle.position = positon;
		obstaclePositions.Add(obstacle);
		
		if(vehicles.Count > 0)
		{
			for(int i = 0; i < vehicles.Count; i++)
			{
				// Each registered vehicle is checked again against the obstacles in its lane.
				GetObstaclePosition(vehicles[i], vehicles[i].CurrentLane());
			}
		}
	}
	
	public void GetObstaclePosition(TrackGuider guider, int lane)
	{
		if(obstaclePositions != null)
		{
			for(int i = 0; i < obstaclePositions.Count; i++)
			{
				if(obstaclePositions[i].lane == lane)
				{
					float vehicleCurrentDistance;
					Vector3 evaluatedPosition;
					if(guider.reversePath)
					{
						// Reverse vehicles measure to the piece origin and forward ones to
						// endingPoint; an obstacle nearer that point than the vehicle is ahead of
						// it, e.g. a forward vehicle 30 from endingPoint with an obstacle 10 from
						// it registers.
						evaluatedPosition = transform.position;
						vehicleCurrentDistance = Vector3.Distance(guider.runner.runnerTransform.position,evaluatedPosition);
					}
					else
					{
						evaluatedPosition =	endingPoint.position;
						vehicleCurrentDistance = Vector3.Distance(guider.runner.runnerTransform.position,evaluatedPosition);
					}
					if(Vector3.Distance(obstaclePositions[i].position, evaluatedPosition) < vehicleCurrentDistance)
					{
						// The list indexer returns a copy of the struct, so the count is changed
						// on the copy and written back.
						ObstaclePositions obs = obstaclePositions[i];
						obs.totalVehicles++;
						obstaclePositions[i] = obs;
						// Stopping distance grows with each queued vehicle: the first stops
						// DistanceFromObstacles away, the second twice that.
						guider.SetObstacle(obstaclePositions[i].position, obstaclePositions[i].totalVehicles * GameConstants.DistanceFromObstacles);
					}
				}
			}
		}
	}
	
	public void SetObjectToDestroy(GameObject toDestroy)
	{
		if(objectsToDestroy == null)
		{
			objectsToDestroy = new List<GameObject>();
		}
		objectsToDestroy.Add(toDestroy);
	}
	
	public void ActivateObstacles()
	{
		float obstaclesChance = LevelManager.instance.obstacleChance;
		
		// A zero chance returns at once; otherwise Range(0,100) < chance gives a roll that
		// succeeds chance percent of the time.
		if(obstaclesChance == 0 )
		{
			return;
		}
		
		if(UnityEngine.Random.Range(0, 100) < obstaclesChance)
		{
			int tracks = TrackManager.instance.validConnections;

			// At most one obstacle is activated, from the set matching the connection count.
			if(tracks == 1)
			{
				if(possibleObstacles.Length > 0)
				{
					int rand = UnityEngine.Random.Range(0,possibleObstacles.Length);
					possibleObstacles[rand].SetActiveRecursively(true);
				}
			}
			else if(tracks == 2)
			{
				if(possibleObstacles02.Length > 0)
				{
					int rand2 = UnityEngine.Random.Range(0,possibleObstacles02.Length);
					possibleObstacles02[rand2].SetActiveRecursively(true);
				}
			}
			else
			{
				if(possibleObstacles03.Length > 0)
				{
					int rand3 = UnityEngine.Random.Range(0,possibleObstacles03.Length);
					possibleObstacles03[rand3].SetActiveRecursively(true);
				}
			}		
		}
	}
	
	/// <summary>
	/// One recorded obstacle: its lane, its world position and the number of vehicles queued behind
	/// it.
	/// </summary>
	private struct ObstaclePositions
	{
		public int lane;
		public int totalVehicles;
		public Vector3 position;
	}
}
