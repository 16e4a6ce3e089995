/*
 * Chooses an HD or SD variant of each listed UI atlas and font by screen size. It points each
 * listed asset's replacement at the variant loaded from Resources, then broadcasts
 * MakePixelPerfect so widgets are resized against the new assets. All of the work happens once, in
 * Awake.
 */
using UnityEngine;
using System.Collections.Generic;


public class AtlasManager : MonoBehaviour{
	public List<UIAtlas> AtlasReferences;
	public List<UIFont> FontReferences;
	public bool showDebugInfo;
	
	void Awake () {
		// Awake runs even when the component is disabled, so this check is what lets a disabled
		// manager skip the swap.
		if(!enabled)
			return;
		
		//get our screen resolution.
		string deviceSizedRep = string.Empty;
		if(showDebugInfo){
			Debug.Log("screenSize: " +  Screen.currentResolution.width.ToString() + " x " + Screen.currentResolution.height.ToString());
			Debug.Log("screenSize: " +  Screen.width.ToString() + " x " + Screen.height.ToString());
		}
		// Only a strictly larger side selects HD: 1280 x 720 gives 1280 > 1200 and "_HD", while
		// 1200 x 800 gives "_SD".
		if(Mathf.Max(Screen.width, Screen.height) > 1200){
			deviceSizedRep = "_HD";
		}else{
			deviceSizedRep = "_SD";
		}
		
		//swap out atlases
		for(int i = 0; i < AtlasReferences.Count; i++){
			UIAtlas tempGoRef = AtlasReferences[i];
			
			// Looks up GUI/Atlas/<name><suffix>, so an entry named Main on an HD screen loads
			// GUI/Atlas/Main_HD. When nothing loads, the entry keeps its current replacement and a
			// message is logged even with debug output off.
			UIAtlas replacement = Resources.Load("GUI/Atlas/" +  tempGoRef.name + deviceSizedRep, (typeof(UIAtlas))) as UIAtlas;
			if(replacement){
				//set our replacement atlas
				tempGoRef.replacement = replacement;
				
				if(showDebugInfo)
					Debug.Log("Replacing atlas [" + tempGoRef.name + "] with: " + "GUI/Atlas/" +  tempGoRef.name + deviceSizedRep);
			}else{
				Debug.Log("your replacement atlas is null!");
			}
		}// end tempGoRef
		
		//swap out fonts
		for(int i = 0; i < FontReferences.Count; i++){
            UIFont tempAssRef = FontReferences[i];
            UIFont replacement = Resources.Load("GUI/Fonts/" +  tempAssRef.name + deviceSizedRep, (typeof(UIFont))) as UIFont;

            if(replacement != null){
                //set our replacement font
                tempAssRef.replacement = replacement;

                if(showDebugInfo)
                    Debug.Log("Replacing font [" + tempAssRef.name + "] with: " + "GUI/Fonts/" +  tempAssRef.name + deviceSizedRep);
            }else{
                Debug.Log("your replacement font is null!");
            }
        }// end tempAssRef

		UIRoot.Broadcast("MakePixelPerfect");
	}//end awake
	
	// Use this for initialization
	void Start () {
	
	}
	


}// end class
