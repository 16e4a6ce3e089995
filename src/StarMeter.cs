using UnityEngine;

public class StarMeter : MonoBehaviour
  {
  void OnEnable()
    {

    MissionMgr.OnRankIncrease += OnRankIncrease;
    }

  void OnDisable()
    {
    MissionMgr.OnRankIncrease -= OnRankIncrease;
    }

  void Start()
    {
    // Stars show the rank id minus one, so rank 1 shows none; the top rank, 10, fills all ten.
    if (MissionMgr.Instance != null)
      ShowStars( MissionMgr.Instance.currentRank.id == 10 ? 10 : MissionMgr.Instance.currentRank.id - 1 );
    }

  void OnRankIncrease( AchievementCategory newRank )
    {
    // Only the top rank, 10, fills every star; rank 9 shows 8.
    ShowStars(newRank.id == 10 ? newRank.id : newRank.id-1);
    }

  // This function will traverse through the childen of our object and change their status
  public void ShowStars( int howMany )
    {
    for (int i = 0; i < howMany; i++)
      {
      // Find the active star GameObject
      UISprite findStar = transform.FindChild(i + "_star").gameObject.GetComponent<UISprite>();
      findStar.spriteName = "missions_starFull";
      }

    // Empties the rest so stars left over from an earlier, higher count get cleared.
    for (int i = howMany; i < 10; i++)
      {
      // Find the inactive star GameObject
      UISprite findStar = transform.FindChild(i + "_star").gameObject.GetComponent<UISprite>();
      findStar.spriteName = "missions_starEmpty";
      }
    }
  }
