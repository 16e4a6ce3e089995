/*
 * Drives the HUD pause button. Clicking it opens the Pause menu through MenuManager_R, pauses the
 * game and disables the button. The button listens to pause, resume, game-over and restart events:
 * it slides to local x = -200 on pause or game over, and back to the position it had when enabled
 * on resume or restart.
 */
using UnityEngine;

public class PauseGameAction : MonoBehaviour 
{
	public MenuManager_R	Manager;
	private Vector3 _startPos;
	private bool _hudAnimating=false;
	private float _animateTime=0.25f;
	
	private void OnEnable()
	{
		// The resting position is captured on every enable, so ShowPanel returns the button to
		// wherever it sat when it was last enabled.
		_startPos=transform.localPosition;
		
		PlayerStateRedux.OnGamePaused+= new PlayerStateRedux.GamePausedHandler(OnGamePaused);
        PlayerStateRedux.OnGameResumed += new PlayerStateRedux.GameResumeHandler(OnGameResumed);

        PlayerStateRedux.OnGameOver += new PlayerStateRedux.GameOverHandler(OnGameOver);
        LevelManager.OnLevelRestart += new LevelManager.LevelRestartEvent(OnLevelRestart);
	}
	
	private void OnDisable()
	{
		// Removing a freshly created delegate works because delegates compare equal by target and
		// method.
		PlayerStateRedux.OnGamePaused-= new PlayerStateRedux.GamePausedHandler(OnGamePaused);
        PlayerStateRedux.OnGameResumed -= new PlayerStateRedux.GameResumeHandler(OnGameResumed);

        PlayerStateRedux.OnGameOver -= new PlayerStateRedux.GameOverHandler(OnGameOver);
        LevelManager.OnLevelRestart -= new LevelManager.LevelRestartEvent(OnLevelRestart);
	}
	
	public void OnClick()
	{
		Manager.DisplayInGameMenu(MenuManager_R.MenuPanel.Pause);
		
		Globals.playerStateRedux.PauseGame();
		
		UIButton btn=GetComponent<UIButton>();
		
		if (btn)
        {
            btn.isEnabled = false;			
		}
	}
	
    private void OnGamePaused()
    {
        HidePanel(false);
    }

    private void OnGameResumed()
    {
        ShowPanel();
    }

    private void OnGameOver()
    {
        HidePanel(false);
    }

	private void OnLevelRestart()
	{
        ShowPanel();
	}
	
	private void HidePanel(bool force=false)
	{	
		// With force, the button jumps straight to x = -200 with no tween and leaves the button
		// state and _hudAnimating untouched.
		if (force)
		{
			Vector3 pos=transform.localPosition;
			pos.x=-200.0f;
			this.gameObject.transform.localPosition=pos;
			return;
		}
		
		// While a slide runs, further hide or show requests are dropped, not queued;
		// OnMoveComplete clears the flag when the tween ends.
		if (_hudAnimating)
		{
			return;
		}
	
		_hudAnimating=true;
		TweenPosition tw=TweenPosition.Begin(this.gameObject, _animateTime, new Vector3(-200.0f, transform.localPosition.y, transform.localPosition.z));
		tw.method=UITweener.Method.EaseOut;
		tw.callWhenFinished="OnMoveComplete";
		tw.eventReceiver=this.gameObject;
		
		UIButton btn=GetComponent<UIButton>();
        if (btn)
        {
            btn.isEnabled = false;
        }
	}
	
	private void ShowPanel()
	{
		if (_hudAnimating)
		{
			return;
		}
		
		_hudAnimating=true;
		TweenPosition tw=TweenPosition.Begin(this.gameObject, _animateTime, _startPos);
		tw.method=UITweener.Method.EaseIn;
		tw.callWhenFinished="OnMoveComplete";
		tw.eventReceiver=this.gameObject;
		
		UIButton btn=GetComponent<UIButton>();
        if (btn)
        {
            btn.isEnabled = true;
        }
	}
	
	private void OnMoveComplete()
	{
		_hudAnimating=false;
	}
}
