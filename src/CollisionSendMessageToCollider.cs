/*
 * Forwards messageToDeliver to whatever collides with this object, on collision enter, exit or
 * both as state selects. On enter, messageType decides how far the message reaches. On exit it
 * always goes by plain SendMessage to the other object's components, whatever messageType says.
 */
using UnityEngine;

public class CollisionSendMessageToCollider : MonoBehaviour 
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

	void OnCollisionEnter(Collision other) 
	{
		if( state == TriggerState.enter || state == TriggerState.both ) 
		{
			// ColliderOnly reaches only the other object's own components, BroadcastMessage also
			// reaches its children, and SendMessageUpwards also reaches its parents.
			switch( messageType )
			{
			case MessageType.ColliderOnly:
				other.transform.SendMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
				break;
			case MessageType.BroadcastMessage:
				other.transform.BroadcastMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
				break;
			case MessageType.SendMessageUpwards:
				other.transform.SendMessageUpwards( messageToDeliver, SendMessageOptions.DontRequireReceiver );
				break;
			default:
				break;
			}
		}
	}

	void OnCollisionExit(Collision other) 
	{
		if( state == TriggerState.exit || state == TriggerState.both )
		{
			other.transform.SendMessage( messageToDeliver, SendMessageOptions.DontRequireReceiver );
		}
	}
}
