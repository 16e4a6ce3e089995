/*
 * Shows one mission entry: two labels, and an icon whose sprite the achieved flag switches between
 * the complete and incomplete names.
 */
using UnityEngine;

public class MissionCell : MonoBehaviour
  {
  private const string MISSION_COMPLETE = "missions_completeIcon";
  private const string MISSION_INCOMPLETE = "missions_incompleteIcon";

  public UILabel missionTitle;
  public UILabel missionDescription;
  public UISprite missionIcon;

  private bool _achieved;
  public bool achieved
    {
    get
      {
      return _achieved;
      }
    set
      {
      // missionIcon must be assigned before achieved is first set.
      if (value == true)
        missionIcon.spriteName = MISSION_COMPLETE;
      else
        missionIcon.spriteName = MISSION_INCOMPLETE;
      _achieved = value;
      }
    }
  }
