using UnityEngine;

/// <summary>
/// Steers the player's guider from the device while the race runs: tilt (free movement), taps on the
/// left or right half of the screen, or swipes, by the stored control scheme. Swiping up jumps and
/// swiping down slides in every scheme; the HUD's jump and nitro buttons call Jump and Nitro.
/// </summary>
public class FingerInputHandler : MonoBehaviour
{
	// In GameKeys' scheme order: 0 tilt, 1 tap, 2 swipe.
	public enum FingerControlScheme
	{
		DETAILED,
		TAP,
		SWIPE
	}
	
	public static FingerInputHandler instance;
	
	public Player player;
	public FingerControlScheme controlScheme;
	
	// Guide movement per second at full tilt.
	public float tiltSpeed = 20f;
	// A touch that moves further than this many pixels is a swipe.
	public float swipeDistance = 50f;
	
	TrackGuider guider;
	Vector2 touchStart;
	bool touchUsed;
	
	void Awake()
	{
		instance = this;
		controlScheme = (FingerControlScheme)GameKeys.GetControlScheme();
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	public void SetPlayer(TrackGuider guider)
	{
		this.guider = guider;
		player = (Player)guider.runner;
	}
	
	/// <summary>
	/// Not during the countdown, a pause or a tutorial (time frozen), nor after the race ended.
	/// </summary>
	bool Running()
	{
		return player != null && Time.timeScale > 0f && !GameManager.instance.GameOver
			&& guider.GetCurrentTrackPiece() != null;
	}
	
	void Update()
	{
		if (!Running())
		{
			return;
		}
		
		if (controlScheme == FingerControlScheme.DETAILED)
		{
			guider.FreeMove(Input.acceleration.x * tiltSpeed * Time.deltaTime);
		}
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (touch.phase == TouchPhase.Began)
			{
				touchStart = touch.position;
				touchUsed = false;
			}
			else if (!touchUsed && (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended))
			{
				Vector2 delta = touch.position - touchStart;
				if (delta.magnitude > swipeDistance)
				{
					touchUsed = true;
					Swipe(delta);
				}
				else if (touch.phase == TouchPhase.Ended)
				{
					touchUsed = true;
					Tap(touch.position);
				}
			}
		}
	}
	
	void Tap(Vector2 position)
	{
		if (controlScheme == FingerControlScheme.TAP)
		{
			guider.ChangeLane(position.x < Screen.width / 2f ? -1 : 1);
		}
	}
	
	void Swipe(Vector2 delta)
	{
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
		{
			if (controlScheme == FingerControlScheme.SWIPE)
			{
				guider.ChangeLane(delta.x < 0f ? -1 : 1);
			}
		}
		else if (delta.y > 0f)
		{
			Jump();
		}
		else
		{
			player.Slide();
		}
	}
	
	/// <summary>
	/// HUD jump button: jumps while jumps are left.
	/// </summary>
	public void Jump()
	{
		if (Running() && GameManager.instance.totalJumps > 0 && !player.Jumping)
		{
			player.Jump();
			if (player.Jumping)
			{
				GameManager.instance.SpendJump();
			}
		}
	}
	
	/// <summary>
	/// HUD nitro button: fires nitro while nitro is left and none is running.
	/// </summary>
	public void Nitro()
	{
		if (Running() && GameManager.instance.totalNitro > 0 && !player.UsingNitro)
		{
			player.ActivateNitro();
			GameManager.instance.SpendNitro();
		}
	}
}
