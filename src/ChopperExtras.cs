/*
 * Controls the chopper's presence in the scene: renderer visibility, body colliders and rigidbody
 * kinematics, audio sources, the damage flicker, and the coin-magnet and invincibility power-ups.
 * Start gathers the colliders under bodyRoot and every child AudioSource, then hides the vehicle;
 * a switch to the air vehicle shows it again. The flags isVisible, isFlickering, isInvincible and
 * isMagnetic are shared between the event handlers and the coroutines. Each coroutine checks its
 * flag to refuse overlapping runs, and OnGameOver stops all coroutines and clears the flags so
 * later runs are not refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChopperExtras : MonoBehaviour {
    public Transform bodyRoot;      // this dude is not just for the body for some reason
    public Transform camTarget;

    public bool isFlickering = false;
    public bool isInvincible = false;
    private bool _enableSFX = false;

    private bool isVisible = false;
    /// <summary>
    /// Serialized, so the renderers come from the inspector; Start collects colliders and audio
    /// sources but not renderers.
    /// </summary>
    [SerializeField] private List<Renderer> allRenderers = new List<Renderer>();
    private List<Collider> allColliders = new List<Collider>();

    private PlayerStateRedux playerState;

    public AudioSource audioSrcExtras;      // this dude is not a parent of the other dudes
    public AudioSource audioSrcCollisions;
    public AudioClip audioVehicleStart;

    public ForceField coinMagnetField;
    public ForceField invincibilityField;

    public Animation hatchDoorAnim;

    public Transform groundTransitionOutStage1;
    public Transform groundTransitionOutStage2;

    public AudioSource[] allAudioSrcs;

    public FixedJoint suvJoint;
    private bool isMagnetic = false;


    void OnEnable() {
        PlayerStateRedux.OnGamePaused += OnGamePaused;
        PlayerStateRedux.OnGameResumed += OnGameResumed;
        PlayerStateRedux.OnGameOver += OnGameOver;

        PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;

        LevelManager.OnLevelRestart += OnLevelRestart;

        OptionManager.OnOptionChanged += OnOptionChanged;
    }

    void OnDisable() {
        PlayerStateRedux.OnGamePaused -= OnGamePaused;
        PlayerStateRedux.OnGameResumed -= OnGameResumed;
        PlayerStateRedux.OnGameOver -= OnGameOver;

        PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;

        LevelManager.OnLevelRestart -= OnLevelRestart;

        OptionManager.OnOptionChanged -= OnOptionChanged;
    }

    void Awake() {
        playerState = Globals.playerStateRedux;
    }

    void Start() {

        Collider[] colliders = bodyRoot.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders) {
            allColliders.Add(col);
        }

        allAudioSrcs = this.GetComponentsInChildren<AudioSource>();

        SetVehicleVisible(false);
        _enableSFX = Globals.optionManager.IsOptionEnabled("setting_sound");
	}

    private void OnVehicleSwitched(GameObject activeVehicle) {
        if (activeVehicle == Globals.playerStateRedux.airVehicle) {
            ToggleAudio(_enableSFX);
            collider.enabled = true;
            SetVehicleVisible(true);
        } else {
            collider.enabled = false;
            ToggleAudio(false);
        }
    }

    private void OnGamePaused() {
        // Reapplying the current visibility also cancels a flicker in progress and turns back on
        // any renderer the flicker left disabled.
        SetVehicleVisible(isVisible);
        ToggleAudio(false);
    }

    private void OnGameResumed() {
        ToggleAudio(_enableSFX && isVisible);
    }

    private void OnGameOver() {
        // Also ends running power-up and flicker coroutines started on this component, and undoes
        // what the power-ups had set, or later ones would be ignored.
        StopAllCoroutines();
        if (isInvincible) {
            isInvincible = false;
            invincibilityField.FieldActive = false;
            Physics.IgnoreLayerCollision(gameObject.layer, 18, false);
        }
        isMagnetic = false;
        isFlickering = false;
        SetVehicleVisible(isVisible);
        ToggleAudio(false);
    }

    private void OnLevelRestart() {
        // Re-parents the chopper to the shuttle at the shuttle's origin, then reapplies visibility
        // and silences audio.
        transform.parent = Globals.playerStateRedux.shuttle.transform;
        transform.localPosition = Vector3.zero;

        SetVehicleVisible(isVisible);
        ToggleAudio(false);
    }

    private void OnOptionChanged(string optionKey, bool newValue) {
        if (optionKey != "setting_sound") {
            return;
        }

        _enableSFX = newValue;
        // Only switching sound off acts at once; switching it on waits for the next resume or
        // vehicle switch to start audio.
        if (_enableSFX == false) {
            ToggleAudio(false);
        }
    }

    private IEnumerator DoImpact() {
        // No health is lost while invincible or while a flicker from an earlier hit is still
        // running, so the flicker doubles as a short grace period.
        if (isInvincible) {
            yield break;
        }

        if (isFlickering) {
            yield break;
        }

        if (playerState) {
            playerState.DecrementHealth();
        }

        StartCoroutine(DoFlicker());
    }

    private IEnumerator DoFlicker() {
        if (isFlickering) {
            yield break;
        }

        isFlickering = true;
        // Started by name with a one-second duration so that SetVehicleVisible can end it through
        // StopCoroutine("ActiveFlicker"), which only stops coroutines started by string.
        yield return StartCoroutine("ActiveFlicker", 1f);

        SetVehicleVisible(isVisible);
        isFlickering = false;
    }

    private IEnumerator ActiveFlicker(float duration) {
        // Starts true and is flipped before first use, so the first fixed step hides the renderers
        // and each later step toggles them; once isFlickering is cleared, the loop runs until its
        // time is up but no longer touches them.
        bool rendererOn = true;
        float t = 0f;

        while (t < duration) {
            rendererOn = !rendererOn;

            foreach (Renderer r in allRenderers) {
                if (isFlickering) {
                    r.enabled = rendererOn;
                }
            }

            yield return new WaitForFixedUpdate();

            t += Time.deltaTime;
        }
    }

    private void SetVehicleVisible(bool state) {
        isVisible = state;

        StopCoroutine("ActiveFlicker");
        isFlickering = false;

        foreach (Renderer r in allRenderers) {
            r.enabled = state;
        }
        SetEnabledOnAllColliders(state);
    }

	public IEnumerator ActivateMagnet() {
        if (isMagnetic) {
            yield break;
        }

        isMagnetic = true;

        float duration = playerState.GetPowerUpDuration(CollectableType.CoinMagnet);

        playerState.PowerUpStarted(CollectableType.CoinMagnet);

        // The field's coroutine is started on this component, so OnGameOver's StopAllCoroutines
        // ends it too.
        StartCoroutine(coinMagnetField.ActivateField(duration));

        yield return new WaitForSeconds(duration);

        coinMagnetField.StopAllCoroutines();

        playerState.PowerUpEnded(CollectableType.CoinMagnet);

        isMagnetic = false;
	 }

	 public IEnumerator ActivateInvincibility() {
        if (isInvincible) {
            yield break;
        }

        isInvincible = true;

        float duration = playerState.GetPowerUpDuration(CollectableType.Invincible);

        playerState.PowerUpStarted(CollectableType.Invincible);

        StartCoroutine(invincibilityField.ActivateField(duration));

        // While invincible, collisions between this object's layer and layer 18 are ignored;
        // OnGameOver undoes this if it cuts the coroutine short.
        Physics.IgnoreLayerCollision(gameObject.layer, 18, true);

        yield return new WaitForSeconds(duration);

        Physics.IgnoreLayerCollision(gameObject.layer, 18, false);

        invincibilityField.StopAllCoroutines();

        playerState.PowerUpEnded(CollectableType.Invincible);

        isInvincible = false;
	 }

    public void DoOpenHatch(bool state) {
        if (state) {
            hatchDoorAnim.Play("2012HatchBayDoorOpen");
        } else {
            hatchDoorAnim.Play("2012HatchBayDoorClose");
        }
    }

    /// <summary>
    /// Hands camTarget to whatever SetTarget method the main camera's components have, such as
    /// CamSmoothFollowRedux.SetTarget, which replaces the followed target.
    /// </summary>
    public void SetCamTarget() {
        Camera.main.SendMessage("SetTarget", camTarget);
    }

    public void StartVehicle() {
        SetVehicleVisible(true);
        collider.enabled = true;
        // Turns the coin-magnet field's renderer and colour tween off as the vehicle starts.
        coinMagnetField.FieldActive = false;

        if (_enableSFX == true && audioSrcCollisions) {
            audioSrcCollisions.clip = audioVehicleStart;
            audioSrcCollisions.Play();
        }
    }

    public void StopVehicle() {
        // Renderers and body colliders are left as they are; only the main collider, the rotation
        // and the audio are reset.
        collider.enabled = false;
        transform.rotation = Quaternion.identity;
        ToggleAudio(false);
    }

    public void SetEnabledOnAllColliders(bool state) {
        // With its colliders off, the body is made kinematic so physics stops moving it.
        rigidbody.isKinematic = !state;

        foreach (Collider c in allColliders) {
            c.enabled = state;
        }
    }

    public void IgnoreVehicleColliders() {
        // ground vehicle is mobile while chopper is in use
        if (Globals.playerStateRedux.groundVehicleMotor) {
            List<Collider> otherCarColls = Globals.playerStateRedux.groundVehicleMotor.allColliders;

            foreach (Collider c in otherCarColls) {
                // Only pairs in which both colliders are enabled at the time of the call are
                // ignored.
                if (collider.enabled && c.enabled) {
                    Physics.IgnoreCollision(collider, c, true);
                }
            }
        }
    }

    void ToggleAudio(bool shouldPlay) {
        foreach (AudioSource src in allAudioSrcs) {
            // Sound plays only when both the option and shouldPlay are true; otherwise every
            // source in allAudioSrcs is stopped.
            if (_enableSFX == true && shouldPlay == true) {
                if (!audio.isPlaying)
                    audio.Play();
            } else {
                if (src)
                    src.Stop();
            }
        }
    }
}
