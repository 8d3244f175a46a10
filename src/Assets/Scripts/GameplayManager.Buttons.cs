/*
 * Runs the gameplay scene's button handlers and the level-finish popup. The main flow is buying a
 * star: FillStarClicked disables its button and starts the FillStar coroutine. FillStar charges
 * coins, raises the level's star count, unlocks the next level or world where earned, saves
 * progress and then animates the star image filling frame by frame. The other handlers share state
 * held in GlobalVariables statics and PlayerPrefs: the difficulty list, the sound and music
 * toggles, the return to the main menu through the loading scene, and the translated texts and
 * coin popups. SetPrefsForDifficultiesForSelectedWorld depends on GetNumberOfHiddenObjects or
 * GetDifficultyIndex having filled difficultiesByLevels first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;


public partial class GameplayManager : MonoBehaviour {

	/// <summary>
	/// The button is disabled before the coroutine starts, so a second tap during the depart
	/// animation cannot start another FillStar and charge coins twice.
	/// </summary>
	public void FillStarClicked()
	{
		fillStarInterfaceHolder.transform.Find("FillStarButton").GetComponent<Button>().enabled = false;
		fillStarInterfaceHolder.GetComponent<Animator>().Play("FillStarButtonDepart", 0, 0f);
		// The coroutine is started by its string name, so renaming FillStar means changing this
		// string too; the compiler will not catch the mismatch.
		StartCoroutine("FillStar");

	}

	/// <summary>
	/// starsCollectedForThisLevel is read before levelStars is incremented, so it is the zero-based
	/// index of the star being bought. For example, a level with 2 stars fills
	/// levelFinishedStars[2], the third image. The threshold tables are indexed the same way.
	/// </summary>
	IEnumerator FillStar()
	{
		float pointsAlreadyCollectedForNextStar = 0f;
		// This is the level's point total as it was before the purchase. It is the start of the
		// fill animation and is overwritten further down.
		float pointsCollectedForThisLevel = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
		int starsCollectedForThisLevel = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
		//deduct coins for filling star!
		GlobalVariables.coins -= starFillPrice;
		// Coins are deducted and saved before any animation runs, so the charge is kept even if
		// the scene is left while the coroutine is still running.
		PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
		PlayerPrefs.Save();//*** save changes)
		// The "-coins" popup inside the game-over panel is shown with starFillPrice as its number.
		GameObject minusCoinsStarAnimationHolder = gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/-CoinsHolder").gameObject;
		minusCoinsStarAnimationHolder.SetActive(true);
		minusCoinsStarAnimationHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "-" + starFillPrice;
		minusCoinsStarAnimationHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0f);
		//end minus coins

		GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]++;
		// The label always shows the count out of 5, using the value after the increment.
		gameOverStarsCollectedText.text = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString() + "/5";
		// Once the level reaches 3 stars, the next level in the same world can be unlocked. The
		// levelTypes count for the world bounds the last valid level index.
		if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] >= 3)
		{
			//unlock next level if reached 3 stars, and if it's not the last one
			if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1)
			{
				// The code treats -1 as a locked entry. Only such an entry is set to 0, so a next
				// level that already has stars keeps them.
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] == -1)
				{
					GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] = 0;
					// The unlock string is built from indices. For world 1, level 3 it becomes
					// "1_0#4_1".
					GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld + "_0#" + (GlobalVariables.selectedLevel + 1) +  "_1";

				}
			}
		}
		// The total is recomputed here, before the world check below, because that check compares
		// totalPlayerStars against the world requirement.
		SetNewTotalNumberOfStars();
		int lastLockedWorldIndex = -1;
		// The loop finds the first world, in index order, whose level 0 is still -1. If no world
		// matches, the index stays -1 and no world is unlocked.
		for (int s = 0; s < GlobalVariables.levelStars.Length; s++)
		{
			if (GlobalVariables.levelStars[s][0] == -1)
			{
				lastLockedWorldIndex = s;
				break;
			}
		}
		// A world unlock writes "<world>_1#0_1", for example "2_1#0_1". If both unlocks happen in
		// one purchase, this value overwrites the level-unlock string set above.
		if (lastLockedWorldIndex != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[lastLockedWorldIndex])
		{
			GlobalVariables.levelStars[lastLockedWorldIndex][0] = 0;
			GlobalVariables.worldLevelUnlock = lastLockedWorldIndex + "_1#" + "0_1";
		}

		float step = 1f;
		// With zero stars the fill starts from the raw level points. With any other count it
		// starts from the points above the previous star's threshold.
		if (starsCollectedForThisLevel == 0)
		{
			pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel;

			// Levels 0 to 3 each use their own threshold table, starValuesLevel1 to
			// starValuesLevel4. Any level above 3 matches no case and is handled by the
			// starValuesLevel5 block after the switch.
			switch (GlobalVariables.selectedLevel)
			{
			case 0:
				// The stored points are raised to exactly the threshold of the star just bought,
				// so points and star count stay consistent after saving.
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
				// This checks the incremented star count. The next threshold, at index +1, is only
				// read when a star is still left to earn; at 5 stars the label is left unchanged.
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					// fillAmount is the running points divided by the full threshold. In the
					// example above it goes from 0.4 to 1.0.
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					// Waiting Time.deltaTime seconds yields roughly one frame per step, so the
					// fill speed follows the frame rate.
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 1:
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 2:
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 3:
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			}

			// This block is the fallback for every level index above 3, which the switch does not
			// cover.
			if (GlobalVariables.selectedLevel > 3)
			{
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
			}

		}
		else
		{
			// When the fifth star is being bought (4 before the increment), child 1 of WoodenPart
			// is hidden and child 2 is shown.
			if (starsCollectedForThisLevel == 4)
			{

					gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild(1).gameObject.SetActive(false);
					gameOverPanel.transform.Find("AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart").GetChild(2).gameObject.SetActive(true);

			}
			switch (GlobalVariables.selectedLevel)
			{
			case 0:
				// Only the points past the previous star's threshold count here. For example, with
				// 2 stars, 1500 points and thresholds 500, 1000 and 2000, the start is 1500 - 1000
				// = 500 and the target is 2000. With stepSpeed 1 the step is 25, so the fill runs
				// from 0.25 to 1.
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel - 1];
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 1:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel - 1];
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 2:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel - 1];
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 3:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel - 1];
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			}

			if (GlobalVariables.selectedLevel > 3)
			{
				// This uses the same offset rule as the cases above, applied to starValuesLevel5
				// for levels above 3.
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel - 1];
				GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
				if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
				{
					pointsLeftForNextStar.text = (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel]).ToString();
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
				//set UI text, filled star, and animation
				step = ((GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60f) * stepSpeed;
				while (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
				{
					levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
			}
		}

		// Once the fill loop ends, the bought star's particles are switched on and its image is
		// set to white, using the pre-increment index.
		levelStarFinishParticles[starsCollectedForThisLevel].SetActive(true);
		levelFinishedStars[starsCollectedForThisLevel].color = Color.white;

		SoundManager.Instance.Play_WinStar();
	}

	public void DoubleCoinsButtonClicked()
	{
		// The reward id is kept as a string and parsed here; int.Parse throws if it is not
		// numeric.
		ZenvirixCMS.Instance.ShowVideoReward(int.Parse(ZenvirixCMS.doubleCoinsVideoReward));
	}


	//sets button x,y position equal to world position, so it can be placed just above it.
	public void SetObjectPositionToCanvasPosition(GameObject obj, Vector3 worldPosition)
	{
		// The canvas is looked up by the name "Canvas" on every call, so renaming that object
		// breaks every caller of this method.
		RectTransform CanvasRect=GameObject.Find("Canvas").GetComponent<RectTransform>();
		
		// Viewport coordinates run from 0 to 1 across the camera view. They are turned into
		// anchored coordinates centred on the canvas as x * width - width / 2. For example, 0.75
		// on a 1080-wide canvas gives 810 - 540 = 270.
		Vector2 ViewportPosition=Camera.main.WorldToViewportPoint(worldPosition);
		Vector2 AnchoredPosition;
		// This is the default mapping for every mode except FindTheDifference and MosaicGame.
		if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference && gameMode != (int)GlobalEnums.GameModes.MosaicGame)
		{
			AnchoredPosition=new Vector2(ViewportPosition.x*CanvasRect.sizeDelta.x-(CanvasRect.sizeDelta.x*0.5f),
				ViewportPosition.y*CanvasRect.sizeDelta.y- (CanvasRect.sizeDelta.y*0.5f));

		}
		else if (gameMode == (int)GlobalEnums.GameModes.MosaicGame)
		{
			// In MosaicGame only ObjectMissHolder treats the argument as a world position. Every
			// other object treats it as a screen position and converts it to world space, then to
			// viewport space.
			if (obj.name == "ObjectMissHolder")
			{
				AnchoredPosition=new Vector2(ViewportPosition.x*CanvasRect.sizeDelta.x-(CanvasRect.sizeDelta.x*0.5f),
					ViewportPosition.y*CanvasRect.sizeDelta.y- (CanvasRect.sizeDelta.y*0.5f));
				
			}
			else
			{
				Vector2 worldPoint=Camera.main.ScreenToWorldPoint (worldPosition);
				ViewportPosition = Camera.main.WorldToViewportPoint (worldPoint);
				AnchoredPosition=new Vector2(ViewportPosition.x*CanvasRect.sizeDelta.x-(CanvasRect.sizeDelta.x*0.5f),
					ViewportPosition.y*CanvasRect.sizeDelta.y- (CanvasRect.sizeDelta.y*0.5f));
				
			}
			
		}
		else 
		{
			// FindTheDifference halves the viewport x, so positions land in the left half of the
			// canvas. For example, 0.5 becomes 0.25 * 1080 - 540 = -270.
			AnchoredPosition=new Vector2(((ViewportPosition.x / 2f)*CanvasRect.sizeDelta.x-(CanvasRect.sizeDelta.x*0.5f)),
				ViewportPosition.y*CanvasRect.sizeDelta.y- (CanvasRect.sizeDelta.y*0.5f));
		}
		obj.GetComponent<RectTransform>().anchoredPosition=AnchoredPosition;
	}
	
	
	public int GetNumberOfHiddenObjects()
	{
		// The world's difficulties are a comma-separated list stored under "Difficulties_World"
		// plus the world index, one entry per level. Storing the split array in the field is what
		// SetPrefsForDifficultiesForSelectedWorld later edits. An absent key returns an empty
		// string, which int.Parse then rejects with an exception.
		difficultiesByLevels = PlayerPrefs.GetString("Difficulties_World" + GlobalVariables.selectedWorld).Split(',');
		int resultingDifficulty = int.Parse(difficultiesByLevels[GlobalVariables.selectedLevel]);
		if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference)
		{
			// Modes other than FindTheDifference look up the count in hiddenObjectsByDifficulty,
			// indexed by the difficulty value.
			return GlobalVariables.hiddenObjectsByDifficulty[resultingDifficulty];			
		}
		else
		{
			// FindTheDifference maps difficulty 0, 1 and 2 to 4, 6 and 8 differences. Any other
			// value falls back to 4.
			switch(resultingDifficulty)
			{
			case 0:
				return 4;
			case 1:
				return 6;
			case 2:
				return 8;
			default:
				return 4;
			}
		}
	}

	public int GetDifficultyIndex()
	{
		// This is the same read as in GetNumberOfHiddenObjects, and it also refreshes
		// difficultiesByLevels.
		difficultiesByLevels = PlayerPrefs.GetString("Difficulties_World" + GlobalVariables.selectedWorld).Split(',');
		return int.Parse(difficultiesByLevels[GlobalVariables.selectedLevel]);
	}

	public void SetPrefsForDifficultiesForSelectedWorld()
	{
		// This uses the array loaded by the last call to GetNumberOfHiddenObjects or
		// GetDifficultyIndex, not a fresh read of PlayerPrefs.
		int resultingDifficulty = int.Parse(difficultiesByLevels[GlobalVariables.selectedLevel]);
		// Difficulty rises by one and caps at 2. For example, "0,2,1" for level 0 becomes "1,2,1",
		// while a level already at 2 is left unwritten.
		if (resultingDifficulty < 2)
		{
			resultingDifficulty++;
			difficultiesByLevels[GlobalVariables.selectedLevel] = resultingDifficulty.ToString();
			PlayerPrefs.SetString("Difficulties_World" + GlobalVariables.selectedWorld.ToString(), string.Join(",", difficultiesByLevels));
		}
	}

	public void StopAllAmbientAndIdleSounds()
	{
		// Each ambient or idle source is stopped, and then the gameplay music is stopped through
		// SoundManager.
		if (ambientAndIdleSounds.Count > 0)
		{
			for (int a = 0; a < ambientAndIdleSounds.Count; a++)
			{
				ambientAndIdleSounds[a].Stop();
			}
		}
		SoundManager.Instance.Stop_GameplayMusic();
	}

	public void BackToMainMenu()
	{
		// An active loading holder means a transition is already running, so a repeated tap is
		// ignored and the coroutine cannot start twice.
		if (!loadingHolder.activeInHierarchy)
		{
			StartCoroutine(BackToMainMenuCoroutine());
			SoundManager.Instance.Play_ButtonClick();
			SoundManager.Instance.Stop_GameplayMusic();
			if (!GlobalVariables.isAmazon)
			{
				ZenvirixCMS.Instance.HideBanner();
			}
			// The interstitial is requested only when leaving from the game-over panel, and only
			// in non-Amazon builds.
			if (gameOverPanel.activeInHierarchy && !GlobalVariables.isAmazon)
			{
				ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.gameOverInterstitial);
			}
		}
	}

	IEnumerator BackToMainMenuCoroutine()
	{
		// These statics are set before the loading scene loads; the loading scene reads them to
		// decide what comes next.
		GlobalVariables.playLoadingDepartAnimation = true;
		GlobalVariables.sceneToLoad = "MainMenu";
		loadingHolder.SetActive(true);
		loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0f);
		// The 1.1 second wait gives the "LoadingTransitionArriving" animation time to play before
		// the scene switch.
		yield return new WaitForSeconds(1.1f);
		Application.LoadLevel("LoadingScene");
	}

	public void SoundOnOff()
	{
		// The flag is stored as an int, 1 for on and anything else for off. The new value is
		// written to the "SoundOn" key and saved right away.
		if (SoundManager.soundOn == 1)
		{
			SoundManager.soundOn = 0;
			soundOffIcon.SetActive(true);
		}
		else
		{
			// In the turn-on path the click sound is requested before soundOn becomes 1.
			SoundManager.Instance.Play_ButtonClick();
			SoundManager.soundOn = 1;
			soundOffIcon.SetActive(false);
		}
		PlayerPrefs.SetInt("SoundOn", SoundManager.soundOn);
		PlayerPrefs.Save();
	}

	public void MusicOnOff()
	{
		if (SoundManager.musicOn == 1)
		{
			// The music is stopped while musicOn is still 1. When turning music on, the flag is
			// set first and then playback is started.
			SoundManager.Instance.Stop_GameplayMusic();
			SoundManager.musicOn = 0;
			musicOffIcon.SetActive(true);
		}
		else
		{
			SoundManager.musicOn = 1;
			SoundManager.Instance.Play_ButtonClick();
			SoundManager.Instance.Play_GameplayMusic();
			musicOffIcon.SetActive(false);
		}
		PlayerPrefs.SetInt("MusicOn", SoundManager.musicOn);
		PlayerPrefs.Save();
	}

	public void WatchVideoForFreeHint()
	{
		// Non-Amazon builds ask ZenvirixCMS about the rewarded video with the parsed coins-reward
		// id. The click sound plays in every build.
		if (!GlobalVariables.isAmazon)
		{
			ZenvirixCMS.Instance.IsVideoRewardAvailable(int.Parse(ZenvirixCMS.coinsVideoReward));
		}
		SoundManager.Instance.Play_ButtonClick();
	}

	public void PlayButtonClickSound()
	{
		SoundManager.Instance.Play_ButtonClick();
	}

	/// <summary>
	/// Only positive entries are added, so the -1 entries of locked levels never lower the total.
	/// The total is rebuilt from zero on each call.
	/// </summary>
	public void SetNewTotalNumberOfStars()
	{
		GlobalVariables.totalPlayerStars = 0;
		for (int w = 0; w < GlobalVariables.levelStars.Length; w++)
		{
			for (int l = 0; l < GlobalVariables.levelStars[w].Count; l++)
			{
				if (GlobalVariables.levelStars[w][l] > 0)
				{
					GlobalVariables.totalPlayerStars += GlobalVariables.levelStars[w][l];
				}
			}
		}
	}

	public void SetTextsTranslations()
	{
		// Every label is found by its path in the hierarchy. Renaming or moving any of these
		// objects makes Find return null and stops the method at that line.
		menuManager.transform.Find("PausePanel/PauseText").GetComponent<Text>().text=LanguageManager.pause;
		menuManager.transform.Find("PausePanel/ContinueButton/Text").GetComponent<Text>().text=LanguageManager.resume;
		menuManager.transform.Find("PausePanel/PauseButtonsHolder/ResumeButton/Text").GetComponent<Text>().text = LanguageManager.resume;
		menuManager.transform.Find("PausePanel/PauseButtonsHolder/QuitButton/Text").GetComponent<Text>().text = LanguageManager.quit;
		menuManager.transform.Find("LevelFinish/AnimationHolder/PopupFinishBody/PointsWonHolder/TextPointsWon").GetComponent<Text>().text = LanguageManager.pointsWon;
		menuManager.transform.Find("LevelFinish/AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart/CoinsRewardBG/TextHolderC/Text").GetComponent<Text>().text = LanguageManager.coinsReward20;
		menuManager.transform.Find("LevelFinish/AnimationHolder/PopupFinishBody/CoinsAndsStarsHolder/WoodenPart/PointsToNextStarHolder/TextHolderP/Text").GetComponent<Text>().text = LanguageManager.pointsToNextStar;
		menuManager.transform.Find("LevelFinish/AnimationHolder/PopupFinishBody/ContinueButton/Text").GetComponent<Text>().text = LanguageManager.continue_;
		menuManager.transform.Find("LevelFinish/AnimationHolder/PopupFinishBody/FillStarHolder/FillStarText").GetComponent<Text>().text = LanguageManager.fillStar;
		menuManager.transform.Find("LevelFinish/AnimationHolder/PopupFinishBody/DoubleCoinsHolder/DoubleCoinsText").GetComponent<Text>().text = LanguageManager.doubleCoins;
		menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.watchVideoToGetMoreCoins;
		menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.watchVideo;
		menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/DontWatchVideoButton/Text").GetComponent<Text>().text = LanguageManager.no;
		menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/WatchVideoButton/Text").GetComponent<Text>().text = LanguageManager.yes;
		menuManager.transform.Find("VideoNotAvailable/AnimationHolder/RatePopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.videoNotAvailable;
		menuManager.transform.Find("VideoNotAvailable/AnimationHolder/RatePopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.watchVideo;
		menuManager.transform.Find("VideoNotAvailable/AnimationHolder/RatePopup/OKButton/Text").GetComponent<Text>().text = LanguageManager.ok;
		
		readyText.text = LanguageManager.ready;
		goText.text = LanguageManager.go;
	}

	/// <summary>
	/// The popup shows coinsForWatchedVideo, plays "+Coins" from the start and hides itself after
	/// 1.6 seconds.
	/// </summary>
	public IEnumerator ShowPlusCoinsAnimation()
	{
		plusCoinsHolder.SetActive(true);
		plusCoinsHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "+" + GlobalVariables.coinsForWatchedVideo;
		plusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("+Coins", 0, 0f);
		yield return new WaitForSeconds(1.6f);
		plusCoinsHolder.SetActive(false);
	}
	
	/// <summary>
	/// Anagram mode shows half the hint cost. Integer division rounds down, so a cost of 25 shows
	/// as -12.
	/// </summary>
	public IEnumerator ShowMinusCoinsAnimation()
	{
		minusCoinsHolder.SetActive(true);
		if (gameMode != (int)GlobalEnums.GameModes.Anagram)
		{
			minusCoinsHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "-" + GlobalVariables.hintCost;
		}
		else
		{
			minusCoinsHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "-" + (GlobalVariables.hintCost / 2);
		}
		minusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0f);
		yield return new WaitForSeconds(1.6f);
		minusCoinsHolder.SetActive(false);
	}

	public void UnpauseGameAfterWatchedVideo()
	{
		// Only the flag is cleared here; no other state is restored.
		gamePaused = false;
	}

	/// <summary>
	/// Unity calls this with false when the application resumes, so the game is put into its paused
	/// state on return.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(!paused)
		{
			PauseGame();
		}
	}
}
