/*
 * Holds two public grid locator references, current and next, set elsewhere.
 */
using UnityEngine;

public class VehicleProgressManager : MonoBehaviour
{

  public GridLocator                    currentGridLocator;
  public GridLocator                    nextGridLocator;

}
