// Stand-in for the Game Center plug-in, written for this project: no player signs in, so no scores come.
using UnityEngine;

public class GameCenter : MonoBehaviour
{
	public static GameCenter instance;

	public GameObject grid;

	void Awake()
	{
		instance = this;
	}
}
