// Stand-in for Unity's Rigidbody (UnityEngine), written for this project: state only; it marks the objects that get trigger and collision messages.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic;
	}
}
