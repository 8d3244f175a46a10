using UnityEngine;

// On the tutorial prefab that GameplayManager instantiates under the menus when the mode's tutorial is not
// completed. Layout: the prefab's first child holds the tutorial (inactive until ShowTutorial) and its
// button, which calls CloseTutorial().
public class TutorialManager : MonoBehaviour {
	/// <summary>
	/// Indexed by GlobalVariables.gameMode, so the order must follow the GameModes values; the
	/// entry becomes part of the saved "TutorialCompleted" key.
	/// </summary>
	static string[] modeNames = {"Regular", "TimeAttack", "Pictures", "Silhouettes", "Anagram", "Flashlight", "SceneParts", "FindTheDifference", "MosaicGame", "MemoryGame"};

	public void ShowTutorial () {
		transform.GetChild (0).gameObject.SetActive (true);
	}

	public void CloseTutorial () {
		// The prefs flag keeps the tutorial from showing in later sessions; the switch below sets
		// the matching in-memory flag for this one.
		PlayerPrefs.SetInt ("TutorialCompleted" + modeNames [GlobalVariables.gameMode], 1);
		PlayerPrefs.Save ();
		switch (GlobalVariables.gameMode) {
		case (int)GlobalEnums.GameModes.Regular: GlobalVariables.tutorialCompletedRegular = true; break;
		case (int)GlobalEnums.GameModes.TimeAttackMode: GlobalVariables.tutorialCompletedTimeAttack = true; break;
		case (int)GlobalEnums.GameModes.Pictures: GlobalVariables.tutorialCompletedPictures = true; break;
		case (int)GlobalEnums.GameModes.Silhouettes: GlobalVariables.tutorialCompletedSilhouettes = true; break;
		case (int)GlobalEnums.GameModes.Anagram: GlobalVariables.tutorialCompletedAnagram = true; break;
		case (int)GlobalEnums.GameModes.Flashlight: GlobalVariables.tutorialCompletedFlashlight = true; break;
		case (int)GlobalEnums.GameModes.MosaicGame: GlobalVariables.tutorialCompletedSceneParts = true; break;
		case (int)GlobalEnums.GameModes.FindTheDifference: GlobalVariables.tutorialCompletedFindTheDifference = true; break;
		case (int)GlobalEnums.GameModes.MosaicGame2: GlobalVariables.tutorialCompletedMosaicGame = true; break;
		case (int)GlobalEnums.GameModes.MemoryGame: GlobalVariables.tutorialCompletedMemoryGame = true; break;
		}

		// StartGame left the game unstarted while the tutorial was shown: start it, and begin the hint's countdown now
		GameplayManager gameplayManager = GameplayManager.gameplayManager;
		GameplayManager.gameStarted = true;
		gameplayManager.gamePaused = false;
		if (GlobalVariables.isAmazon) {
			gameplayManager.hintFillStartTime = Time.time;
			// Stopping first keeps a coroutine already running under this name from running twice.
			gameplayManager.StopCoroutine ("HintProgressCoroutine");
			gameplayManager.StartCoroutine ("HintProgressCoroutine");
		} else {
			gameplayManager.StopCoroutine ("PLayHintButtonAnimation");
			gameplayManager.StartCoroutine ("PLayHintButtonAnimation");
		}
		SoundManager.Instance.Play_ButtonClick ();
		// Destroys the whole prefab instance, not just its first child.
		Destroy (gameObject);
	}
}
