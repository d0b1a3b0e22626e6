using UnityEngine;

/// <summary>
/// On the main camera: each LateUpdate the camera sits distance behind and height above the target,
/// looking at the point offset ahead of it.
/// </summary>
public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance = 6f;
	public float height = 3f;
	public float offset = 8f;
	
	void LateUpdate()
	{
		// The target is the player's camera pivot, set when the player is spawned.
		if (!target)
		{
			return;
		}
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.LookAt(target.position + target.forward * offset);
	}
}
