/*
 * Toggles a debug menu on click: while paused it hides the menus and resumes, otherwise it shows
 * the debug panel and pauses.
 */
using UnityEngine;

public class ShowDebugDisplay : MonoBehaviour {
	MenuManager_R manager;
	PlayerStateRedux pState;
	DebugInfoPanel debugPanel;
		// Use this for initialization
	void Awake () {
		// If a component is not in the scene, its field stays null.
		manager = FindObjectOfType(typeof(MenuManager_R)) as MenuManager_R;
		pState = FindObjectOfType(typeof(PlayerStateRedux)) as PlayerStateRedux;
		debugPanel = FindObjectOfType(typeof(DebugInfoPanel)) as DebugInfoPanel;
	}

	public void OnClick () {
		if(pState.isPaused){
			manager.HideGameMenus();
			pState.ResumeGame();
		}else{
			// The panel fetches its debug data before the menu shows it.
			debugPanel.GetDebugInfo();
			manager.DisplayInGameMenu(MenuManager_R.MenuPanel.DebugDisplay);
			pState.PauseGame();
		}
	}
}
