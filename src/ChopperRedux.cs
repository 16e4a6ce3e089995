/*
 * Moves the flying chopper between three lanes in response to horizontal swipes. OnLevelReady
 * measures the left and right lane offsets from row 1 of the level's sky grid. A swipe sets the
 * lane and its target offset, and Update eases the local position toward that offset each frame
 * while flying. Vehicle switches turn flying on or off and set visibility, and the public
 * direction codes are shared with the vehicle animators.
 */
using UnityEngine;

public class ChopperRedux : MonoBehaviour {


    /// <summary>
    /// Direction codes passed as int; the animators' vehicleMoved compares against these.
    /// </summary>
    public const int NEUTRAL = 0;
    public const int UP = 1; 
    public const int DOWN = 2;
    public const int LEFT = 3; 
    public const int RIGHT = 4;
    public const int TOP_RIGHT = 5;
    public const int TOP_LEFT = 6;
    public const int BOTTOM_LEFT = 7;
    public const int BOTTOM_RIGHT = 8;

	public float arrivalThreshold = 0.5f;
    public float vehicleEdginess = 10f;
	public float changeLaneSpeed = 10f;

    private GameObject vehicle;
    private Transform toPosition;
    private int currentDirection;

    public GridGenerator gridGenerator;
    public LevelSegment levelSegment;
    [HideInInspector]
    public LevelSegment.BezierWaypoint nearestWaypoint;

    private Vector3 rightLaneOffset;
    private Vector3 leftLaneOffset;
    private Vector3 shuttleOffset;

    private bool isFlying = false;
    private int currentLane = (int)LaneTypes.MIDDLE;

    void OnEnable() {
        LevelManager.OnLevelReady += OnLevelReady;

        Gesture.onSwipeE += OnGestureSwipe;

        PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
    }

    void OnDisable() {
        LevelManager.OnLevelReady -= OnLevelReady;

        Gesture.onSwipeE -= OnGestureSwipe;

        PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
    }

    void Start() {
    }

    void Update() {
        if (!isFlying) {
            return;
        }

        Vector3 fromPosition = transform.localPosition;
		float step = Time.deltaTime * changeLaneSpeed;
		// Lerp with Time.deltaTime * changeLaneSpeed moves a fixed fraction of the remaining gap
		// each frame; at 10 and 0.02 s that is 20%, so the chopper eases toward the lane with no
		// fixed arrival time.
		fromPosition = Vector3.Lerp(fromPosition, shuttleOffset, step);
		transform.localPosition = fromPosition;
    }

    private void OnLevelReady() {
        if (!levelSegment) {
            levelSegment = Globals.levelManager.currentLevelSegment;
        }

        GridGenerator grid = levelSegment.skyGrid;
        // Offsets are world-space differences between the side and middle cubes of row 1; Update
        // applies them as local positions.
        rightLaneOffset = grid.cubePositionAtRowAndColumn(1, (int)LaneTypes.RIGHT).transform.position - grid.cubePositionAtRowAndColumn(1, (int)LaneTypes.MIDDLE).transform.position;
        leftLaneOffset = grid.cubePositionAtRowAndColumn(1, (int)LaneTypes.LEFT).transform.position - grid.cubePositionAtRowAndColumn(1, (int)LaneTypes.MIDDLE).transform.position;
        shuttleOffset = Vector3.zero;

        currentLane = Globals.playerStateRedux.currentLane;
    }

    private void OnVehicleSwitched(GameObject activeVehicle) {
        bool isChopperActive = (activeVehicle == Globals.playerStateRedux.airVehicle);

        if (isChopperActive) {
            currentLane = (int)LaneTypes.MIDDLE;
            shuttleOffset = Vector3.zero;
        }

        // SendMessage calls every method named SetVehicleVisible on this GameObject's components,
        // private ones included.
        SendMessage("SetVehicleVisible", isChopperActive);
        SetIsFlying(isChopperActive);
    }

    public void SetIsFlying(bool state) {
        if (isFlying != state) {
            isFlying = state;
            // Flying makes the rigidbody non-kinematic and landing makes it kinematic; the check
            // skips the work when the state is unchanged.
            rigidbody.isKinematic = !state;
        }
    }
    
    private bool isEast(float angle) {
        // True for 0 to 22.5 and for 337.5 to 360 degrees.
        if (angle == 0 || (angle >= 0f && angle <= 22.5) || (angle >= 337.5 && angle <= 360)){
            return true;  
        }
        return false;
    }

    private float rebaseAngle(float angle) {
        if (angle <= 22.5) {
            // Lifts small angles above 360 so an east-facing range doesn't wrap, for example 10
            // becomes 370.
            return 360f + angle;
        }

        return angle;
    }
    
    private float normalizeAngle(float angle) {
        if (angle > 360) {
            // Only values over 360 wrap: 370 becomes 10, while 360 itself is returned unchanged.
            return angle % 360;
        }

        return angle;
    }

    private void moveVehicle(int direction) {
        if (Globals.playerStateRedux.currentVehicle != this.gameObject) {
            Debug.Log("player input ignored due to inactive vehicle");
            return;
        }

        // Lanes change one step per swipe; a left swipe in the left lane, or a right swipe in the
        // right lane, does nothing.
        if (direction == ChopperRedux.LEFT) {
            if (currentLane == (int)LaneTypes.RIGHT) {
                currentLane = (int)LaneTypes.MIDDLE;
                shuttleOffset = Vector3.zero;
            } else if (currentLane == (int)LaneTypes.MIDDLE) {
                currentLane = (int)LaneTypes.LEFT;
                shuttleOffset = leftLaneOffset;
            }
        } else if (direction == ChopperRedux.RIGHT) {
            if (currentLane == (int)LaneTypes.LEFT) {
                currentLane = (int)LaneTypes.MIDDLE;
                shuttleOffset = Vector3.zero;
            } else if (currentLane == (int)LaneTypes.MIDDLE) {
                currentLane = (int)LaneTypes.RIGHT;
                shuttleOffset = rightLaneOffset;
            }
        }
    }

    private void OnGestureSwipe(SwipeInfo sw) {
        if (!isFlying) {
            return;
        }

        float angle = sw.angle;

        // right
        if (angle <= 60 || angle >= 300) {
            moveVehicle(ChopperRedux.RIGHT);
        }
        // left
        else if (angle <= 225 && angle >= 130) {
            moveVehicle(ChopperRedux.LEFT);
        }
    }
}
