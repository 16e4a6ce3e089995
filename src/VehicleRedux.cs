/*
 * Drives a player vehicle along a grid of lane cells. Each physics step applies torque to the
 * wheel colliders, picks a gear from wheel rpm, uses drag and a velocity cap to hold speed near
 * TargetSpeed, and pulls the vehicle sideways toward its target cell. Swipes step the current cell
 * east or west and start a body-tilt coroutine. Power-ups run as coroutines guarded by flags and
 * report their start and end to the player state; level restart and game over stop every coroutine
 * and undo those flags. While the rigidbody is kinematic the physics, lane and speed logic is
 * skipped, and pause, transitions and the wait before a level use that to freeze the vehicle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (AudioSource))]
public class VehicleRedux : MonoBehaviour {
	
	#region Import & Export Variables
	public VehicleTypes vehicleType;
	/// <summary>
	/// FWD drives and steers the front wheels, RWD drives the back wheels and steers the front
	/// ones; any other value leaves the wheels and the grounded flags untouched.
	/// </summary>
	public DriveTrain driveTrain;
	
	/// <summary>
	/// When false, the Vertical input axis scales the torque and can make it negative.
	/// </summary>
	public bool autoAccelerate = true;
	/// <summary>
	/// Zeroes steering and, in Start, freezes rotation about Y and Z.
	/// </summary>
	public bool forwardOnly = true;
	public bool limitVelocity = true;
	
	/// <summary>
	/// The driven array must not be empty: DoDriveWheels divides by its length and DoAdjustGearing
	/// reads its first wheel.
	/// </summary>
	public WheelCollider[] frontWheels; 
	public WheelCollider[] backWheels; 
	public Vector3 centerOfMass = new Vector3(0, -1, 0);

	public float targetSpeedMin = 50;
	public float targetSpeedMax = 100;
	public float boostAmountSmall = 30;
	public float boostAmountLarge = 50;

	/// <summary>
	/// Divided by the current gear ratio, so gear 0 gives 600/4.48 ≈ 133.9 and gear 4 gives
	/// 600/0.93 ≈ 645.2.
	/// </summary>
	public float engineTorque = 600.0f;
	/// <summary>
	/// Upper shift threshold, and the divisor that scales engine rpm into audio pitch.
	/// </summary>
	public float maxengineRPM = 3000.0f;
	public float minengineRPM = 1000.0f;

	public float steerMultiplier = 10.0f;
	public float rotSmoothSpeed = 64.0f;
	/// <summary>
	/// Added once per LateUpdate: at 60 frames per second that is 3 per second, so going from 50 to
	/// 100 takes about 1000 frames.
	/// </summary>
	public float speedDistanceCoeff = 0.05f;
    public float rampForce = 12;
	public bool limitRotationAirborne = false;
	
	/// <summary>
	/// Indexed by currentGear and ordered from the highest ratio to the lowest; DoAdjustGearing
	/// scans it in both directions.
	/// </summary>
	public float[] gearRatio = new float[] {4.48f, 2.87f, 1.84f, 1.41f, 0.93f};
	public float currentSpeed;
	public int currentGear = 0;
	#endregion
	
	#region Variables/Properties
	/// <summary>
	/// Boost speed and pitch are kept apart from the base values so that ending a boost only has to
	/// zero them.
	/// </summary>
	private float addedSpeed = 0.0f;
	private float addedPitch = 0.0f;
	
	private float targetSpeed = 50; //use default targetSpeedMin
	/// <summary>
	/// The getter includes the boost and the setter writes only the base. With base 60 and a large
	/// boost it reads 85, so writing back what was read would fold the boost into the base.
	/// </summary>
	public float TargetSpeed {
		get {return targetSpeed + addedSpeed;}
		set {targetSpeed = value;}
	}
	
	private float engineRPM;
	private bool isGrounded = true;
	/// <summary>
	/// The setter changes the global Physics.gravity, which affects every rigidbody in the scene.
	/// Airborne gives -39.24 and an angular drag of 10. DoDriveWheels sets it on every physics
	/// step.
	/// </summary>
	public  bool IsGrounded {
		get {return isGrounded;}
		set {isGrounded=value;
			if (isGrounded) {
				Physics.gravity = new Vector3(0, -9.81f, 0);
				rigidbody.angularDrag = 0.05f;
			} else {
				Physics.gravity = new Vector3(0, -9.81f*4, 0);
				rigidbody.angularDrag = 10;
			}
		}
	}
	
	/// <summary>
	/// Lets only one tilt animation run at a time; a swipe during one still changes the cell, and
	/// only its animation is skipped.
	/// </summary>
	private bool isChangingLane = false;	
	private bool isBoosting = false;
	private bool isCoinBoosting = false;
	private bool isMagnetic = false;
	/// <summary>
	/// True only when no wheel touches the ground, while IsGrounded needs more than 75% of them, so
	/// both can be false at once.
	/// </summary>
	public bool IsAirborne = false;
	public bool isFlickering = false;
	public bool isInvincible = false;

	// velocity
	public float dragStartVelocity = 50;
	public float dragMaxVelocity = 100;
	public float maxDrag = 10;
	/// <summary>
	/// Drag captured from the rigidbody in InitVelocityLimiter. The squared speeds let
	/// DoVelocityLimit compare against sqrMagnitude without a square root.
	/// </summary>
	private float dragStart; //use maxDrag as cap
	private float sqrDragStartVelocity;
	private float sqrDragVelocityRange;
	private float sqrMaxVelocity;
	
	private Vector3 rotNormalSmooth = Vector3.up;
	
	/// <summary>
	/// The grid cell the vehicle is in; toPosition is that cell's transform, whose x DoLockToLane
	/// follows.
	/// </summary>
	public CubePosition currentPosition;
	public int startingRow;
	public int startingColumn;
	
	private float velocityPreTransition;
	
	private Transform toPosition;
	
	/// <summary>
	/// Lerp rate for the sideways pull: with a fixed step of 0.02 s and a value of 10, each step
	/// closes 20% of the remaining gap.
	/// </summary>
	public float vehicleEdginess = 10;
	/// <summary>
	/// Filled in Start with only the renderers enabled at that moment, so any renderer disabled
	/// then is never touched by flicker or visibility changes.
	/// </summary>
	private List<MeshRenderer> allRenderers = new List<MeshRenderer>();
	private bool isVisible = true;
	/// <summary>
	/// Start appends every collider under bodyRoot to whatever the list already holds.
	/// </summary>
	[SerializeField]public List<Collider> allColliders = new List<Collider>();

	public Transform bodyRoot;
	public Animation extraAnimation;
	public string changeLaneAnimLeft;
	public string changeLaneAnimRight;
	/// <summary>
	/// Degrees added to the body's start rotation over a lane change. The curves peak at the
	/// halfway point (2.5, 5 and 10 degrees) and come back to 0, and the sign is flipped for a left
	/// move.
	/// </summary>
	public AnimationCurve changeLaneCurveX = new AnimationCurve(
		new Keyframe(0, 0),
		new Keyframe(0.5f, 2.5f),
		new Keyframe(1, 0));
	public AnimationCurve changeLaneCurveY = new AnimationCurve(
		new Keyframe(0, 0),
		new Keyframe(0.5f, 5),
		new Keyframe(1, 0));
	public AnimationCurve changeLaneCurveZ = new AnimationCurve(
		new Keyframe(0, 0),
		new Keyframe(0.5f, 10),
		new Keyframe(1, 0));
	#endregion
	
	#region object references
	private Rigidbody rb;
	private Transform tr;
	private LevelManager levelManager;
	private PlayerStateRedux playerState;
	#endregion
	
	#region Temp Variables
	// raycast delay to limit airborne rotation raycasting
	private float raycastTime = 0;
	/// <summary>
	/// An airborne ground raycast runs at most once per this many seconds.
	/// </summary>
	private float raycastDelay = 0.25f;
	#endregion

	#region powerup private variables
	public ForceField coinMagnetField;
	public ForceField invincibilityField;

	public ParticleEmitter particlesBoost;

	#endregion
	
	#region sound variables
	public AudioClip audioChangeLanes;
	public AudioSource audioSrcExtras;
	private bool _enableSFX = false;
	#endregion

	/// <summary>
	/// 0 means not airborne. DoAwardBonusPointsForAirTime also uses it as its loop condition.
	/// </summary>
	private float airStartTime = 0;
	/// <summary>
	/// Position taken in Start and restored by OnLevelRestart.
	/// </summary>
	private Vector3 startPos;

	public Transform chopperTransitionStage1;
	public Transform chopperTransitionStage2;
	public Transform camTarget;
		
	#region ~Methods
	/// <summary>
	/// Subscribes to static events. OnDisable removes each handler, so a disabled or destroyed
	/// vehicle is not called.
	/// </summary>
	void OnEnable () {
		Gesture.onSwipeE += OnGestureSwipe;
		
		OptionManager.OnOptionChanged += OnOptionChanged;
		PlayerStateRedux.OnGamePaused += OnGamePaused;
		PlayerStateRedux.OnGameResumed += OnGameResumed;
		PlayerStateRedux.OnGameOver += OnGameOver;

		PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
		
		LevelManager.OnLevelReady += OnLevelReady;
		LevelManager.OnLevelRestart += OnLevelRestart;
	}
	void OnDisable () {
		Gesture.onSwipeE -= OnGestureSwipe;
		OptionManager.OnOptionChanged -= OnOptionChanged;
		PlayerStateRedux.OnGamePaused -= OnGamePaused;
		PlayerStateRedux.OnGameResumed -= OnGameResumed;
		PlayerStateRedux.OnGameOver -= OnGameOver;

		PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
		
		LevelManager.OnLevelReady -= OnLevelReady;
		LevelManager.OnLevelRestart -= OnLevelRestart;
		// Layer collisions outlive the scene, so an invincibility cut short by leaving it ends here.
		if (isInvincible)
			Physics.IgnoreLayerCollision(this.gameObject.layer, 18, false);
	}

	// Use this for initialization
	void Start () {
		// Relies on Globals already being filled in when Start runs.
		levelManager = Globals.levelManager;
		playerState = Globals.playerStateRedux;
		
		rb = rigidbody;
		rb.centerOfMass = centerOfMass;
		// When Globals.Instance exists the vehicle starts frozen and waits for OnLevelReady to
		// unfreeze it.
		if (Globals.Instance)
			rb.isKinematic = true;
		
		tr = transform;

		// bodyRoot must be assigned. Its renderers and colliders are what flicker, visibility and
		// collider toggling act on.
		MeshRenderer[] meshes = bodyRoot.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in meshes) {
			if (mr.enabled)
				allRenderers.Add(mr);
		}

        Collider[] colliders = bodyRoot.GetComponentsInChildren<Collider>();
		foreach (Collider c in colliders) {
			allColliders.Add(c);
		}
		
		if (forwardOnly)
			rb.constraints = RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		
		// Must follow the assignment of rb, because it reads rb.drag. The cap threshold is fixed
		// here from TargetSpeed: with the default 50 it is 2500.
		InitVelocityLimiter(dragStartVelocity, dragMaxVelocity, TargetSpeed, maxDrag);
		startPos = tr.position;
	}
	
	/// <summary>
	/// Order: torque and grounding, gear, speed limit, engine pitch, speed readout, lane pull, then
	/// hang time.
	/// </summary>
	void FixedUpdate () {
		if(rb.isKinematic)
		{
			// want control over this
		} else {
			// Basic acceleration + right/left manipulation
			float wheelTorque = engineTorque/gearRatio[currentGear] * (autoAccelerate ? 1.0f : Input.GetAxis("Vertical"));
			float steerAngle = steerMultiplier * (forwardOnly ? 0.0f : Input.GetAxis("Horizontal"));
			
			// DoDriveWheels receives this by value and sums the wheel rpm into its own copy.
			float averageRPM = 0.0f;
			
			switch (driveTrain) {
			case DriveTrain.FWD:
                DoDriveWheels(frontWheels, frontWheels, wheelTorque, averageRPM, steerAngle);
                DoAdjustGearing(frontWheels);
				break;
			case DriveTrain.RWD:
                DoDriveWheels(backWheels, frontWheels, wheelTorque, averageRPM, steerAngle);
                DoAdjustGearing(backWheels);
				break;
			default:
				break;
			}

			if (limitVelocity)
				DoVelocityLimit();

            DoEngineAudio();

			currentSpeed = rb.velocity.magnitude;
			
			DoLockToLane();

			// calculate hangtime
			if (IsAirborne) {
				if (airStartTime == 0) {
					airStartTime = Time.time;
					StartCoroutine("DoAwardBonusPointsForAirTime");
				}
			}	else 
				if (airStartTime != 0) {
					float airTime = Time.time - airStartTime;
					if (StatsMgr.Instance.hangTime_Session < airTime)
						StatsMgr.Instance.hangTime_Session = airTime;
					
					airStartTime = 0;
					StopCoroutine("DoAwardBonusPointsForAirTime");
				}
		}
	}

	void LateUpdate () {
		if(rb.isKinematic)
		{
			// want control over this
		} else {
			// limit vehicle rotation when airborne
			if (!IsGrounded && limitRotationAirborne)
				DoSmoothRotationLimiter();
			
			// Runs only while the body is not kinematic, so the base target speed rises only while
			// driving.
			UpdateSpeedWithDistance();
		}
	}
	
	void OnDrawGizmosSelected () {
		Gizmos.color = new Color (1.0f, 0.0f, 0.0f, 0.5f);
		Gizmos.DrawSphere(transform.TransformPoint (centerOfMass), 1.0f);
	}
	#endregion
	
	#region methods
	void InitVelocityLimiter (float dragStartVelocity, float dragMaxVelocity, float targetSpeed, float maxDrag) {
		// With the defaults, sqrDragStartVelocity is 2500 and the range is 10000 - 2500 = 7500.
		// The velocity parameters are used, but the cap reads the TargetSpeed property.
		dragStart = rb.drag;
		sqrDragStartVelocity = dragStartVelocity * dragStartVelocity;
		sqrDragVelocityRange = dragMaxVelocity * dragMaxVelocity - sqrDragStartVelocity;
		sqrMaxVelocity = TargetSpeed * TargetSpeed;
	}
	
	/// <summary>
	/// Counts grounded wheels over both arrays. For FWD the same array is passed twice, so each
	/// front wheel counts twice and the ratio stays the same. Example: 4 wheels with 3 grounded
	/// gives 0.75, which is neither grounded nor airborne.
	/// </summary>
	void DoDriveWheels (WheelCollider[] driveWheels, WheelCollider[] steerWheels, float wheelTorque, float averageRPM, float steerAngle) {
		float groundedCount = 0;
		
		foreach (WheelCollider w in driveWheels) {
			w.motorTorque = wheelTorque;
			averageRPM += w.rpm;
			if (w.isGrounded)
				groundedCount++;
		}
		
		foreach (WheelCollider w in steerWheels) {
			w.steerAngle = steerAngle;
			if (w.isGrounded)
				groundedCount++;
		}
		
		// average the rpm output of the engine
		engineRPM = averageRPM/driveWheels.Length * gearRatio[currentGear];
		engineRPM = Mathf.Clamp(engineRPM, 0, 4096);
		
		groundedCount /= (driveWheels.Length + steerWheels.Length);
		IsGrounded = groundedCount > 0.75f;
		IsAirborne = groundedCount == 0.0f;

	}
	
	/// <summary>
	/// Only the first driven wheel's rpm is used. At or below maxengineRPM, the search starts at
	/// the lowest ratio and takes the first gear that lifts rpm above minengineRPM. Example: wheel
	/// rpm 400 gives 372, 564 and 736, then 1148 at index 1, so the gear is 1. At or above the
	/// maximum, the search starts at index 0 and takes the first gear below the maximum. At exactly
	/// the maximum both searches run, and if no gear matches the gear is kept.
	/// </summary>
	void DoAdjustGearing (WheelCollider[] driveWheels) {
		int newGear = -1;
		//shift up
		if (engineRPM <= maxengineRPM) {
			newGear = currentGear;
			for (int i = gearRatio.Length-1; i >= 0; i--) {
				if (driveWheels[0].rpm * gearRatio[i] > minengineRPM) {
					newGear = i;
					break;
				}
			}
			currentGear = newGear;
		}
		//shift down
		if (engineRPM >= maxengineRPM) {
			newGear = currentGear;
			for (int i=0; i<=gearRatio.Length-1; i++) {
				if (driveWheels[0].rpm * gearRatio[i] < maxengineRPM) {
					newGear = i;
					break;
				}
			}
			currentGear = newGear;
		}
	}

	/// <summary>
	/// Example: at 75 the squared speed is 5625 and (5625 - 2500)/7500 ≈ 0.417, so drag sits about
	/// 42% of the way from dragStart to maxDrag. Above the cap the direction is clamped and
	/// rescaled to TargetSpeed; if clamping leaves a zero vector, normalized is zero and the
	/// velocity becomes zero.
	/// </summary>
	void DoVelocityLimit () {
		Vector3 tempVelocity = rb.velocity;
		float bobtest = tempVelocity.sqrMagnitude;
		// adjust drag
		if (bobtest > sqrDragStartVelocity) {
			rb.drag = Mathf.Lerp(dragStart, maxDrag, Mathf.Clamp01((bobtest - sqrDragStartVelocity)/sqrDragVelocityRange));
			if (bobtest > sqrMaxVelocity) {
				// velocity.x has to be 0
				tempVelocity.x = Mathf.Clamp(tempVelocity.x, 0.0f,0.0f);
				// velocity.y may be decreased when staying above maxVelocity, never exceed 96.2361 down
				tempVelocity.y = Mathf.Clamp(tempVelocity.y, -96.2361f, 2048);
				tempVelocity.z = Mathf.Clamp(tempVelocity.z, 0.0f,512.0f);
				
				rb.velocity = tempVelocity.normalized * TargetSpeed;
			}
		} else {
			rb.drag = dragStart;
		}
	}
	
	/// <summary>
	/// Example: engine rpm 1500 of 3000 gives 1.5, plus 1 during a boost gives 2.5, and the result
	/// is clamped to 1..4.
	/// </summary>
	void DoEngineAudio () {
		if(!audio.clip || !_enableSFX) {
            return;
		}

		audio.pitch = Mathf.Abs(engineRPM/maxengineRPM) * 3 + addedPitch;
		audio.pitch = Mathf.Clamp(audio.pitch, 1, 4f);
	}
	
	/// <summary>
	/// Tilts the vehicle only when the ground is more than 4 units below. The normal's z is dropped
	/// and the current yaw is kept. Because the lerp runs only on raycast frames, the rotation
	/// moves once every 0.25 s.
	/// </summary>
	void DoSmoothRotationLimiter () {
		RaycastHit hit;
		float checkDistance = 64.0f;
		
		if (Time.time > raycastTime + raycastDelay) {
			if (Physics.Raycast(tr.position, -Vector3.up, out hit, checkDistance)) {
				Debug.DrawRay(hit.point, hit.normal * checkDistance, Color.blue);
			
				if (hit.distance > 4.0f) {
					rotNormalSmooth = Vector3.Lerp(rotNormalSmooth, hit.normal, Time.deltaTime * rotSmoothSpeed);
					rotNormalSmooth.z = 0;
			
					Quaternion targetRot = Quaternion.FromToRotation(Vector3.up, rotNormalSmooth);
					tr.rotation = Quaternion.Lerp(tr.rotation, targetRot * Quaternion.Euler(0, tr.eulerAngles.y, 0), Time.deltaTime);
				}
			}
			raycastTime = Time.time;
		}
	}

	/// <summary>
	/// Only x is pulled toward the cell; y and z stay under physics control. In FixedUpdate,
	/// Time.deltaTime is the fixed step.
	/// </summary>
	void DoLockToLane () {
		if (currentPosition == null || toPosition == null)
			return;
			
		Vector3 pos = toPosition.position;
		pos.z = tr.position.z;
		pos.y = tr.position.y;

		if ( pos != tr.position)
			tr.position = Vector3.Lerp(tr.position, pos, Time.deltaTime * vehicleEdginess);
	}
	
	void UpdateSpeedWithDistance () {
		// This runs every LateUpdate, so the increase is per frame, not per metre or second. It is
		// clamped to targetSpeedMin..targetSpeedMax. A boost's added speed stays on top of it.
		targetSpeed = targetSpeed + speedDistanceCoeff;
		targetSpeed = Mathf.Clamp(targetSpeed, targetSpeedMin, targetSpeedMax);
	}

	/// <summary>
	/// Swipes only send LEFT or RIGHT; adjustDirection remaps diagonals, and UP or DOWN never
	/// change the cell here. The lane is written to the player state even when no neighbour exists.
	/// isMoving is set only for a west move and becomes ChangeLane's left-or-right flag.
	/// </summary>
	void moveVehicle (InputDir direction) {
		if (!currentPosition)
			return;
		
		direction = adjustDirection(direction);
		bool isMoving = false;
		
		if (direction == InputDir.LEFT) {
			if(currentPosition.west != null) {
				toPosition = currentPosition.west.transform;
				currentPosition = currentPosition.west;
				isMoving = true;
			}
		} else if (direction == InputDir.RIGHT) {
			if(currentPosition.east != null) {
				toPosition = currentPosition.east.transform;
				currentPosition = currentPosition.east;
			}
		}
		
		Globals.playerStateRedux.currentLane = currentPosition.column;

		StartCoroutine(ChangeLane(isMoving));
	}

	void SetTargetSpeed (float newValue) {
		TargetSpeed = newValue;
	}
	
	/// <summary>
	/// Maps column 0, 1 and 2 to -1, -0.25 and 0.25; any other column gives 1, and having no cell
	/// gives 0.
	/// </summary>
	public float PositionPercentX () {
		if (currentPosition) {
			switch (currentPosition.column) {
			case 0:
				return -1.0f;
			case 1:
				return -0.25f;
			case 2:
				return 0.25f;
			default:
				return 1.0f;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Angles up to 22.5 are lifted by 360, for example 10 becomes 370.
	/// </summary>
	float rebaseAngle(float angle) {
		if (angle <= 22.5) {
			angle = 360+angle;
		}
		return angle;
	}
	
	/// <summary>
	/// Only values above 360 wrap, so 360 itself is returned unchanged.
	/// </summary>
	float normalizeAngle(float angle) {
		if (angle > 360) {
			angle = angle % 360;
		}
		return angle;
	}
	
	/// <summary>
	/// A diagonal whose diagonal neighbour is missing falls back to the vertical direction if that
	/// neighbour exists, and otherwise to the horizontal one. All other cases are returned
	/// unchanged.
	/// </summary>
	InputDir adjustDirection(InputDir direction) {
		if (direction == InputDir.TOPRIGHT) {
			if (currentPosition.northEast == null) {
				if (currentPosition.north == null) {
					return InputDir.RIGHT;
				} else {
					return InputDir.UP;	
				}
			}
		}
		if (direction == InputDir.TOPLEFT) {
			if (currentPosition.northWest == null) {
				if (currentPosition.north == null) {
					return InputDir.LEFT;
				} else {
					return InputDir.UP;	
				}
			}
		}
		if (direction == InputDir.BOTTOMLEFT) {
			if (currentPosition.southWest == null) {
				if (currentPosition.south == null) {
					return InputDir.LEFT;
				} else {
					return InputDir.DOWN;	
				}
			}
		}
		if (direction == InputDir.BOTTOMRIGHT) {
			if (currentPosition.southEast == null) {
				if (currentPosition.south == null) {
					return InputDir.RIGHT;
				} else {
					return InputDir.DOWN;	
				}
			}
		}
		return direction;
	}
	
	/// <summary>
	/// Reapplies the current sound setting; ToggleAudio does not look at the kinematic state.
	/// </summary>
	public void SetIsKinematic (bool state) {
		rb.isKinematic = state;
		ToggleAudio(_enableSFX);
	}
	
	/// <summary>
	/// Angles up to 60 or from 300 go right and angles from 130 to 225 go left; angles in between
	/// are ignored.
	/// </summary>
	private void OnGestureSwipe (SwipeInfo swipeInfo) {
		if (rb.isKinematic)
			return;
		
		float angle = swipeInfo.angle;
		if ( angle <= 60.0f || angle >= 300) {
			// go right
			moveVehicle(InputDir.RIGHT);
		} else if (angle >= 130.0f && angle <= 225.0f) {
			// go left
			moveVehicle(InputDir.LEFT);
		}
	}
	#endregion

	#region coroutines
	/// <summary>
	/// Writes the body's rotation as absolute values from the start rotation plus the curves over
	/// 0.5 s, stepping once per fixed update. At the end it snaps the body to the root's rotation.
	/// </summary>
	IEnumerator ChangeLane (bool isMovingLeft) {
		if (isChangingLane)
			yield break;
		
		
		isChangingLane = true;

		//change lane sfx
		if(_enableSFX && audioChangeLanes && isGrounded) {
			audioSrcExtras.clip = audioChangeLanes;
			audioSrcExtras.Play();
		}

		// animate body
		if (extraAnimation && !string.IsNullOrEmpty(changeLaneAnimLeft) && !string.IsNullOrEmpty(changeLaneAnimRight))
		{
			if (isMovingLeft)
				extraAnimation.Play(changeLaneAnimLeft);
			else
				extraAnimation.Play(changeLaneAnimRight);
		}

		Quaternion startValue = tr.rotation;
		float duration = 0.5f;
		float t = 0;

		while (t < duration) {
			float animRotTime = t/duration;
			float someMultiplier = isMovingLeft ? -1 : 1;

			Vector3 slerpVector = new Vector3(startValue.eulerAngles.x + (changeLaneCurveX.Evaluate(animRotTime) * someMultiplier),
				                                  startValue.eulerAngles.y + (changeLaneCurveY.Evaluate(animRotTime) * someMultiplier),
			                                  startValue.eulerAngles.z + (changeLaneCurveZ.Evaluate(animRotTime) * someMultiplier));
			bodyRoot.rotation = Quaternion.Euler(slerpVector);
			
			yield return new WaitForFixedUpdate();
			t += Time.deltaTime;
		}
		bodyRoot.rotation = tr.rotation;

		isChangingLane = false;
	}
	
	
	/// <summary>
	/// The first call takes startingRow and startingColumn. Later calls keep the row and column but
	/// look them up again in the new segment's grid.
	/// </summary>
	public void GetGridPosition (LevelSegment levelSegment) {
		
		GridGenerator gridGenerator = levelSegment.groundGrid;
		
		if (gridGenerator == null) {
			Debug.Log("aaahahh!");
		}
		
		if (currentPosition == null) {
			currentPosition = gridGenerator.cubePositionAtRowAndColumn(startingRow, startingColumn);
		}
		CubePosition toPos = gridGenerator.cubePositionAtRowAndColumn(currentPosition.row, currentPosition.column);
		toPosition = toPos.transform;
		currentPosition = toPos;
	}

	
	/// <summary>
	/// True for angles from 0 to 22.5 and from 337.5 to 360.
	/// </summary>
	bool isEast (float angle) {
		
		if (angle == 0 || (angle >= 0 && angle <= 22.5) || (angle >= 337.5 && angle <= 360)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Guarded by its flag, so a second pickup during the boost does not extend it.
	/// </summary>
	public IEnumerator DoCoinBoost () {
		if (isCoinBoosting)
			yield break;

		isCoinBoosting = true;
		
		float duration = playerState.GetPowerUpDuration(CollectableType.CoinBoost);

		playerState.PowerUpStarted(CollectableType.CoinBoost);

		yield return new WaitForSeconds(duration);

		playerState.PowerUpEnded(CollectableType.CoinBoost);

		isCoinBoosting = false;
	}

	/// <summary>
	/// Adds 25 (large) or 15 (small) to TargetSpeed and widens the field of view. The loop checks
	/// every frame, so clearing isBoosting, as DoImpact and OnLevelRestart do, ends the boost early
	/// with the usual end calls.
	/// </summary>
	public IEnumerator DoSpeedBoost (bool isLarge) {
		if (isBoosting)
			yield break;
		isBoosting = true;
		float duration = 5.0f;
		float amount = 0;
		if (!playerState) yield break;
		if (isLarge) {
			duration = playerState.GetPowerUpDuration(CollectableType.SpeedBoostLarge);
			playerState.PowerUpStarted(CollectableType.SpeedBoostLarge);
			amount = 25;
		} else {
			duration = playerState.GetPowerUpDuration(CollectableType.SpeedBoostSmall);
			playerState.PowerUpStarted(CollectableType.SpeedBoostSmall);
			amount = 15;
		}

		Camera.main.SendMessage("SetFOV", 85f);
		addedSpeed = amount;
		addedPitch = 1f;
		float boostStartTime = Time.time;
		while(isBoosting && Time.time < boostStartTime + duration) {
			yield return new WaitForEndOfFrame();
		}
		if (isLarge) {
			playerState.PowerUpEnded(CollectableType.SpeedBoostLarge);
		} else {
			playerState.PowerUpEnded(CollectableType.SpeedBoostSmall);	
		}
		addedSpeed = 0;
		addedPitch = 0;
		Camera.main.SendMessage("SetFOV", 70f);
		isBoosting = false;
	}

	/// <summary>
	/// The field's coroutine runs on this component, and its own coroutines are stopped when the
	/// duration ends.
	/// </summary>
	public IEnumerator ActivateMagnet () {

		if (isMagnetic)
			yield break;

		isMagnetic = true;
		float duration = playerState.GetPowerUpDuration(CollectableType.CoinMagnet);

		playerState.PowerUpStarted(CollectableType.CoinMagnet);
		StartCoroutine(coinMagnetField.ActivateField(duration));

		yield return new WaitForSeconds(duration);

		coinMagnetField.StopAllCoroutines();
		playerState.PowerUpEnded(CollectableType.CoinMagnet);

		isMagnetic = false;
	}

	/// <summary>
	/// Turns off collisions between the vehicle's layer and layer 18 for the duration. OnDisable
	/// and OnLevelRestart turn them back on if this coroutine is cut short.
	/// </summary>
	public IEnumerator ActivateInvincibility () {

		if (isInvincible)
			yield break;
		
		isInvincible = true;
		float duration = playerState.GetPowerUpDuration(CollectableType.Invincible);

		playerState.PowerUpStarted(CollectableType.Invincible);
		StartCoroutine(invincibilityField.ActivateField(duration));

		Physics.IgnoreLayerCollision(this.gameObject.layer, 18, true);

		yield return new WaitForSeconds(duration);
		
		Physics.IgnoreLayerCollision(this.gameObject.layer, 18, false);

		invincibilityField.StopAllCoroutines();
		playerState.PowerUpEnded(CollectableType.Invincible);
		
		isInvincible = false;
		
	}

	/// <summary>
	/// Awards points right away, then once a second while airStartTime is not 0.
	/// </summary>
	private IEnumerator DoAwardBonusPointsForAirTime() {
		while(airStartTime != 0) {
			playerState.AwardBonusPoints(PlayerStateRedux.BonusPointType.HangTime);
			yield return new WaitForSeconds(1);
		}
	}
	
	/// <summary>
	/// An impulse of rampForce changes upward velocity by rampForce divided by the mass.
	/// </summary>
	private void DoRamp () {
        rb.AddForce(Vector3.up * rampForce, ForceMode.Impulse);
	}

	/// <summary>
	/// The 1 s flicker also acts as a grace period, since a second impact during it is ignored.
	/// Clearing isBoosting ends an active boost, and the base speed drops to the minimum.
	/// </summary>
	private IEnumerator DoImpact () {
		if (isInvincible)
			yield break;

		if (isFlickering)
			yield break;

		if (playerState) {
			playerState.DecrementHealth();
		}
		
		StartCoroutine(DoFlicker(1));
		
		isBoosting = false;
		engineRPM *= 0.5f;

		SetTargetSpeed(targetSpeedMin);
	}

	/// <summary>
	/// Waits for ActiveFlicker to finish, then restores the stored visibility. ActiveFlicker is
	/// started by name so that SetVehicleVisible can stop it by name.
	/// </summary>
	public IEnumerator DoFlicker (float duration) {
		if (isFlickering)
			yield break;

		isFlickering = true;
		yield return StartCoroutine("ActiveFlicker", duration);
		SetVehicleVisible(isVisible);
		
		isFlickering = false;
	}
	
	/// <summary>
	/// Toggles every fixed step, and the first toggle hides the renderers. Renderers change only
	/// while isFlickering is true.
	/// </summary>
	private IEnumerator ActiveFlicker (float duration) {
		bool rendererOn = true;
		float t = 0;
		
		while (t < duration) {
			rendererOn = !rendererOn;
			
			foreach (Renderer r in allRenderers) {
				if (isFlickering)
					r.enabled = rendererOn;
			}
			
			yield return new WaitForFixedUpdate();
			t += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Ends any flicker and forces every recorded renderer to the given state.
	/// </summary>
	private void SetVehicleVisible (bool state) {
		isVisible = state;
		StopCoroutine("ActiveFlicker");
		isFlickering = false;
		
		foreach (Renderer r in allRenderers) {
			r.enabled = state;
		}
	}

	/// <summary>
	/// Pairs with TransitionPost: saves the forward speed and freezes the body.
	/// </summary>
	public void TransitionPre () {
		velocityPreTransition = rb.velocity.z;
		rb.isKinematic = true;

		ToggleAudio(false);
	}

	/// <summary>
	/// Finds the cell again in the current segment, clears the tilt, gives back the saved forward
	/// speed as a velocity change, and flickers for 3 s.
	/// </summary>
	public void TransitionPost () {
		GetGridPosition(Globals.levelManager.currentLevelSegment);

		tr.rotation = Quaternion.identity;
		rotNormalSmooth = Vector3.up;

		SetVehicleVisible(true);
		isFlickering = false;

		rb.isKinematic = false;
		rb.angularVelocity = Vector3.zero;
		rb.AddForce(Vector3.forward * velocityPreTransition, ForceMode.VelocityChange);

		StartCoroutine(DoFlicker(3.0f));
	}

	public void SetCamTarget () {
		Camera.main.SendMessage("SetTarget", camTarget);
	}

	public void SetEnabledOnAllColliders(bool state) {
		foreach(Collider c in allColliders) {
			c.enabled = state;
		}
	}

	public void ClearCubePosition () {
		currentPosition = null;
	}

	/// <summary>
	/// Logs once per frame while enabled, including only the back wheels.
	/// </summary>
	public IEnumerator DebugLogVehicleInfo () {
		while (enabled) {
			string vehicleInfo = this.gameObject.name + "~";
			vehicleInfo += " position: " + tr.position;
			vehicleInfo += " parent: " + tr.parent;
			vehicleInfo += " localPosition: " + tr.localPosition;
			
			vehicleInfo += " currentSpeed: " + currentSpeed;
			vehicleInfo += " currentGear: " + currentGear;
			vehicleInfo += " TargetSpeed: " + TargetSpeed;
			vehicleInfo += " engineRPM: " + engineRPM;
			
			foreach (WheelCollider wc in backWheels) {
				vehicleInfo += "\n" + wc.gameObject.name + "~" + " wheel info: wc.rpm: " + wc.rpm + ", wc.motorTorque: " + wc.motorTorque;
			}
			
			Debug.Log(vehicleInfo);
			yield return new WaitForEndOfFrame();
		}
	}
	#endregion

	#region plugin events
	/// <summary>
	/// Plays only when sound is enabled and asked for; in every other case it stops.
	/// </summary>
	private void ToggleAudio (bool shouldPlay) {
		if (_enableSFX && shouldPlay) {
			if (!audio.isPlaying) {
				audio.Play();
			}
		} else {
			audio.Stop();
		}
	}
	
	void OnLevelReady () {
		GetGridPosition(levelManager.currentLevelSegment);
		
		rb.isKinematic = false;
		_enableSFX = Globals.optionManager.IsOptionEnabled("setting_sound");
		ToggleAudio(_enableSFX);
	}
	
	void OnOptionChanged(string optionKey, bool newValue) {
		if(optionKey != "setting_sound") return;
		_enableSFX = newValue;
		ToggleAudio(_enableSFX);
	}
	
	/// <summary>
	/// Calling SetVehicleVisible ends any flicker and leaves the vehicle at its stored visibility.
	/// </summary>
	void OnGamePaused () {
		rb.isKinematic = true;
		SetVehicleVisible(isVisible);
		ToggleAudio(false);
	}
	
	void OnGameResumed () {
		rb.isKinematic = false;
		_enableSFX = Globals.optionManager.IsOptionEnabled("setting_sound");
		ToggleAudio(_enableSFX);
	}
	
	/// <summary>
	/// Base speed becomes 0; if the body is not kinematic, the next UpdateSpeedWithDistance clamps
	/// it back up to targetSpeedMin.
	/// </summary>
	void OnGameOver() {
		StopAllCoroutines();
		SetTargetSpeed (0);
		isFlickering = false;
		SetVehicleVisible(isVisible);
		
		ToggleAudio(false);
	}
	
	/// <summary>
	/// Clearing currentPosition makes the next GetGridPosition use the starting row and column. The
	/// vehicle is detached from any parent, returned to startPos and frozen.
	/// </summary>
	void OnLevelRestart () {
		StopAllCoroutines();
		SetTargetSpeed (0);

		if (isInvincible) {
			isInvincible = false;
			invincibilityField.FieldActive = false;
			Physics.IgnoreLayerCollision(this.gameObject.layer, 18, false);
			playerState.PowerUpEnded(CollectableType.Invincible);
		}

		// The magnet and the boosts are ended here because StopAllCoroutines above cut them before
		// they could end themselves.
		if (coinMagnetField.FieldActive) {
			coinMagnetField.FieldActive = false;
			playerState.PowerUpEnded(CollectableType.CoinMagnet);
		}
		isMagnetic = false;
		if (isBoosting) {
			isBoosting = false;
			addedSpeed = 0;
			addedPitch = 0;
			Camera.main.SendMessage("SetFOV", 70f);
		}
		if (isCoinBoosting) {
			isCoinBoosting = false;
			playerState.PowerUpEnded(CollectableType.CoinBoost);
		}

		isFlickering = false;
		SetVehicleVisible(true);
		
		ToggleAudio(false);

		currentPosition = null;
		rb.isKinematic = true;
		tr.parent = null;
		tr.position = startPos;
		tr.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Copies the current column into startingColumn. The ground vehicle is hidden and silenced
	/// while the air vehicle is active.
	/// </summary>
	void OnVehicleSwitched (GameObject activeVehicle) {
		if (currentPosition != null) {
			startingColumn = currentPosition.column;
			Globals.playerStateRedux.currentLane = startingColumn;
		}

		if (activeVehicle == Globals.playerStateRedux.airVehicle) {
			SetVehicleVisible(false);
			ToggleAudio(false);
		} else {
			SetVehicleVisible(true);
			ToggleAudio(_enableSFX);
		}
	}
	#endregion
}
