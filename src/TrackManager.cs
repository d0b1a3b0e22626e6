/*
 * Builds and recycles an endless chain of track pieces and pools the traffic vehicles that drive
 * on them. Start reads the starting pieces and connection set from GameKeys, pre-spawns two
 * vehicle pools off-screen, lays out maxTracksAhead pieces and spawns the player on the first one.
 * Guiders that reach the end of a piece call OnTrackPieceEnd, which hands them the neighbouring
 * piece. When the player finishes a piece, the oldest piece goes to trackPool and a random
 * successor is appended at the tail's endingPoint. Vehicles leave their pools from the front
 * through SetOppositeVehicle or SetForwardVehicle and return through the Retrieve methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class TrackManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake without a duplicate check, so the last instance to wake is the one used.
    /// </summary>
    public static TrackManager instance;


    /*
     * AI e Player - PC
     */
	public TrackGuider playerGuider;

    /*
     * AI - ONLY
     */
	public TrackPiece[] initialTrackPieces;
    /// <summary>
    /// Selects the successor list used for each piece: 1 uses possibleConnections, 2 uses
    /// possibleConnections02 and 3 uses possibleConnections03. Any other value makes the random
    /// CreateTrackPiece add nothing.
    /// </summary>
    public int validConnections = 0;
    /// <summary>
    /// Number of pieces laid at start and by SetCanCreateTrack. Once more than this many have been
    /// created, each piece the player finishes recycles the oldest one, so the chain settles at
    /// this count plus one.
    /// </summary>
    public int maxTracksAhead = 3;
	/// <summary>
	/// Live pieces in rising Track_index order; index 0 is the oldest and the last entry is where
	/// new pieces attach.
	/// </summary>
	public List<TrackPiece> trackPieces = new List<TrackPiece>()  ;

    /// <summary>
    /// Size of each vehicle pool, oncoming and same-direction alike.
    /// </summary>
    public int totalVehiclesPerDirection = 12;
    public Transform coinSinglePrefab;
    public Transform coinLinePrefab;

    public TrackGuider[] regionVehicles;
    public List<TrackGuider> oppositeVeicules = new List<TrackGuider>();
    public List<TrackGuider> forwardVeicules = new List<TrackGuider>();

    /// <summary>
    /// Disabled pieces kept for reuse; GetTrackPiece matches them to prefabs by name.
    /// </summary>
    public List<TrackPiece> trackPool;

    private TrackPiece m_trackpiece;
    /// <summary>
    /// Count of pieces created so far. It supplies the next Track_index and, while it is below
    /// initialTrackPieces.Length, the index of the forced starting piece.
    /// </summary>
    private int m_total_trackpieces;
    /// <summary>
    /// While false, both CreateTrackPiece overloads return at once.
    /// </summary>
    private bool canCreate = true;
    /// <summary>
    /// A finishing marker waiting for SetForkWay to place it on the chosen branch.
    /// </summary>
    private FinishingMarker finishinMarker;
    void Awake()
    {
        instance = this;    
    }

     //Factory Transform | Abstract Factory
    void Start()
    {
        string connections = GameKeys.GetValidConnections ();

        // Convert.ToInt32 throws on non-numeric text and returns 0 for null, which leaves no
        // successor list selected.
        validConnections = Convert.ToInt32( connections );

        //Factory Transform | Abstract Factory
        string initialTrack = GameKeys.GetInitialTrack ();

        // Comma-separated names of prefabs under Resources/TrackPieces, in the order they are laid
        // down.
        string [] tracks = initialTrack.Split (new string[] { "," }, StringSplitOptions.None);

        initialTrackPieces = new TrackPiece[tracks.Length];

        for (int i = 0; i < initialTrackPieces.Length; i++) 
		{
            initialTrackPieces[i] = ((GameObject) Resources.Load("TrackPieces/" + tracks[i])).GetComponent<TrackPiece>();
		}



        int region = LevelManager.instance.currentRegion;

        // Both pools receive the same number of clones of this region's vehicle prefab, parked far
        // away and switched off until a piece asks for one.
        for (int i = 0; i < totalVehiclesPerDirection; i++)
        {
            oppositeVeicules.Add( (TrackGuider)Instantiate(regionVehicles[region], new Vector3(-5000, -5000, -5000), Quaternion.identity) );
            oppositeVeicules[i].Disable();
            oppositeVeicules[i].enabled = false;

            forwardVeicules.Add((TrackGuider)Instantiate(regionVehicles[region], new Vector3(-5000, -5000, -5000), Quaternion.identity));
            forwardVeicules[i].Disable();
            forwardVeicules[i].enabled = false;
       }

        // The loop's own choice is overridden inside CreateTrackPiece(newPiece), which uses
        // initialTrackPieces while the creation count is below its length.
        for (int i = 0; i < maxTracksAhead; i++)
        {
            if (i < initialTrackPieces.Length)
                CreateTrackPiece(initialTrackPieces[i]);
            else
                CreateTrackPiece();

            // Only the first two pieces get obstacles and vehicles now; later pieces are armed two
            // ahead of the player in OnTrackPieceEnd.
            if (i < 2)
            {
                //Obstacles Strategy Pattern
                trackPieces[i].ActivateObstacles();

                // Poupa o desempenho do device inicializando os veículos apenas da pista que o player começa | Performance
                trackPieces[i].StartVehicles();
                trackPieces[i].ActivateVehicles();
            }
        }
        
        // Tops the chain up to maxTracksAhead when a creation above added nothing, since
        // m_total_trackpieces rises only when a piece is actually added.
        for (int i = m_total_trackpieces; i < maxTracksAhead; i++) // correção de bug - 2015
            CreateTrackPiece();


        // Spawns the player one unit above the first waypoint of piece 0, and the field is
        // replaced by the spawned instance.
        playerGuider = (TrackGuider)Instantiate(playerGuider, trackPieces[0].waypoints[0].position + Vector3.up, Quaternion.identity);
        playerGuider.SetTrackPiece(trackPieces[0]);
    }

    /// <summary>
    /// Finds the finished piece by Track_index and gives the guider the next piece, or the previous
    /// one on a reverse path, or null at either end of the chain. For the player it also arms the
    /// piece two ahead and appends a new piece. Example with maxTracksAhead 3: the player ends
    /// piece 0, gets piece 1, piece 2 is armed, the count of 3 is not above 3 so nothing is pooled,
    /// and piece 3 is appended.
    /// </summary>
    public void OnTrackPieceEnd(TrackGuider guider, int track_index, bool reversePath, bool isPlayer)
    {
        for (int i = 0; i < trackPieces.Count; i++)
        {
            if (trackPieces[i].Track_index == track_index)
            {
                if (reversePath)
                {
                    if (i > 0)
                        guider.SetTrackPiece(trackPieces[i - 1]);
                    else
                        guider.SetTrackPiece(null);
                }
                else
                {
                    if (i < trackPieces.Count - 1)
                        guider.SetTrackPiece(trackPieces[i + 1]);

                    else
                        guider.SetTrackPiece(null);
                }

                if (isPlayer && i + 2 < trackPieces.Count)
                {
                    //Obstacles Strategy Pattern
                    trackPieces[i + 2].ActivateObstacles();

                    // Poupa o desempenho do device inicializando os veículos apenas da pista que o player começa | Performance
                    trackPieces[i + 2].StartVehicles();
                    trackPieces[i + 2].ActivateVehicles();
                }

                break;
            }
        }

        if (isPlayer)
        {
            // Pooling happens before RemoveAt(0), which shifts every remaining index down by one.
            if (m_total_trackpieces > maxTracksAhead)
            {
                trackPool.Add(trackPieces[0]);
                trackPieces[0].DisableTrack();
                trackPieces.RemoveAt(0);
            }

            CreateTrackPiece();
        }
    }

    /// <summary>
    /// Same lookup as the guider overload, but a finishing marker only moves forward.
    /// </summary>
    public void OnTrackPieceEnd(FinishingMarker marker, int track_index)
    {
        for (int i = 0; i < trackPieces.Count; i++)
        {
            if (trackPieces[i].Track_index == track_index)
            {
                if (i < trackPieces.Count - 1)
                    marker.SetTrackPiece(trackPieces[i + 1]);
                else
                    marker.SetTrackPiece(null);

                break;
            }
        }
    }
     //Factory Transform | Abstract Factory
	private void CreateTrackPiece()
    {
        // Picks a random successor of the tail piece from the list selected by validConnections,
        // so trackPieces must not be empty. The integer Random.Range excludes its upper bound, so
        // every entry can be picked.
        if (!canCreate) return;

        int index = 0;

        if (validConnections == 1)
        {
            index = UnityEngine.Random.Range(0, trackPieces[trackPieces.Count - 1].possibleConnections.Length);
            CreateTrackPiece(trackPieces[trackPieces.Count - 1].possibleConnections[index]);
        }
        else if (validConnections == 2)
        {
            index = UnityEngine.Random.Range(0, trackPieces[trackPieces.Count - 1].possibleConnections02.Length);
            CreateTrackPiece(trackPieces[trackPieces.Count - 1].possibleConnections02[index]);
        }
        else if (validConnections == 3)
        {
            index = UnityEngine.Random.Range(0, trackPieces[trackPieces.Count - 1].possibleConnections03.Length);
            CreateTrackPiece(trackPieces[trackPieces.Count - 1].possibleConnections03[index]);
        }

    }

    /// <summary>
    /// Reuses the first pooled piece whose name equals the prefab's, otherwise instantiates it and
    /// strips "(Clone)" so the name still matches when the piece is pooled later.
    /// </summary>
    public TrackPiece GetTrackPiece(TrackPiece piece)
    {
		// MEMORY	| Trata o Frame perdido retirando o GC.Collect()
        for (int i = 0; i < trackPool.Count; i++)
        {
            if (trackPool[i].name == piece.name)
            {
                piece = trackPool[i];
                trackPool.RemoveAt(i);

                return piece;
            }
        }

        piece = (TrackPiece)Instantiate(piece, Vector3.zero, Quaternion.identity);
        piece.name = piece.name.Replace("(Clone)", string.Empty);

        return piece;
    }

     //Factory Transform | Abstract Factory
	private void CreateTrackPiece(TrackPiece newPiece)
    {
        if (!canCreate) return;

        // The first pieces always come from initialTrackPieces by creation count, whatever was
        // passed in.
        if (m_total_trackpieces < initialTrackPieces.Length)
            newPiece = initialTrackPieces[m_total_trackpieces];

        if (newPiece == null)
        {
            // The warning names the tail piece whose successor list gave no piece.
            Debug.LogWarning("Seguimento Invalido! " + trackPieces[trackPieces.Count - 1]);
            return;
        }
		
        m_trackpiece = GetTrackPiece(newPiece);

        //If not the first part...
        if (trackPieces.Count > 0)
        {
            // Each new piece is snapped to the tail's endingPoint, and the first piece keeps the
            // position it came with, which is the origin for a fresh clone.
            m_trackpiece.transform.position = trackPieces[trackPieces.Count - 1].endingPoint.position;
            m_trackpiece.transform.rotation = trackPieces[trackPieces.Count - 1].endingPoint.rotation;
        }
		
        // Track_index only ever rises, so OnTrackPieceEnd can still find pieces by it after older
        // ones are pooled and reused.
        m_trackpiece.Track_index = m_total_trackpieces;
        m_total_trackpieces += 1;

        m_trackpiece.StartTrack();
        trackPieces.Add(m_trackpiece);
    }

    /// <summary>
    /// Redirects the chain's tail to the chosen branch: the last piece takes the branch's
    /// endingPoint and its active successor list, so the next piece attaches to that branch. A
    /// waiting finishing marker is then placed on the branch and released.
    /// </summary>
    public void SetForkWay(TrackPiece way)
    {
        trackPieces[trackPieces.Count - 1].endingPoint = way.endingPoint;

        // Multiple Fork
        if (validConnections == 1)
        {
            trackPieces[trackPieces.Count - 1].possibleConnections = way.possibleConnections;
        }
        else if (validConnections == 2)
        {
            trackPieces[trackPieces.Count - 1].possibleConnections02 = way.possibleConnections02;
        }
        else if (validConnections == 3)
        {
            trackPieces[trackPieces.Count - 1].possibleConnections03 = way.possibleConnections03;
        }

        if (finishinMarker)
        {
            finishinMarker.ResetPosition();
            finishinMarker.SetTrackPiece(way);
            finishinMarker = null;
        }

    }

    public void SetFinishingMarkerWaiting(FinishingMarker marker)
    {
        finishinMarker = marker;
    }

    /// <summary>
    /// Turning creation on appends maxTracksAhead pieces at once; turning it off only blocks later
    /// appends.
    /// </summary>
    public void SetCanCreateTrack(bool canCreate)
    {
        this.canCreate = canCreate;

        if (canCreate)
        {
            for (int i = 0; i < maxTracksAhead; i++)
                CreateTrackPiece();
        }
    }

    /// <summary>
    /// Collects the waypoints of the first maxTracksAhead - 1 live pieces in chain order; e.g. with
    /// 3 it returns those of pieces 0 and 1.
    /// </summary>
    public Transform[] GetWaypointsForBoost()
    {
        List<Transform> transforms = new List<Transform>();

        for (int i = 0; i < maxTracksAhead - 1; i++)
        {
            foreach (Transform point in trackPieces[i].waypoints)
                transforms.Add(point);
        }

        return transforms.ToArray();
    }

    /// <summary>
    /// Takes the front oncoming vehicle from its pool, puts its guider on the given waypoint and
    /// its runner at pos, and faces both toward the previous waypoint, or toward the piece origin
    /// at waypoint 0. If the waypoint lies behind the runner, the guider drops back one waypoint,
    /// or at waypoint 0 passes to the previous piece. The vehicle is then registered with the piece
    /// and removed from the pool.
    /// </summary>
    public void SetOppositeVehicle(Vector3 pos, TrackPiece piece, int waypoint)
    {
        if (oppositeVeicules.Count <= 0) return;

        int waypointIndex = waypoint;
        oppositeVeicules[0].reversePath = true;
		
        oppositeVeicules[0].transform.position = piece.waypoints[waypoint].position;
        oppositeVeicules[0].runner.runnerTransform.position = pos;

        if (waypoint > 0)
        {
            Quaternion rotation = Quaternion.LookRotation (piece.waypoints [waypoint - 1].position - oppositeVeicules[0].transform.position);
			Quaternion rotation2 = Quaternion.LookRotation ( piece.waypoints[waypoint - 1].position - oppositeVeicules[0].runner.runnerTransform.position);
            oppositeVeicules[0].transform.rotation = rotation;
			oppositeVeicules[0].runner.SetRotation( rotation2 );

			if (oppositeVeicules[0].runner.runnerTransform.InverseTransformPoint (piece.waypoints [waypoint].position).z < 0) {
				oppositeVeicules[0].transform.position = piece.waypoints[waypoint - 1].position;
				waypointIndex = waypoint - 1;
				oppositeVeicules[0].SetTrackPiece (piece);
			}
        }
        else
        {
			Quaternion rotation = Quaternion.LookRotation ( piece.transform.position - oppositeVeicules[0].transform.position);
			Quaternion rotation2 = Quaternion.LookRotation ( piece.transform.position - oppositeVeicules[0].runner.runnerTransform.position);
			oppositeVeicules[0].transform.rotation = rotation;
			oppositeVeicules[0].runner.SetRotation( rotation2 );

			if (oppositeVeicules[0].runner.runnerTransform.InverseTransformPoint (piece.waypoints [waypoint].position).z < 0) {
				oppositeVeicules [0].transform.position = piece.transform.position;
				OnTrackPieceEnd (oppositeVeicules [0], piece.Track_index, oppositeVeicules [0].reversePath, false);
			}
        }

        // Falls back to this piece when no piece was assigned, for example when OnTrackPieceEnd
        // found no previous piece.
        if (oppositeVeicules[0].GetCurrentTrackPiece() == null)
			oppositeVeicules [0].SetTrackPiece (piece);

        // Moves direction to pos, then zeroes its local y and z so only the sideways offset from
        // the guider remains.
        oppositeVeicules[0].direction.position = pos;
        Vector3 dirVector = oppositeVeicules[0].direction.localPosition;
        dirVector.z = 0;
        dirVector.y = 0;
        oppositeVeicules[0].direction.localPosition = dirVector;

        oppositeVeicules[0].SetWaypoint(waypointIndex);

        piece.SetVeicule(oppositeVeicules[0]);
        oppositeVeicules.RemoveAt(0);
    }

    /// <summary>
    /// Returns the vehicle to the back of the pool, switched off; vehicles are taken from the
    /// front, so the pool is first in, first out.
    /// </summary>
    public void RetrieveOppositeVeicule(TrackGuider veicule)
    {
        oppositeVeicules.Add(veicule);
        veicule.Disable();
        veicule.enabled = false;
    }

    /// <summary>
    /// Counterpart of SetOppositeVehicle for same-direction traffic. Both transforms face the next
    /// waypoint, or the endingPoint on the last waypoint. If the waypoint is behind, the guider
    /// advances one waypoint, or on the last one passes to the next piece starting at waypoint 0.
    /// </summary>
    public void SetForwardVehicle(Vector3 pos, TrackPiece piece, int waypoint)
    {
        if (forwardVeicules.Count <= 0) return;

        int waypointIndex = waypoint;

        forwardVeicules[0].reversePath = false;
		
		forwardVeicules[0].transform.position = piece.waypoints[waypoint].position;
        forwardVeicules[0].runner.runnerTransform.position = pos;

        if (waypoint < piece.waypoints.Length - 1)
        {
			Quaternion rotation = Quaternion.LookRotation (piece.waypoints [waypoint + 1].position - forwardVeicules [0].transform.position);
			Quaternion rotation2 = Quaternion.LookRotation ( piece.waypoints[waypoint + 1].position - forwardVeicules[0].runner.runnerTransform.position);
			forwardVeicules [0].transform.rotation = rotation;
			forwardVeicules[0].runner.SetRotation( rotation2 );

			if (forwardVeicules[0].runner.runnerTransform.InverseTransformPoint (piece.waypoints [waypoint].position).z < 0) {
				forwardVeicules [0].transform.position = piece.waypoints [waypoint + 1].position;
				waypointIndex = waypoint + 1;
				forwardVeicules [0].SetTrackPiece (piece);
			}
        }
        else
        {
			Quaternion rotation = Quaternion.LookRotation ( piece.endingPoint.position - forwardVeicules[0].transform.position);
			Quaternion rotation2 = Quaternion.LookRotation ( piece.endingPoint.position - forwardVeicules[0].runner.runnerTransform.position);
			forwardVeicules[0].transform.rotation = rotation;
			forwardVeicules[0].runner.SetRotation( rotation2 );

			if (forwardVeicules[0].runner.runnerTransform.InverseTransformPoint (piece.waypoints[waypoint].position).z < 0) {
				forwardVeicules [0].transform.position = piece.endingPoint.position;
				OnTrackPieceEnd (forwardVeicules [0], piece.Track_index, forwardVeicules [0].reversePath, false);
				waypointIndex = 0;
			}
        }

        if (forwardVeicules[0].GetCurrentTrackPiece() == null)
			forwardVeicules [0].SetTrackPiece (piece);

        forwardVeicules[0].direction.position = pos;
        Vector3 dirVector = forwardVeicules[0].direction.localPosition;
        dirVector.z = 0;
        dirVector.y = 0;
        forwardVeicules[0].direction.localPosition = dirVector;

        forwardVeicules[0].SetWaypoint(waypointIndex);

        piece.SetVeicule(forwardVeicules[0]);
        forwardVeicules.RemoveAt(0);
    }

    public void RetrieveForwardVeicule(TrackGuider veicule)
    {
        forwardVeicules.Add(veicule);
        veicule.Disable();
        veicule.enabled = false;
    }
}
