/*
 * A fork piece: on activation it pauses track creation, gives its Track_index to each branch and
 * enables that branch's TriggerChooseForkway. SetWay moves forward guiders onto the chosen branch
 * and, for the player, also resumes creation. Reverse guiders are placed back on the fork at
 * lastValidWaypoint.
 */
using UnityEngine;

public class TrackFork : TrackPiece 
{
	public TrackPiece[] forkWays;
	public int lastValidWaypoint = 3;
	public void Awake()
	{
		onActivated += StartFork;
	}
	public void StartFork()
	{
		TrackManager.instance.SetCanCreateTrack(false);
		for(int i = 0; i < forkWays.Length; i++)
		{
			forkWays[i].Track_index = Track_index;
			forkWays[i].GetComponentInChildren<TriggerChooseForkway>().enabled = true;
		}
	}
	public void SetWay(Runner runner, int way)
	{
		TrackGuider guider =  runner.GetGuider();
		if(!guider.reversePath)
		{
			guider.SetTrackPiece(forkWays[way]);
			if(guider.isPlayer)
			{
				guider.direction.position = runner.runnerTransform.position + runner.runnerTransform.forward * 5;
				TrackManager.instance.SetForkWay(forkWays[way]);
				TrackManager.instance.SetCanCreateTrack(true);
			}
		}
		else
		{
			guider.SetTrackPiece(this,lastValidWaypoint);
			guider.transform.position = waypoints[lastValidWaypoint].position;
		}	
	}
}
