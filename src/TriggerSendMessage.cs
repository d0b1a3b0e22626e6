/*
 * Sends messageToDeliver to the fixed messageReceiver, not to the collider, on trigger enter, exit
 * or both as state selects. DontRequireReceiver means nothing fails if no component handles it.
 */
using UnityEngine;

public class TriggerSendMessage : MonoBehaviour 
{
	public GameObject messageReceiver;
	public string messageToDeliver;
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
			messageReceiver.SendMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
		}
	}

	void OnTriggerExit( Collider other ) 
	{
		if( state == TriggerState.exit || state == TriggerState.both )
		{
			messageReceiver.SendMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
		}
	}
}
