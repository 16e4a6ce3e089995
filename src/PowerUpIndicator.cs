/*
 * Shows an icon for the active power-up. The icon fades in when PlayerStateRedux reports a start
 * and fades out when the same type ends. The start handler picks the sprite name and decides
 * whether the icon hides by itself. The fade-in tween calls back OnFadeInComplete, which fades
 * straight back out for one-shot pickups such as health, multiplier and vehicle swap.
 */
using UnityEngine;

[RequireComponent (typeof (UISprite))]
public class PowerUpIndicator : MonoBehaviour {

	private UISprite _sprite;
	/// <summary>
	/// Only an end event matching the latest started type hides the icon, so an older power-up
	/// ending after a newer one started leaves the newer icon showing.
	/// </summary>
	private CollectableType _currentPowerUpType;
	private bool _autoHideIcon = false;
	private float _fadeSpeed = 0.75f;

	void Awake() {
		_sprite = GetComponent<UISprite>();
		// Starts invisible, so nothing shows before the first power-up.
		_sprite.alpha = 0f;
	}

	void OnEnable() {
		PlayerStateRedux.OnPowerUpStarted += OnPowerUpStartedHandler;
		PlayerStateRedux.OnPowerUpEnded += OnPowerUpEndedHandler;
	}

	void OnDisable() {
		PlayerStateRedux.OnPowerUpStarted -= OnPowerUpStartedHandler;
		PlayerStateRedux.OnPowerUpEnded -= OnPowerUpEndedHandler;
	}

	void OnPowerUpStartedHandler (CollectableType whichPowerUp) {
		// Reset on each start so a timed power-up is not hidden by a flag left from an earlier
		// one-shot pickup.
		_autoHideIcon = false;
		_currentPowerUpType = whichPowerUp;

		// A type with no case keeps the previous sprite name but still fades in.
		switch(whichPowerUp) {
			case CollectableType.SpeedBoostSmall : 
				_sprite.spriteName = "power_speedSmall";
				break;
			case CollectableType.SpeedBoostLarge : 
				_sprite.spriteName = "power_speedLarge";
				break;
			case CollectableType.CoinBoost : 
				_sprite.spriteName = "power_coin";
				break;
			case CollectableType.Invincible : 
				_sprite.spriteName = "power_invincible";
				break;
			case CollectableType.CoinMagnet : 
				_sprite.spriteName = "power_magnet";
				break;
			case CollectableType.HealthBoostSmall :
				_autoHideIcon = true;
				_sprite.spriteName = "power_healthSmall"; 
				break;
			case CollectableType.HealthBoostLarge : 
				_autoHideIcon = true;
				_sprite.spriteName = "power_healthLarge";
				break;
			case CollectableType.MultiplierBoost :
				_autoHideIcon = true;
				_sprite.spriteName = "power_multiplier"; 
				break;
			case CollectableType.VehicleSwap :
				_autoHideIcon = true;
				_sprite.spriteName = "power_vehicleSwap";
				break;
		}

		ShowIcon();
	}

	void OnPowerUpEndedHandler (CollectableType whichPowerUp) {
		if(whichPowerUp == _currentPowerUpType) {
			HideIcon();
		}
	}

	void ShowIcon() {
		TweenAlpha iconFadeIn = TweenAlpha.Begin(_sprite.gameObject, _fadeSpeed, 1f);
		iconFadeIn.method = UITweener.Method.EaseIn;
		iconFadeIn.callWhenFinished = "OnFadeInComplete";
		iconFadeIn.eventReceiver = gameObject;

	}

	void HideIcon() {

		TweenAlpha iconFadeOut = TweenAlpha.Begin(_sprite.gameObject, _fadeSpeed, 0f);
		iconFadeOut.method = UITweener.Method.EaseIn;
		iconFadeOut.callWhenFinished = "OnFadeOutComplete";
		iconFadeOut.eventReceiver = gameObject;
	}

	void OnFadeInComplete() {
		if(_autoHideIcon) {
			HideIcon();
		}
	}

	void OnFadeOutComplete() {
	}
}
