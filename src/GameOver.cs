using UnityEngine;

public class GameOver : MonoBehaviour {
	/// <summary>
	/// NGUI sends OnClick to this object when the button is clicked.
	/// </summary>
	private void OnClick()
	{
		// The game-over screen fills in nothing while paused, and this is given up from the pause menu.
		Globals.playerStateRedux.isPaused = false;
		Globals.playerStateRedux.DoGameOver();
	}
}
