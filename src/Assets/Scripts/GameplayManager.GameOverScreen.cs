/*
 * Runs the end-of-level sequence as a coroutine. After a short pause it compares the level's saved
 * star count with the number of thresholds that the stored points plus this round's score now
 * reach. It then fills the result popup's star images and labels and swaps the gameplay views for
 * the game-over panel. After a second pause it animates each newly earned star and the partial
 * progress toward the next one, and sets starFillPrice from that progress. Only then does it add
 * the score to levelPoints, raise levelStars, unlock the next level or the first locked world, and
 * save. Coins are added and saved last, before the star-fill offer is checked against them and the
 * continue button is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public partial class GameplayManager : MonoBehaviour {

	/// <summary>
	/// Must be started as a coroutine. The two WaitForSeconds yields split it into two phases: the
	/// first calculates results and builds the popup, the second animates and saves. The per-frame
	/// yields inside the fill loops spread each star animation over about 60 iterations.
	/// </summary>
	private IEnumerator ShowGameOverScreenAfterDelay() {

		// Gives the last gameplay frame one second before the popup is built; nothing below runs
		// until this wait ends.
		yield return new WaitForSeconds(1.0f);
		// Saved star count from before this round, read once and used by both phases. The code
		// treats -1 in levelStars as a locked level and 0 as unlocked with no stars. Because this
		// value indexes levelFinishedStars, the selected level is expected to be unlocked here.
		int oldNumberOfStars = GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
		// Number of thresholds that stored points plus score reach. The first phase counts it, and
		// the second reuses it to decide how many stars to animate and whether a partial star
		// remains.
		int newNumberOfStars = 0;
		// Per-iteration increment for the fill animations. Before each loop it is recomputed as
		// the remaining distance divided by 60 and scaled by stepSpeed.
		float step = 1;
		// Points from earlier plays already earned past the last reached threshold. The second
		// phase starts its animation from here and resets it to 0 after each completed star. It
		// stays 0 when the stored points are not above zero.
		float pointsAlreadyCollectedForNextStar = 0.0f;
		// Shows only this round's coinsCollected; the global coin total is updated near the end of
		// the method.
		collectedCoinsText.text = coinsCollected.ToString ();
		// Stars earned in earlier plays are drawn full and white at once. Only stars from index
		// oldNumberOfStars upward take part in the animations below.
		for (int i = 0; i < oldNumberOfStars; i++) {
			levelFinishedStars [i].fillAmount = 1;
			levelFinishedStars [i].color = Color.white;
		}
		// With five stars already saved there is nothing to fill, so the else branch only shows
		// 5/5. Otherwise the level index picks the threshold table.
		if (oldNumberOfStars < 5) {
			// Level indexes 0 to 3 each have their own threshold array, and the cases repeat the
			// same steps with only the array differing. Indexes above 3 are handled by the if
			// block after the switch; a negative index matches neither, so no labels are set.
			switch (GlobalVariables.selectedLevel) {
			case 0:
				// Progress toward the next star is the stored points minus the threshold of the
				// last earned star; with no stars it is all the stored points. Example with
				// thresholds 100, 250, 450, 700, 1000 and 180 stored points: the old count is 1,
				// so the progress is 180 - 100 = 80.
				if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) {
					if (oldNumberOfStars > 0) {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel1 [oldNumberOfStars - 1];
					} else {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
					}
				}
				// Sets the starting fill of the first unearned star to its progress over the
				// star's span. The span is the gap between its threshold and the previous one. In
				// the example, 80 / (250 - 100) gives about 0.53.
				if (oldNumberOfStars > 0) {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - GlobalVariables.starValuesLevel1 [oldNumberOfStars - 1]);
				} else {
					// For star 0 there is no previous threshold, so the first threshold is the
					// whole span.
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1 [oldNumberOfStars];
				}
				// Counts every threshold that stored points plus score meet or pass; with
				// ascending thresholds that count is the new star total. Example: 180 stored plus
				// a score of 120 gives 300, which passes 100 and 250, so newNumberOfStars is 2.
				for (int i = 0; i < GlobalVariables.starValuesLevel1.Length; i++) {
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel1 [i]) {
						newNumberOfStars += 1;
					}
				}
				// Three outcomes: a gain that still leaves a star to earn, all five stars, or no
				// gain. The new < 5 test keeps starValuesLevel1[newNumberOfStars] inside a
				// five-entry table. In the example the label reads 450 - 180 - 120 = 150.
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				} else if (newNumberOfStars == 5) {
					// Hides child 1 and shows child 2 of WoodenPart, found by this fixed path
					// under the popup. Renaming any object on that path makes Find return null.
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (1).gameObject.SetActive (false);
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (2).gameObject.SetActive (true);
					gameOverStarsCollectedText.text = "5/5";
					// Sends the FiveStarsOnGameplay analytics event with the mode name taken from
					// listOfGameplays at index gameMode.
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				} else {
					// No new star: the label shows what is left to the next unearned threshold
					// after the stored points and this score, for example 250 - 120 - 50 = 80.
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				// Each case breaks here, so the selectedLevel > 3 block after the switch is
				// skipped for indexes 0 to 3.
				break;
			// Same steps as case 0, against starValuesLevel2. A change to one case has to be
			// repeated in every case and in the > 3 block.
			case 1:
				if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) {
					if (oldNumberOfStars > 0) {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel2 [oldNumberOfStars - 1];
					} else {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
					}
				}
				if (oldNumberOfStars > 0) {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.starValuesLevel2 [oldNumberOfStars - 1]);
				} else {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2 [oldNumberOfStars];
				}
				for (int i = 0; i < GlobalVariables.starValuesLevel2.Length; i++) {
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel2 [i]) {
						newNumberOfStars += 1;
					}
				}
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				} else if (newNumberOfStars == 5) {
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (1).gameObject.SetActive (false);
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (2).gameObject.SetActive (true);
					gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				} else {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				break;
			// Same steps as case 0, against starValuesLevel3.
			case 2:
				if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) {
					if (oldNumberOfStars > 0) {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel3 [oldNumberOfStars - 1];
					} else {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
					}
				}
				if (oldNumberOfStars > 0) {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.starValuesLevel3 [oldNumberOfStars - 1]);
				} else {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3 [oldNumberOfStars];
				}
				for (int i = 0; i < GlobalVariables.starValuesLevel3.Length; i++) {
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel3 [i]) {
						newNumberOfStars += 1;
					}
				}
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				} else if (newNumberOfStars == 5) {
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (1).gameObject.SetActive (false);
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (2).gameObject.SetActive (true);
					gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				} else {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				break;
			// Same steps as case 0, against starValuesLevel4.
			case 3:
				if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) {
					if (oldNumberOfStars > 0) {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel4 [oldNumberOfStars - 1];
					} else {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
					}
				}
				if (oldNumberOfStars > 0) {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.starValuesLevel4 [oldNumberOfStars - 1]);
				} else {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4 [oldNumberOfStars];
				}
				for (int i = 0; i < GlobalVariables.starValuesLevel4.Length; i++) {
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel4 [i]) {
						newNumberOfStars += 1;
					}
				}
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				} else if (newNumberOfStars == 5) {
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (1).gameObject.SetActive (false);
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (2).gameObject.SetActive (true);
					gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				} else {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
				break;
			}
			// Every level index above 3 shares starValuesLevel5 and otherwise follows the steps of
			// case 0.
			if (GlobalVariables.selectedLevel > 3) {
				if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] > 0) {
					if (oldNumberOfStars > 0) {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel5 [oldNumberOfStars - 1];
					} else {
						pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
					}
				}
				if (oldNumberOfStars > 0) {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.starValuesLevel5 [oldNumberOfStars - 1]);
				} else {
					levelFinishedStars [oldNumberOfStars].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5 [oldNumberOfStars];
				}
				for (int i = 0; i < GlobalVariables.starValuesLevel5.Length; i++) {
					if (GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel5 [i]) {
						newNumberOfStars += 1;
					}
				}
				if (newNumberOfStars > oldNumberOfStars && newNumberOfStars < 5) {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5 [newNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = newNumberOfStars.ToString () + "/5";
				} else if (newNumberOfStars == 5) {
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (1).gameObject.SetActive (false);
					gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (2).gameObject.SetActive (true);
					gameOverStarsCollectedText.text = "5/5";
					GlobalVariables.globalVariables.FlurryEvent ("FiveStarsOnGameplay", "Gameplay", listOfGameplays [gameMode]);
				} else {
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] - score).ToString ();
					gameOverStarsCollectedText.text = oldNumberOfStars.ToString () + "/5";
				}
			}
		} else {
			// Level already at five stars: only the label and the WoodenPart swap are set. No
			// thresholds are read, and starFillPrice is not assigned in this call.
			gameOverStarsCollectedText.text = "5/5";
			gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (1).gameObject.SetActive (false);
			gameOverPanel.transform.Find ("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild (2).gameObject.SetActive (true);
		}
		// Opens the result popup through menuManager, then hides its GameplayPanel child and the
		// SceneHolder object.
		menuManager.ShowMenu (gameOverPanel);
		menuManager.transform.Find ("GameplayPanel").gameObject.SetActive (false);
		// GameObject.Find only returns active objects, so a SceneHolder that is already inactive
		// is skipped.
		if (GameObject.Find ("SceneHolder") != null) {
			GameObject.Find ("SceneHolder").SetActive (false);
		}
		// Stops the idle sound coroutine on each hidden object whose soundIdle is set. Every child
		// of hiddenObjectsHolder is expected to carry an ObjectProperties component, because the
		// GetComponent result is used without a null check.
		for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++) {
			if (hiddenObjectsHolder.transform.GetChild (i).GetComponent<ObjectProperties> ().soundIdle != null) {
				hiddenObjectsHolder.transform.GetChild (i).GetComponent<ObjectProperties> ().StopIdleSoundCoroutine ();
			}
		}
		// Only the holder for the current mode is hidden; other gameMode values leave these panels
		// as they are.
		if (gameMode == (int)GlobalEnums.GameModes.MosaicGame) { //Show hidden objects game mode
			hiddenObjectsHolder.SetActive (false);
		} else if (gameMode == (int)GlobalEnums.GameModes.MosaicGame2) {//Mosaic game mode
			mosaicGamePanelHolder.SetActive (false);
		} else if (gameMode == (int)GlobalEnums.GameModes.MemoryGame) {
			// The memory mode has two holders, the card panel and its interface, and both are
			// hidden.
			cardGamePanelHolder.SetActive (false);
			memoryGameInterfaceHolder.SetActive (false);
		}
		SoundManager.Instance.Play_LevelFinished ();
		// The star animations below start only after this 2.2-second wait that follows the
		// level-finished sound.
		yield return new WaitForSeconds (2.2f);
		// Second phase, again split by level index with the same table choice as the first. It
		// reuses oldNumberOfStars, newNumberOfStars and pointsAlreadyCollectedForNextStar from
		// above, so the tables for a level must match between the two switch blocks.
		if (oldNumberOfStars < 5) {
			switch (GlobalVariables.selectedLevel) {
			
			case 0:
				// A gain runs one loop pass per new star, plus one final pass for the partial star
				// after them. Example: old 1 and new 2 give passes i = 1 and i = 2.
				if (newNumberOfStars > oldNumberOfStars) {
					// Offset so that startLoopCounter + i indexes the threshold of the star filled
					// on pass i. With old 1, pass 1 reads starValuesLevel1[1], the second star's
					// threshold.
					int startLoopCounter = oldNumberOfStars - 1;
					for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) {

						// Every pass before the last fills one earned star, at index
						// oldNumberOfStars + i - 1.
						if (i < newNumberOfStars - oldNumberOfStars + 1) {
							if (oldNumberOfStars > 0) {
								
								// The step is the remaining distance over 60, times stepSpeed, so
								// with stepSpeed 1 the loop takes about 60 frames. Example:
								// threshold 250 and 80 collected give (250 - 80) / 60, about 2.83
								// per frame. Each frame writes the counter over the star's span
								// into fillAmount, until the counter passes the threshold.
								step = (GlobalVariables.starValuesLevel1 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel1 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel1 [startLoopCounter + i] - GlobalVariables.starValuesLevel1 [startLoopCounter + i - 1]);
									pointsAlreadyCollectedForNextStar += step;
									// WaitForSeconds(Time.deltaTime) holds for about one frame per
									// step.
									yield return new WaitForSeconds (Time.deltaTime);
								}
								// Once full, the star gets its particle effect, turns white and
								// plays the win-star sound.
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							} else {

								// With no earlier stars, the first threshold is both the target
								// and the span.
								step = (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel1 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1 [oldNumberOfStars];
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							}
							// Each following star is filled from empty.
							pointsAlreadyCollectedForNextStar = 0;
						} else if (newNumberOfStars < 5) {
							// Last pass, taken when a star below five remains: its progress is the
							// total points minus the threshold just reached. In the example, 180 +
							// 120 - 250 = 50.
							pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel1 [newNumberOfStars - 1];
							float tempCounter = 0;
							// The offer price for filling this star drops in proportion to its
							// progress and is truncated to int. Example: a fillStarPrices entry of
							// 100 and a span of 200 with 50 points give 100 - (int)(50 * 100 /
							// 200) = 75.
							starFillPrice = GlobalVariables.fillStarPrices [newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices [newNumberOfStars] / (GlobalVariables.starValuesLevel1 [newNumberOfStars] - GlobalVariables.starValuesLevel1 [newNumberOfStars - 1]));
							// Animates the partial star from empty up to its progress over its
							// span, 50 / 200 = 0.25 in the example.
							step = pointsAlreadyCollectedForNextStar / 60 * stepSpeed;
							while (tempCounter < pointsAlreadyCollectedForNextStar) {
								levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel1 [newNumberOfStars] - GlobalVariables.starValuesLevel1 [newNumberOfStars - 1]);
								tempCounter += step;
								yield return new WaitForSeconds (Time.deltaTime);

							}
						} else 
						{
							// At five stars no partial star is drawn, and starFillPrice is left as
							// it was.
							pointsAlreadyCollectedForNextStar = 0;
							
						}
					}
				} else {
					// No new star: the existing partial star grows from its stored progress by
					// this round's score. The step is set from the distance to the next threshold.
					step = (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;

					if (oldNumberOfStars > 0) {
						// The price here uses stored progress plus score. Example: a span of 150
						// with 20 stored points and a score of 50 gives fillStarPrices[1] -
						// (int)(70 * fillStarPrices[1] / 150).
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - GlobalVariables.starValuesLevel1 [oldNumberOfStars - 1]));
					} else {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel1 [oldNumberOfStars]);
					}
					// The counter starts at the stored progress, so in the example the fill grows
					// from 20 / 150 toward 70 / 150.
					float tempCounter = pointsAlreadyCollectedForNextStar;
					while (pointsAlreadyCollectedForNextStar + score >= tempCounter || levelFinishedStars[oldNumberOfStars].fillAmount >= 1) {
						if (oldNumberOfStars > 0) {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel1 [oldNumberOfStars] - GlobalVariables.starValuesLevel1 [oldNumberOfStars - 1]);
						} else {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel1 [oldNumberOfStars];
						}
						tempCounter += step;
						yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				// The score is added to the saved points only after the animations, because the
				// partial-star pass above reads levelPoints + score itself; adding it earlier
				// would count it twice.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) {
					// The star count is raised only on a gain, so a weaker round never lowers it.
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;

					// Three or more stars unlock the next level in this world.
					if (newNumberOfStars >= 3) {
						// levelTypes[selectedWorld].Count - 1 is the last level index, so the last
						// level of a world unlocks nothing here. Only a next level still at -1 is
						// changed, so an already unlocked level keeps its stars.
						if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) {
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							// Records the unlock in worldLevelUnlock as the world index, then _0#,
							// then the next level index, then _1. For world 0 and level 2 that
							// gives 0_0#3_1.
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString () + "_0#" + (GlobalVariables.selectedLevel + 1).ToString () + "_1";
							// Analytics uses one-based numbers: world + 1, and the next level as
							// selectedLevel + 2. Among the five level branches, only case 0 sends
							// this event.
							GlobalVariables.globalVariables.LevelUnlockedFlurryEvent ("LevelUnlocked", (GlobalVariables.selectedWorld + 1).ToString (), (GlobalVariables.selectedLevel + 2).ToString ());
						}
						// Called before the world check below, which reads
						// GlobalVariables.totalPlayerStars.
						SetNewTotalNumberOfStars ();
						// Stays -1 when every world's first level is already unlocked.
						int indexOfWorldToBeUnlocked = -1;
						// Finds the first world whose first level is still -1; later locked worlds
						// are not checked in this call.
						for (int i = 0; i < GlobalVariables.levelStars.Length; i++) {
							if (GlobalVariables.levelStars [i] [0] == -1) {
								indexOfWorldToBeUnlocked = i;
								break;
							}
						}
						// Unlocks that world's first level when the star total reaches its entry
						// in worldRequirements. The unlock is recorded as index_1#0_1, for example
						// 2_1#0_1 for world 2.
						if (indexOfWorldToBeUnlocked != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [indexOfWorldToBeUnlocked]) {
							GlobalVariables.levelStars [indexOfWorldToBeUnlocked] [0] = 0;
							GlobalVariables.worldLevelUnlock = indexOfWorldToBeUnlocked.ToString () + "_1#0_1";
							GlobalVariables.globalVariables.LevelUnlockedFlurryEvent ("LevelUnlocked", (indexOfWorldToBeUnlocked + 1).ToString (), "1");
						}
					}
				} else {
					// Without a gain, the saved star count is written back unchanged.
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				// Persists points and stars once per call, after both have been updated.
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
			// Same as case 0 with starValuesLevel2, except that unlocks send no analytics event.
			case 1:
				if (newNumberOfStars > oldNumberOfStars) {
					int startLoopCounter = oldNumberOfStars - 1;
					for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) {

						if (i < newNumberOfStars - oldNumberOfStars + 1) {
							if (oldNumberOfStars > 0) {

								step = (GlobalVariables.starValuesLevel2 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel2 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel2 [startLoopCounter + i] - GlobalVariables.starValuesLevel2 [startLoopCounter + i - 1]);
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							} else {

								step = (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel2 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2 [oldNumberOfStars];
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0;
						} else if (newNumberOfStars < 5) {
							pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel2 [newNumberOfStars - 1];
							float tempCounter = 0;
							starFillPrice = GlobalVariables.fillStarPrices [newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices [newNumberOfStars] / (GlobalVariables.starValuesLevel2 [newNumberOfStars] - GlobalVariables.starValuesLevel2 [newNumberOfStars - 1]));
							step = pointsAlreadyCollectedForNextStar / 60 * stepSpeed;
							while (tempCounter < pointsAlreadyCollectedForNextStar) {
								levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel2 [newNumberOfStars] - GlobalVariables.starValuesLevel2 [newNumberOfStars - 1]);
								tempCounter += step;
								yield return new WaitForSeconds (Time.deltaTime);
							}
						} else
						{
							pointsAlreadyCollectedForNextStar = 0;

						}
					}
				} else {
					step = (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;

					if (oldNumberOfStars > 0) {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.starValuesLevel2 [oldNumberOfStars - 1]));
					} else {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel2 [oldNumberOfStars]);
					}
					float tempCounter = pointsAlreadyCollectedForNextStar;
					while (pointsAlreadyCollectedForNextStar + score >= tempCounter || levelFinishedStars[oldNumberOfStars].fillAmount >= 1) {
						if (oldNumberOfStars > 0) {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel2 [oldNumberOfStars] - GlobalVariables.starValuesLevel2 [oldNumberOfStars - 1]);
						} else {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel2 [oldNumberOfStars];
						}
						tempCounter += step;
						yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;

					if (newNumberOfStars >= 3) {
						if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) {
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString () + "_0#" + (GlobalVariables.selectedLevel + 1).ToString () + "_1";
						}
						SetNewTotalNumberOfStars ();
						int indexOfWorldToBeUnlocked = -1;
						for (int i = 0; i < GlobalVariables.levelStars.Length; i++) {
							if (GlobalVariables.levelStars [i] [0] == -1) {
								indexOfWorldToBeUnlocked = i;
								break;
							}
						}
						if (indexOfWorldToBeUnlocked != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [indexOfWorldToBeUnlocked]) {
							GlobalVariables.levelStars [indexOfWorldToBeUnlocked] [0] = 0;
							GlobalVariables.worldLevelUnlock = indexOfWorldToBeUnlocked.ToString () + "_1#0_1";
						}
					}
				} else {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
			// Same as case 0 with starValuesLevel3, with no unlock analytics.
			case 2:
				if (newNumberOfStars > oldNumberOfStars) {
					int startLoopCounter = oldNumberOfStars - 1;
					for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) {

						if (i < newNumberOfStars - oldNumberOfStars + 1) {
							if (oldNumberOfStars > 0) {

								step = (GlobalVariables.starValuesLevel3 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel3 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel3 [startLoopCounter + i] - GlobalVariables.starValuesLevel3 [startLoopCounter + i - 1]);
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							} else {

								step = (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel3 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3 [oldNumberOfStars];
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}

								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0;
						} else if (newNumberOfStars < 5) {
							pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel3 [newNumberOfStars - 1];
							float tempCounter = 0;
							starFillPrice = GlobalVariables.fillStarPrices [newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices [newNumberOfStars] / (GlobalVariables.starValuesLevel3 [newNumberOfStars] - GlobalVariables.starValuesLevel3 [newNumberOfStars - 1]));
							step = pointsAlreadyCollectedForNextStar / 60 * stepSpeed;
							while (tempCounter < pointsAlreadyCollectedForNextStar) {
								levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel3 [newNumberOfStars] - GlobalVariables.starValuesLevel3 [newNumberOfStars - 1]);
								tempCounter += step;
								yield return new WaitForSeconds (Time.deltaTime);
							}
						} else 
						{
							pointsAlreadyCollectedForNextStar = 0;

						}
					}
				} else {
					step = (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;

					if (oldNumberOfStars > 0) {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.starValuesLevel3 [oldNumberOfStars - 1]));
					} else {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel3 [oldNumberOfStars]);
					}
					float tempCounter = pointsAlreadyCollectedForNextStar;
					while (pointsAlreadyCollectedForNextStar + score >= tempCounter || levelFinishedStars[oldNumberOfStars].fillAmount >= 1) {
						if (oldNumberOfStars > 0) {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel3 [oldNumberOfStars] - GlobalVariables.starValuesLevel3 [oldNumberOfStars - 1]);
						} else {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel3 [oldNumberOfStars];
						}
						tempCounter += step;
						yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;

					if (newNumberOfStars >= 3) {
						if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) {
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString () + "_0#" + (GlobalVariables.selectedLevel + 1).ToString () + "_1";
						}
						SetNewTotalNumberOfStars ();
						int indexOfWorldToBeUnlocked = -1;
						for (int i = 0; i < GlobalVariables.levelStars.Length; i++) {
							if (GlobalVariables.levelStars [i] [0] == -1) {
								indexOfWorldToBeUnlocked = i;
								break;
							}
						}
						if (indexOfWorldToBeUnlocked != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [indexOfWorldToBeUnlocked]) {
							GlobalVariables.levelStars [indexOfWorldToBeUnlocked] [0] = 0;
							GlobalVariables.worldLevelUnlock = indexOfWorldToBeUnlocked.ToString () + "_1#0_1";
						}
					}
				} else {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
			// Same as case 0 with starValuesLevel4, with no unlock analytics.
			case 3:
				if (newNumberOfStars > oldNumberOfStars) {
					int startLoopCounter = oldNumberOfStars - 1;
					for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) {

						if (i < newNumberOfStars - oldNumberOfStars + 1) {
							if (oldNumberOfStars > 0) {

								step = (GlobalVariables.starValuesLevel4 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel4 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel4 [startLoopCounter + i] - GlobalVariables.starValuesLevel4 [startLoopCounter + i - 1]);
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							} else {

								step = (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel4 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4 [oldNumberOfStars];
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0;
						} else if (newNumberOfStars < 5) {
							pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel4 [newNumberOfStars - 1];
							float tempCounter = 0;
							starFillPrice = GlobalVariables.fillStarPrices [newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices [newNumberOfStars] / (GlobalVariables.starValuesLevel4 [newNumberOfStars] - GlobalVariables.starValuesLevel4 [newNumberOfStars - 1]));
							step = pointsAlreadyCollectedForNextStar / 60 * stepSpeed;
							while (tempCounter < pointsAlreadyCollectedForNextStar) {
								levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel4 [newNumberOfStars] - GlobalVariables.starValuesLevel4 [newNumberOfStars - 1]);
								tempCounter += step;
								yield return new WaitForSeconds (Time.deltaTime);
							}
						} else 
						{
							pointsAlreadyCollectedForNextStar = 0;

						}
					}
				} else {
					step = (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;

					if (oldNumberOfStars > 0) {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.starValuesLevel4 [oldNumberOfStars - 1]));
					} else {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel4 [oldNumberOfStars]);
					}
					float tempCounter = pointsAlreadyCollectedForNextStar;
					while (pointsAlreadyCollectedForNextStar + score >= tempCounter || levelFinishedStars[oldNumberOfStars].fillAmount >= 1) {
						if (oldNumberOfStars > 0) {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel4 [oldNumberOfStars] - GlobalVariables.starValuesLevel4 [oldNumberOfStars - 1]);
						} else {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel4 [oldNumberOfStars];
						}
						tempCounter += step;
						yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;

					if (newNumberOfStars >= 3) {
						if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) {
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString () + "_0#" + (GlobalVariables.selectedLevel + 1).ToString () + "_1";
						}
						SetNewTotalNumberOfStars ();
						int indexOfWorldToBeUnlocked = -1;
						for (int i = 0; i < GlobalVariables.levelStars.Length; i++) {
							if (GlobalVariables.levelStars [i] [0] == -1) {
								indexOfWorldToBeUnlocked = i;
								break;
							}
						}
						if (indexOfWorldToBeUnlocked != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [indexOfWorldToBeUnlocked]) {
							GlobalVariables.levelStars [indexOfWorldToBeUnlocked] [0] = 0;
							GlobalVariables.worldLevelUnlock = indexOfWorldToBeUnlocked.ToString () + "_1#0_1";
						}
					}
				} else {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				break;
			}
			// Same as case 0 with starValuesLevel5 for every index above 3, with no unlock
			// analytics.
			if (GlobalVariables.selectedLevel > 3) {
				if (newNumberOfStars > oldNumberOfStars) {
					int startLoopCounter = oldNumberOfStars - 1;
					for (int i = 1; i <= newNumberOfStars - oldNumberOfStars + 1; i++) {

						if (i < newNumberOfStars - oldNumberOfStars + 1) {
							if (oldNumberOfStars > 0) {

								step = (GlobalVariables.starValuesLevel5 [startLoopCounter + i] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel5 [startLoopCounter + i] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel5 [startLoopCounter + i] - GlobalVariables.starValuesLevel5 [startLoopCounter + i - 1]);
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							} else {

								step = (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;
								while (GlobalVariables.starValuesLevel5 [oldNumberOfStars] >= pointsAlreadyCollectedForNextStar) {
									levelFinishedStars [oldNumberOfStars + i - 1].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5 [oldNumberOfStars];
									pointsAlreadyCollectedForNextStar += step;
									yield return new WaitForSeconds (Time.deltaTime);
								}
								levelStarFinishParticles [oldNumberOfStars + i - 1].SetActive (true);
								levelFinishedStars [oldNumberOfStars + i - 1].color = Color.white;
								SoundManager.Instance.Play_WinStar ();
							}
							pointsAlreadyCollectedForNextStar = 0;
						} else if (newNumberOfStars < 5) {
							pointsAlreadyCollectedForNextStar = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel5 [newNumberOfStars - 1];
							float tempCounter = 0;
							starFillPrice = GlobalVariables.fillStarPrices [newNumberOfStars] - (int)(pointsAlreadyCollectedForNextStar * GlobalVariables.fillStarPrices [newNumberOfStars] / (GlobalVariables.starValuesLevel5 [newNumberOfStars] - GlobalVariables.starValuesLevel5 [newNumberOfStars - 1]));
							step = pointsAlreadyCollectedForNextStar / 60 * stepSpeed;
							while (tempCounter < pointsAlreadyCollectedForNextStar) {
								levelFinishedStars [newNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel5 [newNumberOfStars] - GlobalVariables.starValuesLevel5 [newNumberOfStars - 1]);
								tempCounter += step;
								yield return new WaitForSeconds (Time.deltaTime);
							}
						} else 
						{
							pointsAlreadyCollectedForNextStar = 0;

						}
					}
				} else {
					step = (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed;

					if (oldNumberOfStars > 0) {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.starValuesLevel5 [oldNumberOfStars - 1]));
					} else {
						starFillPrice = GlobalVariables.fillStarPrices [oldNumberOfStars] - (int)((pointsAlreadyCollectedForNextStar + score) * GlobalVariables.fillStarPrices [oldNumberOfStars] / GlobalVariables.starValuesLevel5 [oldNumberOfStars]);
					}
					float tempCounter = pointsAlreadyCollectedForNextStar;
					while (pointsAlreadyCollectedForNextStar + score >= tempCounter || levelFinishedStars[oldNumberOfStars].fillAmount >= 1) {
						if (oldNumberOfStars > 0) {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / (GlobalVariables.starValuesLevel5 [oldNumberOfStars] - GlobalVariables.starValuesLevel5 [oldNumberOfStars - 1]);
						} else {
							levelFinishedStars [oldNumberOfStars].fillAmount = tempCounter / GlobalVariables.starValuesLevel5 [oldNumberOfStars];
						}
						tempCounter += step;
						yield return new WaitForSeconds (Time.deltaTime);
					}
				}
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] += score;
				if (newNumberOfStars > oldNumberOfStars) {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = newNumberOfStars;

					if (newNumberOfStars >= 3) {
						if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) {
							GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
							GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString () + "_0#" + (GlobalVariables.selectedLevel + 1).ToString () + "_1";
						}
						SetNewTotalNumberOfStars ();
						int indexOfWorldToBeUnlocked = -1;
						for (int i = 0; i < GlobalVariables.levelStars.Length; i++) {
							if (GlobalVariables.levelStars [i] [0] == -1) {
								indexOfWorldToBeUnlocked = i;
								break;
							}
						}
						if (indexOfWorldToBeUnlocked != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [indexOfWorldToBeUnlocked]) {
							GlobalVariables.levelStars [indexOfWorldToBeUnlocked] [0] = 0;
							GlobalVariables.worldLevelUnlock = indexOfWorldToBeUnlocked.ToString () + "_1#0_1";
						}
					}
				} else {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = oldNumberOfStars;
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
			}
		}

		// Coins are added and saved only after the star phase, so the star-fill check below also
		// counts this round's coins.
		GlobalVariables.coins += coinsCollected;
		PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
		PlayerPrefs.Save ();

		// Marks that at least one level has been finished.
		if (!GlobalVariables.oneLevelFinished) {
			GlobalVariables.oneLevelFinished = true;
		}
		// StopCoroutine with a string only stops coroutines that were started with that same
		// string name.
		StopCoroutine("PLayHintButtonAnimation");
		// Reports level completion with the selected language code in upper case.
		GlobalVariables.globalVariables.FlurryEvent ("LevelCompletedOnLanguage", "Language", LanguageManager.selectedLanguage.ToUpper ());
		// The fill-star offer appears only when a price above zero is set and the player can pay
		// it. starFillPrice is a field, so when this call did not assign it, its earlier value is
		// used.
		if (starFillPrice > 0 && GlobalVariables.coins >= starFillPrice) {
			fillStarInterfaceHolder.SetActive (true);
			fillStarInterfaceHolder.transform.Find ("FillStarPriceText").GetComponent<Text> ().text = starFillPrice.ToString ();
		}
		// The continue button appears last, after the saves and the offer check.
		finishContinueButton.SetActive(true);

	}



}
