/*
 * Runs the hint button and the hint display for every game mode, plus the switch to game over.
 * HintButtonPressed checks the pause flag, the coin balance and whether a hint animation is
 * already playing, zooms the camera out first if needed, and then calls ShowHint; if coins are
 * short, it pauses and opens the watch-video popup. ShowHint picks a hidden object at random when
 * no target is stored yet and resets the bonus timer fields. In the default branch it then charges
 * coins and saves them to PlayerPrefs; when GlobalVariables.isAmazon is set, it instead starts
 * HintProgressCoroutine and disables the hint button. Mosaic and memory modes hand the hint to
 * their own managers, and GameOver stops play and starts the delayed game-over screen.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using LitJson;

using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

public partial class GameplayManager : MonoBehaviour
{ 
	/// <summary>
	/// Does nothing while paused. Anagram mode needs only half the hint cost, using integer
	/// division (a hintCost of 25 needs 12 coins), which matches what ShowHint deducts in that
	/// mode.
	/// </summary>
	public void HintButtonPressed () {

		if (!gamePaused) {

			if (GlobalVariables.coins >= GlobalVariables.hintCost && gameMode != (int)GlobalEnums.GameModes.Anagram) {
				// A hint is not started while the hint marker is still in its HintActive state, so
				// hints cannot stack or be charged twice during one animation.
				if (!hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive")) {

					if (isZoomedIn) {
						// ShowHint is handed to StartZoomingOut as a callback instead of being
						// called directly here.
						Camera.main.GetComponent<CameraZoom> ().StartZoomingOut (() => ShowHint ());
					} else {
						ShowHint ();
					}
				}

			} else if (GlobalVariables.coins >= GlobalVariables.hintCost / 2 && gameMode == (int)GlobalEnums.GameModes.Anagram) {
				
				// The int overload of Random.Range excludes its upper bound, so the index falls in
				// 0 to Count - 1.
				if (hintedObjectIndex == -1) {
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects [hintedObjectIndex];
					
				} else if (currentHiddenObjects.Count < 3 && hintedObjectIndex >= currentHiddenObjects.Count) {
					// Picks a new target if the stored index has moved past the end of a shrinking
					// list; for example, with Count 2 and index 2 it picks again from 0 to 1.
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects [hintedObjectIndex];
				}
				
				// Each interface row's second child holds the label text. Comparing it with the
				// target's anagram or translation shows whether that row is still scrambled or
				// already solved.
				for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) {
					
					if (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects [hintedObjectIndex].anagram) {
						
						// The row still shows the scrambled word, so ShowHint reveals its
						// translation, unless the solve animation is already running. No zoom-out
						// happens on this path.
						if (!hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HiddenObjectAnagramSolve")) {
							
							ShowHint ();
						}
						
						// the target anagram found in the interface holder
						break;
						
					} else if (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects [hintedObjectIndex].translation) {
						
						// The row already shows the translation, so the hint points at the object
						// in the scene, the same way as in the other modes.
						if (!hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive")) {


							if (isZoomedIn) {
								Camera.main.GetComponent<CameraZoom> ().StartZoomingOut (() => ShowHint ());

								
							} else {
								ShowHint ();
							}
						}
						
						// the target anagram translation found in the interface holder
						break;
					}
				}

			} else if (!hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive")) {

				// Pauses the game first, so play stays stopped while the watch-video popup is
				// open.
				gamePaused = true;
				menuManager.ShowPopUpMenu (watchVideoPanel);

			}
		}
	}

	/// <summary>
	/// Has two parallel branches chosen by GlobalVariables.isAmazon. The default branch charges
	/// coins for each hint. The isAmazon branch charges nothing; it starts HintProgressCoroutine,
	/// disables the button and dims its icon instead.
	/// </summary>
	public void ShowHint () {
		
		if (!GlobalVariables.isAmazon) {
			
			
			if (gameMode != (int)GlobalEnums.GameModes.MosaicGame2 && gameMode != (int)GlobalEnums.GameModes.MemoryGame) {  // NORMAL HIDDEN OBJECTS OR FIND THE DIFFERENCE
				
				// A target chosen earlier is kept, so repeated hints point at the same object
				// until hintedObjectIndex is set back to -1.
				if (hintedObjectIndex == -1) {
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects [hintedObjectIndex];
				}
				
				if (gameMode == (int)GlobalEnums.GameModes.Flashlight) {
					// In flashlight mode, the light controller gets the target's world position
					// before GoToHintObject is called.
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().hintObjectPosition = currentHiddenObjects [hintedObjectIndex].transform.position;
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().GoToHintObject ();
				}
				
				
				// Using a hint sets both bonus timer fields to minus bonusTime, and the isAmazon
				// branch does the same.
				bonusTimerStartTime = -bonusTime;
				bonusTimeLeftWhenPaused = -bonusTime;
				
				StartCoroutine ("ShowMinusCoinsAnimation");
				if (gameMode != (int)GlobalEnums.GameModes.Anagram) {
					// Anagram mode is charged half the cost, matching the check in
					// HintButtonPressed.
					GlobalVariables.coins -= GlobalVariables.hintCost;
				} else {
					GlobalVariables.coins -= GlobalVariables.hintCost / 2;
				}
				// The new balance is written to the "Coins" key and saved at once, so the spend is
				// stored right away.
				PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
				PlayerPrefs.Save ();
				
				
				// SET OBJECT HINT POSITION IN FINAL STAGE
				if (gameMode != (int)GlobalEnums.GameModes.Anagram) {
					
					// The marker is placed on the object's AnimationHolder/Pivot child, converted
					// from a world position to a canvas position.
					SetObjectPositionToCanvasPosition (hintHolder,
					                                   currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").position
					);
				}
				
				if (gameMode == (int)GlobalEnums.GameModes.FindTheDifference) {
					
					// The second marker is shifted by halfScreenWidth along x, so it lands on the
					// matching spot in the other half of the screen.
					SetObjectPositionToCanvasPosition (findTheDifferenceHintHolder,
					                                   currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").position + new Vector3 (halfScreenWidth, 0, 0)
					);
					findTheDifferenceHintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
				}
				
				
				if (gameMode != (int)GlobalEnums.GameModes.Anagram) {
					// Playing at normalized time 0 restarts HintActive from its first frame even
					// if the animation is already in that state.
					hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
				} else {
					// IF IT IS ANAGRAM MODE
					
					
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) {
						
						if (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects [hintedObjectIndex].anagram) {
							
							// anagram on the list is the same as the hinted object
							
							StartCoroutine (ChangeAnagramIntoTranslation (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> (), currentHiddenObjects [hintedObjectIndex].translation));
							
							hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectAnagramSolve", 0, 0);
							break;
							
						} else if (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects [hintedObjectIndex].translation) {
							
							// translation on the list is the same as the hinted object
							SetObjectPositionToCanvasPosition (hintHolder,
							                                   currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").position
							);
							hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
							
							break;
						}
					}
				}
				
				// Stopping the coroutine by name before starting it again restarts the button
				// animation instead of running two copies.
				StopCoroutine ("PLayHintButtonAnimation");
				StartCoroutine ("PLayHintButtonAnimation");
				
				SoundManager.Instance.Play_HintClicked ();
				
				
			} else if (gameMode == (int)GlobalEnums.GameModes.MosaicGame2) {     // MOSAIC MODE
				
				// Mosaic hints are charged only after the mosaic has started and while some
				// elements are still unplaced.
				if (MosaicGameManager.gameStarted && !mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().CheckIfAllElementsAreSet ()) {
					
					StartCoroutine ("ShowMinusCoinsAnimation");
					GlobalVariables.coins -= GlobalVariables.hintCost;
					PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
					PlayerPrefs.Save ();
					StopCoroutine ("PLayHintButtonAnimation");
					StartCoroutine ("PLayHintButtonAnimation");
					
					
					hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
					SoundManager.Instance.Play_HintClicked ();
					
					mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().ShowHint ();
					
				}
				
				
			} else if (gameMode == (int)GlobalEnums.GameModes.MemoryGame) { // MEMORY GAME
				
				// Memory hints are refused while the minus-coins animation is visible, after all
				// pairs are matched, or while two cards are already turned.
				if (!minusCoinsHolder.activeInHierarchy && cardGamePanelHolder.GetComponent<MemoryGameManager> ().numberOfPairs > MemoryGameManager.hits && MemoryGameManager.clickedCards.Count < 2) {
					
					// IF ONLY HINTING THE CHOSEN CARD USING ONE HINT
					
					StartCoroutine ("ShowMinusCoinsAnimation");
					GlobalVariables.coins -= GlobalVariables.hintCost;
					PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
					PlayerPrefs.Save ();
					StopCoroutine ("PLayHintButtonAnimation");
					StartCoroutine ("PLayHintButtonAnimation");
					
					SoundManager.Instance.Play_HintClicked ();
					
					MemoryGameManager.memoryGameManager.ShowHint ();
				}
			}
			
			
			
		}
		else {
			
			
			// Targets, the flashlight, bonus timers and markers are handled the same way as in the
			// default branch; only the cost handling differs.
			if (gameMode != (int)GlobalEnums.GameModes.MosaicGame2 && gameMode != (int)GlobalEnums.GameModes.MemoryGame) {  // NORMAL HIDDEN OBJECTS OR FIND THE DIFFERENCE
				
				if (hintedObjectIndex == -1) {
					hintedObjectIndex = UnityEngine.Random.Range (0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects [hintedObjectIndex];
				}
				
				
				if (gameMode == (int)GlobalEnums.GameModes.Flashlight) {
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().hintObjectPosition = currentHiddenObjects [hintedObjectIndex].transform.position;
					flashLightHolder.transform.GetChild (0).GetComponent<FlashLightControler> ().GoToHintObject ();
				}
				
				
				bonusTimerStartTime = -bonusTime;
				bonusTimeLeftWhenPaused = -bonusTime;
				
				
				// Records when the hint started, then runs HintProgressCoroutine in place of any
				// coin deduction.
				hintFillStartTime = Time.time;
				StartCoroutine ("HintProgressCoroutine");
				
				// The button is disabled and its animation is stopped without a restart, so no
				// further hint can be requested during this period.
				hintButtonAnimator.GetComponent<Button> ().enabled = false;
				StopCoroutine ("PLayHintButtonAnimation");
				
				
				// SET OBJECT HINT POSITION IN FINAL STAGE
				if (gameMode != (int)GlobalEnums.GameModes.Anagram) {
					
					SetObjectPositionToCanvasPosition (hintHolder,
					                                   currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").position
					);
				}
				
				if (gameMode == (int)GlobalEnums.GameModes.FindTheDifference) {
					
					SetObjectPositionToCanvasPosition (findTheDifferenceHintHolder,
					                                   currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").position + new Vector3 (halfScreenWidth, 0, 0)
					);
					findTheDifferenceHintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
				}
				
				
				
				if (gameMode != (int)GlobalEnums.GameModes.Anagram) {
					hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
				} else {
					// IF IT IS ANAGRAM MODE
					
					
					for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++) {
						
						if (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects [hintedObjectIndex].anagram) {
							
							// anagram on the list is the same as the hinted object
							
							StartCoroutine (ChangeAnagramIntoTranslation (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> (), currentHiddenObjects [hintedObjectIndex].translation));
							
							hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectAnagramSolve", 0, 0);
							break;
							
						} else if (hiddenObjectsHolderInterface.GetChild (i).GetChild (1).GetComponent<Text> ().text == currentHiddenObjects [hintedObjectIndex].translation) {
							
							// translation on the list is the same as the hinted object
							SetObjectPositionToCanvasPosition (hintHolder,
							                                   currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").position
							);
							hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
							
							break;
						}
					}
				}
				
				// Dims the hint icon to one third opacity to show that hints are unavailable.
				hintButtonAnimator.transform.Find ("HintIcon").GetComponent<Image> ().color = new Color (1, 1, 1, 0.33f);
				
				SoundManager.Instance.Play_HintClicked ();
				
				
			} else if (gameMode == (int)GlobalEnums.GameModes.MosaicGame2) {     // MOSAIC MODE
				
				// Uses the same start and completeness check as the charged mosaic branch.
				if (MosaicGameManager.gameStarted && !mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().CheckIfAllElementsAreSet ()) {
					
					hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0);
					
					
					hintFillStartTime = Time.time;
					StartCoroutine ("HintProgressCoroutine");
					
					
					
					hintButtonAnimator.GetComponent<Button> ().enabled = false;
					StopCoroutine ("PLayHintButtonAnimation");
					
					SoundManager.Instance.Play_HintClicked ();
					
					hintButtonAnimator.transform.Find ("HintIcon").GetComponent<Image> ().color = new Color (1, 1, 1, 0.33f);
					
					mosaicGamePanelHolder.GetComponent<MosaicGameManager> ().ShowHint ();
				}
				
				
			} else if (gameMode == (int)GlobalEnums.GameModes.MemoryGame) { // MEMORY GAME
				
				// Uses the same refusal conditions as the charged memory branch.
				if (!minusCoinsHolder.activeInHierarchy && cardGamePanelHolder.GetComponent<MemoryGameManager> ().numberOfPairs > MemoryGameManager.hits && MemoryGameManager.clickedCards.Count < 2) {
					
					// IF ONLY HINTING THE CHOSEN CARD USING ONE HINT
					
					SoundManager.Instance.Play_HintClicked ();
					
					hintFillStartTime = Time.time;
					StartCoroutine ("HintProgressCoroutine");
					
					hintButtonAnimator.GetComponent<Button> ().enabled = false;
					StopCoroutine ("PLayHintButtonAnimation");
					
					hintButtonAnimator.transform.Find ("HintIcon").GetComponent<Image> ().color = new Color (1, 1, 1, 0.33f);
					
					MemoryGameManager.memoryGameManager.ShowHint ();
				}
			}
		}
	}

	/// <summary>
	/// Waits 0.25 seconds, then writes the translation into the row's text. The delay lets the
	/// solve animation start before the label changes.
	/// </summary>
	public IEnumerator ChangeAnagramIntoTranslation (Text textComponent, string translationText) {
		
		yield return new WaitForSeconds (0.25f);
		
		textComponent.text = translationText;
	}


	/// <summary>
	/// Sets gamePaused before clearing gameStarted. Stopping the hint button animation here leaves
	/// it still on the game-over screen.
	/// </summary>
	public void GameOver () {
		gamePaused = true;
		
		gameStarted = false;
		
		StopCoroutine ("PLayHintButtonAnimation");
		
		StartCoroutine ("ShowGameOverScreenAfterDelay");


		// Saves difficulty progress for the selected world before the final score text is set.
		SetPrefsForDifficultiesForSelectedWorld ();

		gameOverScoreText.text = score.ToString ();
	}
}
