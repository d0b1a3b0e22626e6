// Stand-in for the MobClix banner plug-in, written for this project: writes what it was asked; no banner is shown.
using System;
using UnityEngine;

public class MobClixPlugin : MonoBehaviour
{
	public static MobClixPlugin instance;

	void Awake()
	{
		instance = this;
	}

	public void CreateBanner(int size, bool top)
	{
		Console.WriteLine("MobClix banner: " + size + ", " + top);
	}
}
