using UnityEngine;

public class GameOver : MonoBehaviour {
	/// <summary>
	/// NGUI sends OnClick to this object when the button is clicked.
	/// </summary>
	private void OnClick()
	{
		// Mended: given up from the pause menu, the game-over screen (which skips it while paused)
		// kept zeros for the score and the wallet.
		Globals.playerStateRedux.isPaused = false;
		Globals.playerStateRedux.DoGameOver();
	}
}
