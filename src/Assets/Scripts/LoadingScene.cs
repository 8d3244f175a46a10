using UnityEngine;

// The loading scene's script: loads the scene the game asked for, or the main menu at the first start.
public class LoadingScene : MonoBehaviour {

	void Start(){
		if (string.IsNullOrEmpty (GlobalVariables.sceneToLoad)) {
			Application.LoadLevel ("MainMenu");
		} else {
			Application.LoadLevel (GlobalVariables.sceneToLoad);
		}
	}
}
