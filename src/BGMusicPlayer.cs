/*
 * Keeps the attached AudioSource's music in step with game events and the music setting.
 * Level-ready and resume events read the stored setting_music preference; game over and pause stop
 * playback; a change to setting_music starts or stops playback directly. Subscriptions are added
 * in OnEnable and removed in OnDisable, so a disabled player gets no events.
 */
using UnityEngine;

/**
 * Plays music from an AudioSource determined by user option
 */
[RequireComponent(typeof(AudioSource))]
public class BGMusicPlayer : MonoBehaviour {

//-------------------------------
// Monobehaviours
//-------------------------------	
	void OnEnable ()
	{
		LevelManager.OnLevelReady			+= OnLevelReady;
		OptionManager.OnOptionChanged		+= OnOptionChanged;
		PlayerStateRedux.OnGameOver     	+= OnGameOver;
		PlayerStateRedux.OnGamePaused		+= OnGamePaused;
		PlayerStateRedux.OnGameResumed		+= OnGameResumed;
	}
	
	void OnDisable ()
	{
		LevelManager.OnLevelReady			-= OnLevelReady;
		OptionManager.OnOptionChanged		-= OnOptionChanged;
		PlayerStateRedux.OnGameOver			-= OnGameOver;
		PlayerStateRedux.OnGamePaused		-= OnGamePaused;
		PlayerStateRedux.OnGameResumed		-= OnGameResumed;
	}
//-------------------------------
// Events
//-------------------------------	
	void OnGameOver ()	
	{
		if(audio.isPlaying) audio.Stop();
	}
	
	void OnGamePaused()
	{
		if(audio.isPlaying) audio.Stop();
	}
	
	void OnGameResumed()
	{
		PlayOrStop();
	}
	
	void OnOptionChanged( string optionKey, bool newValue )
	{
		switch(optionKey)
		{
			case "setting_music":
				if(!newValue)
				{
					audio.Stop();
					break;
				}
				if(!audio.isPlaying) audio.Play();
				break;
			default:
				break;
		}
	}
	
	void OnLevelReady()
	{
		PlayOrStop();
	}

//-------------------------------
// PRIVATE
//-------------------------------
	void PlayOrStop()
	{
		// A missing key reads as 0, so music stays off until the preference is stored as 1.
		int musicPref = PlayerPrefs.GetInt("setting_music");
		if(musicPref == 1) audio.Play();
		else audio.Stop();
	}
}
