/*
 * Shows the chopper or SUV icon for the vehicle the player is using, checking again at Start, on a
 * vehicle switch and when the level is ready.
 */
using UnityEngine;

public class VehicleHUD : HUDBase {
	
	public UISprite ChopperIcon;
	public UISprite SUVIcon;
	
	void OnEnable () {
		PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
		LevelManager.OnLevelReady += OnLevelReady;
	}
	
	void OnDisable() {
		PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
		LevelManager.OnLevelReady -= OnLevelReady;
	}
	
	void Start () {
		RefreshVehicleIcon();
	}
	
	void OnVehicleSwitched (GameObject activeVehicle) {
		RefreshVehicleIcon();
	}
	
	void OnLevelReady () {
		RefreshVehicleIcon();
	}
	
	void RefreshVehicleIcon () {
		_playerState = Globals.playerStateRedux;
		
		// The two checks are separate: a current vehicle that matches neither leaves both alphas
		// unchanged.
		if(_playerState.currentVehicle == _playerState.airVehicle) {
			ChopperIcon.alpha = 1f;
			SUVIcon.alpha = 0f;
		}
		if(_playerState.currentVehicle == _playerState.groundVehicle) {
			ChopperIcon.alpha = 0f;
			SUVIcon.alpha = 1f;
		}
	}
}
