/*
 * Button that loads the scene at sceneIndex, and starts or stops musicPlayer to follow the
 * setting_music option while enabled.
 */
using UnityEngine;

public class SceneLauncher : MonoBehaviour
  {
  public int sceneIndex;
  public AudioSource musicPlayer;

  void OnEnable()
    {
    OptionManager.OnOptionChanged += OnOptionChanged;
    }

  void OnDisable()
    {
    OptionManager.OnOptionChanged -= OnOptionChanged;
    }

  void Awake()
    {
    // Applies the stored music setting once in Awake; later changes come through the
    // OnOptionChanged event.
    OnOptionChanged("setting_music", Globals.optionManager.IsOptionEnabled("setting_music"));
    }

  // OPTION: Music
  void OnOptionChanged(string optionKey, bool newValue)
    {
    if (optionKey != "setting_music")
      return;

    if (newValue == false)
      musicPlayer.Stop();
    else if (!musicPlayer.isPlaying)
      musicPlayer.Play();
    }
  void OnClick()
    {
    musicPlayer.Stop();
    Application.LoadLevel(sceneIndex);
    }
  }
