/*
 * Slides NGUI menu panels in from an off-screen point above the view and back out to it, and
 * remembers one current and one previous panel for GoBack. SwapPanels sets isSwapping, and the
 * tween started by DisplayPanel or HidePanel calls SetIsSwappingFalse when it finishes, so further
 * swaps are ignored until then. In-game menus go through DisplayInGameMenu, which stores the
 * wanted MenuPanel for OnFadeComplete to pick. HideGameMenus fades the overlay and slides out each
 * visible in-game panel. Hidden panels are deactivated after their slide, using a real-time wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuManager_R : MonoBehaviour 
{
	public GameObject 	MenuOverlay;
	public GameObject 	HomeMenu;
	public GameObject 	PauseMenu;
	public GameObject 	GameOverMenu;
	public GameObject 	Countdown;
	public GameObject 	DebugDisplay;
	public GameObject 	TutorialMgrGO;
	public GameObject 	OptionsGO;
	public GameObject 	ShareGO;
	public AudioClip 	audioClip;
	public bool			isMainMenu;
	
	private UIPanel   _showTarget=null;
	private UIPanel   _hideTarget=null;
	/// <summary>
	/// Set only by SwapPanels; GoBack hides _currentMenu and redisplays _lastMenu without updating
	/// either, so repeated GoBack calls act on the same pair.
	/// </summary>
	private UIPanel   _currentMenu=null;
	private UIPanel   _lastMenu=null;
	
	public bool isSwapping=false;
		
	public float ShowSpeed=1.0f;
	public float HideSpeed=1.0f;

	public float volume=1.0f;
	public float pitch=1.0f;

	/// <summary>
	/// Raised by DisplayPanel with isShowing true, just after a panel is activated and before it
	/// starts sliding; StatsScreen listens to it to refresh.
	/// </summary>
	public static event MenuSwapHandler OnMenuSwap;
	public delegate void MenuSwapHandler(GameObject menu, bool isShowing);
	
	/// <summary>
	/// Panels slide in from local y = 1500 to (0, 0) and slide out back to y = 1500, and each keeps
	/// its own z.
	/// </summary>
	private Vector3   _staging 		= new Vector3(0, 1500.0f, 0);
	private Vector3   _exit    		= new Vector3(0, 1500.0f, 0);
	
	/// <summary>
	/// Length in seconds of every slide and overlay fade, and of the delay before a hidden panel is
	/// deactivated.
	/// </summary>
	private float 	  _bgFadeTime	= 0.75f;
	
	public enum MenuPanel
	{
		Pause,
		GameOver,
		DebugDisplay
	}
	
	void Start()
	{
		// Registration happens only when Globals.Instance exists. The first manager flagged
		// isMainMenu becomes the main menu manager and shows HomeMenu; any other manager becomes
		// Globals.menuManager.
		if (Globals.Instance)
		{
			if (!Globals.mainMenuMgr && isMainMenu)
			{
				Globals.mainMenuMgr=this;
				
				ShowMainMenu();
			}
			else
			{
				Globals.menuManager=this;
			}
		}
	}

	public void SwapPanels(UIPanel showTarget, UIPanel hideTarget, bool asOverlay=false)
	{	
		// A second swap requested while a tween is still running is dropped, not queued.
		if (isSwapping)
		{
			return;
		}
		
		isSwapping=true;
		
		if (showTarget)
		{
			DisplayPanel(showTarget.gameObject);
			
			Dictionary<string, string> parms=new Dictionary<string, string>();
			parms.Add("menuName", showTarget.gameObject.name);
			FlurryBinding.logEventWithParameters("SwapMenu", parms, false);
			
			_currentMenu=showTarget;
		}
	
		if (hideTarget)
		{
			HidePanel(hideTarget.gameObject);
			
			_lastMenu=hideTarget;
		}
	}
	
	public void GoBack()
	{
		if (_currentMenu!=null)
		{
			HidePanel(_currentMenu.gameObject);
		}
		
		if (_lastMenu!=null)
		{
			DisplayPanel(_lastMenu.gameObject);
		}
	}
	
	private void DisplayPanel(GameObject panel)
	{
		if (panel==null)
		{
			return;
		}
		
		if (!panel.active)
		{
			panel.SetActiveRecursively(true);
		}
		
		if (OnMenuSwap!=null)
		{
			OnMenuSwap(panel, true);
		}
		panel.transform.localPosition=new Vector3(_staging.x, _staging.y, panel.transform.localPosition.z);
		TweenPosition tw=TweenPosition.Begin(panel, _bgFadeTime, new Vector3(0f,0f,panel.transform.localPosition.z) );
		tw.method=UITweener.Method.EaseIn;
		
		// Only swaps started by SwapPanels hook the finish callback; GoBack and the in-game menus
		// leave isSwapping untouched.
		if (isSwapping)
		{
			tw.eventReceiver=this.gameObject;
			tw.callWhenFinished="SetIsSwappingFalse";
		}
	}
	
	private void SetIsSwappingFalse()
	{
		isSwapping=false;
	}
	
	private void HidePanel(GameObject panel)
	{		
		TweenPosition tw=TweenPosition.Begin(panel, _bgFadeTime, new Vector3(_exit.x, _exit.y, panel.transform.localPosition.z) );
		tw.method=UITweener.Method.EaseOut;
		
		if (isSwapping)
		{
			tw.eventReceiver=this.gameObject;
			tw.callWhenFinished="SetIsSwappingFalse";
		}
		
		// The hide sound plays only while this component is enabled.
		if (this.enabled)
		{
			NGUITools.PlaySound(audioClip, volume, pitch);
		}

		StartCoroutine(DisableOnDelay(panel, _bgFadeTime));
	}

	/// <summary>
	/// Waits in real time, so a hidden panel is still deactivated while Time.timeScale is zero.
	/// </summary>
	private IEnumerator DisableOnDelay(GameObject go, float delay)
	{
		yield return StartCoroutine(WaitForRealTimeSeconds(delay));
		
		go.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Time.realtimeSinceStartup ignores Time.timeScale. The loop yields every frame until duration
	/// has passed; for example, a 0.75 s wait started at 10.0 ends once the clock reaches 10.75.
	/// </summary>
	private IEnumerator WaitForRealTimeSeconds(float duration)
	{
		float started = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < started + duration)
		{
			yield return false;
		}
		
		yield return true;
	}

	/// <summary>
	/// Both parameters are ignored, and the panel is shown at once through OnFadeComplete.
	/// </summary>
	private void DisplayMenuBG(bool force=false, bool useOnComplete=true)
	{
		OnFadeComplete();
	}
	
	private void OnFadeComplete()
	{
		// Reads _targetPanel, so DisplayInGameMenu must set it before calling DisplayMenuBG.
		if (_targetPanel==MenuPanel.Pause)
		{
			DisplayPanel(PauseMenu);
		}
		else if (_targetPanel==MenuPanel.GameOver)
		{
			DisplayPanel(GameOverMenu);
		}
		else if (_targetPanel==MenuPanel.DebugDisplay)
		{
			DisplayPanel(DebugDisplay);
		}
	}
	
	private void HideMenuBG(bool force=false)
	{
		if (MenuOverlay==null)
		{
			return;
		}
		
		UISprite olay=null;
		
		// With force, the overlay turns transparent at once and stays in place; otherwise it fades
		// out and OnBGHideComplete then moves it off screen.
		if (force)
		{
			olay=MenuOverlay.GetComponent<UISprite>();
			olay.alpha=0.0f;
			return;
		}
		
		TweenColor tc=TweenColor.Begin(MenuOverlay, _bgFadeTime, new Color(1.0f, 1.0f, 1.0f, 0.0f));
		tc.method=UITweener.Method.BounceOut;
		tc.callWhenFinished="OnBGHideComplete";
		tc.eventReceiver=this.gameObject;
	}
	
	private void OnBGHideComplete()
	{
		if (MenuOverlay==null)
		{
				return;
		}
		
		UISprite olay=MenuOverlay.GetComponent<UISprite>();
		olay.alpha=0.0f;
		
		olay.transform.localPosition=new Vector3(_exit.x, _exit.y, olay.transform.localPosition.z);
	}
	
	private MenuPanel _targetPanel;

	public void DisplayInGameMenu(MenuPanel targetPanel)
	{
		_targetPanel=targetPanel;
		
		DisplayMenuBG(false, true);
	}
	
	public void HideGameMenus()
	{
		HideMenuBG(false);
		
		if (PauseMenu!=null)
		{
			// A panel with a negative world x counts as already out of view and is skipped; the
			// debug display is checked by its active flag instead.
			if (PauseMenu.transform.position.x>=0.0f)
			{
				HidePanel(PauseMenu);	
			}
		}
		
		if (GameOverMenu!=null)
		{
			if (GameOverMenu.transform.position.x>=0.0f)
			{
				HidePanel(GameOverMenu);
			}
		}
		
		if (DebugDisplay!=null && DebugDisplay.active)
		{
			HidePanel(DebugDisplay);
		}
	}
	
	public void ShowMainMenu()
	{
		DisplayPanel(HomeMenu);
	}
}
