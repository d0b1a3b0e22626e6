/*
 * Drives the player's vehicle on top of the shared Runner movement: an optional scripted initial
 * boost along a path, jumps integrated by hand that land on ground found by a downward raycast,
 * smoothing of the camera pivot, offset and field of view, and collision handling. Collisions
 * resolve in order: the initial boost ignores them, invincibility lets nitro crash other vehicles,
 * a live speed boost is consumed, shields absorb hits, and otherwise the player respawns or slows
 * to a tenth of max speed. Power-up methods toggle effect objects and bike materials. Respawn and
 * the end of nitro both call SetGhostly, which grants brief invincibility and blinks the renderers
 * through timed Invoke calls.
 */
using UnityEngine;


public class Player : Runner {
	

	public UIFilledSprite healthBar;

	public ParticleSystem jumpParticles;
	public int jumpfxparticles = 5;
	public ParticleSystem[] hitParticles;

	public float jumpHeight = 2.0f;

	public GameObject power_up_vacuum;
	public GameObject power_up_vacuum_fx;
	public GameObject power_up_siren;
	public GameObject power_up_invulnerability;
	public GameObject power_up_turbo;
	public GameObject power_up_nitro;

	public Renderer renderer_bike;
	public Renderer renderer_biker;

	public Material material_bike_standard;
	public Material material_biker_standard;
	public Material material_bike_invulnerability;
	public Material material_biker_invulnerability;

	/// <summary>
	/// Local position of vehicleDisabler captured in Start; Update writes it back each frame along
	/// with a zero rotation, pinning the object to its starting pose relative to its parent.
	/// </summary>
	private Vector3 vehicleDisablerPosition;
	public Transform vehicleDisabler;


	public AudioClip jumpLandingSound;
	public AudioClip slideSound;


    // FOV changes
	public float FOV_Transition_Speed = 1.0f;
	/// <summary>
	/// Field-of-view targets in degrees: CameraPivotUpdate eases toward the max above 80% of
	/// maxSpeed, toward the min below 25%, and toward the default in between.
	/// </summary>
	private float fov_default = 60;
	private float fov_max = 76;
	private float fov_min = 45;

	#region unchanged from original player script
	
	private RigidbodyConstraints m_constraints;

	private int layerEnvironment;
	private int layerObstacle;
	private int layerVehicles;
	private int layerDeathObstacle;
	
	private Camera mainCamera;
	private ParticleSystem cameraFXTurbo;
	private ParticleSystem cameraFXNitro;
	
	// camera follow component
	private SmoothFollow cameraFollow;
	
	/// <summary>
	/// Set by ActivateNitro and cleared by DismissNitro; while set, invincible collisions crash
	/// other vehicles and the camera offset eases toward 5 instead of 8.
	/// </summary>
	private bool usingNitro;
	
	/// <summary>
	/// Hits a shield can still absorb; SetShield overwrites it, and each blocked collision
	/// decrements it, restoring the standard materials when it reaches zero.
	/// </summary>
	private int shieldsAvailable;
	
	public bool UsingNitro {
		get { return usingNitro; }
	}
		
	/// <summary>
	/// Vertical speed during a jump: Jump starts it at GameConstants.jumpForce and UpdateJumping
	/// lowers it by jumpGravity every frame.
	/// </summary>
	private float jumpVelocity;
	
	
	
	/// <summary>
	/// Returns false when no PowerUpManager instance exists, so collisions then take the vulnerable
	/// path.
	/// </summary>
	public bool invincible() {
		return PowerUpManager.instance != null && PowerUpManager.instance.invincibility > 0;
	}
	
	public override void Start () {
		base.Start();
		if (vehicleDisabler) {
			vehicleDisablerPosition = vehicleDisabler.localPosition;
		}
		// The health bar is looked up by scene object name only when the health feature is on, and
		// it starts full.
		if (GameConstants.useHealthFeature) {
			healthBar = GameObject.Find("Health Bar").GetComponentInChildren<UIFilledSprite>();
			healthBar.fillAmount = 1f;
		}
		
		// Detaching the pivot from the player lets CameraPivotUpdate position and rotate it with
		// its own smoothing.
		if(cameraPivot!=null)
			cameraPivot.parent=null;
		
		// Every power-up effect object starts hidden; turbo and nitro are null-checked, while the
		// others are used without a check.
		power_up_siren.SetActiveRecursively(false);
		power_up_invulnerability.SetActiveRecursively(false);
		power_up_vacuum.SetActiveRecursively(false);
		power_up_vacuum_fx.SetActiveRecursively(false);
		if(power_up_turbo)
			power_up_turbo.SetActiveRecursively(false);
		if(power_up_nitro)
			power_up_nitro.SetActiveRecursively(false);	
		
		layerEnvironment = LayerMask.NameToLayer("Environment");
		layerObstacle = LayerMask.NameToLayer("Obstacle");
		layerVehicles = LayerMask.NameToLayer("Vehicles");
		layerDeathObstacle = LayerMask.NameToLayer("DeathObstacle");
		
		mainCamera = Camera.main;
		cameraFollow = mainCamera.GetComponent<SmoothFollow>();
		
		// Both effects are found by name under the camera's first child and start with emission
		// off; ActivateNitro and DismissNitro toggle the nitro one.
		cameraFXTurbo = mainCamera.transform.GetChild(0).FindChild("Fx_turbo").GetComponent<ParticleSystem>();
		cameraFXNitro = mainCamera.transform.GetChild(0).FindChild("Fx_nitro").GetComponent<ParticleSystem>();
		cameraFXTurbo.enableEmission = false;
		cameraFXNitro.enableEmission = false;
	}


	public void Jump() {
		// A jump already in progress is not restarted, and jumping is only set when a jump clip is
		// configured, so without one Jump does nothing.
		if(jumping)
			return;

		if(m_animation != null && animate_jump) {
			m_animation[jumpAnimClipName].speed = jumpAnimationSpeed;
			m_animation.CrossFade(jumpAnimClipName, 0.1f);
			jumping = true;
			jumpVelocity = GameConstants.jumpForce;
			GameManager.instance.PlayJumpSound();
		}

	}
	
	/// <summary>
	/// Ballistic motion done by hand: y moves by velocity times deltaTime, then velocity drops by
	/// jumpGravity times deltaTime. For example, with jumpForce 10, jumpGravity 20 and deltaTime
	/// 0.05, y rises 0.5 and velocity becomes 9.
	/// </summary>
	private void UpdateJumping() {
		if (jumping) {
			Vector3 playerPosition = m_transform.position;
			playerPosition.y += jumpVelocity*Time.deltaTime;
			jumpVelocity -= Time.deltaTime*GameConstants.jumpGravity;
			m_transform.position = playerPosition;

			// checking if there is a track piece below to stop jumping
			Ray downRay = new Ray(m_transform.position + (Vector3.up*50f),Vector3.down);
			RaycastHit hitInfo;

			// The ray starts 50 units above and reaches 100 down. Landing happens only once the
			// ground it finds is above the player, that is, after the player has fallen through it
			// this frame.
			if (Physics.Raycast( downRay, out hitInfo, 100, envLayer )) {
				if (hitInfo.point.y > m_transform.position.y) {
					m_transform.position = hitInfo.point;
					JumpLanding();
				}
			}
		}
	}

	/// <summary>
	/// Guarded by jumping, so repeated calls, including the one at the end of every
	/// OnCollisionEnter, land only once.
	/// </summary>
	private void JumpLanding() {
		if(jumping) {
			// The landing clip, the queued return to the standard clip and the dust particles
			// apply only while the jump clip is still playing; the sound and the flag reset always
			// apply.
			if(m_animation!=null && m_animation.IsPlaying(jumpAnimClipName)) {
				if(animate_jump_landing) {
					m_animation[jumpLandingAnimClipName].speed = jumpLandingAnimationSpeed;
					m_animation.CrossFade(jumpLandingAnimClipName, 0.05f);
				}
				m_animation.CrossFadeQueued(standardAnimClipName,0.25f);
				if(jumpParticles) {
					jumpParticles.Emit(jumpfxparticles);
				}
			}
			if(jumpLandingSound) {
				GameManager.instance.PlayPowerUpSound(jumpLandingSound,false,0);
			}
			jumping = false;
		}
	}
	
	public void Slide() {
		// The slide sound plays only when the slide clip is not already playing, so repeated calls
		// during one slide don't replay it.
		if(m_animation!=null && animate_slide) {
			if(slideSound) {
				if(!m_animation.IsPlaying(slideAnimClipName)) {
					GameManager.instance.PlayPowerUpSound(slideSound,false,0);
				}
			}
			m_animation.CrossFade(slideAnimClipName, 0.2f);
		}
	}
		
	private void StandardAnimation() {
		if(animate_standard)
			m_animation.CrossFade(standardAnimClipName,0.2f);
	}
	

	private void UpdateFOV(float fov)
	{
		Camera.main.fov = fov;
	}

	
	/// <summary>
	/// Runner.Update turns and moves the vehicle first. This override then either steers the
	/// initial boost and returns early, or runs the boost countdown, the camera update and the jump
	/// update.
	/// </summary>
	public override void Update() {
		base.Update();
		// modifications for Double Dash
		if(initial_boost) {
			// Fraction of the boost elapsed. For example, 0.6 s into a 2 s boost gives 0.3, which
			// is used as the point along the iTween path to face.
			float percentage = (Time.time-initial_boost_start)/initial_boost_duration;
			
			if(percentage<1) {
				// updating direction guide
				m_transform.LookAt(iTween.PointOnPath(initial_boost_path,percentage));
				// apply throttle with speed boost
				m_transform.position = Vector3.MoveTowards(m_transform.position,guider.position, (speed+speedBoost) * Time.deltaTime);
				guider.position = m_transform.position + guider.forward;
				
				CameraPivotUpdate();
				
				return; // stops here if initial boost has not completed yet
			} else {
				// Boost finished: clear the flag and the 100 extra speed; the normal updates run
				// from here on.
				initial_boost = false;
				speedBoost = 0;
			}
		}

		SpeedBoostUpdate();
		CameraPivotUpdate();
		UpdateJumping();

		// moving vehicle rider
		if(vehicleDisabler) {
			vehicleDisabler.localPosition = vehicleDisablerPosition;
			vehicleDisabler.localEulerAngles = Vector3.zero;
		}
		
	}
	
	/// <summary>
	/// Invoked by Respawn 0.3 s after the fade starts. Places the player at the center of lane 0,
	/// or of the lane nearest 0 when the current track piece's range excludes it.
	/// </summary>
	private void ResetPosition() {
		TrackGuider playerGuider = GetGuider();
		float originalX = GameConstants.LaneWidth/2f;
		int currentTPMax = playerGuider.GetCurrentTrackPiece().laneMax;
		int currentTPMin = playerGuider.GetCurrentTrackPiece().laneMin;
		if(currentTPMax<0||currentTPMin>0) {
			// Example: laneMin 1 and laneMax 3 clamp 0 to 1, shifting X by one LaneWidth; a piece
			// whose range includes 0 keeps only the half-lane offset.
			int newLane = Mathf.Clamp(0,currentTPMin,currentTPMax);
			originalX+=(newLane*GameConstants.LaneWidth);
		}
		
		// The guider's direction object jumps to the new local X, and the player is translated
		// along world right by the same difference so the two stay aligned.
		Vector3 newPosition = playerGuider.direction.localPosition;
		float positionXDifference = newPosition.x;
		newPosition.x = originalX;
		playerGuider.direction.localPosition = newPosition;

		m_transform.Translate(Vector3.right*(originalX-positionXDifference),Space.World);
	}
	
	
	private void CameraPivotUpdate() {
		if(cameraPivot!=null && directionGuide!=null) {
			// camera position - follow y axis
			Vector3 targetCameraPivot = m_transform.position;
			// The pivot takes the player's X and Z directly but eases its height by about 6 times
			// deltaTime per frame, smoothing jumps and slopes.
			targetCameraPivot.y = Mathf.Lerp(cameraPivot.position.y,targetCameraPivot.y,6*Time.deltaTime);
			cameraPivot.position = targetCameraPivot;
			if(usingNitro) {
				cameraFollow.offset = Mathf.Lerp(cameraFollow.offset,5f,Time.deltaTime);
			} else {
				cameraFollow.offset = Mathf.Lerp(cameraFollow.offset,8f,Time.deltaTime);
			}


			// camera rotation
			Vector3 targetLookAt = directionGuide.position;
			targetLookAt.y = targetCameraPivot.y;
			
			// Target orientation combines the guider's pitch and yaw with the runner's own roll;
			// the pivot follows it only while the player is within 30 degrees of it.
			Quaternion orientation = Quaternion.Euler(new Vector3(guider.transform.eulerAngles.x,guider.transform.eulerAngles.y,runnerTransform.eulerAngles.z));
			float degreeDiff = Quaternion.Angle(orientation, m_transform.rotation);
			
			if(degreeDiff > -30 && degreeDiff < 30)  {
				cameraPivot.rotation = Quaternion.Slerp(cameraPivot.rotation,orientation,4*Time.deltaTime);
			}

            // FOV changes based on speed
			if (speed + speedBoost > maxSpeed * 0.80f)
            {
				// Thresholds count speed plus boost. With maxSpeed 30, above 24 the FOV eases to
				// 76, below 7.5 it eases to 45 at six times the rate, and otherwise it eases to 60
				// at three times the rate.
				if (mainCamera.fov != fov_max)
                {
					mainCamera.fov = Mathf.Lerp(mainCamera.fov, fov_max, Time.deltaTime * FOV_Transition_Speed);
				}
			}
			else if (speed + speedBoost < maxSpeed * 0.25f)
            {
				if (mainCamera.fov != fov_min)
                {
					mainCamera.fov = Mathf.Lerp(mainCamera.fov, fov_min, 6 * Time.deltaTime * FOV_Transition_Speed);
				}
			}
			else if (mainCamera.fov != fov_default)
            {
				mainCamera.fov = Mathf.Lerp(mainCamera.fov, fov_default, 3 * Time.deltaTime * FOV_Transition_Speed);
			}
		}
	}

	/// <summary>
	/// Counts down a timed boost. On expiry the boost folds into base speed, capped at maxSpeed
	/// (speed 30 plus boost 6 becomes 30), then nitro is dismissed or the siren is hidden.
	/// </summary>
	private void SpeedBoostUpdate() {
		if(speedBoostDuration>0) {
			speedBoostDuration-=Time.deltaTime;
			if(speedBoostDuration <=0 ) {
				// finishing speed boost
				if(speed+speedBoost<maxSpeed) {
					speed=speed+speedBoost;
				} else {
					speed=maxSpeed;
				}
				speedBoost = 0;
				if(usingNitro) {
					DismissNitro();
				} else {
					power_up_siren.SetActiveRecursively(false);
				}
			}
		}
	}
	
	public void PlayDeathAnimation() {
		
	}
	
	private void OnCollisionEnter(Collision collision) {

		
		// testing modifications for dash 
		if(initial_boost)
			return;
		
		if( !invincible()) {
			if( collision.gameObject.layer == layerObstacle
				||collision.gameObject.layer == layerVehicles) {
				// Obstacle position in player space. A hit counts only when that position is no
				// lower than 90% of the collider's half-height below the player; lower contacts
				// skip straight to the sound.
				Vector3 localPlayerPosition = m_transform.InverseTransformPoint(collision.transform.position);
				
				// A yaw difference between 160 and 200 degrees, either way, means the other object
				// faces the player head-on.
				float degreeDifference = collision.transform.eulerAngles.y - m_transform.eulerAngles.y;
				float colliderBoundsY = collision.collider.bounds.extents.y;
				
				if(localPlayerPosition.y >= -colliderBoundsY * 0.9f) {
	
					// check for speed boost collision - speed boost it's double dash (new v.2)
					if(CheckSpeedBoostCollision())
						return;
					
					if( shieldsAvailable <= 0 ) {
						Runner passedVehicle = collision.gameObject.GetComponent<Runner>();
						// A stopped vehicle always respawns the player. A moving one does so only
						// head-on or when it is on the obstacle layer; otherwise the player drops
						// to 10% of maxSpeed.
						if(passedVehicle && passedVehicle.speed <= 0) {
							Respawn();
							return;
						}
						if(collision.gameObject.layer == layerObstacle||(degreeDifference>160&&degreeDifference<200||degreeDifference<-160&&degreeDifference>-200)) {
							Respawn();
							return;
						} else {
							speed = maxSpeed*0.1f;
						}
					} else {
						shieldsAvailable--;
						if(shieldsAvailable==0) {
							power_up_invulnerability.SetActiveRecursively(false);
							renderer_bike.material = material_bike_standard;
							renderer_biker.material = material_biker_standard;
						}
					}
				}
				// Reached by every obstacle or vehicle contact that did not respawn the player or
				// consume a boost, including shield-absorbed hits and contacts below the height
				// check.
				GameManager.instance.PlayCollisionSound();
				for(int i=0;i<hitParticles.Length;i++) {
					hitParticles[i].Play();
				}
			}
		} else {
			// While invincible, only nitro affects what is hit, by sending CrashVehicle to it;
			// plain invincibility ignores contacts.
			if(usingNitro) {
				if( collision.gameObject.layer == layerObstacle
					||collision.gameObject.layer == layerVehicles) {
					collision.gameObject.SendMessage("CrashVehicle", SendMessageOptions.DontRequireReceiver);
					GameManager.instance.PlayCollisionHeavySound();
				}
			}
		}
		
		// Every collision that gets this far, on any layer, ends a jump in progress.
		JumpLanding();
	}
	
	
	/// <summary>
	/// Stops the player, fades the screen, moves the player back after 0.3 s through ResetPosition,
	/// and grants ghostly invincibility.
	/// </summary>
	public void Respawn() {
		speed = 0;
		speedBoost = 0;
		GameManager.instance.FadeScreen(0.25f,0.25f,0.1f);
		Invoke("ResetPosition",0.3f);
		GameManager.instance.PlayCollisionHeavySound();
		SetGhostly();
	}
	
	/// <summary>
	/// Grants 2.5 s of invincibility while the renderers blink every 0.25 s from 0.5 s to 2.25 s,
	/// ending visible.
	/// </summary>
	public void SetGhostly() {
		PowerUpManager.instance.SetInvincibility(2.5f,false);
		Invoke("RenderOff",0.5f);
		Invoke("RenderOn",0.75f);
		Invoke("RenderOff",1.0f);
		Invoke("RenderOn",1.25f);
		Invoke("RenderOff",1.5f);
		Invoke("RenderOn",1.75f);
		Invoke("RenderOff",2.0f);
		Invoke("RenderOn",2.25f);
	}
		
	/// <summary>
	/// Speed jumps straight to maxSpeed plus the boost; SpeedBoostUpdate ends the boost after
	/// duration seconds.
	/// </summary>
	public void SetSpeedBoost(float boost, float duration) {
		speedBoost = boost;
		speedBoostDuration = duration;
		speed = maxSpeed+speedBoost;
	}
		
	private  bool CheckSpeedBoostCollision() {
		if(speedBoost>0) {
			speedBoost = 0;
			if(speed>maxSpeed) {
				speed = maxSpeed;
			}
			return true;
		}
		return false;
	}
	
	// double traffic dash - new modifications
	private Transform[] initial_boost_path;
	private float initial_boost_duration;
	private float initial_boost_start;
	private bool initial_boost = false;
	private float cached_camera_height;
	/// <summary>
	/// Starts the scripted dash: a fixed 100 extra speed for duration seconds along the path, with
	/// the camera height halved for 0.6 s until ResetCameraHeight restores the cached value.
	/// </summary>
	public void SetInitialBoost(Transform[] path, float duration) {
		speedBoost = 100;
		initial_boost_path = path;
		initial_boost_duration = duration;
		initial_boost_start = Time.time;
		initial_boost = true;
		SmoothFollow camera = Camera.main.GetComponent<SmoothFollow>();
		cached_camera_height = camera.height;
		camera.height = cached_camera_height / 2f;
		Invoke("ResetCameraHeight",0.6f);
	}
	private void ResetCameraHeight() {
		SmoothFollow camera = Camera.main.GetComponent<SmoothFollow>();
		camera.height = cached_camera_height;
	}


	//----------------------------------------------------------------------
	// POWER-UPS 
	//----------------------------------------------------------------------
	
	// MAGNET POWER-UP
	
	public void SetMagnet() {
		power_up_vacuum.SetActiveRecursively(true);
		power_up_vacuum_fx.SetActiveRecursively(true);
	}
	
	public void UnsetMagnet() {
		power_up_vacuum.SetActiveRecursively(false);
		power_up_vacuum_fx.SetActiveRecursively(false);
	}
	
	// INVINCIBILITY POWER-UP
	
	public void SetInvincible() {
		power_up_invulnerability.SetActiveRecursively(true);
		renderer_bike.material = material_bike_invulnerability;
		renderer_biker.material = material_biker_invulnerability;
	}
	
	public void UnsetInvincible() {
		power_up_invulnerability.SetActiveRecursively(false);
		renderer_bike.material = material_bike_standard;
		renderer_biker.material = material_biker_standard;
	}
	
	// NITRO POWER-UP
	
	public void ActivateNitro() {
		// Nitro gives full speed plus 20% extra for 5 s, with invincibility lasting 0.1 s longer.
		// SpeedBoostUpdate calls DismissNitro when the boost runs out.
		usingNitro = true;
		cameraFXNitro.enableEmission = true;
		speed = maxSpeed;
		speedBoost = maxSpeed*0.2f;
		speedBoostDuration = 5f;
		PowerUpManager.instance.SetInvincibility(5.1f);
		if(power_up_turbo) {
			power_up_turbo.SetActiveRecursively(true);
		}
		
		GameManager.instance.PlayNitroSound(5);
	}
	
	/// <summary>
	/// Ending nitro restores the standard materials, then starts the ghostly blink with its own 2.5
	/// s of invincibility.
	/// </summary>
	public void DismissNitro() {
		usingNitro = false;
		cameraFXNitro.enableEmission = false;
		if(power_up_turbo) {
			power_up_turbo.SetActiveRecursively(false);
		}
		UnsetInvincible();
		SetGhostly();
	}
	
	
	// SHIELD POWER-UP
	
	public void SetShield(int shieldValue) {
		// Replaces any remaining shield count instead of adding to it.
		shieldsAvailable = shieldValue;
		power_up_invulnerability.SetActiveRecursively(true);
		renderer_bike.material = material_bike_invulnerability;
		renderer_biker.material = material_biker_invulnerability;
	}
	
	
	// ghostly control methods
	private void RenderOn() {
		renderer_bike.enabled = true;
		renderer_biker.enabled = true;
	}
	private void RenderOff() {
		renderer_bike.enabled = false;
		renderer_biker.enabled = false;
	}


	#endregion unchanged stuff
}
