/*
 * Waits LoadDelay seconds after becoming active, then starts loading TargetScene asynchronously
 * once. It deactivates its parent's hierarchy when LevelManager reports the level is about to be
 * ready.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameLoader : MonoBehaviour {
	public int TargetScene = 2;
	public float LoadDelay = 2.0f;
	private float _loadDelayTimer;
	private bool _loadStarted;
	private AsyncOperation AO;
	
	//Attaching all events we need
	void OnEnable(){
		LevelManager.OnPreLevelReady += OnPreLevelReady;
		LevelManager.OnLevelReady += OnLevelReady;
	}
	
	void OnDisable(){
		LevelManager.OnPreLevelReady -= OnPreLevelReady;
		LevelManager.OnLevelReady -= OnLevelReady;
	}
	
	
	
	
	/// <summary>
	/// Contains no yield, so it is an ordinary method, and calling it directly from Update starts
	/// the load immediately.
	/// </summary>
	IEnumerator LoadOperation() {
		_loadStarted = true;
		AO = Application.LoadLevelAsync(TargetScene);
		return null;
    }
	
	void Update(){
		if(_loadDelayTimer > LoadDelay && !_loadStarted){
			LoadOperation();
		}else if(!_loadStarted){
			_loadDelayTimer += Time.deltaTime;
		}
		
		if (AO != null) {
        }
	}
	
	void OnPreLevelReady() {
		transform.parent.gameObject.SetActiveRecursively(false);
    }

    void OnLevelReady() {
    }
}
