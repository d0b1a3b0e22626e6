using UnityEngine;

/// <summary>
/// Gameplay tuning and the tutorials' localisation keys.
/// </summary>
public class GameConstants
{
	// Lane n is centred at (n + 0.5) * LaneWidth from the track axis.
	public const float LaneWidth = 4f;
	// How far from a blocking obstacle each vehicle queued before it stops.
	public const float DistanceFromObstacles = 8f;
	
	// A jump starts upwards at jumpForce and loses jumpGravity each second: 2 units high, 0.8 s long.
	public const float jumpForce = 10f;
	public const float jumpGravity = 25f;
	
	// An owned turbo scales the rider's top speed and acceleration for one run.
	public const float turboMaxSpeedFactor = 1.2f;
	public const float turboAccelerationFactor = 1.5f;
	
	// Cash per coin.
	public const int cash_value = 5;
	
	// No health bar in the scenes.
	public const bool useHealthFeature = false;
	
	// Movements, Jump_Nitro and Slide get the control scheme index (0 tilt, 1 tap, 2 swipe) appended.
	public const string Tutorial_Movements = "tutorial_movements";
	public const string Tutorial_Control_Settings = "tutorial_control_settings";
	public const string Tutorial_Time_Distance = "tutorial_time_distance";
	public const string Tutorial_Jump_Nitro = "tutorial_jump_nitro";
	public const string Tutorial_Slide = "tutorial_slide";
	public const string Tutorial_Vacuum = "tutorial_vacuum";
	public const string Tutorial_Energy_Drink = "tutorial_energy_drink";
	public const string Tutorial_Speed_Boost = "tutorial_speed_boost";
	public const string Tutorial_Cash = "tutorial_cash";
	public const string Tutorial_Turbo = "tutorial_turbo";
}
