/*
 * On click, asks components on the parent object to run AdvanceRank.
 */
using UnityEngine;

public class AdvanceRank : MonoBehaviour {
	private void OnClick() 
	{
		transform.parent.SendMessage("AdvanceRank");
	}
}
