/*
 * Spins the main rotor about local up and the tail rotor about local right, both at mainRotorSpeed
 * times frame time.
 */
using UnityEngine;

public class MenuChopperSpin : MonoBehaviour {
	
	public Transform mainRotor;
	public Transform tailRotor;
	public float mainRotorSpeed = 10f;

	void Update () {
		
		mainRotor.RotateAroundLocal(Vector3.up, Time.deltaTime * mainRotorSpeed);
		tailRotor.RotateAroundLocal(Vector3.right, Time.deltaTime * mainRotorSpeed);
	}
}
