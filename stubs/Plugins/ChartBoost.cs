// Stand-in for the Chartboost ad plug-in, written for this project: writes what it was asked; no ad is shown.
using System;
using UnityEngine;

public class ChartBoost : MonoBehaviour
{
	public static ChartBoost instance;

	void Awake()
	{
		instance = this;
	}

	public void ShowInterstitial(string location)
	{
		Console.WriteLine("ChartBoost interstitial: " + location);
	}
}
