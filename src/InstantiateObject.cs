/*
 * Creates at most one copy of a prefab as a child of this object, at Start or on request, and
 * RemoveObject destroys it again; alreadyCreated blocks a second copy until then.
 */
using UnityEngine;

public class InstantiateObject : MonoBehaviour 
{
	public GameObject 	objectToInstantiate;
	public bool 		instantiateOnStart;
	private GameObject 	createdObject;
	private bool 		alreadyCreated;
	
	void Start () 
	{
		if(instantiateOnStart)
			CreateObject();
	}
	
	public void CreateObject()
	{
		if(!alreadyCreated && objectToInstantiate != null)
		{
			Transform t = transform;
			Transform newObject = ((GameObject)Instantiate(objectToInstantiate,t.position,t.rotation)).transform;
			// The copy is spawned at this object's world position and rotation before it is
			// parented, so it starts aligned with its parent.
			newObject.parent = t;
	        createdObject = newObject.gameObject;
			alreadyCreated = true;
		}
	}
	
	public void RemoveObject()
	{
		if(alreadyCreated)
		{
			Destroy(createdObject);
			alreadyCreated = false;
		}
	}
}
