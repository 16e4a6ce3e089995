/*
 * Click handler that asks the global player state to switch vehicles.
 */
using UnityEngine;

public class TransitionAirVehicle : MonoBehaviour {

	void OnClick(){
		Globals.playerStateRedux.SwitchVehicles();
	}
}
