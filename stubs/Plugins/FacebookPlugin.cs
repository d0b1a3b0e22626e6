// Stand-in for the Facebook plug-in, written for this project: a local user (FACEBOOK_USER_ID, FACEBOOK_USER_NAME)
// and the friends listed in the file FACEBOOK_FRIENDS (`id,name,score` a line); answers by SendMessage. The requests
// that friends sent are the lines (`id,name,item`) of the file FACEBOOK_REQUESTS, each stored once in the game's gift list.
using System;
using System.IO;
using UnityEngine;

public class FacebookPlugin : MonoBehaviour
{
	public static FacebookPlugin instance;

	// Empty until a user signs in.
	public string userID = string.Empty;
	public bool oppened;
	// 01/01/0001 until the clock is known.
	public DateTime localDateTime;
	public GameObject grid;
	public GameObject socialEventsManager;

	private string userName;
	private long userScore;

	void Awake()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	private static string Setting(string name, string otherwise)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? otherwise : value;
	}

	public void GetHighScore()
	{
		userID = Setting("FACEBOOK_USER_ID", "local-user");
		userName = Setting("FACEBOOK_USER_NAME", "Player");
		HighScore.highScoreDict[userID] = new HighScoreData { name = userName, score = userScore, type = 1 };
		string friends = Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS");
		if (!string.IsNullOrEmpty(friends) && File.Exists(friends)) {
			foreach (string line in File.ReadAllLines(friends)) {
				string[] parts = line.Split(',');
				if (parts.Length == 3) {
					HighScore.highScoreDict[parts[0].Trim()] = new HighScoreData { name = parts[1].Trim(), score = long.Parse(parts[2].Trim()), type = 1 };
				}
			}
		}
		Console.WriteLine("Facebook high scores: " + userID + " (" + userName + "), " + HighScore.highScoreDict.Count + " entries");
		if (grid != null) {
			grid.SendMessage("PrepareHighScoreList", 1);
		}
	}

	public void PostHighScore(long score)
	{
		userScore = score;
		Console.WriteLine("Facebook score: " + score);
	}

	public void SendRequest(string title, string message, string data, string toUserID, bool frictionless)
	{
		Console.WriteLine("Facebook request to " + toUserID + ": " + title + " / " + message + " / " + data);
		if (grid != null) {
			grid.SendMessage("GiftSucess");
		}
	}

	// Adds the lines of FACEBOOK_REQUESTS not delivered before to the game's gift list ("pos,id,name,item" entries
	// joined by ';', pos the entry's position); the count delivered is kept in the prefs.
	public void GetRequests()
	{
		string requests = Environment.GetEnvironmentVariable("FACEBOOK_REQUESTS");
		if (string.IsNullOrEmpty(requests) || !File.Exists(requests)) {
			return;
		}
		string[] lines = File.ReadAllLines(requests);
		string list = PlayerPrefs.GetString("gift_list", string.Empty);
		int count = (list == string.Empty) ? 0 : list.Split(';').Length;
		for (int i = PlayerPrefs.GetInt("facebook_requests_delivered", 0); i < lines.Length; i++) {
			string[] parts = lines[i].Split(',');
			if (parts.Length == 3) {
				list += ((count == 0) ? "" : ";") + count + "," + parts[0].Trim() + "," + parts[1].Trim() + "," + parts[2].Trim();
				count++;
			}
		}
		PlayerPrefs.SetString("gift_list", list);
		PlayerPrefs.SetInt("facebook_requests_delivered", lines.Length);
	}

	public void FacebookLoginPost(string url, string title, string text)
	{
		Console.WriteLine("Facebook post: " + title + " | " + text + " | " + url);
	}
}
