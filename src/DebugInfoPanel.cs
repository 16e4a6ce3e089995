/*
 * On each GetDebugInfo call, shows the current level segment's name and the player's air and
 * ground vehicle positions in three labels.
 */
using UnityEngine;

public class DebugInfoPanel : MonoBehaviour {
	public UILabel segmentNameLabel;
	public UILabel chopperLocalPositionLabel;
	public UILabel suvLocalPositionLabel;
	
	public void GetDebugInfo()
	{
		LevelSegment theLevelSegment = Globals.levelManager.currentLevelSegment;
		GameObject theSuv = Globals.playerStateRedux.groundVehicle;
		GameObject theChopper = Globals.playerStateRedux.airVehicle;
		
		segmentNameLabel.text = theLevelSegment.gameObject.name;
		// These are world positions, not local ones as the label fields suggest.
		chopperLocalPositionLabel.text = theChopper.transform.position.ToString();
		suvLocalPositionLabel.text = theSuv.transform.position.ToString();
	}
}
