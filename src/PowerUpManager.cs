using UnityEngine;

/// <summary>
/// Race power-ups on the player (FingerInputHandler's): invincibility and coin magnet are seconds left,
/// counting down in scaled time; speed boost and shield are handed to the player.
/// </summary>
public class PowerUpManager : MonoBehaviour
{
	public static PowerUpManager instance;
	
	// Power-up prefabs placed on the track pieces' pivots.
	public Transform[] powerUps;
	
	public float invincibility;
	public float coinMagnet;
	
	bool invincibilityEffect;
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	void Update()
	{
		if (invincibility > 0f)
		{
			invincibility -= Time.deltaTime;
			if (invincibility <= 0f)
			{
				invincibility = 0f;
				if (invincibilityEffect)
				{
					invincibilityEffect = false;
					FingerInputHandler.instance.player.UnsetInvincible();
				}
			}
		}
		
		if (coinMagnet > 0f)
		{
			coinMagnet -= Time.deltaTime;
			if (coinMagnet <= 0f)
			{
				coinMagnet = 0f;
				FingerInputHandler.instance.player.UnsetMagnet();
			}
		}
	}
	
	public void SetInvincibility(float seconds)
	{
		SetInvincibility(seconds, true);
	}
	
	/// <summary>
	/// The longer time wins. With the effect the player shows it until the time is over.
	/// </summary>
	public void SetInvincibility(float seconds, bool showEffect)
	{
		invincibility = Mathf.Max(invincibility, seconds);
		if (showEffect)
		{
			invincibilityEffect = true;
			FingerInputHandler.instance.player.SetInvincible();
			// Nitro also makes the player invincible; the tutorial is the energy drink's.
			if (!FingerInputHandler.instance.player.UsingNitro)
			{
				TutorialManager.instance.ShowEnergyDrinkTutorial();
			}
		}
	}
	
	public void SetCoinMagnet(float seconds)
	{
		coinMagnet = Mathf.Max(coinMagnet, seconds);
		FingerInputHandler.instance.player.SetMagnet();
		TutorialManager.instance.ShowVacuumTutorial();
	}
	
	/// <summary>
	/// The player rides at top speed plus boost for duration seconds with the siren on; its
	/// SpeedBoostUpdate ends the boost.
	/// </summary>
	public void SetSpeedBoost(float boost, float duration)
	{
		Player player = FingerInputHandler.instance.player;
		player.SetSpeedBoost(boost, duration);
		player.power_up_siren.SetActiveRecursively(true);
		TutorialManager.instance.ShowSpeedBoostTutorial();
	}
	
	public void SetShield(int count)
	{
		FingerInputHandler.instance.player.SetShield(count);
	}
	
	public Transform GetPowerUp()
	{
		return powerUps[Random.Range(0, powerUps.Length)];
	}
}
