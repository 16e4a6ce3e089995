using UnityEngine;

public class TutorialScreen : MonoBehaviour
  {
  /// <summary>
  /// Seconds a fully shown screen stays up before it auto-dismisses.
  /// </summary>
  public float DisplayTime;

  // Should the animation fully chain together
  // 		or should each tutorial slide be dismissed by touch
  public bool AutoDismiss         = true;

  // Is this screen displayed automatically at all?
  public bool AutoDisplay         = true;
  }
