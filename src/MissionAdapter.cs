using UnityEngine;
using System.Collections;

/// <summary>
/// displays the missions of a rank
/// is associated to the NGUI Grid Panel
/// </summary>
public class MissionAdapter : MonoBehaviour 
{
	//  the prefab that represent the adapter object 
    public GameObject missionCellPrefab;
    private UIGrid gridPanel;

	/// <summary>
	/// Used when no grid was assigned: the first UIGrid found in the children is taken.
	/// </summary>
	private void Awake()
	{
	    if(!gridPanel)
        {
            gridPanel= gameObject.GetComponentInChildren<UIGrid>();
        }
	}

    /// <summary>
    /// Refills the list on every enable, but only once MissionMgr exists.
    /// </summary>
    private void OnEnable()
    {
        if( MissionMgr.Instance != null) 
        {
            DisplayMissions();
        }
    }

    public void DisplayMissions()
    {
        DisplayMissionsByRank( MissionMgr.Instance.currentRank.id );
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so old cells still exist while the new ones are
    /// added. The reposition is delayed for that reason.
    /// </summary>
    public void DisplayMissionsByRank(int rankIndex)
    {
        //remove all old objects
		foreach (Transform child in transform) 
        {
			Destroy(child.gameObject);
		}

        //get all missions for the current rank
        foreach( AchievementDefinition definition in MissionMgr.Instance.GetRankDefinitions( rankIndex ) )
        {
            //  add a new object
			MissionCell missionCell = (NGUITools.AddChild(gameObject, missionCellPrefab)).GetComponent<MissionCell>();
            GameObject missionCellObj = missionCell.gameObject;

            //get definition title
			string missionTitle = definition.title;
            //set to label size and name
            missionCell.missionTitle.text = missionTitle;
			// Cells are named after their titles, so missions with duplicate titles give cells
			// with duplicate names.
			missionCellObj.name = missionTitle;
			//get definition desc
			missionCell.missionDescription.text = definition.description;
            //get achievement status from achievement manager
            missionCell.achieved = Achievement.AchievementManager.Instance.GetAchievementState(definition.name).completed;
        }

        //delayed sorting cellstoplist
        StartCoroutine(CleanUpList());
    }

    //cleanup list load
    private IEnumerator CleanUpList()
    {
        // wait for NGUI to update its labels
        yield return new WaitForEndOfFrame();
		// Waits three frames so the destroyed cells are gone and the labels have resized before
		// the grid lays them out.
		yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        gridPanel.Reposition();
        // SendMessage needs a ResetPosition receiver on this object; without one, Unity logs an
        // error.
        SendMessage("ResetPosition");
    }
}
