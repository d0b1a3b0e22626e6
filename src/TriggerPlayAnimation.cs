/*
 * Plays clipName on anim when a collider enters, exits or both, as state selects. With crossfade
 * set, the clip blends in over crossfadeLength seconds instead of starting at once.
 */
using UnityEngine;

public class TriggerPlayAnimation : MonoBehaviour 
{
	public Animation anim;
	public string clipName;
	public bool crossfade;
	public float crossfadeLength = 0.25f;
	public TriggerState state;


	public enum TriggerState
	{
		enter,
		exit,
		both
	}

	void OnTriggerEnter( Collider other ) 
	{
		if( state == TriggerState.enter || state == TriggerState.both ) 
		{
			if( crossfade )
			{
				anim.CrossFade( clipName, crossfadeLength );
			}
			else
			{
				anim.Play( clipName );
			}
		}
	}

	void OnTriggerExit( Collider other ) 
	{
		if( state == TriggerState.exit || state == TriggerState.both )
		{
			if( crossfade )
			{
				anim.CrossFade( clipName, crossfadeLength );
			}
			else
			{
				anim.Play( clipName );
			}
		}
	}
}
