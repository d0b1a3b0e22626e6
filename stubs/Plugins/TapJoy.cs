// Stand-in for the Tapjoy offer-wall plug-in, written for this project: writes what it was asked; no offer or points come.
using System;
using UnityEngine;

public class TapJoy : MonoBehaviour
{
	public static TapJoy instance;

#pragma warning disable 67 // never raised: no points ever come
	public event Action<int> OnTapjoyPointsReceived;
#pragma warning restore 67

	void Awake()
	{
		instance = this;
	}

	public void StartMe()
	{
		Console.WriteLine("TapJoy start");
	}

	public void ShowOfferWall()
	{
		Console.WriteLine("TapJoy offer wall");
	}
}
