/*
 * Turns direction codes into lane changes: the three right-side codes send ChangeLane(false), the
 * three left-side ones send ChangeLane(true), and the rest are ignored.
 */
using UnityEngine;

public class VehicleAnimatorRedux : VehicleAnimator
{
	private const float NEUTRAL_WHEEL_ANGLE = 0f;
	
	void Start()
	{
	}
	
    public override void vehicleMoved(int direction) {
        if (direction == ChopperRedux.TOP_RIGHT || direction == ChopperRedux.RIGHT || direction == ChopperRedux.BOTTOM_RIGHT) {
            SendMessage("ChangeLane", false);
        } else if (direction == ChopperRedux.TOP_LEFT || direction == ChopperRedux.LEFT || direction == ChopperRedux.BOTTOM_LEFT) {
            SendMessage("ChangeLane", true);
        } else {
        }
    }
}
