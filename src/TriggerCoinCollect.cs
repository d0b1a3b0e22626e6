using UnityEngine;

/// <summary>
/// Defines the behaviour of the collectable coins. Whenever the player collides with one
/// of those the coin is destroyed and gives feedback to the <see cref="GameManager"/>.
/// </summary>
public class TriggerCoinCollect : MonoBehaviour
{
	Transform m_transform;
	Transform target;
	GameObject m_gameObject;
	int magnetLayer=14;
	float speed=10;
	bool collect=true;

	void Awake ()
	{
		m_transform = transform;
		m_gameObject = gameObject;
	}

	void OnTriggerEnter (Collider other)
	{
		// Contacts from the magnet layer never collect; pull is handled by FollowTarget.
		if (collect && other.gameObject.layer != magnetLayer)
		{
			GameManager.instance.OnCollectCoin ();
			TutorialManager.instance.ShowCashTutorial ();
			
			Destroy (gameObject);
			// Destroy takes effect at frame end, so this flag blocks a second count.
			collect=false;
			GameManager.instance.score++;
		}
	}

	void FollowTarget (Transform target)
	{
		m_transform.parent = null;
		this.target = target;
	}

	void Update ()
	{
		if (target != null)
		{
			m_transform.position = Vector3.Lerp(m_transform.position, target.position, speed * Time.deltaTime);
			
			if (collect && Vector3.Distance(m_transform.position, target.position) <= 0.1f)
			{
				GameManager.instance.OnCollectCoin ();
				TutorialManager.instance.ShowCashTutorial ();
				
				Destroy (gameObject);
				collect=false;
				GameManager.instance.score++;
			}

			// Lerp factor grows 15 per second, so the pull keeps speeding up.
			speed+=15*Time.deltaTime;
		}
	}
}
