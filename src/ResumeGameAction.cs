/*
 * On click, restores normal time, hides the in-game menus and overlay, and starts the player
 * state's resume preparation.
 */
using UnityEngine;

public class ResumeGameAction : MonoBehaviour 
{
	public MenuManager_R	Manager;
	public ResumeCountdownScreen	Countdown;
	
	public void OnClick()
	{
		Time.timeScale=1.0f;
		
		Manager.HideGameMenus();
				
			Globals.playerStateRedux.ResumeGamePrep();	
	}
}
