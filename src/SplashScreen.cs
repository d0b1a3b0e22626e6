using UnityEngine;

public class SplashScreen : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Application.LoadLevel(GameKeys.MAIN_MENU);
	}
}
