/*
 * Shows or hides an invincibility effect by switching its renderer and its colour tween together.
 */
using UnityEngine;

public class Invincibility : MonoBehaviour {

    private TweenColor _tweenColor;

    void Awake() {
        _tweenColor = GetComponent<TweenColor>();
    }

    public void ActivateField() {
        renderer.enabled = true;
        _tweenColor.enabled = true;
    }

    public void DeactivateField() {
        renderer.enabled = false;
        _tweenColor.enabled = false;
    }

}
