/*
 * Shows a field for a set time and can draw nearby ChaseVehicle objects toward it. ActivateField
 * turns the field on and starts its colour tween once three quarters of the duration have passed.
 * While useMagnet is set, it tells every ChaseVehicle within magnetRadius, on each fixed step, to
 * chase this transform. Setting FieldActive false hides the renderer and stops the tween, and the
 * coroutine turns the field off when its time runs out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ForceField : MonoBehaviour
{
    public bool useMagnet = false;
    public float magnetRadius = 8f;
	public LayerMask magnetLayerMask;
	
	private TweenColor _tweenColor;

	public bool FieldActive {
		get { return _fieldActive; }
		set {
			renderer.enabled = value;
			_fieldActive = value;
			if (value == false) {
				_tweenColor.enabled = value;
			}
		}
    }

    private Transform tr;
    private bool _fieldActive = false;
    private Color startColor;

	void Awake() {
		tr = transform;
		
		_tweenColor = GetComponent<TweenColor>();

        startColor = renderer.material.color;
	}

    public IEnumerator ActivateField(float duration) {
        if (FieldActive) {
            yield break;
        }

        FieldActive = true;
        renderer.material.color = startColor;

        float fieldStartTime = Time.time;
        while (Time.time < (fieldStartTime + duration)) {
            if (FieldActive) {
                // With a duration of 8, the tween starts at 6 seconds.
                if (((Time.time - fieldStartTime) >= (duration * 0.75)) && !_tweenColor.enabled) {
                    _tweenColor.enabled = true;
                }

                if (useMagnet) {
                    Collider[] colliders = Physics.OverlapSphere(tr.position, magnetRadius, magnetLayerMask);

                    foreach (Collider otherCol in colliders) {
                        ChaseVehicle someChaser = otherCol.GetComponent<ChaseVehicle>();

                        if (someChaser) {
                            someChaser.StartChase(tr);
                        }
                    }
                }
            }

            yield return new WaitForFixedUpdate();
        }

        FieldActive = false;
    }
}
