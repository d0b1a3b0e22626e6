// Stand-in for the Twitter plug-in, written for this project: a post is written to the output and answered by SendMessage.
using System;
using UnityEngine;

public class TwitterPlugin : MonoBehaviour
{
	public static TwitterPlugin instance;

	public GameObject socialEventsManager;

	void Awake()
	{
		instance = this;
	}

	public void TwitterLoginPost(string text)
	{
		Console.WriteLine("Twitter post: " + text);
		if (socialEventsManager != null) {
			socialEventsManager.SendMessage(string.IsNullOrEmpty(text) ? "TwitterPostFail" : "TwitterPostSuccess");
		}
	}
}
