// Stand-in for the social plug-ins' high-score entry, written for this project.
using UnityEngine;

public class HighScoreData
{
	public string name;
	public long score;
	// 0 Game Center, 1 Facebook.
	public int type;
	public bool hasPicture;
	public Texture2D picture;
	public GameObject myListGameObject;
}
