/*
 * Caches the global player state on Start, then calls HUDStart for subclass setup.
 */
using UnityEngine;

public class HUDBase : MonoBehaviour {
	protected PlayerStateRedux _playerState;
	
	void Start () {
		_playerState = Globals.playerStateRedux;
		HUDStart();
	}
	
	public virtual void HUDStart(){

	}

}
