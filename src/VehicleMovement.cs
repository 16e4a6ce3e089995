using UnityEngine;

/// <summary>
/// Steers the vehicle between CubePosition cells with drag gestures and eases it toward the target
/// cell every physics step.
/// </summary>
public class VehicleMovement : MonoBehaviour
  {
  // The row and column of the start cube position
  public int startingRow;
  public int startingColumn;

  /// <summary>
  /// Not read by the code here; arrival is tested with CubePosition.containsPoint.
  /// </summary>
  public float arrivalThreshold = 0.5f;

  // How much wiggle room we have on the hit test
  public float vehicleEdginess = 10.0f;

  // What's our current cube space
  public CubePosition currentPosition;

  // What vehicle is carrying out the movements
  private GameObject vehicle;

  // Moving to this spot in the next cube space
  private Transform toPosition;

  /// <summary>
  /// Not read by the code here.
  /// </summary>
  private int currentDirection;
  private bool directionDetermined;
  private float startDirection;

  // The direction the vehicle is currently moving in
  private int currentMovementDirection;
  private VehicleAnimator vehicleAnimator;

  // References the generator
  public GridGenerator gridGenerator;

  // Don't pay attention to the Y position on the call out to our cube space to see if we're there
  // 		- Why? Because on the air vehicle we slide far beyond the cube boundries just for gameplay reasons
  private bool shouldIgnoreY;

  // Main Thread ///////////////////////////////////////////////////////////////////////

  // Use this for initialization
  void Start()
    {
    if (gridGenerator)
      {
      // Set our starting position based on the row/column information we have in the grid
      currentPosition = gridGenerator.cubePositionAtRowAndColumn(startingRow, startingColumn);
      }

    // Find the animation
    vehicleAnimator = gameObject.GetComponent<VehicleAnimator>();

    vehicle = gameObject;
    shouldIgnoreY = gameObject.tag == "air_vehicle" ? true : false;
    }

  void OnEnable()
    {
    Gesture.onDraggingStartE += OnDragStart;
    Gesture.onDraggingE += OnDragging;
    }

  void OnDisable()
    {
    Gesture.onDraggingStartE -= OnDragStart;
    Gesture.onDraggingE -= OnDragging;
    }

  // FixedUpdate is called once per physics step
  void FixedUpdate()
    {
    // Nothing moves until a target cell exists, from setGrid or a drag.
    if (currentPosition == null || toPosition == null || vehicleAnimator == null)
      return;

    // If we arrive at the next position
    if (currentPosition.containsPoint(transform.position, shouldIgnoreY))
      {
      // Once inside the target cell the animator gets NEUTRAL.
      currentMovementDirection = 0;
      }

    // Control the animation direction
    vehicleAnimator.vehicleMoved(currentMovementDirection);

    // We only want to manipulate the X and Z axis, never the Y
    Vector3 bringTo = toPosition.position;
    // Z is kept, so only X (and Y for the air vehicle) follows the target.
    bringTo.z = vehicle.transform.position.z;

    // If we're the ground vehicle we also need to keep our Y lock
    if (gameObject.tag == "ground_vehicle")
      {
      bringTo.y = vehicle.transform.position.y;
      }

    // This will CONVERGE the POSITION of the vehicle toward the 'bringTo' spot
    if (bringTo != vehicle.transform.position)
      {
      // Eases toward the target and slows down near it rather than stopping at a fixed speed.
      vehicle.transform.position =
        Vector3.Lerp(
          vehicle.transform.position,
          bringTo,
          Time.deltaTime * vehicleEdginess
        );
      }
    }

  /// <summary>
  /// Direction codes passed to moveVehicle and to VehicleAnimator.vehicleMoved.
  /// </summary>
  public const int NEUTRAL                 = 0;
  public const int UP                      = 1;
  public const int DOWN                    = 2;
  public const int LEFT                    = 3;
  public const int RIGHT                   = 4;
  public const int TOP_RIGHT               = 5;
  public const int TOP_LEFT                = 6;
  public const int BOTTOM_LEFT             = 7;
  public const int BOTTOM_RIGHT            = 8;

  // Pin to the 360 space and figure out where we are
  private void OnDragStart(DragInfo dragInfo)
    {
    directionDetermined = false;
    // Angle of the first drag delta; each new drag allows one more move.
    startDirection = Gesture.VectorToAngle(dragInfo.delta);
    }

  // Look at the [delta] property from the gesture to determine where we're dragging to
  private void OnDragging(DragInfo dragInfo)
    {
    // Once we've detected a directional drag once we don't detect it a second time until we 've had a directionality start again
    if (directionDetermined == true)
      return;

    // Only one move per drag, so a long drag cannot jump more than one cell.
    directionDetermined = true;

    float currentStart    = Gesture.VectorToAngle(dragInfo.delta);
    float finalDirection  = 0;

    // Protecting against going from 22.5 to 337.5 causing us to travel -157.5
    // 		So we're handling North as a special case where we have to go around in the angles to get the proper sum of directions
    if (isEast(currentStart) && isEast(startDirection))
      {
      float rebased1    = rebaseAngle(currentStart);
      float rebased2    = rebaseAngle(startDirection);
      float sum         = (rebased1 + rebased2)/2;
      finalDirection    = normalizeAngle(sum);
      }

    // Else average them the short way round, so 30 and 350 give 10 and not 190
    else
      finalDirection = normalizeAngle((currentStart + startDirection + (Mathf.Abs(currentStart - startDirection) > 180 ? 360 : 0)) / 2);

    // E
    if (finalDirection == 0 || (finalDirection >= 0 && finalDirection <= 22.5) || (finalDirection >= 337.5 && finalDirection <= 360))
      moveVehicle(VehicleMovement.RIGHT);

    // W
    else if (finalDirection == 180 || (finalDirection >= 157.5 && finalDirection <= 202.5))
      moveVehicle(VehicleMovement.LEFT);

    // N
    else if (finalDirection == 90 || (finalDirection >= 67.5 && finalDirection <= 112.5))
      moveVehicle(VehicleMovement.UP);

    // S
    else if ((finalDirection == 270) || (finalDirection >= 247.5 && finalDirection <= 292.5))
      moveVehicle(VehicleMovement.DOWN);

    // NE
    else if (finalDirection == 45 || (finalDirection > 22.5 && finalDirection < 67.5))
      moveVehicle(VehicleMovement.TOP_RIGHT);

    // NW
    else if (finalDirection == 135 || (finalDirection > 112.5 && finalDirection < 157.5))
      moveVehicle(VehicleMovement.TOP_LEFT);

    // SW
    else if (finalDirection == 225 || (finalDirection > 202.5 && finalDirection < 247.5))
      moveVehicle(VehicleMovement.BOTTOM_LEFT);

    // SE
    else if (finalDirection == 315 || (finalDirection > 292.5 && finalDirection < 337.5))
      moveVehicle(VehicleMovement.BOTTOM_RIGHT);
    }

  // Support Routines //////////////////////////////////////////////////////////////////

  private bool isEast(float angle)
    {
    if (angle == 0 || (angle >= 0 && angle <= 22.5) || (angle >= 337.5 && angle <= 360))
      return true;

    return false;
    }

  /// <summary>
  /// Moves angles up to 22.5 past 360 so they sit next to 337.5 to 360. Example: 10 becomes 370.
  /// </summary>
  private float rebaseAngle(float angle)
    {
    if (angle <= 22.5)
      return 360 + angle;

    return angle;
    }

  private float normalizeAngle(float angle)
    {
    // Only values over 360 wrap; exactly 360 stays and is still read as east.
    if (angle > 360)
      return angle % 360;

    return angle;
    }

  /// <summary>
  /// A direction with no neighbour cell leaves the target unchanged, but the animator direction is
  /// still updated.
  /// </summary>
  private void moveVehicle(int direction)
    {
    direction = adjustDirection(direction);

    currentMovementDirection = direction;

    // currentPosition jumps to the target at once, so the next drag goes from the new cell even
    // while the vehicle is still moving.
    if (direction == VehicleMovement.UP && currentPosition.north != null)
      {
      toPosition = currentPosition.north.transform;
      currentPosition = currentPosition.north;
      }

    else if (direction == VehicleMovement.DOWN && currentPosition.south != null)
      {
      toPosition = currentPosition.south.transform;
      currentPosition = currentPosition.south;
      }

    else if (direction == VehicleMovement.LEFT && currentPosition.west != null)
      {
      toPosition = currentPosition.west.transform;
      currentPosition = currentPosition.west;
      }

    else if (direction == VehicleMovement.RIGHT && currentPosition.east != null)
      {
      toPosition = currentPosition.east.transform;
      currentPosition = currentPosition.east;
      }

    else if (direction == VehicleMovement.TOP_RIGHT && currentPosition.northEast != null)
      {
      toPosition = currentPosition.northEast.transform;
      currentPosition = currentPosition.northEast;
      }

    else if (direction == VehicleMovement.TOP_LEFT && currentPosition.northWest != null)
      {
      toPosition = currentPosition.northWest.transform;
      currentPosition = currentPosition.northWest;
      }

    else if (direction == VehicleMovement.BOTTOM_LEFT && currentPosition.southWest != null)
      {
      toPosition = currentPosition.southWest.transform;
      currentPosition = currentPosition.southWest;
      }

    else if (direction == VehicleMovement.BOTTOM_RIGHT && currentPosition.southEast != null)
      {
      toPosition = currentPosition.southEast.transform;
      currentPosition = currentPosition.southEast;
      }
    }

  /// <summary>
  /// A diagonal with no diagonal neighbour falls back to the vertical move if there is one, or else
  /// the horizontal move, which may also be missing.
  /// </summary>
  private int adjustDirection(int direction)
    {
    if (direction == VehicleMovement.TOP_RIGHT && currentPosition.northEast == null && currentPosition.north == null)
      return VehicleMovement.RIGHT;
    if (direction == VehicleMovement.TOP_RIGHT && currentPosition.northEast == null && currentPosition.north != null)
      return VehicleMovement.UP;

    if (direction == VehicleMovement.TOP_LEFT && currentPosition.northWest == null && currentPosition.north == null)
      return VehicleMovement.LEFT;
    if (direction == VehicleMovement.TOP_LEFT && currentPosition.northWest == null && currentPosition.north != null)
      return VehicleMovement.UP;

    if (direction == VehicleMovement.BOTTOM_LEFT && currentPosition.southWest == null && currentPosition.south == null)
      return VehicleMovement.LEFT;
    if (direction == VehicleMovement.BOTTOM_LEFT && currentPosition.southWest == null && currentPosition.south != null)
      return VehicleMovement.DOWN;

    if (direction == VehicleMovement.BOTTOM_RIGHT && currentPosition.southEast == null && currentPosition.south == null)
      return VehicleMovement.RIGHT;
    if (direction == VehicleMovement.BOTTOM_RIGHT && currentPosition.southEast == null && currentPosition.south != null)
      return VehicleMovement.DOWN;

    return direction;
    }

  /// <summary>
  /// Null is ignored. Otherwise it snaps to the grid's cell at the current row and column, so the
  /// vehicle carries its position across grids.
  /// </summary>
  public void setGrid(GridGenerator grid)
    {
    if (grid == null)
      return;

    gridGenerator = grid;

    if (currentPosition == null)
      {
      // Set our starting position based on the row/column information we have in the grid
      currentPosition = gridGenerator.cubePositionAtRowAndColumn(startingRow, startingColumn);
      }

    // The current position may be a cell from an earlier grid, so the same row and column are
    // looked up again in the new one.
    CubePosition position = gridGenerator.cubePositionAtRowAndColumn(currentPosition.row, currentPosition.column);
    toPosition = position.transform;

    currentPosition = position;
    }
  }
