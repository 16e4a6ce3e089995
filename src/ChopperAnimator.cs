using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tilts the chopper from its measured sideways motion rather than from swipe events, and spins the
/// rotors.
/// </summary>
public class ChopperAnimator : VehicleAnimator
{
    public Transform[] mainRotors;
    public Transform tailRotor;

    public float maxTilt = 45f;
    public float attitude = 15f;
    public int mainRotorSpeed = 21;
    public int tailRotorSpeed = 21;

    public Vector3 previousPosition;
    private const float NEUTRAL_TILT_DEGREE = 0f;
    private float tiltDegree;
    private float previousAttitude;

    private Queue<float> recentChangesX = new Queue<float>();
    private int queueCap = 5;

    void Start()
    {
        previousPosition = transform.position;
        recentChangesX = new Queue<float>(queueCap);
    }

    void LateUpdate()
    {
        // spin the rotors
        foreach (Transform rotor in mainRotors)
            rotor.Rotate(new Vector3(0f, 1f, 0f) * mainRotorSpeed);

        if (tailRotor != null)
            tailRotor.Rotate(new Vector3(1f, 0f, 0f) * tailRotorSpeed);


        // calculate the chopper's ACTUAL tilt (firing a callback when the user swipes produces laggy results since the body is usually lerping towards a rotation)
        float x = transform.position.x -
                    previousPosition.x;

        // Averages the last five per-frame X deltas to smooth out single-frame jitter.
        recentChangesX.Enqueue(x);
        if (recentChangesX.Count > queueCap) {
            recentChangesX.Dequeue();
        }

        x = recentChangesX.Average();
        // A mean step of 0.25 units becomes 0.5, and with maxTilt 45 gives -22.5 degrees of roll;
        // steps of 0.5 or more saturate at ±1.
        x = Mathf.Clamp(x * 2f, -1f, 1f);

        // tilt becomes stronger in extreme conditions
        float extremeX = (maxTilt * (x * -1f));
        float tiltFactorX = extremeX + tiltDegree;

        // clamp the net rotation so it never exceeds the max tilt
        float clampedFactorX = Mathf.Clamp(tiltFactorX, (maxTilt * -1f), maxTilt);

        transform.rotation = Quaternion.Slerp(transform.rotation,
                                Quaternion.Euler(attitude, 0f, clampedFactorX),
                                Time.deltaTime * 10f);

        // Must run after the tilt so the next frame's delta covers exactly one frame of movement.
        previousPosition = transform.position;
    }

    public override void vehicleMoved(int direction)
    {
        if (direction == ChopperRedux.TOP_RIGHT || direction == ChopperRedux.RIGHT || direction == ChopperRedux.BOTTOM_RIGHT) {
            // Moving right rolls to negative Z, matching the sign used for motion tilt above.
            tiltDegree = maxTilt * -1f; //way we want him to tilt
        } else if (direction == ChopperRedux.TOP_LEFT || direction == ChopperRedux.LEFT || direction == ChopperRedux.BOTTOM_LEFT) {
            tiltDegree = maxTilt;
        } else {
            tiltDegree = NEUTRAL_TILT_DEGREE;
        }
    }

    public void prepareForDescent() {
        // Stored so prepareForAscent can restore it; calling descent twice without ascent
        // overwrites the saved value with 7.
        previousAttitude = attitude;
        attitude = 7f;
    }

    public void prepareForAscent() {
        attitude = previousAttitude;
    }
}
