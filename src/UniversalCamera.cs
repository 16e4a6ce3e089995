/*
 * Follows the player's vehicle in one of two modes that OnVehicleSwitched chooses. In ground mode
 * it sets the camera's x from the grid centre plus the motor's lateral percentage, and sets its
 * pitch from the vehicle's slope. In air mode it tracks the air vehicle's height, takes its x from
 * the shuttle, and rolls with the smoothed horizontal motion. LevelManager and PlayerStateRedux
 * events turn isActive on or off and reset the pose. Start must run before Update, because Update
 * reads the cached tr, playerState and levelManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; // Queue
using System.Linq;          // Average extension method to the Queue

public class UniversalCamera : MonoBehaviour
{
	// general
	public Transform 					target;
	public Transform 					shuttle;

	/// <summary>
	/// Camera position from the previous air-mode frame, used to measure how far the camera moved
	/// in x.
	/// </summary>
	private Vector3						airPreviousPosition;
	private PlayerStateRedux			playerState;
	private RelativeGridPosition		gridPosition;
	private LevelManager				levelManager;
	
	public  LayerMask 					camMaskGround;
	public  LayerMask 					camMaskAir;
	
	private bool						isAdjustingFOV			= false;
	private float 						angleVehicleToWorldFlatMin;
	private float						angleVehicleToWorldFlatRange;
	private float 						camAngleRange;
	
	// private cached variables
	private Vector3 					startPos;
	private Quaternion 					startRot;
	
	private Transform					tr;
	
	// defaults
	public	bool 						isActive				= false;
	public 	bool 						isGroundVehicle			= false; // regulate on/off cycle for ground, air states
	public 	float 						groundAdjustDistance 	= 2.5f;
	
	public 	float 						groundFollowDistance 	= 6.0f;
	public 	float 						groundFollowHeight 		= 8.0f;
	public 	float 						groundHeightDamping 	= 10.0f;
	public 	float 						groundRotationDamping 	= 3.0f;
	public 	float 						groundXDamping 			= 5.0f;
	public 	float 						groundXDampingRot		= 3.0f;
	
	public 	float 						airAdjustDistance 		= 2.0f;
	public 	float 						airFollowDistance 		= 8.5f;
	public 	float 						airFollowHeight 		= 16.5f;
	public 	float 						airHeightDamping 		= 3.0f;
	public 	float 						airRotationDamping 		= 3.0f;
	public 	float 						airXDamping 			= 3.0f;
	public 	float 						airMaxTilt 				= 15.0f;
	/// <summary>
	/// Holds the per-frame x moves of the last airQueueCap frames; their average drives the roll.
	/// </summary>
	private Queue<float> 	airRecentChanges 		= new Queue<float>();
	private int 			airQueueCap 			= 5;
	
	/// <summary>
	/// Pitch runs from camAngleMin at a flat vehicle to camAngleMax at a 45 degree slope, so
	/// steeper slopes lower the pitch.
	/// </summary>
	private float 						angleVehicleToWorldFlatMax	= 45.0f;
	private float 						camAngleMin				= 31.3f;
	private float 						camAngleMax				= 21.0f;
	
    #region MonoBehaviour Methods
	void OnEnable()
	{
		LevelManager.OnLevelReady 		+= OnLevelReady;
		LevelManager.OnLevelRestart 	+= OnLevelRestart;
		
		PlayerStateRedux.OnGamePaused 	+= OnGamePaused;
		PlayerStateRedux.OnGameResumed 	+= OnGameResumed;
		PlayerStateRedux.OnGameOver 	+= OnGameOver;
		
		PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
	}
	
	void OnDisable()
	{
		LevelManager.OnLevelReady 		-= OnLevelReady;
		LevelManager.OnLevelRestart 	-= OnLevelRestart;
		
		PlayerStateRedux.OnGamePaused 	-= OnGamePaused;
		PlayerStateRedux.OnGameResumed 	-= OnGameResumed;
		PlayerStateRedux.OnGameOver 	-= OnGameOver;
		
		PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
	}
	
	// used for segment checkpointing and spawning to handle segment positioning in 3D
	// so they don't collide in layerMasked raycasts, which hapened before when grids overlapped (a lot)
	void OnTriggerEnter( Collider col )
	{
		// Triggers are ignored until the level is ready, and while the game is paused or over.
		if ( !isActive )
			return;
		
		// Passes the collider on to the level manager's own OnTriggerEnter through SendMessage.
		if ( col.tag.ToLower().Contains( "level_component" ) && Globals.Instance )
			Globals.levelManager.SendMessage( "OnTriggerEnter", col );
	}
	
	// handle level component only exit
	void OnTriggerExit( Collider col )
	{
		if ( !isActive )
			return;
		
		// The exit is forwarded only once the camera is at or past the component's z position.
		if ( col.tag.ToLower().Contains( "level_component" ) )
			if ( transform.position.z >= col.transform.position.z && Globals.Instance )
				Globals.levelManager.SendMessage( "OnTriggerExit", col );
	}
	
	// -- standard MonoBehaviour methods -- //
	void Start ()
	{
		tr 						= transform;
		playerState 			= Globals.playerStateRedux;
		levelManager 			= Globals.levelManager;
		
		airRecentChanges 		= new Queue<float>( airQueueCap );
		// angleVehicleToWorldFlatMin keeps its default of 0, so this range is 45. camAngleRange is
		// 21 - 31.3 = -10.3.
		angleVehicleToWorldFlatRange = angleVehicleToWorldFlatMax - angleVehicleToWorldFlatMin;
		camAngleRange 			= camAngleMax - camAngleMin;
		
		// cache values
		startPos 				= tr.position;
		// Saved so that OnLevelRestart can restore the pose.
		startRot 				= tr.rotation;
	}
	
	void Update ()
	{
		if ( !isActive )
			return;
		
		// damping over the y-axis of camera rotation based upon slope (up) of target vehicle
		if ( isGroundVehicle )
		{
			// The vehicle's tilt away from world up, in degrees.
			float diff 						= Vector3.Angle( Vector3.up, target.up); 
			// Pitch used when the tilt is 5 degrees or less.
			float oldCamAngle 				= 31.3f;
			
			if ( diff > 5 )
			{
				// For example, a tilt of 20 gives percent 20/45 ≈ 0.444, so newCamAngle ≈ 0.444 ×
				// -10.3 + 31.3 ≈ 26.7.
				float percent 				= (diff - angleVehicleToWorldFlatMin) / angleVehicleToWorldFlatRange;
				float newCamAngle 			= (percent * camAngleRange) + camAngleMin;
				
				oldCamAngle					= Mathf.Lerp( tr.localEulerAngles.x, newCamAngle, groundRotationDamping * Time.deltaTime );
				oldCamAngle 				= Mathf.Clamp( oldCamAngle, -45, 45 );
			}
			
			// damp to world downward facing
			tr.localEulerAngles 		= Vector3.Lerp( tr.localEulerAngles, new Vector3(oldCamAngle, tr.localEulerAngles.y, tr.localEulerAngles.z), groundXDampingRot * Time.deltaTime );
			
			float wantedHeight 			= target.position.y + groundFollowHeight;
			
			float gridX 				= playerState.groundVehicleMotor.PositionPercentX();
			
			Vector3 gridCenter 			= levelManager.currentLevelSegment.groundGrid.CenterPosition();
			
			// For example, gridX 0.5 with groundAdjustDistance 2.5 puts the camera 1.25 units to
			// the side of the grid centre.
			float offset 				= (groundAdjustDistance * gridX);
			float newX 					= (gridCenter.x + offset);
			
			float currentHeight 		= tr.position.y;
			float currentX 				= tr.position.x;
			
			// Each frame closes part of the gap, scaled by damping × deltaTime, so height and x
			// ease in rather than snap.
			currentHeight 				= Mathf.Lerp( currentHeight, wantedHeight, groundHeightDamping * Time.deltaTime );
			currentX 					= Mathf.Lerp( currentX, newX, groundXDamping * Time.deltaTime );
			
			Vector3 result 				= target.position;
			result.x 					= currentX;
			result.y 					= currentHeight;
			result.z 					= target.position.z;
			
			tr.position 				= result;
			// The camera sits groundFollowDistance behind the target along world z, whichever way
			// the vehicle faces.
			tr.position 				-= Vector3.forward * groundFollowDistance;

		}
		else
		{
			if ( camera.cullingMask != camMaskAir )
				camera.cullingMask = camMaskAir;
				
			Vector3	wantedPosition 		= playerState.airVehicle.transform.position;
			// x follows the shuttle, not the air vehicle.
			wantedPosition.x 			= shuttle.position.x;
			wantedPosition.z 			-= airFollowDistance;
			
			float currentHeight 		= tr.position.y;
			float wantedHeight 			= wantedPosition.y + airFollowHeight;
			currentHeight 				= Mathf.Lerp( currentHeight, wantedHeight, Time.deltaTime * airHeightDamping );
			
			wantedPosition.y 			= currentHeight;
			tr.position 				= wantedPosition;
			
			// rotate based on horizontal movement of the air vehicle
			float xMove 				= tr.position.x - airPreviousPosition.x;
			
			airRecentChanges.Enqueue( xMove );
			// Keeps at most airQueueCap entries, so Average below is a moving mean over the last
			// five frames.
			if( airRecentChanges.Count > airQueueCap )
				airRecentChanges.Dequeue();
			
			xMove 						= airRecentChanges.Average();
			
			// Motion to the right gives a negative roll. For example, an average of 0.1 with
			// airMaxTilt 15 gives -1.5 degrees.
			float targetZTilt 			= airMaxTilt * -xMove;
			airPreviousPosition 		= tr.position;
			
			// Pitch is held at a fixed 45.37 degrees, yaw is kept, and only the roll changes.
			Quaternion rotQ 			= Quaternion.Euler( 45.37f, tr.eulerAngles.y, targetZTilt );
			tr.rotation 				= Quaternion.Slerp( tr.rotation, rotQ, Time.deltaTime * 2 );
		}
	}
	#endregion

    #region Events

	void OnLevelReady()
	{
		// Picks the mode and culling mask for the current vehicle before Update starts running.
		OnVehicleSwitched( Globals.playerStateRedux.currentVehicle );
		isActive = true;
	}

	void OnLevelRestart()
	{
		// Goes back to the pose saved in Start.
		tr.position				= startPos;
		tr.rotation				= startRot;
	}

	void OnGamePaused()
	{
		isActive = false;
	}
	
	void OnGameResumed()
	{
		isActive = true;
	} 

	void OnGameOver()
	{
		isActive = false;
	}
	#endregion

	#region Public Methods

	public void SetTarget(Transform newTarget) 
	{
		target = newTarget;
	}
	
	/// <summary>
	/// Chooses by comparing the global currentVehicle with groundVehicle; any other vehicle selects
	/// air mode.
	/// </summary>
	void OnVehicleSwitched( GameObject activeVehicle )
	{
		if ( Globals.playerStateRedux.currentVehicle == Globals.playerStateRedux.groundVehicle )
		{
			if ( camera.cullingMask != camMaskGround )
				camera.cullingMask = camMaskGround;
			isGroundVehicle = true;
		}
		else
		{
			if ( camera.cullingMask != camMaskAir )
				camera.cullingMask = camMaskAir;
			isGroundVehicle = false;
		}
	}
	
	IEnumerator SetFOV(float newFov)
	{
		// A call made while a fade is running returns at once, so the fade already under way wins.
		if ( isAdjustingFOV )
			yield break;
			
		isAdjustingFOV = true;
		
		float startValue = camera.fieldOfView;
		float endValue = newFov;

	    float duration = 1.0f;
	    float t = 0.0f;
	    while(t < duration)
		{
	        camera.fieldOfView = Mathf.Lerp(startValue, endValue, t / duration);
	        // Advances by Time.deltaTime after each fixed update, so the fade takes about one
	        // second.
	        yield return new WaitForFixedUpdate();
	        t += Time.deltaTime;
	    }
		
		// Sets the exact end value, because the loop stops before t reaches duration.
		camera.fieldOfView = endValue;
		isAdjustingFOV = false;
	}
	#endregion
}
