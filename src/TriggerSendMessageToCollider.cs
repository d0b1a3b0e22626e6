/*
 * Trigger version of the collision relay: sends messageToDeliver to the object whose collider
 * entered or exited, as state selects. On enter, messageType picks how far the message reaches. On
 * exit it goes only to that collider's own object.
 */
using UnityEngine;

public class TriggerSendMessageToCollider : MonoBehaviour 
{
	public string messageToDeliver;
	public MessageType messageType;
	public TriggerState state;


	public enum MessageType 
	{
		ColliderOnly,
		BroadcastMessage,
		SendMessageUpwards
	}
	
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
			// BroadcastMessage also reaches the collider object's children, and SendMessageUpwards
			// also reaches its ancestors.
			switch( messageType )
			{
			case MessageType.ColliderOnly:
				other.SendMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
				break;
			case MessageType.BroadcastMessage:
				other.BroadcastMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
				break;
			case MessageType.SendMessageUpwards:
				other.SendMessageUpwards( messageToDeliver, SendMessageOptions.DontRequireReceiver );
				break;
			default:
				break;
			}
		}
	}

	void OnTriggerExit( Collider other ) 
	{
		if( state == TriggerState.exit || state == TriggerState.both )
		{
			other.SendMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
		}
	}
}
