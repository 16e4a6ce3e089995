using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Steps through SceneList panels by fading a show target in and a hide target out each frame.
/// Fading a screen out leads to the next screen when that screen has AutoDisplay set.
/// </summary>
public class TutorialDirector : MonoBehaviour
  {
  // This is a composite list of our Scenes
  public List<UIPanel> SceneList;

  // The animation controller found on the object we're running animations on
  private TutorialScreen _currentScreen;

  // Current Target represents the object we're running animations on
  private UIPanelAlpha _currentTarget;
  private UIPanelAlpha _showTarget;
  private UIPanelAlpha _hideTarget;

  // The index in our composite list that our current screen exists at
  private int _sceneIndex;
  private float _sceneTimer;

  private bool _chopperShown;
  private float _fadeTime = 0.75f;
  private bool _playTutorial = true;

  void OnEnable()
    {
    PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;

    LevelManager.OnLevelReady += OnLevelReady;

    Gesture.onSwipeE += OnGestureSwipeEnd;
    }

  void OnDisable()
    {
    Gesture.onSwipeE -= OnGestureSwipeEnd;

    PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;

    LevelManager.OnLevelReady -= OnLevelReady;
    }

  void Start()
    {
    _playTutorial = Globals.optionManager.IsOptionEnabled("setting_tutorial");


    // To start every scene is hidden
    HideAllScenes();
    }
  void Update()
    {
    if(_showTarget)
      {

      if (_showTarget.gameObject.name.Contains("Token"))
        {
        Debug.Log("_showTarget == Token: " + _showTarget.gameObject.name + ", alpha: " + _showTarget.alpha.ToString("f2"));
        }

        // Fades in over _fadeTime seconds; alpha keeps climbing past 1 while the target is held.
        _showTarget.alpha += Time.deltaTime / _fadeTime;

      // If we are displaying a screen we have to see if we are auto-dismissing and count down until we dismiss
      if (_showTarget.alpha >= 1.0f && _currentScreen.AutoDismiss)
        {
        // The countdown starts only once the screen is fully visible.
        _sceneTimer += Time.deltaTime;

        if (_sceneTimer >= _currentScreen.DisplayTime)
          FadeCurrentScreen();
        }
      }

    if (_hideTarget)
      {
      _hideTarget.alpha -= Time.deltaTime / _fadeTime;

      if (_hideTarget.alpha <= 0)
        {
        // Everything goes dark before the next screen, so only one screen is ever visible.
        HideAllScenes();
        DisplayNextScreen();
        }
      }
    }

  void OnLevelReady()
    {
    if (_playTutorial == true)
      {
      FadeInNextScene();

      // Set the flag so it doesn't get played again
      Globals.optionManager.SetOptionValue("setting_tutorial", false);
      }
    }

  void OnGestureSwipeEnd(SwipeInfo sw)
    {
    // If we swipe during scene 0 we want to advance immediately
    if (_playTutorial == true && _sceneIndex == 0)
      FadeCurrentScreen();
    }
  void OnVehicleSwitched(GameObject activeVehicle)
    {
    // Display the Chopper once, and only when the tutorial plays
    if (_chopperShown == true || _playTutorial == false)
      return;

    // Stop the tutorial until this screen is shown
    if (Globals.playerStateRedux.currentVehicle == Globals.playerStateRedux.airVehicle)
      {
      DisplayScene(4);
      _chopperShown = true;
      }
    }
  // Fade the current screen out and go dark before the next one shows
  private void FadeCurrentScreen()
    {
    // Dropping the show target stops the fade-in and the auto-dismiss timer.
    _showTarget                     = null;
    _hideTarget                     = _currentScreen.GetComponent<UIPanelAlpha>();
    }

  public void DisplayScene( int index )
    {
    // When a screen is visible it fades out first; the requested index is marked to auto-display
    // so DisplayNextScreen picks it up afterward.
    if (_showTarget != null)
      {
      FadeCurrentScreen();

      // DisplayNextScreen moves on to _sceneIndex + 1, so the index is set one short of the
      // requested screen.
      _sceneIndex = index - 1;
      TutorialScreen ts = SceneList[index].GetComponent<TutorialScreen>();
      ts.AutoDisplay = true;
      return;
      }

    _sceneIndex                     = index;
    _sceneTimer                     = 0;
    _hideTarget                     = null;

    TutorialScreen tutorial         = SceneList[_sceneIndex].GetComponent<TutorialScreen>();
    _showTarget                     = tutorial.gameObject.GetComponent<UIPanelAlpha>();
    _currentScreen                  = tutorial;
    }

  private void DisplayNextScreen()
    {
    // On the last screen the hide target stays set, so Update keeps fading and hiding each frame.
    if (_sceneIndex + 1 >= SceneList.Count)
      return;


    // Display the next screen automatically without waiting on a touch
    TutorialScreen tutorial         = SceneList[_sceneIndex + 1].GetComponent<TutorialScreen>();
    _hideTarget                     = null;

    // A screen without AutoDisplay stops the chain here until DisplayScene is called.
    if (tutorial.AutoDisplay == false)
      return;

    _sceneIndex++;
    _sceneTimer                       = 0;

    _showTarget                       = tutorial.gameObject.GetComponent<UIPanelAlpha>();
    _currentScreen                    = tutorial;
    }
  /// <summary>
  /// Shows the screen at the current index without moving the index forward.
  /// </summary>
  private void FadeInNextScene()
    {
    _hideTarget                     = null;


    if (_sceneIndex >= SceneList.Count)
      return;

    _showTarget                     = SceneList[_sceneIndex].gameObject.GetComponent<UIPanelAlpha>();
    _currentTarget                  = _showTarget;
    _currentScreen                  = _currentTarget.GetComponent<TutorialScreen>();
    }

  // Hides all the scenes
  private void HideAllScenes()
    {
    foreach (UIPanel go in SceneList)
      {
      UIPanelAlpha panelAlpha       = go.gameObject.GetComponent<UIPanelAlpha>();
      panelAlpha.alpha              = 0;
      }
    }
  }
