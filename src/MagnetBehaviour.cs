/*
 * While the coin magnet power-up is active, keeps this object on the player's runner and tells
 * each collider it touches to follow that runner; Initialize must run first to cache both
 * transforms.
 */
using UnityEngine;

public class MagnetBehaviour : MonoBehaviour {

	private Transform m_transform;
	private Transform m_player_transform;
	private bool m_initialize;

	public void Initialize() {
		m_initialize = true;
		m_transform = transform;
		m_player_transform = FingerInputHandler.instance.player.runnerTransform;
	}

	// Update is called once per frame
	void LateUpdate () {
		if( enabled && m_initialize && PowerUpManager.instance.coinMagnet > 0 ) {
			// LateUpdate runs after every Update, so this copies the runner's position after the
			// runner has moved this frame.
			m_transform.position = m_player_transform.position;
		}
	}
	void OnTriggerEnter(Collider other) {
		if( enabled && m_initialize && PowerUpManager.instance.coinMagnet > 0 ) {
			other.SendMessage("FollowTarget",m_player_transform,SendMessageOptions.DontRequireReceiver);
		}
	}

}
