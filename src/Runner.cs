/*
 * Shared movement for the player and other vehicles. Each frame the runner turns toward a
 * direction guide, moves forward at speed plus speedBoost, settles onto the environment found by a
 * downward raycast, and accelerates toward maxSpeed. Nothing moves until SetDirectionGuide
 * supplies the guides, and every update stops while GameManager reports StopVehicles. The player
 * branch assigns animation layers for the named clips, while other vehicles record their model
 * pose and pick a crash clip.
 */
using UnityEngine;

//----------------------------------------------------------
// Common Methods for Player and CPU Behaviour
//----------------------------------------------------------

public class Runner : MonoBehaviour {


	/// <summary>
	/// Speed captured in Awake; DisableVehicle restores it.
	/// </summary>
	private float initialSpeed;

	// animation clip names
	public string standardAnimClipName;
	public string moveLeftAnimClipName;
	public string moveRightAnimClipName;
	public string jumpAnimClipName;
	public string jumpLandingAnimClipName;
	public string slideAnimClipName;
	public string deathAnimClipName;
	
	public Transform cameraPivot;
	
	public float speedBoost;
	public float speedBoostDuration;
	
	public Transform coinPivot;
	
	protected Transform directionGuide;
	protected Transform guider;
	
	protected Transform m_transform;
	protected Animation m_animation;
	
	public int ObstaclesAhead;
	
	public float speed = 8f;
	public float maxSpeed = 30f;
	public float rotationDamping = 5f;
	public float acceleration = 1f;
	
	public float turnblend = 5;

	public float jumpAnimationSpeed = 1;
	public float jumpLandingAnimationSpeed = 1;

	private string crash_animation_clip;

	
	#region properties
	
	/// <summary>
	/// Set in Start for the player only, each one when its clip name is non-empty; the player code
	/// checks them before playing clips.
	/// </summary>
	protected bool animate_turn_left;
	protected bool animate_turn_right;
	protected bool animate_jump;
	protected bool animate_jump_landing;
	protected bool animate_slide;
	protected bool animate_standard;
	protected bool animate_death;
	protected bool isPlayer;
	
	/// <summary>
	/// Set and cleared by Player; while it is true, ApplyThrottle skips ground snapping and
	/// acceleration.
	/// </summary>
	protected bool jumping;
	
	private float height;
	private bool tilting = true;
	
	/// <summary>
	/// Single-bit mask built in Awake from the Environment layer, used by every downward raycast.
	/// </summary>
	protected LayerMask envLayer;
	
	private Vector3 defaultAngles;
	private Vector3 defaultPosition;
	
	private AudioSource audioSource;
	
	/// <summary>
	/// Reading this also fills m_transform, which Update relies on; SetDirectionGuide reads it, so
	/// the cache exists before any movement.
	/// </summary>
	public Transform runnerTransform {
		get {
			if(m_transform==null) {
				m_transform = transform;
			}
			return m_transform;
		}
		
		set {
			m_transform = value;
		}
	}
	
	public bool Jumping {
		get {
			return jumping;
		}
	}
	
	#endregion properties
	
	public AudioClip engine_low;
	public float initial_pitch = 1;
	public float maximum_pitch = 2;
	
	
	/// <summary>
	/// Awake runs before Start, so the ground mask and initialSpeed exist before movement begins;
	/// the engine loop starts at once when an AudioSource is present.
	/// </summary>
	private void Awake() {
		height = transform.lossyScale.y;
		int layerEnvironment = LayerMask.NameToLayer("Environment");
		// NameToLayer gives a layer index and the shift turns it into a mask, so layer 8 becomes
		// 256.
		envLayer = 1 << layerEnvironment;
		audioSource = GetComponent<AudioSource>();
		if(audioSource) {
			audioSource.clip = engine_low;
			audioSource.loop = true;
			PlayEngineSound();
		}
		
		// added for resetting the initial speed
		initialSpeed = speed;
	}
	
	public virtual void Start() {
		m_animation = GetComponentInChildren<Animation>();
		// isPlayer is set only by SetDirectionGuide, so this branch depends on that call coming
		// before Start.
		if( isPlayer ) {
			if( m_animation != null ) {
				if(!string.IsNullOrEmpty(moveLeftAnimClipName)) {
					// Turn clips sit on layer 1 at zero weight, so Update can mix them over the
					// layer-0 clips by changing weight alone.
					m_animation[moveLeftAnimClipName].layer = 1;
					m_animation.Blend(moveLeftAnimClipName,0);
					animate_turn_left = true;
				}
				if(!string.IsNullOrEmpty(moveRightAnimClipName)) {
					m_animation[moveRightAnimClipName].layer = 1;
					m_animation.Blend(moveRightAnimClipName,0);
					animate_turn_right = true;
				}
				if(!string.IsNullOrEmpty(jumpAnimClipName)) {
					m_animation[jumpAnimClipName].layer = 0;
					animate_jump = true;
					m_animation[jumpAnimClipName].speed = jumpAnimationSpeed;
				}
				if(!string.IsNullOrEmpty(jumpLandingAnimClipName)) {
					m_animation[jumpLandingAnimClipName].layer = 0;
					animate_jump_landing = true;
					m_animation[jumpLandingAnimClipName].speed = jumpLandingAnimationSpeed;
				}
				if(!string.IsNullOrEmpty(slideAnimClipName)) {
					m_animation[slideAnimClipName].layer = 0;
					animate_slide = true;
				}
				if(!string.IsNullOrEmpty(standardAnimClipName)) {
					m_animation[standardAnimClipName].layer = 0;
					animate_standard = true;
				}
				if(!string.IsNullOrEmpty(deathAnimClipName)) {
					m_animation[deathAnimClipName].layer = 0;
					animate_death = true;
				}

			}
		} else {
			if(m_animation) {

				// Model pose saved so DisableVehicle can put the model back.
				defaultAngles = m_animation.transform.localEulerAngles;
				defaultPosition = m_animation.transform.localPosition;

				
				// randomize the crash animation
				int index = Random.Range(0, m_animation.GetClipCount());
				int i = 0;
				foreach(AnimationState clip in m_animation) {
					if(i == index) {
						crash_animation_clip = clip.name;
						break;
					}
					i++;
				}

				
			}
		}
		
	}
	
	public virtual void Update() {
		
		//finishing game - stop any cars
		if(GameManager.instance.StopVehicles) {
			return;
		}
		
		if( directionGuide != null ) {
			// Turns toward the guide at 8 times deltaTime per frame while tilting, and at
			// rotationDamping otherwise.
			Quaternion targetRotation = Quaternion.LookRotation(directionGuide.position-m_transform.position);

			if(tilting) {
				// damping rotation when tilting, so rotation is faster
				m_transform.rotation = Quaternion.Slerp(m_transform.rotation,
				                                        targetRotation,
				                                        8*Time.deltaTime);
				
			} else {
				m_transform.rotation = Quaternion.Slerp(m_transform.rotation,
				                                        targetRotation,
				                                        rotationDamping*Time.deltaTime);
			}
			
			// ApplyThrottle runs after the turn, so movement uses this frame's facing.
			ApplyThrottle();
			
			Vector3 localDirection = m_transform.InverseTransformPoint(directionGuide.position);
			
			if(m_animation != null) {
				// The turn layers are zeroed while sliding or jumping so they don't mix into those
				// clips.
				if(!m_animation.IsPlaying(slideAnimClipName)&&!m_animation.IsPlaying(jumpAnimClipName)) {
					if(animate_turn_left) {
						if(tilting) {
							m_animation[moveLeftAnimClipName].weight = 0;
						} else {
							m_animation[moveLeftAnimClipName].weight = Mathf.Clamp01(Mathf.Abs((localDirection.x-0.2f)/-turnblend));
						}
					}
					if(animate_turn_right) {
						if(tilting) {
							m_animation[moveRightAnimClipName].weight = 0;
						} else {
							m_animation[moveRightAnimClipName].weight = Mathf.Clamp01((localDirection.x=0.2f)/turnblend);
						}
					}
				} else {
					if(animate_turn_left) {
						m_animation[moveLeftAnimClipName].weight = 0;
					}
					if(animate_turn_right) {
						m_animation[moveRightAnimClipName].weight = 0;
					}
				}
			}
			
			// vehicle sound engine pitch
			if(audioSource) {
				// Pitch rises linearly from initial_pitch at rest to maximum_pitch at maxSpeed and
				// is clamped; pitches 1 and 2 at half of maxSpeed give 1.5.
				audioSource.pitch = Mathf.Clamp((initial_pitch + ((speed +speedBoost)/maxSpeed)*(maximum_pitch - initial_pitch)),initial_pitch,maximum_pitch);
			}	
		}
	}
	

	// engine sound
	public void PlayEngineSound() {
		if(audioSource) {
			audioSource.Play();
		}
	}
	// engine sound
	public void StopEngineSound() {
		if(audioSource) {
			audioSource.Stop();
		}
	}
	
	
	private void ApplyThrottle() {
		// Forward movement uses the total speed, so at 30 units per second and 0.02 s per frame
		// the runner moves 0.6.
		m_transform.Translate(m_transform.forward*(speed + speedBoost)*Time.deltaTime,Space.World);
		if(!jumping) {

			Ray downRay = new Ray(m_transform.position + (Vector3.up*50f),Vector3.down);
			RaycastHit hitInfo;
			
			if (Physics.Raycast( downRay, out hitInfo, 100, envLayer )) {

				// Ground above the runner is snapped to at once; ground below is approached at no
				// more than 8 units per second, so drops are eased instead of fallen.
				if(hitInfo.point.y > m_transform.position.y) {

					m_transform.position = hitInfo.point;
				}


				
				// constrain vehicle to the floor
				Vector3 nextPosition = m_transform.position;
				nextPosition.y = Mathf.MoveTowards(nextPosition.y, hitInfo.point.y, Time.deltaTime*8);
				m_transform.position = nextPosition;
			}
			
			
			// speed always to the max
			if(speed < maxSpeed*0.5f) {
				// Acceleration doubles below half of maxSpeed. With maxSpeed 30 and acceleration
				// 1, speed gains 2 per second up to 15, then 1 per second up to 30; speed already
				// above maxSpeed is left alone.
				speed += Time.deltaTime*acceleration*2;
			} else if(speed < maxSpeed) {
				speed += Time.deltaTime*acceleration;
			}
		}
	}
	
	/// <summary>
	/// Needed before movement: Update does nothing until a direction guide exists, and the isPlayer
	/// value passed here decides which setup branch Start takes.
	/// </summary>
	public void SetDirectionGuide(Transform directionGuide, Transform guider, bool isPlayer) {
		this.directionGuide = directionGuide;
		this.guider = guider;
		this.isPlayer = isPlayer;
		runnerTransform.LookAt(directionGuide);
	}
	
	private void StandardAnimation() {
		if(animate_standard)
			m_animation.CrossFade(standardAnimClipName,0.1f);
	}

	public void SetObstacleAhead() {
		ObstaclesAhead++;
	}
	
	public void RemoveObstacleAhead() {
		ObstaclesAhead--;
	}
	
	public TrackGuider GetGuider() {
		if(guider==null)
			print("Guider == NULL "+gameObject.name);
		return guider.GetComponent<TrackGuider>();
	}
	
	public void SetRotation(Quaternion rotation) {
		m_transform.rotation = rotation;
	}
	

	/// <summary>
	/// Starts the crash clip picked in Start, then picks and plays another random clip the same
	/// way. Animation.Play stops other clips on the same layer by default, so the second choice is
	/// the one that shows.
	/// </summary>
	public void CrashVehicle() {
		
		if(m_animation) {
			m_animation.Play(crash_animation_clip);
			
			// randomize the crash animation
			int index = Random.Range(0, m_animation.GetClipCount());
			int i = 0;
			foreach(AnimationState clip in m_animation) {
				if(i == index) {
					m_animation.Play(clip.name);
					break;
				}
				i++;
			}
			
		}
	}

	/// <summary>
	/// Levels the runner to yaw only and drops it onto ground found within 50 units below.
	/// </summary>
	public void AdjustPosition() {
		Vector3 euler = m_transform.eulerAngles;
		euler.x = 0;
		euler.z = 0;
		m_transform.eulerAngles = euler;

		Ray downRay = new Ray(m_transform.position + (Vector3.up*50f),Vector3.down);
		RaycastHit hitInfo;
		if (Physics.Raycast( downRay, out hitInfo, 100, envLayer )) {
			m_transform.position = hitInfo.point;
		}
	}

	/// <summary>
	/// Resets a vehicle: detaches its guider from any track piece, restores the Awake speed, and
	/// puts the model back in the pose saved in Start.
	/// </summary>
	public void DisableVehicle() {
		GetGuider().SetTrackPiece(null);
		speed = initialSpeed;
		if(m_animation) {
			m_animation.transform.localPosition = defaultPosition;
			m_animation.transform.localEulerAngles = defaultAngles;
		}
	}

	/// <summary>
	/// Stops every clip and disables the component, so Update no longer runs.
	/// </summary>
	public void StopAnimations() {
		m_animation.Stop();
		enabled = false;
	}
	
	/// <summary>
	/// Destroys the whole game object after time seconds through a named Invoke.
	/// </summary>
	public void TimedDestroy(float time) {
		Invoke("SelfDestruct",time);
	}
	private void SelfDestruct() {
		Destroy(gameObject);
	}
}
