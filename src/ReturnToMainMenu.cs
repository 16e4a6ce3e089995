/*
 * On click, hands control to the player state's DoMainMenu to return to the main menu.
 */
using UnityEngine;

public class ReturnToMainMenu : MonoBehaviour 
{
	private void OnClick()
	{
		Globals.playerStateRedux.DoMainMenu();
	}
}
