using UnityEngine;
using Achievement;

/// <summary>
/// Pages through missions one rank at a time. It starts at the player's current rank on enable and
/// follows rank increases while enabled.
/// </summary>
public class MenuMissionsScreen : MonoBehaviour
{
    public MissionAdapter missionListController;
    public StarMeter starMeter;
    public RankLabel rankLabel;

    // start showing at the player's current rank Missions
    private int rankIndex;
    // keep track of the maxmimum rank.id
    private int rankCountMax=11;

    private void OnEnable()
    {
		rankIndex= MissionMgr.Instance.currentRank.id;
		
        MissionMgr.OnRankIncrease += OnRankIncrease;
    }
	
    private void OnDisable()
    {
        MissionMgr.OnRankIncrease -= OnRankIncrease;
    }

    private void OnRankIncrease(AchievementCategory newRank)
    {
        rankIndex= newRank.id;
    }

    private void OnArrowLeft()
    {
        ShowMissionsByRank(rankIndex-1);
    }

    private void OnArrowRight()
    {
        ShowMissionsByRank(rankIndex+1);
    }

    /// <summary>
    /// With rankCountMax 11 the index wraps into 1..10 and 0 is skipped. For example, 11 becomes 1,
    /// while 0 and -1 both become 10. Inputs below -11 are not wrapped, because C# % keeps the
    /// sign. The star meter receives rankIndex-1, except at rank 10, where it receives 10.
    /// </summary>
    private void ShowMissionsByRank(int rankIndexNew)
    {
        rankIndex= rankIndexNew;
        // insure array index starts after 0
        rankIndex= (rankIndex + rankCountMax) % rankCountMax;

        // check left and right boundries are set correctly
        // ie. the round exprected isnt being named after an index of 0
        if(rankIndex == 0 && rankIndexNew >= rankCountMax)
            rankIndex= 1;
        else if(rankIndex == 0 && rankIndexNew <= rankCountMax)
            rankIndex= rankCountMax-1;

        // display new rank
        missionListController.DisplayMissionsByRank(rankIndex);

        // update UI
        starMeter.ShowStars(rankIndex==rankCountMax-1 ? rankIndex : rankIndex-1);        
        rankLabel.SetRankLabel(rankIndex);
    }
}
