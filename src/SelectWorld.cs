/*
 * Passes this card's world index to LevelManager when it is clicked.
 */
using UnityEngine;

public class SelectWorld : MonoBehaviour 
{
	public	int					world;

	void OnClick()
	{		
		LevelManager.instance.SelectWorld(world);
	}
}
