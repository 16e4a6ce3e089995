// Stand-in for the touch-gesture plugin: swipe and drag events, raised by the host.
using System;
using UnityEngine;

public class SwipeInfo {
	public float angle;
}

public class DragInfo {
	public Vector2 delta;
}

public static class Gesture {
	public static event Action<SwipeInfo> onSwipeE;
	public static event Action<DragInfo> onDraggingStartE;
	public static event Action<DragInfo> onDraggingE;

	public static float VectorToAngle(Vector2 v) {
		float a = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		return a < 0 ? a + 360f : a;
	}

	public static void Swipe(float angle) {
		if (onSwipeE != null)
			onSwipeE(new SwipeInfo { angle = angle });
	}
}
