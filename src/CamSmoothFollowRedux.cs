/*
 * Keeps the camera a fixed distance behind its target along world Z, at a height above it that
 * depends on whether the ground or air vehicle is active. It also forwards level-component trigger
 * contacts to the level manager. Level, pause, game-over and vehicle-switch events toggle
 * isActive, which gates both LateUpdate and the trigger handlers. The vehicle-switch handler also
 * picks the height and culling mask that the next LateUpdate uses. Start must run before a level
 * restart, because the restore uses tr and the start pose cached there.
 */
using System.Collections;
using UnityEngine;

public class CamSmoothFollowRedux : MonoBehaviour {
	public Transform target;

    private Transform tr;
    private Vector3 startPos;
    private Quaternion startRot;
    /// <summary>
    /// Held true for the length of a SetFOV run, so a second call while one is running returns at
    /// once instead of fighting over the field of view.
    /// </summary>
    private bool isAdjustingFOV = false;
    /// <summary>
    /// Vertical offset above the target; OnVehicleSwitched overwrites it with heightGround or
    /// heightAir.
    /// </summary>
    private float height = 7.0f;
    private bool isActive = true;

    public LayerMask camMaskGround;
    public LayerMask camMaskAir;
   
	public Vector3 targetOffset = Vector3.zero;
	public float distance = 10.0f;
    public float heightGround = 7.0f;
	public float heightAir = 16.0f;
	public float heightDamping = 128.0f;
	public float rotationDamping = 128.0f;

    
    void OnEnable() {
        LevelManager.OnLevelReady += OnLevelReady;
        LevelManager.OnLevelRestart += OnLevelRestart;

        PlayerStateRedux.OnGamePaused += OnGamePaused;
        PlayerStateRedux.OnGameResumed += OnGameResumed;
        PlayerStateRedux.OnGameOver += OnGameOver;

        PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
    }

    void OnDisable() {
        LevelManager.OnLevelReady -= OnLevelReady;
        LevelManager.OnLevelRestart -= OnLevelRestart;

        PlayerStateRedux.OnGamePaused -= OnGamePaused;
        PlayerStateRedux.OnGameResumed -= OnGameResumed;
        PlayerStateRedux.OnGameOver -= OnGameOver;

        PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
    }

    // gameobjs with trigger colliders that affect the vehicle do so by interacting with the camera in ways such as this
	void OnTriggerEnter(Collider col) {
        if (!isActive) {
            return;
        }

        if (col.tag.ToLower().Contains("level_component") && Globals.Instance) {
            Globals.levelManager.SendMessage("OnTriggerEnter", col);
        }
	}

	void OnTriggerExit(Collider col) {
        if (!isActive) {
            return;
        }

        if (col.tag.ToLower().Contains("level_component")) {
            // only do an OnTriggerExit message if the camera has already passed over the trigger
            if (transform.position.z >= col.transform.position.z && Globals.Instance) {
                Globals.levelManager.SendMessage("OnTriggerExit", col);
            }
        }
	}

	void Start() {
		tr = transform;

        startPos = tr.position;
        startRot = tr.rotation;
	}

	void LateUpdate() {
        if (!target || !isActive) {
			return;
		}

		float wantedHeight = target.position.y + height;
		float currentHeight = tr.position.y;
		// Mathf.Lerp clamps t to 1, so with heightDamping 128 any frame longer than about 1/128 s
		// lands exactly on wantedHeight; for example 0.016 s gives t = 2.05, which is clamped to
		// 1.
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        // Set the position of the camera on the x-z plane to:
		// distance meters behind the target
        Vector3 finalPost = target.position;
        // The offset uses world forward rather than the target's facing, so the camera stays on
        // the -Z side whichever way the target turns; target (2, 0, 50), distance 10, height 7 and
        // zero offset give a camera at (2, 7, 40).
        finalPost -= Vector3.forward * distance;
        finalPost.y = currentHeight;
        tr.position = finalPost + targetOffset;
        tr.LookAt(target.position + targetOffset);
    }

    private void OnLevelReady() {
        OnVehicleSwitched(Globals.playerStateRedux.currentVehicle);
        isActive = true;
    }

    private void OnLevelRestart() {
        // Restores the pose cached in Start; isActive is left as it is until OnLevelReady sets it.
        tr.position = startPos;
        tr.rotation = startRot;
    }

    private void OnGamePaused() {
        isActive = false;
    }

    private void OnGameResumed() {
        isActive = true;
    }

    private void OnGameOver() {
        isActive = false;
    }

    private IEnumerator SetFOV(float newFov) {
        if (isAdjustingFOV) {
            yield break;
        }

        isAdjustingFOV = true;

        float startValue = camera.fieldOfView;
        float endValue = newFov;
        float duration = 1f;
        float t = 0f;

        while (t < duration) {
            camera.fieldOfView = Mathf.Lerp(startValue, endValue, t / duration);

            yield return new WaitForFixedUpdate();

            t += Time.deltaTime;
        }
        // The loop exits once t reaches duration, before a Lerp with t/duration of 1 has run, so
        // this sets the exact end value.
        camera.fieldOfView = endValue;

        isAdjustingFOV = false;
    }

    public void SetTarget(Transform newTarget) {
        target = newTarget;
    }

    private void OnVehicleSwitched(GameObject activeVehicle) {
        // Decides from the player state's currentVehicle; anything that isn't the ground vehicle
        // gets the air mask and air height.
        if (Globals.playerStateRedux.currentVehicle == Globals.playerStateRedux.groundVehicle) {
            if (camera.cullingMask != camMaskGround)
                camera.cullingMask = camMaskGround;
            height = heightGround;
        } else {
            if (camera.cullingMask != camMaskAir)
                camera.cullingMask = camMaskAir;
            height = heightAir;
        }
    }
}
