/*
 * Base for components that react to ChopperRedux direction codes.
 */
using UnityEngine;

public abstract class VehicleAnimator : MonoBehaviour {

    public abstract void vehicleMoved(int direction);
}
