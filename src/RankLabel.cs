/*
 * Shows the player's rank as a sprite, setting the UISprite on the same object once in Start from
 * MissionMgr's current rank and again on every OnRankIncrease event while enabled.
 */
using UnityEngine;

public class RankLabel : MonoBehaviour
  {
  private const string FLIGHT_TRAINEE      = "002_Pilot_Status";
  private const string THIRD_OFFICER       = "003_Pilot_Status";
  private const string SECOND_OFFICER      = "004_Pilot_Status";
  private const string FIRST_OFFICER       = "005_Pilot_Status";
  private const string WINGMAN             = "006_Pilot_Status";
  private const string ALPHA_PILOT         = "007_Pilot_Status";
  private const string MAVERICK            = "008_Pilot_Status";
  private const string PRIVATE_CLASS       = "009_Pilot_Status";
  private const string ELITE_STATUS        = "010_Pilot_Status";
  private const string CHOPPER_PILOT       = "011_Pilot_Status";

  private UISprite _spriteLabel;


  void OnEnable()
    {
    // OnEnable runs before Start, so the sprite is found before Start or a rank event uses it.
    _spriteLabel = GetComponent<UISprite>();

    MissionMgr.OnRankIncrease += OnRankIncrease;
    }

  void OnDisable()
    {
    MissionMgr.OnRankIncrease -= OnRankIncrease;
    }

  void Start()
    {
    // Without a MissionMgr instance, the sprite keeps its authored name until a rank event
    // arrives.
    if (MissionMgr.Instance != null)
      SetRankLabel(MissionMgr.Instance.currentRank.id);
    }

  void OnRankIncrease( AchievementCategory newRank )
    {
    SetRankLabel(newRank.id);
    }

  public void SetRankLabel( int rankIndex )
    {
    // Rank ids 1 to 10 each map to one sprite name; any other id leaves the sprite as it was.
    if (rankIndex == 1)
      _spriteLabel.spriteName = FLIGHT_TRAINEE;
    else if (rankIndex == 2)
      _spriteLabel.spriteName = THIRD_OFFICER;
    else if (rankIndex == 3)
      _spriteLabel.spriteName = SECOND_OFFICER;
    else if (rankIndex == 4)
      _spriteLabel.spriteName = FIRST_OFFICER;
    else if (rankIndex == 5)
      _spriteLabel.spriteName = WINGMAN;
    else if (rankIndex == 6)
      _spriteLabel.spriteName = ALPHA_PILOT;
    else if (rankIndex == 7)
      _spriteLabel.spriteName = MAVERICK;
    else if (rankIndex == 8)
      _spriteLabel.spriteName = PRIVATE_CLASS;
    else if (rankIndex == 9)
      _spriteLabel.spriteName = ELITE_STATUS;
    else if (rankIndex == 10)
      _spriteLabel.spriteName = CHOPPER_PILOT;

    }
  }
