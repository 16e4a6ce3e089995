/*
 * Shows a "+N" label briefly whenever the player state reports bonus points. The handler writes
 * the text and restarts a coroutine that hides the label for 0.1 s, shows it for 0.5 s, then hides
 * it again.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic;

public class BonusPointHandler : MonoBehaviour {
	private UILabel _bonusPointLabel;
	private bool isShowing = false;
	private float _scaleSpeed = 12;


	void OnEnable() {
		PlayerStateRedux.OnBonusPointsAwarded += OnBonusPointsAwarded;
	}
	
    void OnDisable() {
        PlayerStateRedux.OnBonusPointsAwarded -= OnBonusPointsAwarded;
    }
	
	
	void OnBonusPointsAwarded(int points){
		_bonusPointLabel.text = "+" + points;
		
		// A newer award cancels the running blink and starts it over, so the latest value gets the
		// full 0.5 s on screen.
		if (isShowing == true) { 
			StopCoroutine("ShowBonusPoint");
		}
        
		StartCoroutine("ShowBonusPoint");
        
	}
	

	void Start () {
		_bonusPointLabel = GetComponent<UILabel>();
	}


    IEnumerator ShowBonusPoint() {
        isShowing = true;
        _bonusPointLabel.alpha = 0;
        yield return new WaitForSeconds(0.1f);
        _bonusPointLabel.alpha = 1;
        yield return new WaitForSeconds(0.5f);
        _bonusPointLabel.alpha = 0;
        isShowing = false;
    }




    void HideBonusPoint() {
        TweenScale shrink = TweenScale.Begin(_bonusPointLabel.gameObject, _scaleSpeed, Vector3.one);
        shrink.method = UITweener.Method.BounceOut;
        shrink.callWhenFinished = "OnHideComplete";
        shrink.eventReceiver = gameObject;
    }

    void OnShowComplete() {
        HideBonusPoint();
    }

    void OnHideComplete() {
        _bonusPointLabel.alpha = 0;
    }

	
}
