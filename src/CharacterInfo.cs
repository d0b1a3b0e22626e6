/*
 * Inspector data for one character: price, name key, prefab name, unlock world, movement values
 * drawn by UIBar, and in-game jump count.
 */
using UnityEngine;

public class CharacterInfo : MonoBehaviour 
{
	public int			price;
	public string		characterName;
	public string		prefabName;
	public string		worldWillUnlock 	= "world1_name";
	public Transform	cached_transform;
	public Animation	cached_animation;
    public	float		speedy = 220;
	public	float		acceleration = 150;
	public 	float		jump = 200;
	public	int			inGameJumps = 3;
}
