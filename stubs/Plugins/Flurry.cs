// Stand-in for the Flurry analytics plug-in, written for this project: each event is written to the output.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Flurry : MonoBehaviour
{
	public static Flurry instance;

	private Dictionary<string, string> data = new Dictionary<string, string>();

	void Awake()
	{
		instance = this;
	}

	public void ClearData()
	{
		data.Clear();
	}

	public void AddData(string key, string value)
	{
		data[key] = value;
	}

	public void SendData(string eventName)
	{
		List<string> pairs = new List<string>();
		foreach (KeyValuePair<string, string> pair in data) {
			pairs.Add(pair.Key + "=" + pair.Value);
		}
		Console.WriteLine("Flurry event: " + eventName + " {" + string.Join(", ", pairs.ToArray()) + "}");
	}
}
