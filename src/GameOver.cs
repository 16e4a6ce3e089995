using UnityEngine;

public class GameOver : MonoBehaviour {
	/// <summary>
	/// NGUI sends OnClick to this object when the button is clicked.
	/// </summary>
	private void OnClick()
	{
		Globals.playerStateRedux.DoGameOver();
	}
}
