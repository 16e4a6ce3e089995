/*
 * Plays the tutorial screens once, while the setting_tutorial option is on. On level ready it
 * fades screen 0 in and waits for a swipe, then ShowRemainingTutorialScreens fades each screen out
 * and the next one in, up to index 3. Once that start has run, a vehicle switch stops the
 * sequence; ShowAirTutorial shows screen 4 if the air vehicle is active, then resumes from
 * screenIndex. HideAll parks screens at x 1024, and FadeScreen moves them back to x 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialMgr : MonoBehaviour
  {
  public List<UIPanelAlpha> tutorialScreens;
  private int screenIndex;

  /// <summary>
  /// Set when ShowStartingTutorial begins and cleared once screen 4 has been shown.
  /// </summary>
  private bool showAirTutorial;
  private bool receivedTutorialSwipe;

  private float showDuration = 2.0f;
  private float fadeDuration = 0.75f;

  private bool showTutorial = true;

  void OnEnable()
    {
    LevelManager.OnLevelReady += OnLevelReady;
    Gesture.onSwipeE += OnGestureSwipeEnd;
    PlayerStateRedux.OnVehicleSwitched += OnVehicleSwitched;
    }

  void OnDisable()
    {
    LevelManager.OnLevelReady -= OnLevelReady;
    Gesture.onSwipeE -= OnGestureSwipeEnd;
    PlayerStateRedux.OnVehicleSwitched -= OnVehicleSwitched;
    }

  void Start()
    {
    showTutorial = Globals.optionManager.IsOptionEnabled("setting_tutorial");
    HideAll();
    }


  // ----------------------
  // event processing

  void OnLevelReady()
    {
    // Stops sequences left from an earlier level start, and hides their screens, before a new one
    // begins.
    StopAllCoroutines();
    HideAll();

    if (showTutorial)
      {
      // Cleared here and in the saved option, so later level starts skip the tutorial.
      showTutorial = false;
      Globals.optionManager.SetOptionValue("setting_tutorial", false);
      StartCoroutine(ShowStartingTutorial());
      }
    }

  void OnGestureSwipeEnd(SwipeInfo sw)
    {
    // Only a swipe while screen 0 is current lets ShowStartingTutorial continue.
    if (screenIndex == 0)
      {
      receivedTutorialSwipe = true;
      }
    }

  void OnVehicleSwitched( GameObject activeVehicle )
    {
    if (showAirTutorial == false)
      return;

    StopAllCoroutines();
    StartCoroutine(ShowAirTutorial());
    }

  // ----------------------
  // animation control

  private IEnumerator ShowStartingTutorial()
    {
    showAirTutorial = true;
    screenIndex = 0;

    yield return StartCoroutine(FadeScreen(tutorialScreens[0], 0.0f, 1.0f, fadeDuration));

    // Polls once per frame until the swipe flag is set.
    while (receivedTutorialSwipe == false)
      {
      yield return new WaitForEndOfFrame();
      }

    StartCoroutine(ShowRemainingTutorialScreens());
    }

  private IEnumerator ShowRemainingTutorialScreens()
    {
    // With screenIndex already at Count - 2, there is nothing left to step through. Example: five
    // screens give a bound of 3, so from screenIndex 0 the loop fades 0 out and 1 in, then 1 to 2,
    // then 2 to 3, and finally fades 3 out.
    if (screenIndex == tutorialScreens.Count - 2)
      {
      yield break;
      }

    int i = screenIndex;
    while (i < tutorialScreens.Count - 2)
      {
      int previousScreenIndex = Mathf.Clamp(screenIndex, 0, tutorialScreens.Count - 1);

      yield return new WaitForEndOfFrame();
      yield return StartCoroutine(FadeScreen(tutorialScreens[previousScreenIndex], tutorialScreens[previousScreenIndex].alpha, 0f, fadeDuration));

      if (screenIndex == 3)
        {
        // Deactivating this object also stops the coroutines running on it, so the sequence ends
        // here.
        gameObject.SetActiveRecursively(false);
        }

      yield return new WaitForEndOfFrame();
      // The clamp keeps the stepped screens within 0 to 3; index 4 is shown only by
      // ShowAirTutorial.
      yield return StartCoroutine(FadeScreen(tutorialScreens[Mathf.Clamp(screenIndex + 1, 0, 3)], 0f, 1f, fadeDuration));

      screenIndex++;
      screenIndex = Mathf.Clamp(screenIndex, 0, 3);

      yield return new WaitForSeconds(showDuration);

      i++;
      }

    yield return StartCoroutine(FadeScreen(tutorialScreens[3], 1f, 0f, fadeDuration));
    }

  private IEnumerator ShowAirTutorial()
    {
    float alpha = tutorialScreens[screenIndex].alpha;
    HideAll();

    if (Globals.playerStateRedux.currentVehicle == Globals.playerStateRedux.airVehicle)
      {
      showAirTutorial = false;
      // Fades from the alpha it had before HideAll so a half-faded screen does not jump.
      yield return StartCoroutine(FadeScreen(tutorialScreens[screenIndex], alpha, 0f, fadeDuration));
      yield return StartCoroutine(FadeScreen(tutorialScreens[4], 0f, 1f, fadeDuration));
      yield return new WaitForSeconds(showDuration);
      yield return StartCoroutine(FadeScreen(tutorialScreens[4], 1f, 0f, fadeDuration));
      }

    // resume
    StopAllCoroutines();
    StartCoroutine(ShowRemainingTutorialScreens());
    yield return true;
    }

  private void HideAll()
    {
    foreach (UIPanelAlpha screen in tutorialScreens)
      {
      screen.alpha = 0;
      screen.transform.localPosition = new Vector3(1024, screen.transform.localPosition.y, screen.transform.localPosition.z);
      }
    }

  private IEnumerator FadeScreen(UIPanelAlpha someScreen, float startValue, float endValue, float duration)
    {
    float t = 0;
    while ( t < duration )
      {
      someScreen.transform.localPosition = new Vector3(0, someScreen.transform.localPosition.y, someScreen.transform.localPosition.z);
      someScreen.alpha = Mathf.Lerp(startValue, endValue, t / duration);
      yield return new WaitForEndOfFrame();
      t += Time.deltaTime;
      }
    // The loop's last step lands short of or beyond duration, so the exact end value is written
    // here.
    someScreen.alpha = endValue;

    yield return true;
    }
  }
