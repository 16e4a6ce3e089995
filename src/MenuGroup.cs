/*
 * Shows one menu of a group at a time by moving every menu to x = -2048 and the chosen one to x =
 * 0. It remembers that index, so re-enabling shows the same menu again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuGroup : MonoBehaviour {

	public UILabel CoinBalanceDisplay;
	public UISprite CoinBalanceIcon;

	public List<GameObject> Menus;
	private int lastShown = 0;

	void OnEnable () {
		for(int i = 0; i < Menus.Count; i++) {
			GameObject menu = Menus[i];
			
			Vector3 pos = menu.transform.localPosition;
			pos.x = 0;
			menu.transform.localPosition = pos;
		}
		
		DisplayMenu(Menus[lastShown]);
	}
	
	public void DisplayMenu (GameObject showMenu) {
		if(!showMenu) 
			return;

		float xFudge = -2048f;
		for(int i = 0; i < Menus.Count; i++) {
			Vector3 targetPos = Menus[i].transform.localPosition;
			targetPos.x = xFudge;
			Menus[i].transform.localPosition = targetPos;
		}
		
		Vector3 showPos = showMenu.transform.localPosition;
		showPos.x = 0;
		showMenu.transform.localPosition = showPos;
		
		lastShown = Menus.IndexOf(showMenu);
		
		// Hides the coin balance on the menus at index 1 and 3; Menus needs at least four entries
		// or this indexing throws.
		CoinBalanceDisplay.enabled = (showMenu != Menus[3] && showMenu != Menus[1]);
		CoinBalanceIcon.enabled = (showMenu != Menus[3] && showMenu != Menus[1]);
	
	}
}
