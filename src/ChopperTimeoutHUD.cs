/*
 * Drives the helicopter timer panel, which slides in when the player switches to the air vehicle
 * and out when the player is back on the ground. Each time update rewrites the seconds label,
 * flashes the label and bar under ten seconds, and sets the bar's fill. Slide tweens share the
 * _hudAnimating flag, which is set when a tween starts and cleared by the tween's OnMoveComplete
 * callback.
 */
using UnityEngine;

public class ChopperTimeoutHUD : HUDBase {
	public UILabel TimeLabel;
	public UIFilledSprite ProgressSprite;
	public UISprite spriteBackground;
	public UISprite spriteBackgroundFrame;
	private Vector3 _startPos;
	private bool _hudAnimating;
	private float flashTime;
	private float flashDelay = 0.1F;
	
	public override void HUDStart () {
		_startPos = transform.localPosition;
		HidePanel(true);
	}

    #region events
    void OnEnable() {
        PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
        PlayerStateRedux.OnChopperTimeChanged += OnChopperTimeChanged;
    }

    void OnDisable() {
        PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
        PlayerStateRedux.OnChopperTimeChanged -= OnChopperTimeChanged;
    }


    void OnVehicleSwitched(GameObject activeVehicle) {
       
        // OnEnable subscribes before HUDBase.Start assigns _playerState, so the field is refreshed
        // here in case this event arrives first.
        _playerState = Globals.playerStateRedux;
        if (_playerState.currentVehicle == _playerState.groundVehicle) {
            Vector3 pos = this.transform.localPosition;
		
            // The panel's local x serves as its state: positive means shown, and negative means
            // hidden (x = -200).
            if(pos.x > 0) {
                HidePanel();
            }
        }
        if (_playerState.currentVehicle == _playerState.airVehicle) {
            Vector3 pos = this.transform.localPosition;

            if (pos.x < 0) {
                ShowPanel();

                spriteBackgroundFrame.enabled = spriteBackground.enabled = TimeLabel.enabled = ProgressSprite.enabled = true;
            }
        }
    }

    void OnChopperTimeChanged(float timeRemaining) {
        // Rounds up, so 9.2 s reads as 10, and the flashing branch below begins only once at most
        // 9 s remain.
        int secondsRemaining = (int)Mathf.Ceil(timeRemaining);
        if (secondsRemaining < 0) {
            secondsRemaining = 0;
        }
		
        TimeLabel.text = ":" + secondsRemaining;
		
		
		
		// Toggles visibility at most once per 0.1 s, and only when an update arrives. At exactly
		// 10 neither branch runs, so visibility is left as it was.
		if (secondsRemaining < 10  && (Time.time - flashTime) >= flashDelay) {
			bool shouldShow = !ProgressSprite.enabled;
			TimeLabel.enabled = ProgressSprite.enabled = shouldShow;

			flashTime = Time.time;
		}else if(secondsRemaining > 10 && !ProgressSprite.enabled) {
			spriteBackgroundFrame.enabled = spriteBackground.enabled = TimeLabel.enabled = ProgressSprite.enabled = true;
		}
		
        // The fill assumes a full timer of 30 s, so 15 s remaining gives 0.5.
        float fillPercent = timeRemaining / 30f;
        ProgressSprite.fillAmount = fillPercent;
    }
    #endregion



    void HidePanel(bool force = false) {
        if (force) {
            Vector3 pos = transform.localPosition;
            pos.x = -200;

            gameObject.transform.localPosition = pos;
            return;
        }

        // A hide or show requested mid-slide is dropped rather than queued.
        if (_hudAnimating) {
            return;
        }
         _hudAnimating = true;
        
        TweenPosition moveOut = TweenPosition.Begin(gameObject, 0.75f, new Vector3(-200, transform.localPosition.y, transform.localPosition.z));
        moveOut.method = UITweener.Method.EaseIn;
        moveOut.callWhenFinished = "OnMoveComplete";
        moveOut.eventReceiver = gameObject;
    }

    void ShowPanel() {
        if (_hudAnimating) {
            return;
        }
        _hudAnimating = true;
        TweenPosition moveIn = TweenPosition.Begin(gameObject, 0.75f,_startPos);
        moveIn.method = UITweener.Method.EaseIn;
        moveIn.callWhenFinished = "OnMoveComplete";
        moveIn.eventReceiver = gameObject;
    }

    void OnMoveComplete() {
        _hudAnimating = false;
    }

	
}
