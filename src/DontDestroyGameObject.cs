using UnityEngine;

public class DontDestroyGameObject : MonoBehaviour {

	
	/// <summary>
	/// Only an enabled component keeps its GameObject across scene loads.
	/// </summary>
	void Awake() {
		if(enabled) {
			DontDestroyOnLoad (gameObject);
		}
    }
    // Use this for initialization
    void Start () {
	
	}
	

}// end class
