/*
 * On the first trigger contact, applies each effect whose array has an entry at level with a
 * positive value, through PowerUpManager. It then adds 10 to the score and destroys the object.
 * Destroy takes effect later, so the collect flag stops another trigger before removal from
 * applying effects twice.
 */
using UnityEngine;

// this Power-Up Behaviour is now generic and can be used for either coins or power-ups , and multiple levels can be set
public class PowerUpGeneric : MonoBehaviour {


	public int level;

	public string PowerName = "Power-Up";

	// available power-up effects
	public float[] invincibility;
	public float[] coinMagnet;
	public float[] bonusHealth;
	public float[] speedBoost;
	public float[] speedBoostDuration;
	public int[] shield;

	public float[] frequency = new float[] { 1,1,1,1,1};

	private bool collect = true;
	//----------------------------------------------------------------------
	// COLLIDER 
	//----------------------------------------------------------------------
	
	void OnTriggerEnter(Collider other) {
		if(collect) {
			// level indexes every array, and an array too short for it skips that effect; for
			// example, level 2 with a two-entry coinMagnet gives no magnet. The speed boost needs
			// both a positive boost and a positive duration.
			if( invincibility.Length > level && invincibility[level] > 0) {
				PowerUpManager.instance.SetInvincibility(invincibility[level]);
			}
			if( coinMagnet.Length > level && coinMagnet[level] > 0) {
				PowerUpManager.instance.SetCoinMagnet(coinMagnet[level]);
			}
			if( speedBoost.Length > level && speedBoost[level] > 0 && speedBoostDuration[level] > 0 ) {
				PowerUpManager.instance.SetSpeedBoost(speedBoost[level],speedBoostDuration[level]);
			}
			if( shield.Length > level && shield[level] > 0) {
				PowerUpManager.instance.SetShield(shield[level]);
			}
			GameManager.instance.score+=10;
			Destroy(gameObject);
			collect = false;
		}
	}
}
