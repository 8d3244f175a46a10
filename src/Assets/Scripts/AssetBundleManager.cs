using UnityEngine;

// Loads the level chosen in the main menu. The worlds' content ships with the game: there is nothing to download.
public class AssetBundleManager : MonoBehaviour {
	public static AssetBundleManager Instance;

	void Awake(){
		if (Instance != null && Instance != this) {
			Destroy (gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void AssetBundleDownloadSceneCheck(){
		LevelSelectManager.levelSelectManager.StartCoroutine (LevelSelectManager.levelSelectManager.LoadLevelAfterDelay (1.1f));
	}
}
