/*
 * Shows one sprite per remaining hit: segment i is opaque when hitsRemaining > i, so 2 hits shows
 * segments 0 and 1 and hides the rest.
 */
using UnityEngine;

public class HealthHUD : HUDBase {
	public System.Collections.Generic.List<UISprite> HealthSegments;
	
	void OnEnable() {
        PlayerStateRedux.OnHealthChanged += HandlePlayerStateReduxOnHealthChanged;
	}
	
	void OnDisable() {
        PlayerStateRedux.OnHealthChanged -= HandlePlayerStateReduxOnHealthChanged;
	}
	
	void HandlePlayerStateReduxOnHealthChanged(int hitsRemaining) {
        for (int i = 0; i < HealthSegments.Count; i++) {
            UISprite health = HealthSegments[i];

            health.alpha = hitsRemaining > i ? 1f : 0f;
        }
    }
}
