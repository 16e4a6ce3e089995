/*
 * On click, restores normal time scale and asks the level manager to restart the level through
 * SendMessage.
 */
using UnityEngine;

public class RestartGameAction : MonoBehaviour 
{
	void OnClick()
	{
		Time.timeScale=1.0f;
		Globals.levelManager.SendMessage("RestartLevel");
	}
}
