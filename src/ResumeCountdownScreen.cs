/*
 * Plays a three-step resume countdown on a full-screen overlay, timed with the real-time clock so
 * it runs while the game is frozen. StartCountdown is a coroutine: it activates the screen, raises
 * OnCountdownStart, stores the given callback as OnCountdownEnd, then fades in sprite3, sprite2
 * and sprite1 one real second apart. OnFadeComplete fades everything out over 0.75 s. The
 * overlay's tween then calls OnFadeAllComplete, which restores Time.timeScale, moves the screen
 * off view, invokes the callback and deactivates the object. A full run takes about 3.75 s.
 */
using UnityEngine;
using System.Collections;

public class ResumeCountdownScreen : MonoBehaviour 
{
	public UILabel titleSprite;
	public UILabel sprite1, sprite2, sprite3;
	public UISprite overlaySprite;

    public static event CountdownStartHandler OnCountdownStart;
	public static event CountdownEndHandler OnCountdownEnd;

	public delegate void CountdownEndHandler();
    public delegate void CountdownStartHandler();

	public IEnumerator StartCountdown(CountdownEndHandler callback)
	{
		if (!gameObject.active)
		{
			gameObject.SetActiveRecursively(true);	
		}

        if (OnCountdownStart != null)
        {
            OnCountdownStart();
        }

		// Assigning replaces any handlers already on the static event, so only the latest caller's
		// callback runs.
		OnCountdownEnd=callback;		

		titleSprite.alpha=1.0f;
		overlaySprite.alpha=1.0f;
		sprite1.alpha=0.0f;
		sprite2.alpha=0.0f;
		sprite3.alpha=0.0f;		
		
		transform.localPosition=new Vector3(0.0f, 0.0f, transform.localPosition.z);
		
		float duration=1.0f;
		float timeStamp=Time.realtimeSinceStartup + duration;
		
		DoColorFade(sprite3.gameObject, duration);		
		timeStamp=Time.realtimeSinceStartup + duration;
		// Waits one frame at a time on realtimeSinceStartup, which Time.timeScale does not slow.
		while (Time.realtimeSinceStartup < timeStamp)
		{
			yield return false;
		}
		DoColorFade(sprite2.gameObject, duration);
		timeStamp=Time.realtimeSinceStartup + duration;
		while (Time.realtimeSinceStartup < timeStamp)
		{
			yield return false;
		}
		DoColorFade(sprite1.gameObject, duration);
		timeStamp=Time.realtimeSinceStartup + duration;
		while (Time.realtimeSinceStartup < timeStamp)
		{
			yield return false;
		}

		OnFadeComplete();
	}
	
	private void DoColorFade(GameObject someGo, float duration)
	{
		TweenColor tc=TweenColor.Begin(someGo, duration, new Color(1.0f, 1.0f, 1.0f, 1.0f));
		tc.method=UITweener.Method.EaseIn;
	}
	
	private void OnFadeComplete()
	{
		TweenColor tc=TweenColor.Begin(titleSprite.gameObject, 0.75f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		TweenColor tc1=TweenColor.Begin(sprite1.gameObject, 0.75f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		TweenColor tc2=TweenColor.Begin(sprite2.gameObject, 0.75f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		TweenColor tc3=TweenColor.Begin(sprite3.gameObject, 0.75f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		
		TweenColor tc4=TweenColor.Begin(overlaySprite.gameObject, 0.75f, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		tc4.method=UITweener.Method.EaseIn;
		// Only the overlay tween reports completion; the other four fades share its 0.75 s
		// duration.
		tc4.eventReceiver=this.gameObject;
		tc4.callWhenFinished="OnFadeAllComplete";
	}
	
	private void OnFadeAllComplete()
	{	
		Time.timeScale=1.0f;
		gameObject.transform.localPosition=new Vector3(-2000.0f, -2000.0f, gameObject.transform.localPosition.z);
		
		if (OnCountdownEnd!=null)
		{
			OnCountdownEnd();	
		}
		
		gameObject.SetActiveRecursively(false);
	}
}
