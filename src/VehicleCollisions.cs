/*
 * Turns the player vehicle's physics contacts into game effects: collisions with ramps and cones,
 * and trigger entries for level segments, traffic, collectibles, obstacles and fruit stands.
 * Contacts are ignored while the component or its collider is disabled or the rigidbody is
 * kinematic; collisions on the drivable-surface layer are ignored too. Effects go out through
 * SendMessage to components on the same object, the shared player state, the stats singleton and
 * the static damage event. Sound plays only while the sound option is on; that flag is read when
 * the level is ready and updated on every option change.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleCollisions : MonoBehaviour
{
  public delegate void VehicleDamageHandler();
  /// <summary>
  /// Static, so it is shared by every instance; each raise site checks it for null first, because
  /// invoking an empty delegate would throw.
  /// </summary>
  public static VehicleDamageHandler      OnVehicleTookDamage;

  /// <summary>
  /// PlayAudioCollision picks a random clip from the strong pool when the squared relative speed is
  /// at least 5 and from the weak pool otherwise.
  /// </summary>
  public AudioClip[]                      audioCollisionWeak;
  public AudioClip[]                      audioCollisionStrong;

  /// <summary>
  /// Coins get their own source, so a coin pickup never replaces the clip playing on the extras
  /// source.
  /// </summary>
  public AudioSource                      audioSrcExtras;
  public AudioSource                      audioSrcCollisions;
  public AudioSource                      audioSrcCoins;
  public AudioClip                        Audio_Coin;
  public AudioClip                        Audio_HealthSmall;
  public AudioClip                        Audio_HealthLarge;
  public AudioClip                        Audio_SpeedSmall;
  public AudioClip                        Audio_SpeedLarge;
  public AudioClip                        Audio_CoinMagnet;
  public AudioClip                        Audio_MultBoost;
  public AudioClip                        Audio_Invincible;
  public AudioClip                        Audio_CoinBoost;
  public AudioClip                        Audio_VehicleSwapGround;
  public AudioClip                        Audio_VehicleSwapAir;
  public AudioClip                        Audio_FruitStand;


  /// <summary>
  /// Stays false until OnLevelReady or OnOptionChanged sets it, so no effect sounds play before the
  /// level is ready.
  /// </summary>
  private bool                            _enableSFX = false;

  private LevelManager                    levelManager;
  private PlayerStateRedux                _playerState;
  private VehicleRedux                    vehicleRedux;
  private ChopperExtras                   chopperExtras;
  /// <summary>
  /// Gates only the traffic and obstacle branches; fruit stands are handled whatever its value.
  /// </summary>
  private bool                            shouldReportDamage = true;

  /// <summary>
  /// Time of the last collision sound that passed the 0.5 second throttle.
  /// </summary>
  private float                           playColSFXTime;

  /// <summary>
  /// Holds a layer index, not a bitmask, and is compared directly with the other object's layer.
  /// </summary>
  private LayerMask                       layerGround;

  // don't allow a cone's collider to collide for points more than once
  private List<Collider>                  coneColliders = new List<Collider>();


  private void OnEnable()
  {
    // Subscribing here and unsubscribing in OnDisable keeps the static events from calling a
    // disabled component.
    LevelManager.OnLevelReady += OnLevelReady;
    OptionManager.OnOptionChanged += OnOptionChanged;

  }


  private void OnDisable()
  {
    LevelManager.OnLevelReady -= OnLevelReady;
    OptionManager.OnOptionChanged -= OnOptionChanged;
  }


  /// <summary>
  /// Reloads the sound flag and empties the cone list, so cones in the new level can score again.
  /// </summary>
  private void OnLevelReady()
  {
    OptionManager opt = Globals.optionManager;
    _enableSFX = opt.IsOptionEnabled("setting_sound");

    if (!_enableSFX && audio)
    {
      audio.Stop();
    }
    coneColliders.Clear();
  }


  // use this for initialization
  void Start()
  {
    // NameToLayer returns -1 for an unknown name, and then no object matches the ground check.
    layerGround = LayerMask.NameToLayer("Drivable Surface");

    _playerState = Globals.playerStateRedux;

    levelManager = Globals.levelManager;
    vehicleRedux = GetComponent<VehicleRedux>();
    chopperExtras = GetComponent<ChopperExtras>();
  }


  void OnCollisionEnter(Collision col)
  {
    if (!enabled)
    {
      return;
    }

    if (collider && !collider.enabled)
    {
      return;
    }

    if (rigidbody.isKinematic)
    {
      return;
    }

    // Ground contacts are constant while driving, so they are dropped before any tag test.
    if (col.gameObject.layer == layerGround) { return;  }

    if (col.transform.CompareTag("ramp"))
    {

      SendMessage("DoRamp", SendMessageOptions.DontRequireReceiver);
      Debug.Log(gameObject.name + " has hit a ramp: " + col.transform.name + ", parent: " + col.transform.parent.name);
    }
    else if (col.transform.CompareTag("cone") && !coneColliders.Contains(col.collider))
    {

      // apply force to fly the cone away
      if (col.rigidbody)
      {
        // The impulse works out to (0, 256, 32): mostly upward, with a little forward push.
        col.rigidbody.AddForce(new Vector3(0.0f, 8.0f, 1.0f) * 32.0f, ForceMode.Impulse);
      }
      // For example, a relative speed of 3 gives a squared value of 9, which is at least 5, so a
      // strong clip is chosen.
      PlayAudioCollision(col.relativeVelocity.sqrMagnitude);

      // prevent points for same cone over and over again
      coneColliders.Add(col.collider);

      StatsMgr.Instance.cones_Session++;

      _playerState.AwardBonusPoints(PlayerStateRedux.BonusPointType.Cone);
    }
  }


  void OnTriggerEnter(Collider col)
  {
    if (!enabled)
    {
      return;
    }

    if (collider && !collider.enabled)
    {
      return;
    }

    if (rigidbody.isKinematic)
    {
      return;
    }

    // The tag is lower-cased and matched by substring, so any tag containing "level_component"
    // counts in any letter case.
    if (col.tag.ToLower().Contains("level_component"))
    {

      // The segment component sits on the trigger's parent; it becomes the manager's current
      // segment and is also sent to GetGridPosition.
      LevelSegment ls = col.transform.parent.GetComponent<LevelSegment>();
      if (levelManager)
      {
        levelManager.currentLevelSegment = ls;
      }

      SendMessage("GetGridPosition", ls, SendMessageOptions.DontRequireReceiver);
    }
    else if (col.CompareTag("ground_vehicle") && shouldReportDamage)
    {

      // Disabling the hit collider keeps the same car from triggering again on later frames.
      col.collider.enabled = false;
      // 5.0 meets the strong-clip threshold, so traffic hits always use the strong pool.
      PlayAudioCollision(5.0f);

      // Both checks can pass on the same hit, and then the damage event fires twice.
      if (vehicleRedux && !vehicleRedux.isFlickering && !vehicleRedux.isInvincible && OnVehicleTookDamage != null)
      {
        OnVehicleTookDamage();
      }
      if (chopperExtras && !chopperExtras.isFlickering && !chopperExtras.isInvincible && OnVehicleTookDamage != null)
      {
        OnVehicleTookDamage();
      }

      SendMessage("DoImpact");
      Debug.Log("hit npc traffic: " + col.transform.name);
    }
    else if (col.transform.CompareTag("collectible"))
    {

      CollectibleRedux cr = col.GetComponent<CollectibleRedux>();
      // A collectible without this component is left active and plays no sound.
      if (!cr) { return; }

      // Coins are only counted; speed, coin boost, magnet and invincibility go by SendMessage;
      // health, multiplier and vehicle swap go to the player state.
      switch (cr.TypeOfCollectible)
      {
        case CollectableType.Coin:
          StatsMgr.Instance.coins_Session++;
          break;
        case CollectableType.SpeedBoostSmall:
          SendMessage("DoSpeedBoost", false, SendMessageOptions.DontRequireReceiver);
          break;
        case CollectableType.SpeedBoostLarge:
          SendMessage("DoSpeedBoost", true, SendMessageOptions.DontRequireReceiver);
          break;
        case CollectableType.HealthBoostSmall:
        case CollectableType.HealthBoostLarge:
          _playerState.PowerUpStarted(cr.TypeOfCollectible);
          break;
        case CollectableType.CoinBoost:
          SendMessage("DoCoinBoost", SendMessageOptions.DontRequireReceiver);
          break;
        case CollectableType.CoinMagnet:
          SendMessage("ActivateMagnet", SendMessageOptions.DontRequireReceiver);
          break;
        case CollectableType.MultiplierBoost:
          _playerState.PowerUpStarted(CollectableType.MultiplierBoost);
          break;
        case CollectableType.Invincible:
          SendMessage("ActivateInvincibility", SendMessageOptions.DontRequireReceiver);
          break;
        case CollectableType.VehicleSwap:
          _playerState.PowerUpStarted(CollectableType.VehicleSwap);
          break;
      }

      // The swap sound chosen below reads the player state's current vehicle after PowerUpStarted
      // has already run.
      cr.SetActive(false);

      // Coins skip PowerUpCollected; every other type is reported after its effect starts.
      if (cr.TypeOfCollectible != CollectableType.Coin)
      {
        _playerState.PowerUpCollected(cr.TypeOfCollectible);
      }

      // sfx
      PlayAudioCollectible(cr.TypeOfCollectible);
    }
    else if (col.transform.CompareTag("obstacle") && shouldReportDamage)
    {

      col.collider.enabled = false;
      PlayAudioCollision(5.0f);

      if (vehicleRedux && !vehicleRedux.isFlickering && !vehicleRedux.isInvincible && OnVehicleTookDamage != null)
      {
        OnVehicleTookDamage();
      }
      if (chopperExtras && !chopperExtras.isFlickering && !chopperExtras.isInvincible && OnVehicleTookDamage != null)
      {
        OnVehicleTookDamage();
      }

      SendMessage("DoImpact", SendMessageOptions.DontRequireReceiver);
      Debug.Log(gameObject.name + " has hit an obstacle: " + col.transform.name + ", parent: " + col.transform.parent.name);
    }
    else if (col.transform.CompareTag("fruit stand"))
    {
      // Fruit stands score bonus points and never raise damage, whatever shouldReportDamage holds.
      col.collider.enabled = false;
      _playerState.AwardBonusPoints(PlayerStateRedux.BonusPointType.FruitStand);
      PlayAudioCollectible(CollectableType.FruitStand);

      Debug.Log(gameObject.name + " has hit an fruitstand: " + col.transform.name + ", parent: " + col.transform.parent.name);
    }
  }


  /// <summary>
  /// Maps a collectible type to a clip on the extras source; Cone, Barrel and any unlisted type
  /// leave the clip null and play nothing.
  /// </summary>
  public void PlayAudioCollectible(CollectableType cType)
  {
    AudioClip coll = null;
    switch (cType)
    {
      case CollectableType.Coin:
        coll = Audio_Coin;

        if (_enableSFX && coll && audioSrcCoins)
        {
          audioSrcCoins.clip = coll;
          audioSrcCoins.Play();
        }

        // Clearing the clip keeps the coin sound from also playing on the extras source below.
        coll = null;
        break;
      case CollectableType.SpeedBoostSmall:
        coll = Audio_SpeedSmall;
        break;
      case CollectableType.SpeedBoostLarge:
        coll = Audio_SpeedLarge;
        break;
      case CollectableType.HealthBoostSmall:
        coll = Audio_HealthSmall;
        break;
      case CollectableType.HealthBoostLarge:
        coll = Audio_HealthLarge;
        break;
      case CollectableType.CoinMagnet:
        coll = Audio_CoinMagnet;
        break;
      case CollectableType.MultiplierBoost:
        coll = Audio_MultBoost;
        break;
      case CollectableType.Invincible:
        coll = Audio_Invincible;
        break;
      case CollectableType.CoinBoost:
        coll = Audio_CoinBoost;
        break;
      case CollectableType.VehicleSwap:
        // The air clip is used when the current vehicle is the air vehicle; any other vehicle gets
        // the ground clip.
        if (_playerState.currentVehicle == _playerState.airVehicle)
        {
          coll = Audio_VehicleSwapAir;
        }
        else
        {
          coll = Audio_VehicleSwapGround;
        }
        break;
      case CollectableType.Cone:
        break;
      case CollectableType.FruitStand:
        coll = Audio_FruitStand;
        break;
      case CollectableType.Barrel:
        break;
    }

    if (_enableSFX && coll && audioSrcExtras)
    {
      audioSrcExtras.clip = coll;
      audioSrcExtras.Play();
    }
  }


  /// <summary>
  /// Throttled to one sound per 0.5 seconds: a hit at 10.2 s after one at 10.0 s is skipped. The
  /// timestamp updates even when a pool is empty and nothing plays.
  /// </summary>
  public void PlayAudioCollision(float relVelSqrMag)
  {
    if (_enableSFX)
    {
      float offsetRate = 0.5f;
      if (Time.time < playColSFXTime + offsetRate)
      {
        return;
      }

      playColSFXTime = Time.time;

      // Both pools must be non-empty, even though only one is used per call.
      if (audioCollisionStrong.Length > 0 && audioCollisionWeak.Length > 0)
      {
        int idx = -1;
        if (relVelSqrMag >= 5.0f)
        {
          idx = Random.Range(0, audioCollisionStrong.Length);
          audioSrcCollisions.clip = audioCollisionStrong[idx];
        }
        else
        {
          idx = Random.Range(0, audioCollisionWeak.Length);
          idx = Random.Range(0, audioCollisionWeak.Length);
          audioSrcCollisions.clip = audioCollisionWeak[idx];
        }

        // A random pitch between 0.5 and 1.15 varies repeated impact sounds.
        audioSrcCollisions.pitch = Random.Range(0.50f, 1.15f);
        audioSrcCollisions.Play();
      }
    }
  }


  private void OnOptionChanged(string optionKey, bool newValue)
  {
    // Only the sound setting matters here; every other key is ignored.
    if (optionKey != "setting_sound")
    {
      return;
    }
    _enableSFX = newValue;

    // Stops only the AudioSource from the audio property; the three assigned sources are not
    // stopped here.
    if (!_enableSFX && audio)
    {
      audio.Stop();
    }
  }
}
