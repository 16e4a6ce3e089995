using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives a pooled traffic car along the ground grid of its LevelSegment: it stays in its assigned
/// lane, swerves to the paired lane or stops for obstacles, and only moves while running and after
/// the level reports ready.
/// </summary>
[RequireComponent(typeof(CarColor))]
[RequireComponent(typeof(GroundAlignment))]
public class NPCRedux : MonoBehaviour, ISpawnable
{
	// private members
	private Vector3		startPos;
	private Transform	startParent;
	
	private		float	targetSpeed;
	
	private GroundAlignment		npcGroundAlignment;
	/// <summary>
	/// Lanes 0 and 1 run as oncoming traffic with reversed z movement and a flipped heading; lanes
	/// 2 and 3 run forward. Lanes pair as 0 with 1 and 2 with 3 for swerving.
	/// </summary>
	private int					laneAssignment;
	private int					currentLane;
	private LevelSegment		levelSegment;
	/// <summary>
	/// First segment entered after a spawn; entering it again does not reparent, so the car stays
	/// under the parent it was spawned in.
	/// </summary>
	private LevelSegment		levelSegmentStart;
	private GridGenerator		groundGrid;
	private GroundAlignment		forwardObstacle;
	private GroundAlignment		sideObstacle;
	private float				xPositionOfAssignedLane;
	private float				xPositionOfAlternateLane;
	private float				wantedYRotation;
	/// <summary>
	/// Guards ChangeLane so only one lane-change coroutine steers wantedYRotation at a time.
	/// </summary>
	private bool				isChangingLane		= false;
	
	// cache values for speed, position and rotation
	private Transform			tr;
	private bool				isRunning			= false;
	/// <summary>
	/// Set by LevelManager.OnLevelReady; until then Update does nothing even while running.
	/// </summary>
	private bool				levelsReady			= false;
	
	// timed camera check
	private Transform			camMainTr;
	
	// private serialized
	[SerializeField]
	private float				maxSpeed			= 20;
	[SerializeField]
	private float				minSpeed			= 10;
	[SerializeField]
	private float 				actualSpeed 		= 10;
	[SerializeField]
	private float				defaultSpeed		= 10;
	[SerializeField]
	public float 				normalDampening		= 4;
	[SerializeField]
	private int					alternateLaneAssignment = 1;
	[SerializeField]
	private int					laneAdjustment		= 1;
	[SerializeField]
	private float				probeDistance		= 20;
	[SerializeField]
	private float				clearDistance		= 10;

	// public variables
	public bool					showDebugInfo;
	public LayerMask			layerMask			= 524288;
	public LayerMask			obstacleLayerMask	= 4587520;
	
	// lane changing curve
	private AnimationCurve		changeLaneCurveY	= new AnimationCurve(	new Keyframe( 0, 0 ),
																			new Keyframe( 0.25f, 8f ),
																			new Keyframe( 0.5f, 0 ) );
	
	/// <summary>
	/// Empty until first use, then filled once from the children; it is never refreshed afterwards.
	/// </summary>
	private Renderer[]			allRenderers		= new Renderer[ 0 ];

	// handle obstacles
	private float				raycastTime;
	/// <summary>
	/// HandleObstacles raycasts run at most once per this many seconds instead of every frame.
	/// </summary>
	private float				raycastDelay		= .5f; // half a second
	
                  #region MonoBehaviour Methods
	void Awake()
	{
		tr = transform;
		
		// cache original transform parameters
		startPos 				= tr.localPosition;
		startParent 			= tr.parent;
		
		// cache the main camera
		if ( Camera.main )
			camMainTr = Camera.main.transform;
		
		// disable if NPC debug toggled
		if ( Globals.levelManager &&  Globals.levelManager.debugDisableNPC )
			gameObject.SetActiveRecursively( false );
	}
	
	void OnEnable()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps pooled, deactivated cars from
		// getting events.
		LevelManager.OnLevelReady += OnLevelReady;
		
		PlayerStateRedux.OnGamePaused 	+= OnGamePaused;
		PlayerStateRedux.OnGameResumed 	+= OnGameResumed;
		PlayerStateRedux.OnGameOver 	+= OnGameOver;
	}
	
	void OnDisable()
	{
		LevelManager.OnLevelReady -= OnLevelReady;
		
		PlayerStateRedux.OnGamePaused 	-= OnGamePaused;
		PlayerStateRedux.OnGameResumed 	-= OnGameResumed;
		PlayerStateRedux.OnGameOver 	-= OnGameOver;
	}
	
	void OnLevelReady()
	{
		levelsReady = true;
	}
	
	void Start()
	{
		// this may glitch color a little, but takes care of inspector changes at runtime
		SendMessage( "SetColor" );
	}
	
	void OnTriggerEnter( Collider other )
	{
		if ( !isRunning )
			return;
		
		// handle parentage to switch LevelSegment
		if ( other.tag.ToLower().Contains( "level_component" ) )
		{
			// Level component colliders are expected to sit directly under a LevelSegment object.
			LevelSegment otherLevelSegment = other.transform.parent.GetComponent<LevelSegment>();
			
			// initial value for level segment
			if ( !levelSegment )
			{
				levelSegment = otherLevelSegment;
				levelSegmentStart = levelSegment;
			}
			else if ( otherLevelSegment != levelSegmentStart )
				transform.parent = otherLevelSegment.transform;
			
			// Lane x positions are reread from row 0 of the grid, because each segment can place
			// its columns differently.
			groundGrid 		= otherLevelSegment.groundGrid;
			
			xPositionOfAssignedLane = groundGrid.cubePositionAtRowAndColumn( 0, laneAssignment ).transform.position.x;
			xPositionOfAlternateLane = groundGrid.cubePositionAtRowAndColumn( 0, alternateLaneAssignment ).transform.position.x;
		}
	}
	
	/// <summary>
	/// Pool entry point. It restores the cached local position unless that position was exactly
	/// zero, then reinitialises lanes and speed and turns on rendering and collision.
	/// </summary>
	public void OnSpawned()
	{
		// reset original transform parameters
		if ( startPos != Vector3.zero )
			transform.localPosition = startPos;
		
		Init();
		SetActive( true );
		SendMessage( "SetColor" );
	}
	
	/// <summary>
	/// Pool exit; also runs from OnBecameInvisible. While the car is still ahead of the camera in z
	/// it stays visible and CheckForCamera retries every second. Once behind the camera it goes
	/// back under its spawn parent and is deactivated.
	/// </summary>
	public void OnDespawned()
	{
		if ( !camMainTr )
			return;
		
		// now we need to make sure it's off camera, because we've changed level components and check-pointed into the pooled spawner's grid
		if ( transform.position.z >= camMainTr.position.z )
		{
			// should catch this when we become invisible, if not, we can check to see if the camera passes us...
			if ( gameObject.active )
			{
				SetEnabledOnRenderers( true );
				StartCoroutine( CheckForCamera( 1 ) );
			}
		}
		else
		{
			// don't parent (handled by LevelSegment this way) to a wrong parent to hack-switch level segments
			if ( transform.parent != startParent )
				transform.parent = startParent;
			
			StopAllCoroutines();
			isChangingLane = false;
			SetActive( false );
		}
	}
	
	void OnBecameInvisible()
	{
		OnDespawned();
	}
	
	// set initial values
	private void Init()
	{
		// cache transform
		if ( !tr )
			tr = transform;
		
		// let's cache our GroundAlignment component to make it a bit easier to access its info
		npcGroundAlignment 			= GetComponent<GroundAlignment>();
		// All lane logic depends on assignedLane being 0 to 3; other values leave the alternate
		// lane at its previous value.
		laneAssignment 				= npcGroundAlignment.assignedLane;
		currentLane 				= laneAssignment;
		
		// fudge some values if there's multiple LevelSegments in play
		probeDistance				= collider.bounds.extents.z * 2;
		// Distance from the collider centre to the rear of the renderer bounds, used as the
		// clearance margin when passing a side obstacle.
		clearDistance 				= (collider.bounds.center.z) - tr.renderer.bounds.min.z;
		
		switch ( laneAssignment )
		{
			case 0:
				alternateLaneAssignment = 1;
			break;
			case 1:
				alternateLaneAssignment = 0;
			break;
			case 2:
				alternateLaneAssignment = 3;
			break;
			case 3:
				alternateLaneAssignment = 2;
			break;
		}
		
		// get the ground grid - throttled, but can only take what it gets sometimes
		if ( !levelSegmentStart )
			GetLevelSegmentUpwards( tr.parent );
		
		// This needs a LevelSegment here, set either by OnTriggerEnter or by the upward search
		// through the parents.
		groundGrid 						= levelSegment.groundGrid;
		
		xPositionOfAssignedLane 		= groundGrid.cubePositionAtRowAndColumn( 0, laneAssignment ).transform.position.x;
		xPositionOfAlternateLane 		= groundGrid.cubePositionAtRowAndColumn( 0, alternateLaneAssignment ).transform.position.x;
		
		// set some default variables
		defaultSpeed = UnityEngine.Random.Range( minSpeed, maxSpeed );
		targetSpeed = defaultSpeed;
		
		if ( laneAssignment == 0 || laneAssignment == 1 )
		{
			// Oncoming lanes move toward -z and face 180 degrees.
			laneAdjustment = -1;
			wantedYRotation = 180;
		}
		else
			wantedYRotation = 0;
	}
	
	// this works like a charm on *inverted* ground grids
	private void Update()
	{
		if ( !isRunning || !levelsReady )
			return;
		
		// Throttled obstacle check, roughly twice a second with the 0.5 s delay.
		if ( Time.time > raycastTime + raycastDelay )
		{
			HandleObstacles();
			
			raycastTime = Time.time;
		}
		
		// because we are inverted, we need to adjust the speed to go forward, instead of backwards
		// we are basically just faking out positions from the "next position ahead" to "just in case ahead", by spatial coherence
		float adjustedSpeedSince 	= Time.deltaTime * targetSpeed * laneAdjustment;
	
		// shoot a ray to the ground from the NPC
		Vector3 vForward 			= new Vector3( 0, - 0.5f, 1 );
		vForward 					= tr.TransformDirection( vForward );
		
		Vector3 fromPos 			= tr.position;
		fromPos.y 					+= 3;
		
		Debug.DrawRay( fromPos, vForward * 100, Color.red );
		
		RaycastHit forwardHit;
		bool hasForwardHit 			= false;
		
		// Slanted ray from 3 units above the car, 10 long, to find the ground just ahead.
		if ( Physics.Raycast( fromPos, vForward, out forwardHit, 10, layerMask ) )
		{
			hasForwardHit = true;
			Debug.DrawRay( forwardHit.point, forwardHit.normal * 10, Color.green );
		}
		
		// project the position ahead of the NPC now, "just in case"
		RaycastHit justInCaseHit;

		// Vertical probe from 50 units above the car's next z position; it gives the actual
		// placement point.
		Vector3 vPlacementProbe 	= tr.position;
		vPlacementProbe.z 			+= adjustedSpeedSince;
		vPlacementProbe.y 			+= 50;
		
		Debug.DrawRay( vPlacementProbe, Vector3.down * 50, Color.red );
		
		if ( Physics.Raycast( vPlacementProbe, Vector3.down, out justInCaseHit, 100, layerMask ) )
			Debug.DrawRay( justInCaseHit.point, justInCaseHit.normal * 50, Color.green );
		
		// so let's interpolate between the that actual "just in case" and the "target forward position" as the normal means to interpolate and for the lerp below
		// by blending them and lerping below, we get a somewhat nice effect when the NPC is either completely off the level, or half-over the level
		Vector3 vPositionTarget;
		Vector3 vNormalTarget;

		if ( !hasForwardHit )
		{
			vPositionTarget 		= justInCaseHit.point;
			vNormalTarget 			= justInCaseHit.normal;
		}
		else
		{
			// This is the midpoint between the two hits. The normals are summed without
			// normalising, which only matters for direction in FromToRotation.
			vPositionTarget 		= (forwardHit.point - justInCaseHit.point) * .5f + justInCaseHit.point; // oooh!
			vNormalTarget 			= justInCaseHit.normal + forwardHit.normal;
			
			Debug.DrawRay( vPositionTarget, vNormalTarget * 100 );
		}

		// move position (if we hit the grid), interpolate actual speed to target speed, and update x-lane transition
		if ( justInCaseHit.point != Vector3.zero )
		{
			Vector3 movement 		= justInCaseHit.point;
			
			// let's interpolate if we are in a lane change...
			float xPositionTarget	= currentLane == laneAssignment ? xPositionOfAssignedLane : xPositionOfAlternateLane;
			// Lateral blend rate grows with speed and shrinks with car length. For example, speed
			// 12, depth 8 and 0.02 s give 0.02*12/6 = 0.04 per frame.
			float xLerp 			= (Time.deltaTime * ( actualSpeed / (probeDistance*.75f) ));
			float xPositionResult 	= Mathf.Lerp( tr.position.x, xPositionTarget, xLerp );

			// Speed eases toward targetSpeed at rate 4 per second, so stops and restarts are not
			// instant.
			actualSpeed 			= Mathf.Lerp( actualSpeed, targetSpeed, Time.deltaTime * 4 );
			
			movement.x				= xPositionResult;
			
			tr.position 			= movement;
		}

		// turn on the NPC
		Vector3 vTargetRotation 	= Quaternion.FromToRotation( Vector3.up, vNormalTarget ).eulerAngles;
		
		// hack to align lanes
		if ( laneAssignment == 0 || laneAssignment == 1 )
		{
			// Oncoming lanes mirror the slope tilt and negate the yaw to match the 180 degree
			// heading.
			vTargetRotation.y 		= wantedYRotation * -1;
			vTargetRotation.z 		= vTargetRotation.z * -1;
			vTargetRotation.x 		= vTargetRotation.x * -1;
		}
		else
			vTargetRotation.y 		= wantedYRotation;
			
		tr.eulerAngles 				= vTargetRotation;
	
	}
	
	 /// <summary>
	 /// Casts rays ahead in the current lane and in the other lane, plus a short sideways ray. It
	 /// then picks swerve, stop, return or cruise.
	 /// </summary>
	 private void HandleObstacles()
	{
		Vector3 mainLaneProbeStart 		= tr.position;
		Vector3 otherLaneProbeStart 	= tr.position;
		
		mainLaneProbeStart.y += 0.5f;
		otherLaneProbeStart.y += 0.5f;
		
		// Rays start at the lane centres rather than the car's x, so a car in mid-swerve still
		// probes whole lanes.
		mainLaneProbeStart.x 			= (currentLane == laneAssignment ? xPositionOfAssignedLane : xPositionOfAlternateLane);
		otherLaneProbeStart.x 			= (currentLane == laneAssignment ? xPositionOfAlternateLane : xPositionOfAssignedLane);
		
		mainLaneProbeStart.z 			= tr.position.z;
		otherLaneProbeStart.z 			= tr.position.z;
		
		// another cheap hack for lane alignment
		Vector3 laneOffset 				= Vector3.left;
		// Lanes 0 and 2 check to the right and lanes 1 and 3 to the left, which is toward the
		// paired lane.
		if ( currentLane == 0 || currentLane == 2 )
			laneOffset 					= Vector3.right;
		 
		Vector3 fwd				 		= tr.TransformDirection( Vector3.forward );
		
		// forward visual raycasts
		Debug.DrawRay( mainLaneProbeStart, fwd * (probeDistance), Color.blue );
		Debug.DrawRay( otherLaneProbeStart, fwd * (probeDistance), Color.cyan );
		Debug.DrawRay( mainLaneProbeStart, laneOffset * 3, Color.yellow );
		
		// let's probe for obstacles
		RaycastHit mainProbeHit;
		
		if ( Physics.Raycast( mainLaneProbeStart, fwd, out mainProbeHit, probeDistance, obstacleLayerMask.value ) )
		{
			// not exactly true, but for my needs, I need the parent (z-indexed) object to determine center points and detect proper clearance
			GroundAlignment groundAlignment = mainProbeHit.collider.gameObject.GetComponent<GroundAlignment>();
			// This is null if the hit object has no GroundAlignment. IsObstacleInFront then sees
			// no obstacle.
			forwardObstacle = groundAlignment;
		}
		else
			forwardObstacle = null;
		
		RaycastHit otherForwardProbeHit;
		RaycastHit otherOffsetProbeHit;
		
		if ( Physics.Raycast( otherLaneProbeStart, fwd, out otherForwardProbeHit, probeDistance, obstacleLayerMask.value ) )
		{
			GroundAlignment groundAlignment = otherForwardProbeHit.collider.gameObject.GetComponent<GroundAlignment>();
			sideObstacle = groundAlignment;
		}
		else if ( Physics.Raycast( mainLaneProbeStart, laneOffset, out otherOffsetProbeHit, 3, obstacleLayerMask.value ) )
		{
			GroundAlignment groundAlignment = otherOffsetProbeHit.collider.gameObject.GetComponent<GroundAlignment>();
			sideObstacle = groundAlignment;
		}
		else 
			sideObstacle = null;

		// now that we can "see" obstacles, let's handle them ... switch lanes and turn, or just slow down if we can't change, or change back if we could, etc.
		if ( IsObstacleInFront() && IsClearOfSideObstacles() )
			ToggleLane();
		else if ( IsObstacleInFront() && !IsClearOfSideObstacles() )
			targetSpeed 			= 0;
		else if ( !IsObstacleInFront() && IsInAlternateLane() && IsClearOfSideObstacles() )
			ToggleLane();
		else
			targetSpeed 			= defaultSpeed;
	}
	
	/// <summary>
	/// Over 0.5 s it adds a yaw bump of up to 8 degrees, signed by direction, and then snaps the
	/// yaw to the lane's base heading.
	/// </summary>
	private IEnumerator ChangeLane( bool isMovingLeft )
	{
		if ( isChangingLane )
			yield break;
	
		isChangingLane 				= true;
		
		// update varying parameters
		Quaternion startValue 		= tr.rotation;
		
		float duration				= .5f;
		float t 					= 0;
		
		while ( t < duration )
		{
			float evalTime			= t / duration;
			
			float someMultiplier 	= isMovingLeft ? -1 : 1;
			float modification 		= changeLaneCurveY.Evaluate( evalTime ) * someMultiplier;
			
			wantedYRotation			= startValue.eulerAngles.y + modification;
			
			// Time is advanced after the yield, so the first sample is always at t = 0.
			yield return new WaitForEndOfFrame();
			
			t += Time.deltaTime;
		}
		
		// don't forget to clean up after yourself :)
		// this fixes for LevelSegment and other changes to grid generating, so we don't rotate manually after turning
		if ( laneAssignment == 0 || laneAssignment == 1 )
			wantedYRotation			= -180;
		else
			wantedYRotation			= 0;
		
		isChangingLane				= false;
		
		yield return true;
	}
	
	private bool IsInAlternateLane()
	{
		if ( currentLane != laneAssignment )
			return true;
		return false;
	}
	
	private bool IsObstacleInFront()
	{
		if ( forwardObstacle != null )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Clear when there is no side obstacle, or when the car's z minus or plus clearDistance has
	/// passed the obstacle's zExtent in its driving direction. Clearing resets sideObstacle until
	/// the next probe.
	/// </summary>
	private bool IsClearOfSideObstacles()
	{
		bool isOnComingTraffic = IsOncomingTraffic();
		
		// if null, no side obstacles, clear by default
		if ( sideObstacle == null )
			return true;
			
		// if driving away from the side obstacle lane, make sure that the z-positions match appropriately
		if ( !isOnComingTraffic )
			if ( tr.position.z - clearDistance >= (isOnComingTraffic ? sideObstacle.zExtent : -sideObstacle.zExtent) )
			{
				sideObstacle = null; // reset value outside of obstacle detection
				return true;
			}
		
		// if driving towards the side obstacle lane, make sure that the z-positions match appropriately
		if ( isOnComingTraffic )
			if ( tr.position.z + clearDistance <= (isOnComingTraffic ? -sideObstacle.zExtent : sideObstacle.zExtent) )
			{
				sideObstacle = null; // reset value outside of obstacle detection
				return true;
			}
		
		return false;
	}
	
	private bool IsOncomingTraffic()
	{
		if ( currentLane == 0 || currentLane == 1 )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Direction is taken from the lane before the switch: lanes 1 and 3 steer left.
	/// </summary>
	private void ToggleLane()
	{
		bool isMovingLeft = false;
		if ( currentLane == 1 || currentLane == 3 )
			isMovingLeft = true;
		
		if ( currentLane == laneAssignment )
			currentLane = alternateLaneAssignment;
		else
			currentLane = laneAssignment;
		
		StartCoroutine( ChangeLane( isMovingLeft ) );
	}
	

	/// <summary>
	/// Running, rendering and collider are always switched together, for the pool and for pause or
	/// game over.
	/// </summary>
	private void SetActive( bool state )
	{
		if ( showDebugInfo )
			Debug.Log( transform.parent.parent.name + ": " + gameObject.name + ".isRunning SetActive: " + isRunning );
	
		isRunning = state;
		
		SetEnabledOnRenderers( state );
		
		if ( collider )
			collider.enabled = state;
	}
	
	private void SetEnabledOnRenderers( bool state )
	{
		// this is *here* because we are turned off and off in a spawner pool, and don't have classic OnSpawned in OnEnabled to fire off allRenderer caching
		if ( allRenderers.Length == 0 )
			allRenderers = GetComponentsInChildren<Renderer>();
		
		foreach ( Renderer r in allRenderers )
			if ( r )
				r.enabled = state;
	}
	
	/// <summary>
	/// Walks up the parents until it finds a LevelSegment; levelSegment is left unchanged if none
	/// is found.
	/// </summary>
	private void GetLevelSegmentUpwards( Transform someParent )
	{
		if ( !someParent )
			return;
		
		LevelSegment levelSegment_someParent = someParent.gameObject.GetComponent<LevelSegment>();
		if ( levelSegment_someParent != null )
			levelSegment = levelSegment_someParent;
		else if ( someParent.parent != null && someParent.parent )
			GetLevelSegmentUpwards( someParent.parent );	
	}
	
	private void OnGamePaused()
	{
		SetActive( false );
	}
	
	private void OnGameResumed()
	{
		SetActive( true );
	}
	
	private void OnGameOver()
	{
		SetActive( false );
	}
	
	/// <summary>
	/// Polls until the camera's z reaches the car, then stops running and despawns it. This covers
	/// cars that never report becoming invisible.
	/// </summary>
	private IEnumerator CheckForCamera( float interval )
	{
		if ( !tr )
			tr = transform;
			
		while ( isRunning && camMainTr )
		{
			if ( camMainTr.position.z >= tr.position.z )
			{
				isRunning = false; // this stops the OnSpawned -> OnBecameInvisible -> pool var recycles
				OnDespawned();
			}
			else
				yield return new WaitForSeconds( interval );
		}
	}
	#endregion
}
