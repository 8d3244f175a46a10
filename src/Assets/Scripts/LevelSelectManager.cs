/*
 * Builds and runs the main-menu world and level picker from the shared GlobalVariables progress
 * data. It fills world and level cards with thumbnails, star counts, star fill bars and labels,
 * places the snap scroll views on the current selection, and plays locked or unlocked idle
 * animations. Awake lays the menu out directly, or, when GlobalVariables.worldLevelUnlock holds a
 * pending unlock, hands off to UnlockNewWorldOrLevel, which animates the newly opened world and
 * level behind a click blocker. Button handlers switch worlds, start levels through the asset
 * bundle check, toggle settings, step through the rating popup counters in PlayerPrefs and swap
 * languages, after which RefreshTexts rewrites every label. Almost all UI is reached by hierarchy
 * path strings such as World{n}ScrollRect/ScrollObjectHolder/Level{m}, so renaming scene objects
 * breaks these lookups.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// World and level indices are zero-based in code and one-based in object names: world index 2 is
/// the card "World3" and the panel "World3ScrollRect". Awake publishes the instance through the
/// static levelSelectManager field.
/// </summary>
public class LevelSelectManager : MonoBehaviour
{

    /// <summary>
    /// True while a world's level panel is shown. WorldSelected reads it to choose between the
    /// first-open animation and switching panels.
    /// </summary>
    public bool levelSelectionVisible;
    /// <summary>
    /// Local copy of GlobalVariables.selectedWorld. RefreshLevelsCoroutine reads it after its delay
    /// to pick which panel to show.
    /// </summary>
    public int selectedWorld;
    public int selectedLevel;
    /// <summary>
    /// World whose level panel is currently active. RefreshLevelsCoroutine deactivates that panel
    /// and then moves this value to the new world.
    /// </summary>
    public int lastSelectedWorld;
    /// <summary>
    /// Child i is the card for world i. The holder carries the vertical ScrollRectSnapController,
    /// and its parent's ScrollRect velocity gates LevelSelected.
    /// </summary>
    public GameObject worldsScrollRectHolder;
    /// <summary>
    /// Child k + 1 is the panel World{k+1}ScrollRect, and child 0 of each panel is the
    /// ScrollObjectHolder with the horizontal snap controller. The code's use of
    /// GetChild(selectedWorld + 1) depends on this offset.
    /// </summary>
    public GameObject levelsScrollRectsHolder;
    /// <summary>
    /// Activated while an unlock sequence or a level launch is in progress, and cleared again at
    /// the end of UnlockNewWorldOrLevel.
    /// </summary>
    public GameObject clickBlocker;
    public Animator worldLevelAnimator;
    public GameObject loadingHolder;
    public GameObject soundOffIcon;
    public GameObject musicOffIcon;
    public GameObject downloadingPopup;
    public GameObject noConnectionPopup;
    public GameObject crossPromotionPanel;
    /// <summary>
    /// Sum of all positive level star counts, recomputed by SetNewTotalNumberOfStars. Locked world
    /// cards show it against GlobalVariables.worldRequirements.
    /// </summary>
    private int totalPlayerStars;
    public GameObject ratePopup;
    public GameObject watchVideoPopup;
    public GameObject videoNotAvailablePopup;
    public GameObject notificationsButton;
    public GameObject plusCoinsHolder;
    public GameObject languageButtonsHolder;
    /// <summary>
    /// Set by SetInternetVariable in Awake and again whenever the app resumes from pause.
    /// </summary>
    public bool isInternetAvailable;
    public MenuManager menuManager;
    public static LevelSelectManager levelSelectManager;
    public Text coinsNumber;
    /// <summary>
    /// Guard that makes RefreshLevelsCoroutine drop calls arriving while an earlier call is still
    /// waiting out its delay.
    /// </summary>
    bool refreshLevelsWorking;
    /// <summary>
    /// Must be true, together with an active level panel, for LevelSelected to react. Awake sets it
    /// to true.
    /// </summary>
    public bool canSelectLevel;
    /// <summary>
    /// Entry i is the thumbnail for world i and for every level card of that world. The array
    /// length decides how many worlds Awake assigns images to.
    /// </summary>
    public Sprite[] ListaThumbnailovaZaSvetove;





    /// <summary>
    /// Unity calls this before Start. It lays out the whole picker, either directly or through the
    /// unlock coroutine, and then syncs the settings widgets.
    /// </summary>
    void Awake()
    {
        // Restricts input to single touch, so a second finger cannot press another card at the
        // same time.
        Input.multiTouchEnabled = false;
        canSelectLevel = true;
        // Playing at normalized time 1 jumps the animator straight to the end pose of
        // WorldSelectedLevelSelectionVisible, so the menu opens with the level panel already
        // shown.
        worldLevelAnimator.Play("WorldSelectedLevelSelectionVisible", 0, 1f);

        // Assigns each world's thumbnail to the Locked and Unlocked variants of its card.
        // Switching between the two states later then keeps the same image.
        for (int i = 0; i < ListaThumbnailovaZaSvetove.Length; i++)
        {
            worldsScrollRectHolder.transform.Find("World" + (i + 1) + "/Unlocked/WorldMask/WorldImage").GetComponent<Image>().sprite = ListaThumbnailovaZaSvetove[i];
            worldsScrollRectHolder.transform.Find("World" + (i + 1) + "/Locked/WorldMask/WorldImage").GetComponent<Image>().sprite = ListaThumbnailovaZaSvetove[i];

            // Each world's level holder must contain children named Level1 through LevelN, where N
            // is levelStars[i].Count; a missing child makes Find return null and the GetComponent
            // call fails.
            GameObject selectedWorldScrollRectHolder = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder").gameObject;
            for (int j = 0; j < GlobalVariables.levelStars[i].Count; j++)
            {
                selectedWorldScrollRectHolder.transform.Find("Level" + (j + 1) + "/Unlocked/LevelMask/LevelImage").GetComponent<Image>().sprite = ListaThumbnailovaZaSvetove[i];
                selectedWorldScrollRectHolder.transform.Find("Level" + (j + 1) + "/Locked/LevelMask/LevelImage").GetComponent<Image>().sprite = ListaThumbnailovaZaSvetove[i];
            }
        }

        // The panel of the remembered world starts as both selected and last selected, so the
        // first world switch deactivates the right panel.
        lastSelectedWorld = GlobalVariables.selectedWorld;
        selectedWorld = GlobalVariables.selectedWorld;
        // Starting value only. SetWorldAndLevelsParameters later recomputes the total from
        // levelStars through SetNewTotalNumberOfStars.
        totalPlayerStars = GlobalVariables.totalPlayerStars;

        refreshLevelsWorking = false;


        // In isAmazon builds the like, add-coins and cross-promotion entries are switched off.
        // GameObject.Find only returns active objects, so these are found only while they are
        // active in the scene.
        if (GlobalVariables.isAmazon)
        {
            if (GameObject.Find("FacebookLikeButton"))
            {
                GameObject.Find("FacebookLikeButton").SetActive(false);
            }
            GameObject.Find("AddCoinsButton").SetActive(false);
            GameObject.Find("CrossPromotionHolder").SetActive(false);
        }

        // No pending unlock is stored, so the picker is placed directly on the remembered world
        // and level.
        if (GlobalVariables.worldLevelUnlock == string.Empty)
        {
            worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().currentElement = GlobalVariables.selectedWorld;
            // World snap positions are stored in reverse order of the world index. With 5 world
            // cards, selectedWorld 0 uses snapPositions[4] and selectedWorld 4 uses
            // snapPositions[0], as the y value of the vertical scroll.
            worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().newLerpPosition = new Vector3(0, worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().snapPositions[worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().listOfElements.Count - GlobalVariables.selectedWorld - 1], 0);
            // The transform is moved at once to the lerp target, so the list appears in place
            // instead of scrolling there from its default position.
            worldsScrollRectHolder.transform.localPosition = worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().newLerpPosition;
            // Only the selected world's level panel is activated here; the others keep their scene
            // state until WorldSelected switches panels.
            GameObject selectedWorldScrollRectHolder = levelsScrollRectsHolder.transform.FindChild("World" + (GlobalVariables.selectedWorld + 1) + "ScrollRect").gameObject;
            selectedWorldScrollRectHolder.SetActive(true);

            // Gets the list position of the card named Level{selectedLevel+1} in the snap
            // controller's element list. That list can also hold non-level entries, such as the
            // native ad holder.
            int levelIndexForPosition = selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().listOfElements.IndexOf(selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().listOfElements.Find(obj => obj.name == "Level" + (GlobalVariables.selectedLevel + 1)));
            // Outside isAmazon builds, a position at or before nativeAdIndex is shifted down by
            // one to get the snap index. With nativeAdIndex 3, list position 2 becomes snap index
            // 1, while position 5 stays 5.
            if (levelIndexForPosition <= selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().nativeAdIndex && !GlobalVariables.isAmazon)
            {
                levelIndexForPosition--;
            }
            // Sets both the controller's current element and its lerp target, and moves the holder
            // at once, so the controller does not lerp back toward an older position.
            selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().currentElement = levelIndexForPosition;
            selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().newLerpPosition = new Vector3(selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().snapPositions[levelIndexForPosition], 0, 0);
            selectedWorldScrollRectHolder.transform.GetChild(0).localPosition = selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().newLerpPosition;
            // Passing -1 for both skip indices skips nothing, because real level and world indices
            // are never negative.
            StartCoroutine(SetAnimationsForSelectedWorld(selectedWorldScrollRectHolder.transform.GetChild(0), -1, -1));
            // Shows the rating popup only if it has not been marked rated (AlreadyRated 7), the
            // Rate2 stage is not yet set (27), SecondEnter is 7, and a level has been finished in
            // this run.
            if (PlayerPrefs.GetInt("AlreadyRated") != 7 && PlayerPrefs.GetInt("Rate2") != 27 && PlayerPrefs.GetInt("SecondEnter") == 7 && GlobalVariables.oneLevelFinished)
            {
                menuManager.ShowPopUpMenu(ratePopup);
                // The level panel's native ad is hidden while the popup is up. The rate handlers
                // load it again when they close the popup.
                HideCurrentLevelNativeAd();
                // Recording stage Rate2 keeps this same check from showing the popup again on
                // later visits.
                PlayerPrefs.SetInt("Rate2", 27);
                PlayerPrefs.Save();
            }

            // When the loading depart animation will play, SetScrollRect is not called here.
            if (!GlobalVariables.playLoadingDepartAnimation)
            {
                selectedWorldScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().SetScrollRect();
            }

            // Fills star counts, fill bars and lock states for every world now that positions are
            // set. The unlock branch calls this itself at the start of its coroutine.
            SetWorldAndLevelsParameters();
        }
        else
        {
            // The unlock coroutine positions the menu, calls SetWorldAndLevelsParameters and plays
            // the unlock animations itself.
            StartCoroutine("UnlockNewWorldOrLevel");
        }

        // Both Awake branches leave a level panel visible, so this is set to true.
        levelSelectionVisible = true;
        // The coin counter is filled from the global total. ShowPlusCoinsAnimationForLike
        // refreshes it after a reward.
        coinsNumber.text = GlobalVariables.coins.ToString();

        // The loading overlay is only shown when coming back with the depart transition requested.
        if (GlobalVariables.playLoadingDepartAnimation)
        {
            StartCoroutine(ShowLoadingDepartAnimation());
        }

        // The sound flag is stored as an int, where 0 means off. The off icon is shown to match a
        // flag loaded before this scene.
        if (SoundManager.soundOn == 0)
        {
            soundOffIcon.SetActive(true);
        }

        if (SoundManager.musicOn == 0)
        {
            musicOffIcon.SetActive(true);
        }

        // Child 0 and child 1 of the notifications button are its on and off visuals; the off
        // state also tints the button grey (0.46). NotificationsButton applies the same pairs when
        // toggling.
        if (GlobalVariables.notificationsOn)
        {
            notificationsButton.transform.GetChild(0).gameObject.SetActive(true);
            notificationsButton.transform.GetChild(1).gameObject.SetActive(false);
            notificationsButton.GetComponent<Image>().color = Color.white;
        }
        else
        {
            notificationsButton.transform.GetChild(0).gameObject.SetActive(false);
            notificationsButton.transform.GetChild(1).gameObject.SetActive(true);
            notificationsButton.GetComponent<Image>().color = new Color(0.46f, 0.46f, 0.46f);
        }

        //Reset Tutorials Button
        if (!CheckIfAtLeastOneTutorialIsPlayed())
        {
            // When no tutorial completion key exists there is nothing to reset, so the button
            // starts non-interactable. ResetAllTutorials disables it the same way after resetting.
            GameObject.Find("ResetTutorialsButton").GetComponent<Button>().interactable = false;
        }


        // Marks the current language's button. DeselectCurrentlySelectedLanguage undoes this mark
        // before a change.
        SetLanguageSelectionGraphics(LanguageManager.selectedLanguage);

        SetInternetVariable();

        // The static reference is assigned only at the end of Awake, after all layout has run.
        levelSelectManager = this;

        SoundManager.Instance.Play_MenuMusic();
    }

    //Samo za android. AmazonTV samo false
    public void SetInternetVariable()
    {
        // Asks the Android activity through JNI whether a network is available. Any exception,
        // including running on a non-Android platform, leaves the flag false.
        try
        {
            using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Calls the Java method isNetworkAvailable on the current activity. That
                    // method must exist on the activity class, or the call throws and the catch
                    // below runs.
                    isInternetAvailable = currentActivity.Call<bool>("isNetworkAvailable");
                }
            }
        }
        catch
        {
            isInternetAvailable = false;
            Debug.Log("Error Contacting Android!");
        }
    }

    // Use this for initialization
    void Start()
    {
        // Runs after Awake, so every card that Awake laid out exists and the labels can be filled
        // with the current language strings.
        RefreshTexts();

        // AlreadyLiked is set to 7 by FollowUsOnFacebookButtonClick. Once it is stored, the like
        // button stays hidden on later visits; otherwise its label shows the coin reward, for
        // example "+50".
        if (PlayerPrefs.GetInt("AlreadyLiked") == 7)
        {
            menuManager.transform.Find("LevelSelect/AnimationHolder/FacebookLikeButton").gameObject.SetActive(false);
        }
        else
        {
            menuManager.transform.Find("LevelSelect/AnimationHolder/FacebookLikeButton/Text+Coins").GetComponent<Text>().text = "+" + GlobalVariables.coinsForFacebookPageLike.ToString();
        }


    }

    /// <summary>
    /// Shows the loading overlay, starts its departing transition after 0.1 s, and hides it 0.8 s
    /// later, about 0.9 s in total.
    /// </summary>
    IEnumerator ShowLoadingDepartAnimation()
    {
        loadingHolder.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionDepartingMain", 0, 0);
        yield return new WaitForSeconds(0.8f);
        loadingHolder.SetActive(false);
    }

    /// <summary>
    /// Replays the idle animations for the current world's levels and all world cards, and plays
    /// the click sound.
    /// </summary>
    public void PlayAnimationsForCurrentWorld()
    {
        GameObject selectedWorldScrollRectHolder = levelsScrollRectsHolder.transform.FindChild("World" + (GlobalVariables.selectedWorld + 1) + "ScrollRect").gameObject;
        StartCoroutine(SetAnimationsForSelectedWorld(selectedWorldScrollRectHolder.transform.GetChild(0), -1, -1));
        SoundManager.Instance.Play_ButtonClick();
    }

    /// <summary>
    /// Plays idle animations for the given level holder and for every world card. notIndex is a
    /// level index and notWorld a world index to leave untouched; -1 excludes nothing.
    /// </summary>
    IEnumerator SetAnimationsForSelectedWorld(Transform scrollRectHolder, int notIndex, int notWorld)
    {
        // The short wait means any code that runs in the same frame right after StartCoroutine,
        // such as the locked-look setup in UnlockNewWorldOrLevel, runs before these Play calls.
        yield return new WaitForSeconds(0.02f);

        //LEVEL ANIMATIONS
        for (int i = 0; i < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count; i++)
        {
            // A star count of 0 or more marks an unlocked level, and a negative count marks a
            // locked one. The loop runs over the selected world's level count from levelTypes.
            if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][i] >= 0)       //unlocked level
            {
                if (i != notIndex)
                {
                    scrollRectHolder.Find("Level" + (i + 1)).GetComponent<Animator>().Play("LevelUnlockedIdle", 0, 0);
                }

            }
            else if (i != notIndex)     //locked level
            {
                scrollRectHolder.Find("Level" + (i + 1)).GetComponent<Animator>().Play("LevelLockedIdle", 0, 0);
            }
        }

        //WORLD ANIMATIONS
        for (int i = 0; i < GlobalVariables.levelTypes.Length; i++)
        {
            // A world counts as unlocked when its first level's star count is 0 or more. The world
            // given as notWorld falls into the else branch, so it is drawn locked until
            // UnlockNewWorldOrLevel swaps it.
            if (GlobalVariables.levelStars[i][0] >= 0 && i != notWorld)
            {
                worldsScrollRectHolder.transform.GetChild(i).FindChild("Locked").gameObject.SetActive(false);
                // The idle animation starts only from the "Empty" state, so a card that is already
                // animating, for example after WorldLockedClick, is not restarted.
                if (worldsScrollRectHolder.transform.GetChild(i).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                {
                    worldsScrollRectHolder.transform.GetChild(i).GetComponent<Animator>().Play("WorldUnlockedIdle", 0, 0);
                }
            }
            else
            {
                worldsScrollRectHolder.transform.GetChild(i).FindChild("Unlocked").gameObject.SetActive(false);
                if (worldsScrollRectHolder.transform.GetChild(i).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Empty"))
                {
                    worldsScrollRectHolder.transform.GetChild(i).GetComponent<Animator>().Play("WorldLockedIdle", 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Plays the reveal for a newly unlocked level, and optionally its world, described by
    /// GlobalVariables.worldLevelUnlock. Input stays blocked for the whole sequence, which lasts
    /// about 3.3 s for a level alone and about 5 s with a new world.
    /// </summary>
    IEnumerator UnlockNewWorldOrLevel()
    {
        // Blocks input for the full sequence; it is lowered as the last step of this coroutine.
        clickBlocker.SetActive(true);

        // Refreshes all cards from the already updated progress data before the unlocking items
        // are temporarily forced back to their locked look below.
        SetWorldAndLevelsParameters();

        // The string has two '#'-separated parts, each split on '_'. From the first part, entry 0
        // is the zero-based world and entry 1 is "1" when the world itself is newly opened; from
        // the second, only entry 0, the zero-based level, is read. For example, "1_1#0" opens
        // World2 and its Level1.
        string[] worldUnlock = GlobalVariables.worldLevelUnlock.Split('#')[0].Split('_');
        string[] levelUnlock = GlobalVariables.worldLevelUnlock.Split('#')[1].Split('_');

        //set menus and selected world/level after unlocking
        worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().currentElement = int.Parse(worldUnlock[0]);
        // Same reversed snap lookup as in Awake: the world at index w uses
        // snapPositions[listOfElements.Count - w - 1].
        worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().newLerpPosition = new Vector3(0, worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().snapPositions[worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().listOfElements.Count - int.Parse(worldUnlock[0]) - 1], 0);
        worldsScrollRectHolder.transform.localPosition = worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().newLerpPosition;

        // The global selection and both local copies move to the unlocked world, so later world
        // switches deactivate this panel.
        GlobalVariables.selectedWorld = int.Parse(worldUnlock[0]);
        selectedWorld = GlobalVariables.selectedWorld;
        lastSelectedWorld = GlobalVariables.selectedWorld;

        // Activates the level panel of the unlocked world so its cards can be positioned and
        // animated.
        GameObject currentLevelSelectRect = levelsScrollRectsHolder.transform.FindChild("World" + (int.Parse(worldUnlock[0]) + 1) + "ScrollRect").gameObject;
        currentLevelSelectRect.SetActive(true);


        //SET LEVEL SELECT RECT FOR UNLOCK
        GameObject unlockingLevelGameObject = currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().listOfElements.Find(obj => obj.name == "Level" + (int.Parse(levelUnlock[0]) + 1));
        // The target level is drawn locked before its reveal. If the whole world is new, its
        // requirement text is hidden as well.
        unlockingLevelGameObject.transform.Find("Unlocked").gameObject.SetActive(false);
        unlockingLevelGameObject.transform.Find("Locked").gameObject.SetActive(true);
        if (worldUnlock[1] == "1")
        {
            unlockingLevelGameObject.transform.Find("Locked/TextHolder").gameObject.SetActive(false);
        }

        // List position of the unlocking card. The native ad adjustment below turns it into a snap
        // index, the same way Awake does.
        int levelIndex = currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().listOfElements.IndexOf(unlockingLevelGameObject);

        if (levelIndex <= currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().nativeAdIndex && !GlobalVariables.isAmazon)
        {
            levelIndex--;
        }
        currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().currentElement = levelIndex;
        currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().newLerpPosition = new Vector3(currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().snapPositions[levelIndex], 0, 0);
        currentLevelSelectRect.transform.GetChild(0).localPosition = currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().newLerpPosition;

        // Subtracts one for every entry before this position whose name lacks "Level", which turns
        // the list position into a level ordinal. For the list Level1, Level2, NativeAdHolder,
        // Level3, position 3 becomes 2.
        int levelIndexCounter = levelIndex;
        for (int i = 0; i < levelIndexCounter; i++)
        {
            if (!currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().listOfElements[i].name.Contains("Level"))
            {
                levelIndex--;
            }
        }

        // A new world excludes both the level and the world from the idle pass, so the world card
        // stays drawn locked until its own reveal.
        if (worldUnlock[1] == "1")
        {
            StartCoroutine(SetAnimationsForSelectedWorld(currentLevelSelectRect.transform.GetChild(0), levelIndex, int.Parse(worldUnlock[0])));
        }
        else
        {
            // Outside isAmazon builds, an ordinal still below nativeAdIndex is passed to the idle
            // pass as levelIndex + 1; otherwise levelIndex is passed unchanged.
            if (levelIndex < currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().nativeAdIndex && !GlobalVariables.isAmazon)
            {
                StartCoroutine(SetAnimationsForSelectedWorld(currentLevelSelectRect.transform.GetChild(0), levelIndex + 1, -1));
            }
            else
            {
                StartCoroutine(SetAnimationsForSelectedWorld(currentLevelSelectRect.transform.GetChild(0), levelIndex, -1));
            }
        }


        // These run before the coroutine started above, which waits 0.02 s first. Its notIndex
        // argument is what keeps its unlocked idle pass away from this card.
        unlockingLevelGameObject.GetComponent<Animator>().Play("LevelLockedIdle", 0, 0);
        unlockingLevelGameObject.transform.Find("Unlocked").gameObject.SetActive(false);
        unlockingLevelGameObject.transform.Find("Locked").gameObject.SetActive(true);

        // A new world is first shown locked. After 1.4 s it plays WorldLockedUnlocked with the
        // unlock sound, and after another 1.7 s it is swapped to its unlocked child.
        if (worldUnlock[1] == "1")
        {
            worldsScrollRectHolder.transform.Find("World" + (int.Parse(worldUnlock[0]) + 1) + "/Locked").gameObject.SetActive(true);
            worldsScrollRectHolder.transform.Find("World" + (int.Parse(worldUnlock[0]) + 1) + "/Unlocked").gameObject.SetActive(false);
            worldsScrollRectHolder.transform.Find("World" + (int.Parse(worldUnlock[0]) + 1)).GetComponent<Animator>().Play("WorldLockedIdle", 0, 0);
            currentLevelSelectRect.transform.GetChild(0).GetComponent<ScrollRectSnapController>().SetScrollRect();

            yield return new WaitForSeconds(1.4f);


            worldsScrollRectHolder.transform.Find("World" + (int.Parse(worldUnlock[0]) + 1)).GetComponent<Animator>().Play("WorldLockedUnlocked", 0, 0);
            SoundManager.Instance.Play_LevelUnlock();
            yield return new WaitForSeconds(1.7f);

            // When the opened world is World5 (index 4), the rating popup is shown unless
            // AlreadyRated is 7.
            if ((int.Parse(worldUnlock[0]) + 1) == 5 && PlayerPrefs.GetInt("AlreadyRated") != 7)
            {
                menuManager.ShowPopUpMenu(ratePopup);
                HideCurrentLevelNativeAd();
            }

            worldsScrollRectHolder.transform.Find("World" + (int.Parse(worldUnlock[0]) + 1) + "/Locked").gameObject.SetActive(false);
            worldsScrollRectHolder.transform.Find("World" + (int.Parse(worldUnlock[0]) + 1) + "/Unlocked").gameObject.SetActive(true);

            // Sends the analytics event WorldUnlocked with the one-based world number.
            GlobalVariables.globalVariables.FlurryEvent("WorldUnlocked", "World", (int.Parse(worldUnlock[0]) + 1).ToString());
        }

        // A level alone waits 1.4 s before its reveal. After a world reveal, which has already
        // waited, only 0.2 s is added.
        if (worldUnlock[1] == "0")
        {
            yield return new WaitForSeconds(1.4f);
        }
        else
        {
            yield return new WaitForSeconds(0.2f);
        }
        //animate level unlock
        unlockingLevelGameObject.GetComponent<Animator>().Play("LevelLockedUnlocked", 0, 0);
        // Cleared so that the next Awake takes the direct layout path instead of replaying this
        // sequence.
        GlobalVariables.worldLevelUnlock = string.Empty;

        SoundManager.Instance.Play_LevelUnlock();
        yield return new WaitForSeconds(1.7f);

        // The first rating stage shows the popup until Rate1 holds 17, which RateGameLater sets.
        // The check below is separate, so both can open the popup in one pass.
        if (PlayerPrefs.GetInt("AlreadyRated") != 7 && PlayerPrefs.GetInt("Rate1") != 17)
        {
            menuManager.ShowPopUpMenu(ratePopup);
            HideCurrentLevelNativeAd();

        }

        // Same condition as in Awake. Recording Rate2 as 27 keeps the popup from showing again for
        // this stage.
        if (PlayerPrefs.GetInt("AlreadyRated") != 7 && PlayerPrefs.GetInt("Rate2") != 27 && PlayerPrefs.GetInt("SecondEnter") == 7 && GlobalVariables.oneLevelFinished)
        {


            menuManager.ShowPopUpMenu(ratePopup);
            PlayerPrefs.SetInt("Rate2", 27);
            PlayerPrefs.Save();
            HideCurrentLevelNativeAd();

        }
        // Final swap to the unlocked visuals once the reveal animation has played, then input is
        // released.
        unlockingLevelGameObject.transform.Find("Unlocked").gameObject.SetActive(true);
        unlockingLevelGameObject.transform.Find("Locked").gameObject.SetActive(false);
        clickBlocker.SetActive(false);
    }

    /// <summary>
    /// Rewrites star text, star fill bars, points-to-next-star text and lock visuals for every
    /// world, plus each world card's star summary. It is called from Awake and from the unlock
    /// coroutine.
    /// </summary>
    public void SetWorldAndLevelsParameters()
    {
        // The world count comes from the number of world cards. levelTypes, levelStars and
        // levelPoints must have at least that many entries.
        for (int i = 0; i < worldsScrollRectHolder.transform.childCount; i++)
        {
            int worldStarsNumber = 0;


            // j is one-based to match the Level{j} object names; the data is read at index j - 1.
            for (int j = 1; j < GlobalVariables.levelTypes[i].Count + 1; j++)
            {
                // Only unlocked levels (0 or more stars) add to the world's star sum, hide their
                // Locked child and show "n/5".
                if (GlobalVariables.levelStars[i][j - 1] >= 0)
                {
                    worldStarsNumber += GlobalVariables.levelStars[i][j - 1];
                    levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Locked").gameObject.SetActive(false);
                    levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarNumberBG/TextLevel").GetComponent<Text>().text = GlobalVariables.levelStars[i][j - 1] + "/5";
                    // Filled by the switch below from the cumulative star thresholds. It stays 0
                    // when the level already has 5 stars.
                    int pointsToGetNextStar = 0;

                    // Thresholds are chosen by the level's position inside its world, not by the
                    // world. Positions 0 to 3 use starValuesLevel1 to starValuesLevel4, and every
                    // later position uses starValuesLevel5 in the block after the switch.
                    switch (j - 1)
                    {

                        case 0:
                            // The thresholds are cumulative point totals. With starValuesLevel1 =
                            // {100, 250, ...}, 1 star and 180 points, the next star needs 250 -
                            // 180 = 70 points.
                            if (GlobalVariables.levelStars[i][j - 1] < 5)
                            {
                                pointsToGetNextStar = GlobalVariables.starValuesLevel1[GlobalVariables.levelStars[i][j - 1]] - GlobalVariables.levelPoints[i][j - 1];
                            }
                            else
                            {
                                pointsToGetNextStar = 0;
                            }

                            if (GlobalVariables.levelStars[i][j - 1] > -1)
                            {
                                Image star1Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star1Holder/Star1").GetComponent<Image>();
                                // Each bar is filled with the share of its own band. Continuing
                                // the example, star 1 gets 180 / 100 = 1.8, which Unity's Image
                                // clamps to full and which turns the star white.
                                star1Progress.fillAmount = (float)GlobalVariables.levelPoints[i][j - 1] / (float)GlobalVariables.starValuesLevel1[0];
                                if (star1Progress.fillAmount >= 1)
                                {
                                    star1Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 0)
                            {
                                Image star2Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star2Holder/Star2").GetComponent<Image>();
                                // Star 2 covers the band from the first to the second threshold:
                                // (180 - 100) / (250 - 100) ≈ 0.53, so it stays tinted. Stars 3 to
                                // 5 are only filled once the star count passes 1, 2 and 3.
                                star2Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel1[0]) / (float)(GlobalVariables.starValuesLevel1[1] - GlobalVariables.starValuesLevel1[0]);
                                if (star2Progress.fillAmount >= 1)
                                {
                                    star2Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 1)
                            {
                                Image star3Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star3Holder/Star3").GetComponent<Image>();
                                star3Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel1[1]) / (float)(GlobalVariables.starValuesLevel1[2] - GlobalVariables.starValuesLevel1[1]);
                                if (star3Progress.fillAmount >= 1)
                                {
                                    star3Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 2)
                            {
                                Image star4Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star4Holder/Star4").GetComponent<Image>();
                                star4Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel1[2]) / (float)(GlobalVariables.starValuesLevel1[3] - GlobalVariables.starValuesLevel1[2]);
                                if (star4Progress.fillAmount >= 1)
                                {
                                    star4Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 3)
                            {
                                Image star5Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star5Holder/Star5").GetComponent<Image>();
                                star5Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel1[3]) / (float)(GlobalVariables.starValuesLevel1[4] - GlobalVariables.starValuesLevel1[3]);
                                if (star5Progress.fillAmount >= 1)
                                {
                                    star5Progress.color = Color.white;
                                }
                            }
                            break;

                        case 1:
                            if (GlobalVariables.levelStars[i][j - 1] < 5)
                            {
                                pointsToGetNextStar = GlobalVariables.starValuesLevel2[GlobalVariables.levelStars[i][j - 1]] - GlobalVariables.levelPoints[i][j - 1];
                            }
                            else
                            {
                                pointsToGetNextStar = 0;
                            }

                            if (GlobalVariables.levelStars[i][j - 1] > -1)
                            {
                                Image star1Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star1Holder/Star1").GetComponent<Image>();
                                star1Progress.fillAmount = (float)GlobalVariables.levelPoints[i][j - 1] / (float)GlobalVariables.starValuesLevel2[0];
                                if (star1Progress.fillAmount >= 1)
                                {
                                    star1Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 0)
                            {
                                Image star2Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star2Holder/Star2").GetComponent<Image>();
                                star2Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel2[0]) / (float)(GlobalVariables.starValuesLevel2[1] - GlobalVariables.starValuesLevel2[0]);
                                if (star2Progress.fillAmount >= 1)
                                {
                                    star2Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 1)
                            {
                                Image star3Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star3Holder/Star3").GetComponent<Image>();
                                star3Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel2[1]) / (float)(GlobalVariables.starValuesLevel2[2] - GlobalVariables.starValuesLevel2[1]);
                                if (star3Progress.fillAmount >= 1)
                                {
                                    star3Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 2)
                            {
                                Image star4Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star4Holder/Star4").GetComponent<Image>();
                                star4Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel2[2]) / (float)(GlobalVariables.starValuesLevel2[3] - GlobalVariables.starValuesLevel2[2]);
                                if (star4Progress.fillAmount >= 1)
                                {
                                    star4Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 3)
                            {
                                Image star5Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star5Holder/Star5").GetComponent<Image>();
                                star5Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel2[3]) / (float)(GlobalVariables.starValuesLevel2[4] - GlobalVariables.starValuesLevel2[3]);
                                if (star5Progress.fillAmount >= 1)
                                {
                                    star5Progress.color = Color.white;
                                }
                            }
                            break;

                        case 2:
                            if (GlobalVariables.levelStars[i][j - 1] < 5)
                            {
                                pointsToGetNextStar = GlobalVariables.starValuesLevel3[GlobalVariables.levelStars[i][j - 1]] - GlobalVariables.levelPoints[i][j - 1];
                            }
                            else
                            {
                                pointsToGetNextStar = 0;
                            }

                            if (GlobalVariables.levelStars[i][j - 1] > -1)
                            {
                                Image star1Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star1Holder/Star1").GetComponent<Image>();
                                star1Progress.fillAmount = (float)GlobalVariables.levelPoints[i][j - 1] / (float)GlobalVariables.starValuesLevel3[0];
                                if (star1Progress.fillAmount >= 1)
                                {
                                    star1Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 0)
                            {
                                Image star2Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star2Holder/Star2").GetComponent<Image>();
                                star2Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel3[0]) / (float)(GlobalVariables.starValuesLevel3[1] - GlobalVariables.starValuesLevel3[0]);
                                if (star2Progress.fillAmount >= 1)
                                {
                                    star2Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 1)
                            {
                                Image star3Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star3Holder/Star3").GetComponent<Image>();
                                star3Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel3[1]) / (float)(GlobalVariables.starValuesLevel3[2] - GlobalVariables.starValuesLevel3[1]);
                                if (star3Progress.fillAmount >= 1)
                                {
                                    star3Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 2)
                            {
                                Image star4Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star4Holder/Star4").GetComponent<Image>();
                                star4Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel3[2]) / (float)(GlobalVariables.starValuesLevel3[3] - GlobalVariables.starValuesLevel3[2]);
                                if (star4Progress.fillAmount >= 1)
                                {
                                    star4Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 3)
                            {
                                Image star5Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star5Holder/Star5").GetComponent<Image>();
                                star5Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel3[3]) / (float)(GlobalVariables.starValuesLevel3[4] - GlobalVariables.starValuesLevel3[3]);
                                if (star5Progress.fillAmount >= 1)
                                {
                                    star5Progress.color = Color.white;
                                }
                            }
                            break;

                        case 3:
                            if (GlobalVariables.levelStars[i][j - 1] < 5)
                            {
                                pointsToGetNextStar = GlobalVariables.starValuesLevel4[GlobalVariables.levelStars[i][j - 1]] - GlobalVariables.levelPoints[i][j - 1];
                            }
                            else
                            {
                                pointsToGetNextStar = 0;
                            }

                            if (GlobalVariables.levelStars[i][j - 1] > -1)
                            {
                                Image star1Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star1Holder/Star1").GetComponent<Image>();
                                star1Progress.fillAmount = (float)GlobalVariables.levelPoints[i][j - 1] / (float)GlobalVariables.starValuesLevel4[0];
                                if (star1Progress.fillAmount >= 1)
                                {
                                    star1Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 0)
                            {
                                Image star2Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star2Holder/Star2").GetComponent<Image>();
                                star2Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel4[0]) / (float)(GlobalVariables.starValuesLevel4[1] - GlobalVariables.starValuesLevel4[0]);
                                if (star2Progress.fillAmount >= 1)
                                {
                                    star2Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 1)
                            {
                                Image star3Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star3Holder/Star3").GetComponent<Image>();
                                star3Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel4[1]) / (float)(GlobalVariables.starValuesLevel4[2] - GlobalVariables.starValuesLevel4[1]);
                                if (star3Progress.fillAmount >= 1)
                                {
                                    star3Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 2)
                            {
                                Image star4Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star4Holder/Star4").GetComponent<Image>();
                                star4Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel4[2]) / (float)(GlobalVariables.starValuesLevel4[3] - GlobalVariables.starValuesLevel4[2]);
                                if (star4Progress.fillAmount >= 1)
                                {
                                    star4Progress.color = Color.white;
                                }
                            }
                            if (GlobalVariables.levelStars[i][j - 1] > 3)
                            {
                                Image star5Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star5Holder/Star5").GetComponent<Image>();
                                star5Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel4[3]) / (float)(GlobalVariables.starValuesLevel4[4] - GlobalVariables.starValuesLevel4[3]);
                                if (star5Progress.fillAmount >= 1)
                                {
                                    star5Progress.color = Color.white;
                                }
                            }
                            break;
                    }
                    // Level positions from 4 on share the starValuesLevel5 thresholds, filled in
                    // the same way as in the switch cases.
                    if ((j - 1) > 3)
                    {
                        if (GlobalVariables.levelStars[i][j - 1] < 5)
                        {
                            pointsToGetNextStar = GlobalVariables.starValuesLevel5[GlobalVariables.levelStars[i][j - 1]] - GlobalVariables.levelPoints[i][j - 1];
                        }
                        else
                        {
                            pointsToGetNextStar = 0;
                        }

                        if (GlobalVariables.levelStars[i][j - 1] > -1)
                        {
                            Image star1Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star1Holder/Star1").GetComponent<Image>();
                            star1Progress.fillAmount = (float)GlobalVariables.levelPoints[i][j - 1] / (float)GlobalVariables.starValuesLevel5[0];
                            if (star1Progress.fillAmount >= 1)
                            {
                                star1Progress.color = Color.white;
                            }
                        }
                        if (GlobalVariables.levelStars[i][j - 1] > 0)
                        {
                            Image star2Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star2Holder/Star2").GetComponent<Image>();
                            star2Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel5[0]) / (float)(GlobalVariables.starValuesLevel5[1] - GlobalVariables.starValuesLevel5[0]);
                            if (star2Progress.fillAmount >= 1)
                            {
                                star2Progress.color = Color.white;
                            }
                        }
                        if (GlobalVariables.levelStars[i][j - 1] > 1)
                        {
                            Image star3Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star3Holder/Star3").GetComponent<Image>();
                            star3Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel5[1]) / (float)(GlobalVariables.starValuesLevel5[2] - GlobalVariables.starValuesLevel5[1]);
                            if (star3Progress.fillAmount >= 1)
                            {
                                star3Progress.color = Color.white;
                            }
                        }
                        if (GlobalVariables.levelStars[i][j - 1] > 2)
                        {
                            Image star4Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star4Holder/Star4").GetComponent<Image>();
                            star4Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel5[2]) / (float)(GlobalVariables.starValuesLevel5[3] - GlobalVariables.starValuesLevel5[2]);
                            if (star4Progress.fillAmount >= 1)
                            {
                                star4Progress.color = Color.white;
                            }
                        }
                        if (GlobalVariables.levelStars[i][j - 1] > 3)
                        {
                            Image star5Progress = levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/StarsHolder/Star5Holder/Star5").GetComponent<Image>();
                            star5Progress.fillAmount = (float)(GlobalVariables.levelPoints[i][j - 1] - GlobalVariables.starValuesLevel5[3]) / (float)(GlobalVariables.starValuesLevel5[4] - GlobalVariables.starValuesLevel5[3]);
                            if (star5Progress.fillAmount >= 1)
                            {
                                star5Progress.color = Color.white;
                            }
                        }
                    }

                    // At 5 stars the points-to-next-star badge is hidden; below that it shows the
                    // value computed above.
                    if (GlobalVariables.levelStars[i][j - 1] == 5)
                    {
                        levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/PointsToNextStarBG").gameObject.SetActive(false);
                    }
                    else
                    {
                        levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/PointsToNextStarBG/PointsToNextStarBG2/NumberBG/TextPointsToNextStarNumber").GetComponent<Text>().text = pointsToGetNextStar.ToString();
                    }
                }
                else
                {
                    // A locked level hides its Unlocked child and idles as locked. Its star bars
                    // and texts are left as they are.
                    levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked").gameObject.SetActive(false);
                    levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j).GetComponent<Animator>().Play("LevelLockedIdle", 0, 0);


                }

            }




            // The total is recomputed on each world iteration, so it is current before the
            // locked-world text below uses it.
            SetNewTotalNumberOfStars();


            if (GlobalVariables.levelStars[i][0] >= 0)
            {
                // The maximum is the level count times 5; for example, 12 levels gives "n/60".
                int maximumNumberOfStars = GlobalVariables.levelTypes[i].Count * 5;
                worldsScrollRectHolder.transform.GetChild(i).FindChild("Unlocked/StarHolder/TextStarNumber").GetComponent<Text>().text = worldStarsNumber + "/" + maximumNumberOfStars;
            }
            else
            {
                // In a locked world every level's requirement text is hidden, and the world card
                // shows total stars against worldRequirements[i], for example "40/60".
                for (int j = 1; j < GlobalVariables.levelTypes[i].Count + 1; j++)
                {
                    levelsScrollRectsHolder.transform.FindChild("World" + (i + 1) + "ScrollRect/ScrollObjectHolder/Level" + j + "/Locked/TextHolder").gameObject.SetActive(false);
                }
                worldsScrollRectHolder.transform.GetChild(i).FindChild("Locked/TextHolder/TextStarsNumber").GetComponent<Text>().text = totalPlayerStars + "/" + GlobalVariables.worldRequirements[i];
            }
        }
    }


    //InScene Button Method
    public void WorldSelected(int worldIndex)
    {
        // An unlocked world opens or switches the level panel. A locked world also switches the
        // panel, but adds the locked-click animation and sound.
        if (GlobalVariables.levelStars[worldIndex][0] >= 0)
        {
            // On the first open only the WorldSelected animation plays. The panel that is already
            // active is not refreshed.
            if (!levelSelectionVisible)
            {
                GlobalVariables.selectedWorld = worldIndex;
                selectedWorld = worldIndex;
                levelSelectionVisible = true;
                worldLevelAnimator.Play("WorldSelected", 0, 0);
            }
            else if (GlobalVariables.selectedWorld != worldIndex)
            {
                // Choosing a different unlocked world while levels are visible replays the panel
                // animation and swaps panels after a delay.
                GlobalVariables.selectedWorld = worldIndex;
                worldLevelAnimator.Play("WorldSelectedLevelSelectionVisible", 0, 0);
                selectedWorld = worldIndex;
                StartCoroutine(RefreshLevelsCoroutine(levelsScrollRectsHolder.transform.GetChild(selectedWorld + 1).gameObject));
            }
        }
        else
        {
            // Even a locked world becomes the global selection and shows its own panel, where
            // every level is drawn locked.
            if (GlobalVariables.selectedWorld != worldIndex)
            {
                GlobalVariables.selectedWorld = worldIndex;
                worldLevelAnimator.Play("WorldSelectedLevelSelectionVisible", 0, 0);
                selectedWorld = worldIndex;
                StartCoroutine(RefreshLevelsCoroutine(levelsScrollRectsHolder.transform.GetChild(selectedWorld + 1).gameObject));
            }
            worldsScrollRectHolder.transform.GetChild(worldIndex).GetComponent<Animator>().Play("WorldLockedClick", 0, 0);
            SoundManager.Instance.Play_LockedWorldClick();
        }
    }


    /// <summary>
    /// Swaps the visible level panel once the 0.34 s transition has passed. A call made while
    /// another is waiting is dropped completely.
    /// </summary>
    IEnumerator RefreshLevelsCoroutine(GameObject selectedWorldLevelsScrollRectHolder)
    {
        if (!refreshLevelsWorking)
        {
            refreshLevelsWorking = true;
            yield return new WaitForSeconds(0.34f);
            // The argument is replaced with the panel of the current selectedWorld, so the latest
            // world chosen during the wait is the one shown.
            selectedWorldLevelsScrollRectHolder = levelsScrollRectsHolder.transform.GetChild(selectedWorld + 1).gameObject;
            // Deactivates the old panel before activating the new one; if both are the same panel,
            // the activation below turns it back on.
            levelsScrollRectsHolder.transform.GetChild(lastSelectedWorld + 1).gameObject.SetActive(false);
            lastSelectedWorld = selectedWorld;
            selectedWorldLevelsScrollRectHolder.SetActive(true);
            // The new panel always opens scrolled to its first element, with the controller and
            // transform set together.
            selectedWorldLevelsScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().currentElement = 0;
            selectedWorldLevelsScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().newLerpPosition = new Vector3(selectedWorldLevelsScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().snapPositions[selectedWorldLevelsScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().currentElement], 0, 0);
            selectedWorldLevelsScrollRectHolder.transform.GetChild(0).localPosition = selectedWorldLevelsScrollRectHolder.transform.GetChild(0).GetComponent<ScrollRectSnapController>().newLerpPosition;
            refreshLevelsWorking = false;

            StartCoroutine(SetAnimationsForSelectedWorld(selectedWorldLevelsScrollRectHolder.transform.GetChild(0), -1, -1));
        }
    }


    /// <summary>
    /// Starts the clicked level if its world's panel is active, level selection is allowed, and the
    /// world list is not scrolling. Otherwise it either ignores the click or plays the locked
    /// feedback.
    /// </summary>
    public void LevelSelected(int levelIndex)
    {
        if (levelsScrollRectsHolder.transform.GetChild(selectedWorld + 1).gameObject.activeInHierarchy && canSelectLevel)
        {
            // A non-zero vertical velocity means the world list is still moving, so taps during a
            // fling are ignored.
            if (worldsScrollRectHolder.transform.parent.GetComponent<ScrollRect>().velocity.y == 0)
            {
                // A locked level, with a negative star count, gets the LevelLockedClick animation
                // and sound instead of starting.
                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][levelIndex] >= 0)
                {
                    clickBlocker.SetActive(true);
                    GlobalVariables.selectedLevel = levelIndex;
                    selectedLevel = levelIndex;
                    if (!GlobalVariables.alreadyEnteredLevelSelectPhase)
                    {
                        GlobalVariables.alreadyEnteredLevelSelectPhase = true;
                    }


                    levelsScrollRectsHolder.transform.FindChild("World" + (GlobalVariables.selectedWorld + 1) + "ScrollRect").GetChild(0).Find("Level" + (levelIndex + 1)).GetComponent<Animator>().Play("LevelUnlockedClick", 0, 0);
                    // Each world is one scene named after its one-based number; world index 2
                    // loads "Level3". The level inside it is carried by
                    // GlobalVariables.selectedLevel.
                    GlobalVariables.sceneToLoad = "Level" + (GlobalVariables.selectedWorld + 1);
                    // sceneToLoad is set first, so it is already in place when the asset bundle
                    // check runs.
                    AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
                    SoundManager.Instance.Stop_MenuMusic();
                    SoundManager.Instance.Play_LevelSelected();
                }
                else
                {
                    levelsScrollRectsHolder.transform.FindChild("World" + (GlobalVariables.selectedWorld + 1) + "ScrollRect").GetChild(0).Find("Level" + (levelIndex + 1)).GetComponent<Animator>().Play("LevelLockedClick", 0, 0);
                    SoundManager.Instance.Play_LockedWorldClick();
                }
            }
        }
    }


    /// <summary>
    /// Sets gameMode from levelTypes, starts the arriving transition and loads "LoadingScene" after
    /// the delay. selectedWorld and selectedLevel must be set before this starts.
    /// </summary>
    public IEnumerator LoadLevelAfterDelay(float delay)
    {
        GlobalVariables.gameMode = GlobalVariables.levelTypes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        loadingHolder.SetActive(true);
        loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0);
        yield return new WaitForSeconds(delay);
        Application.LoadLevel("LoadingScene");
    }

    public void PlayButtonPressed()
    {

        // Once the Regular tutorial is done, Play opens the level select menu. Before that, it
        // launches World1 Level1 directly.
        if (GlobalVariables.tutorialCompletedRegular)
        {
            menuManager.ShowMenu(menuManager.transform.Find("LevelSelect").gameObject);
            Transform tmpLevelSelectScrollRectTransform = levelsScrollRectsHolder.transform.FindChild("World" + (GlobalVariables.selectedWorld + 1) + "ScrollRect").transform.GetChild(0);
            // Jumps to the end pose of the panel animation so the level panel appears already
            // open.
            worldLevelAnimator.Play("WorldSelectedLevelSelectionVisible", 0, 1);
            // Non-Amazon builds show the start-button interstitial; isAmazon builds use a
            // different ad call.
            if (!GlobalVariables.isAmazon)
            {
                ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.startButtonInterstitial);
            }else{
                ZenvirixCMS.Instance.ShowChartboostAd();
            }
            StartCoroutine(SetAnimationsForSelectedWorld(tmpLevelSelectScrollRectTransform, -1, -1));
        }
        else
        {
            // Takes the same launch steps as LevelSelected, fixed to world 0 and level 0.
            GlobalVariables.selectedWorld = 0;
            clickBlocker.SetActive(true);
            GlobalVariables.selectedLevel = 0;
            selectedLevel = 0;
            if (!GlobalVariables.alreadyEnteredLevelSelectPhase)
            {
                GlobalVariables.alreadyEnteredLevelSelectPhase = true;

            }


            levelsScrollRectsHolder.transform.FindChild("World" + (GlobalVariables.selectedWorld + 1) + "ScrollRect").GetChild(0).Find("Level1").GetComponent<Animator>().Play("LevelUnlockedClick", 0, 0);
            GlobalVariables.sceneToLoad = "Level" + (GlobalVariables.selectedWorld + 1);
            AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
            SoundManager.Instance.Stop_MenuMusic();
            SoundManager.Instance.Play_LevelSelected();
        }
        // The click sound plays on both paths.
        SoundManager.Instance.Play_ButtonClick();

    }

    public void ShowSettingsMenu()
    {
        SoundManager.Instance.Play_ButtonClick();
    }

    /// <summary>
    /// Opens the social page, adds the like reward to the coins, and stores the new total together
    /// with AlreadyLiked = 7 in PlayerPrefs.
    /// </summary>
    public void FollowUsOnFacebookButtonClick()
    {
        Application.OpenURL(@"https://www.facebook.com/Lanredor.Games/");
        GlobalVariables.coins += GlobalVariables.coinsForFacebookPageLike;
        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
        PlayerPrefs.SetInt("AlreadyLiked", 7);
        PlayerPrefs.Save();
        // The coroutine hides the like button at once and updates the coin counter after its 1.6 s
        // animation.
        StartCoroutine("ShowPlusCoinsAnimationForLike");
        SoundManager.Instance.Play_ButtonClick();
        SoundManager.Instance.Play_AddCoins();
    }

    /// <summary>
    /// Opens the WatchVideo popup found under the menu manager.
    /// </summary>
    public void AddCoinsButtonClick()
    {
        menuManager.ShowPopUpMenu(menuManager.transform.Find("WatchVideo").gameObject);
        SoundManager.Instance.Play_ButtonClick();
    }

    public void WatchVideoAd()
    {
        // Outside isAmazon builds, asks the ad manager whether a rewarded video is available,
        // passing its coin reward parsed from a string. isAmazon builds only play the click.
        if (!GlobalVariables.isAmazon)
        {
            ZenvirixCMS.Instance.IsVideoRewardAvailable(int.Parse(ZenvirixCMS.coinsVideoReward));
        }
        SoundManager.Instance.Play_ButtonClick();
    }

    public void CancelWatchingVideoAd()
    {
        SoundManager.Instance.Play_ButtonClick();
    }

    public void BackFromLanguageSelect()
    {
        SoundManager.Instance.Play_ButtonClick();
    }

    public void GoToLanguageSelect()
    {
        SoundManager.Instance.Play_ButtonClick();
    }

    public void SoundOnOff()
    {
        // Toggles between 1 and 0. The click is only requested on the turn-on path, before the
        // flag changes. The value is saved under "SoundOn".
        if (SoundManager.soundOn == 1)
        {
            SoundManager.soundOn = 0;
            soundOffIcon.SetActive(true);
        }
        else
        {
            SoundManager.Instance.Play_ButtonClick();
            SoundManager.soundOn = 1;
            soundOffIcon.SetActive(false);
        }
        PlayerPrefs.SetInt("SoundOn", SoundManager.soundOn);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Turning music off stops the menu music before the flag is cleared. Turning it on sets the
    /// flag before starting the music again. The value is saved under "MusicOn".
    /// </summary>
    public void MusicOnOff()
    {
        if (SoundManager.musicOn == 1)
        {
            SoundManager.Instance.Stop_MenuMusic();
            SoundManager.musicOn = 0;
            musicOffIcon.SetActive(true);
        }
        else
        {
            SoundManager.musicOn = 1;
            SoundManager.Instance.Play_ButtonClick();
            SoundManager.Instance.Play_MenuMusic();
            musicOffIcon.SetActive(false);
        }
        PlayerPrefs.SetInt("MusicOn", SoundManager.musicOn);
        PlayerPrefs.Save();
    }

    public void QuitGameButtonClick()
    {
        // Only asks the ad manager about the exit interstitial outside isAmazon builds; nothing
        // here closes the application.
        if (!GlobalVariables.isAmazon)
        {
            ZenvirixCMS.Instance.IsInterstitialAvailable(ZenvirixCMS.exitInterstitial);
        }

    }

    /// <summary>
    /// The cross-promotion panel is opened only outside isAmazon builds; the click sound plays
    /// either way.
    /// </summary>
    public void ShowCrosPromotion()
    {
        SoundManager.Instance.Play_ButtonClick();
        if (!GlobalVariables.isAmazon)
        {
            menuManager.ShowMenu(crossPromotionPanel);
        }
    }

    //InScene Methods
    public void ClickedOnLanguage(string newLanguage)
    {
        // Deselecting reads the current LanguageManager.selectedLanguage, so it has to run before
        // ChangeLanguage.
        DeselectCurrentlySelectedLanguage();
        SetLanguageSelectionGraphics(newLanguage);
        LanguageManager.Instance.ChangeLanguage(newLanguage);
        // Tips and notification texts are rebuilt for the new language before RefreshTexts
        // rewrites the menu labels.
        GlobalVariables.globalVariables.GetComponent<TipsManager>().ParseTips();
        GlobalVariables.globalVariables.GetComponent<NotificationsManager>().ChangeNotificationsAccordingToLanguage();
        RefreshTexts();
        SoundManager.Instance.Play_ButtonClick();
    }

    /// <summary>
    /// Rewrites every menu label, popup label, world card and level card text from the current
    /// LanguageManager strings. It runs from Start and after each language change.
    /// </summary>
    public void RefreshTexts()
    {
        //Menu Text
        menuManager.transform.Find("MainMenu/AnimationHolder/LogoHolder/AnimationHolder/HiddenObjectLogoText/TextHiddenObject").GetComponent<Text>().text = LanguageManager.hiddenObjects;
        menuManager.transform.Find("MainMenu/AnimationHolder/LogoHolder/AnimationHolder/HiddenObjectLogoText/TextName").GetComponent<Text>().text = LanguageManager.nameOfApplication;
        menuManager.transform.Find("MainMenu/AnimationHolder/StartButton/Text").GetComponent<Text>().text = LanguageManager.start;
        // The cross-promotion components refresh their own app names; the header text is set here.
        menuManager.transform.Find("MainMenu/AnimationHolder/CrossPromotionHolder").GetComponent<StartCrossPromotion>().RefreshAppNames();
        menuManager.transform.Find("MainMenu/AnimationHolder/CrossPromotionHolder/AnimationHolder/CrossPromotionBodyHolder/HeaderHolder/HeaderImage/TextFreeSimilarGame").GetComponent<Text>().text = LanguageManager.moreSimilarGames;
        //Language Select Text
        Transform langSelect = menuManager.transform.Find("LanguageSelect/AnimationHolder/Scroll/ScrollContent");
        langSelect.Find("English/EnglishText").GetComponent<Text>().text = LanguageManager.english;
        langSelect.Find("French/FrenchText").GetComponent<Text>().text = LanguageManager.french;
        langSelect.Find("German/GermanText").GetComponent<Text>().text = LanguageManager.german;
        langSelect.Find("Russian/RussianText").GetComponent<Text>().text = LanguageManager.russian;
        langSelect.Find("Italian/ItalianText").GetComponent<Text>().text = LanguageManager.italian;
        langSelect.Find("Spanish/SpanishText").GetComponent<Text>().text = LanguageManager.spanish;
        langSelect.Find("Portuguese/PortugueseText").GetComponent<Text>().text = LanguageManager.portuguese;
        langSelect.Find("Turkish/TurkishText").GetComponent<Text>().text = LanguageManager.turkish;
        langSelect.Find("Dutch/DutchText").GetComponent<Text>().text = LanguageManager.dutch;
        langSelect.Find("Danish/DanishText").GetComponent<Text>().text = LanguageManager.danish;
        langSelect.Find("Finnish/FinnishText").GetComponent<Text>().text = LanguageManager.finnish;
        langSelect.Find("Swedish/SwedishText").GetComponent<Text>().text = LanguageManager.swedish;
        langSelect.Find("Serbian/SerbianText").GetComponent<Text>().text = LanguageManager.serbian;
        langSelect.Find("Indonesian/IndonesianText").GetComponent<Text>().text = LanguageManager.indonesian;
        langSelect.Find("Ukrainian/UkrainianText").GetComponent<Text>().text = LanguageManager.ukrainian;
        menuManager.transform.Find("LanguageSelect/AnimationHolder/Image/Text").GetComponent<Text>().text = LanguageManager.selectYourLanguage;
        //Level Select Text
        menuManager.transform.Find("LevelSelect/AnimationHolder/FacebookLikeButton/TextLike").GetComponent<Text>().text = LanguageManager.like;
        //Settings Text
        menuManager.transform.Find("Settings/AnimationHolder/Image/Text").GetComponent<Text>().text = LanguageManager.settings;
        menuManager.transform.Find("Settings/AnimationHolder/LanguageSelectButton/Text").GetComponent<Text>().text = LanguageManager.language;
        menuManager.transform.Find("Settings/AnimationHolder/NotificationButton/TextON").GetComponent<Text>().text = LanguageManager.notificationsON;
        menuManager.transform.Find("Settings/AnimationHolder/NotificationButton/TextOFF").GetComponent<Text>().text = LanguageManager.notificationsOFF;
        menuManager.transform.Find("Settings/AnimationHolder/ResetTutorialsButton/ResetText").GetComponent<Text>().text = LanguageManager.resetAllTutorials;
        //Cross Promotion Text
        menuManager.transform.Find("CrossPromotionCharacter/AnimationHolder/TextHolderTutorial/Text").GetComponent<Text>().text = LanguageManager.areYouReadyForOurNewGames;
        menuManager.transform.Find("CrossPromotionCharacter/AnimationHolder/YesButton/Text").GetComponent<Text>().text = LanguageManager.yes;
        menuManager.transform.Find("CrossPromotionCharacter/AnimationHolder/NoButton/Text").GetComponent<Text>().text = LanguageManager.no;
        //Exit Cross Promotion Text
        menuManager.transform.Find("CrossPromoMenu").GetComponent<ExitCrossPromotion>().RefreshAppNames();

        menuManager.transform.Find("CrossPromoMenu/AnimationHolder/Image/Text").GetComponent<Text>().text = LanguageManager.moreSimilarGames;

        //Rate Popup
        menuManager.transform.Find("Rate/AnimationHolder/RatePopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.rate;
        menuManager.transform.Find("Rate/AnimationHolder/RatePopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.pleaseTakeMomentToReview;
        menuManager.transform.Find("Rate/AnimationHolder/RatePopup/RateButton/Text").GetComponent<Text>().text = LanguageManager.rate;
        menuManager.transform.Find("Rate/AnimationHolder/RatePopup/LaterButton/Text").GetComponent<Text>().text = LanguageManager.later;
        //No Internet Connection Popup
        menuManager.transform.Find("NoInternetConnection/AnimationHolder/RatePopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.pleaseTurnOnInternetConnection;
        menuManager.transform.Find("NoInternetConnection/AnimationHolder/RatePopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.noInternetConnection;
        menuManager.transform.Find("NoInternetConnection/AnimationHolder/RatePopup/OKButton/Text").GetComponent<Text>().text = LanguageManager.ok;
        //Downloading Popup
        menuManager.transform.Find("DownloadProgressBar/AnimationHolder/RatePopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.downloadingContentForNewWorld;
        menuManager.transform.Find("DownloadProgressBar/AnimationHolder/RatePopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.downloading;
        //Watch Video Popup
        menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.watchVideoToGetMoreCoins;
        menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.watchVideo;
        menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/DontWatchVideoButton/Text").GetComponent<Text>().text = LanguageManager.no;
        menuManager.transform.Find("WatchVideo/AnimationHolder/WatchVideoPopup/WatchVideoButton/Text").GetComponent<Text>().text = LanguageManager.yes;
        //Video Not Available Popup
        menuManager.transform.Find("VideoNotAvailable/AnimationHolder/RatePopup/TextHolder/Text").GetComponent<Text>().text = LanguageManager.videoNotAvailable;
        menuManager.transform.Find("VideoNotAvailable/AnimationHolder/RatePopup/Header/TextLevel").GetComponent<Text>().text = LanguageManager.watchVideo;
        menuManager.transform.Find("VideoNotAvailable/AnimationHolder/RatePopup/OKButton/Text").GetComponent<Text>().text = LanguageManager.ok;

        //Level Translations
        for (int i = 1; i < GlobalVariables.levelStars.Length + 1; i++)
        {
            // Unlocked world headers read "<world> n", while locked world headers only show the
            // locked string.
            worldsScrollRectHolder.transform.Find("World" + i + "/Unlocked/Header/TextWorld").GetComponent<Text>().text = LanguageManager.world + " " + i;

            worldsScrollRectHolder.transform.Find("World" + i + "/Locked/Header/TextWorld").GetComponent<Text>().text = LanguageManager.locked;
            for (int j = 1; j < GlobalVariables.levelStars[i - 1].Count + 1; j++)
            {
                // The level header follows the level's game mode from levelTypes. A mode that no
                // case lists keeps its old text.
                switch (GlobalVariables.levelTypes[i - 1][j - 1])
                {
                    case (int)GlobalEnums.GameModes.Regular:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.classic;
                        break;
                    case (int)GlobalEnums.GameModes.TimeAttackMode:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.timeAttack;
                        break;
                    case (int)GlobalEnums.GameModes.Pictures:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.hiddenPictures;
                        break;
                    case (int)GlobalEnums.GameModes.Silhouettes:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.silhouettes;
                        break;
                    case (int)GlobalEnums.GameModes.Anagram:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.jumbledWords;
                        break;
                    case (int)GlobalEnums.GameModes.Flashlight:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.flashlight;
                        break;
                    case (int)GlobalEnums.GameModes.MosaicGame:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.sceneParts;
                        break;
                    case (int)GlobalEnums.GameModes.FindTheDifference:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.findTheDifference;
                        break;
                    case (int)GlobalEnums.GameModes.MosaicGame2:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.mosaic;
                        break;
                    case (int)GlobalEnums.GameModes.MemoryGame:
                        levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.memoryGame;
                        break;
                }
                levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/PointsToNextStarBG/PointsToNextStarBG2/TextPointsToNextStar").GetComponent<Text>().text = LanguageManager.pointsToNextStar;
                levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Unlocked/ButtonPlay/TextPlay").GetComponent<Text>().text = LanguageManager.play;

                levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Locked/Header/TextLevel").GetComponent<Text>().text = LanguageManager.locked;
                levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/Level" + j + "/Locked/TextHolder/TextStarsNumber").GetComponent<Text>().text = LanguageManager.youNeed3StarsToUnlockThisLevel;

                // The native ad's install label exists only outside isAmazon builds. It is
                // rewritten once per level, in the inner loop.
                if (!GlobalVariables.isAmazon)
                {
                    levelsScrollRectsHolder.transform.Find("World" + i + "ScrollRect/ScrollObjectHolder/NativeAdHolder/ZenvirixAd/ButtonInstall/ActionText").GetComponent<Text>().text = LanguageManager.installNow;
                }
            }
        }
    }

    /// <summary>
    /// Child 0 of each language button is its selection mark. A language code that no case lists
    /// marks nothing.
    /// </summary>
    public void SetLanguageSelectionGraphics(string language)
    {
        switch (language)
        {
            case "en":
                languageButtonsHolder.transform.Find("English").GetChild(0).gameObject.SetActive(true);
                break;
            case "fr":
                languageButtonsHolder.transform.Find("French").GetChild(0).gameObject.SetActive(true);
                break;
            case "de":
                languageButtonsHolder.transform.Find("German").GetChild(0).gameObject.SetActive(true);
                break;
            case "ru":
                languageButtonsHolder.transform.Find("Russian").GetChild(0).gameObject.SetActive(true);
                break;
            case "it":
                languageButtonsHolder.transform.Find("Italian").GetChild(0).gameObject.SetActive(true);
                break;
            case "es":
                languageButtonsHolder.transform.Find("Spanish").GetChild(0).gameObject.SetActive(true);
                break;
            case "pt":
                languageButtonsHolder.transform.Find("Portuguese").GetChild(0).gameObject.SetActive(true);
                break;
            case "tr":
                languageButtonsHolder.transform.Find("Turkish").GetChild(0).gameObject.SetActive(true);
                break;
            case "nl":
                languageButtonsHolder.transform.Find("Dutch").GetChild(0).gameObject.SetActive(true);
                break;
            case "da":
                languageButtonsHolder.transform.Find("Danish").GetChild(0).gameObject.SetActive(true);
                break;
            case "fi":
                languageButtonsHolder.transform.Find("Finnish").GetChild(0).gameObject.SetActive(true);
                break;
            case "sv":
                languageButtonsHolder.transform.Find("Swedish").GetChild(0).gameObject.SetActive(true);
                break;
            case "sr":
                languageButtonsHolder.transform.Find("Serbian").GetChild(0).gameObject.SetActive(true);
                break;
            case "in":
                languageButtonsHolder.transform.Find("Indonesian").GetChild(0).gameObject.SetActive(true);
                break;
            case "uk":
                languageButtonsHolder.transform.Find("Ukrainian").GetChild(0).gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Clears the mark of LanguageManager.selectedLanguage, using the same code-to-button mapping
    /// as SetLanguageSelectionGraphics.
    /// </summary>
    public void DeselectCurrentlySelectedLanguage()
    {
        switch (LanguageManager.selectedLanguage)
        {
            case "en":
                languageButtonsHolder.transform.Find("English").GetChild(0).gameObject.SetActive(false);
                break;
            case "fr":
                languageButtonsHolder.transform.Find("French").GetChild(0).gameObject.SetActive(false);
                break;
            case "de":
                languageButtonsHolder.transform.Find("German").GetChild(0).gameObject.SetActive(false);
                break;
            case "ru":
                languageButtonsHolder.transform.Find("Russian").GetChild(0).gameObject.SetActive(false);
                break;
            case "it":
                languageButtonsHolder.transform.Find("Italian").GetChild(0).gameObject.SetActive(false);
                break;
            case "es":
                languageButtonsHolder.transform.Find("Spanish").GetChild(0).gameObject.SetActive(false);
                break;
            case "pt":
                languageButtonsHolder.transform.Find("Portuguese").GetChild(0).gameObject.SetActive(false);
                break;
            case "tr":
                languageButtonsHolder.transform.Find("Turkish").GetChild(0).gameObject.SetActive(false);
                break;
            case "nl":
                languageButtonsHolder.transform.Find("Dutch").GetChild(0).gameObject.SetActive(false);
                break;
            case "da":
                languageButtonsHolder.transform.Find("Danish").GetChild(0).gameObject.SetActive(false);
                break;
            case "fi":
                languageButtonsHolder.transform.Find("Finnish").GetChild(0).gameObject.SetActive(false);
                break;
            case "sv":
                languageButtonsHolder.transform.Find("Swedish").GetChild(0).gameObject.SetActive(false);
                break;
            case "sr":
                languageButtonsHolder.transform.Find("Serbian").GetChild(0).gameObject.SetActive(false);
                break;
            case "in":
                languageButtonsHolder.transform.Find("Indonesian").GetChild(0).gameObject.SetActive(false);
                break;
            case "uk":
                languageButtonsHolder.transform.Find("Ukrainian").GetChild(0).gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Stores AlreadyRated = 7, which stops every rating popup check in this class, then hands over
    /// to the menu manager and reloads the native ad hidden when the popup opened.
    /// </summary>
    public void RateGameButton()
    {
        PlayerPrefs.SetInt("AlreadyRated", 7);
        PlayerPrefs.Save();
        menuManager.RateButtonClicked();
        menuManager.ClosePopUpMenu(ratePopup);
        ShowCurrentLevelNativeAd();
        SoundManager.Instance.Play_ButtonClick();
    }

    public void RateGameStar(int starNumber)
    {
        PlayerPrefs.SetInt("AlreadyRated", 7);
        PlayerPrefs.Save();
        // Colors stars 1 up to starNumber white; starNumber 3 colors Star1, Star2 and Star3 and
        // leaves 4 and 5 unchanged.
        for (int i = 1; i < 6; i++)
        {
            if (i < starNumber + 1)
            {
                ratePopup.transform.Find("AnimationHolder/RatePopup/StarsHolder/Star" + i + "Holder/Star" + i).GetComponent<Image>().color = Color.white;
            }
        }
        menuManager.RateButtonClicked();
        menuManager.ClosePopUpMenu(ratePopup);
        ShowCurrentLevelNativeAd();
        SoundManager.Instance.Play_ButtonClick();
    }

    /// <summary>
    /// Each "later" advances one stage: first Rate1 = 17, then Rate2 = 27, then Rate3 = 37 together
    /// with AlreadyRated = 7, which ends all prompts. Later presses change nothing and only close
    /// the popup.
    /// </summary>
    public void RateGameLater()
    {
        if (PlayerPrefs.GetInt("Rate1") != 17)
        {
            PlayerPrefs.SetInt("Rate1", 17);
        }
        else if (PlayerPrefs.GetInt("Rate2") != 27)
        {
            PlayerPrefs.SetInt("Rate2", 27);
        }
        else if (PlayerPrefs.GetInt("Rate3") != 37)
        {
            PlayerPrefs.SetInt("Rate3", 37);
            PlayerPrefs.SetInt("AlreadyRated", 7);
        }
        PlayerPrefs.Save();
        menuManager.ClosePopUpMenu(ratePopup);
        ShowCurrentLevelNativeAd();
        SoundManager.Instance.Play_ButtonClick();
    }



    public void PlayButtonClickSound()
    {
        SoundManager.Instance.Play_ButtonClick();
    }

    /// <summary>
    /// Flips the notification setting, stores it as 1 or 0 under "NotificationsOn", and swaps the
    /// button's child visuals and tint.
    /// </summary>
    public void NotificationsButton()
    {
        if (GlobalVariables.notificationsOn)
        {
            GlobalVariables.notificationsOn = false;
            PlayerPrefs.SetInt("NotificationsOn", 0);
            PlayerPrefs.Save();
            // Turning notifications off cancels the ones already scheduled locally. Turning them
            // on does not schedule any here.
            GlobalVariables.globalVariables.GetComponent<NotificationsManager>().CancelAllNotificationsLocaly();
            notificationsButton.transform.GetChild(0).gameObject.SetActive(false);
            notificationsButton.transform.GetChild(1).gameObject.SetActive(true);
            notificationsButton.GetComponent<Image>().color = new Color(0.46f, 0.46f, 0.46f);
            SoundManager.Instance.Play_ButtonClick();
        }
        else
        {
            GlobalVariables.notificationsOn = true;
            PlayerPrefs.SetInt("NotificationsOn", 1);
            PlayerPrefs.Save();
            notificationsButton.transform.GetChild(0).gameObject.SetActive(true);
            notificationsButton.transform.GetChild(1).gameObject.SetActive(false);
            notificationsButton.GetComponent<Image>().color = Color.white;
            SoundManager.Instance.Play_ButtonClick();
        }
    }

    public void BackFromSettings()
    {
        worldLevelAnimator.Play("WorldSelectedLevelSelectionVisible", 0, 1);
        // Jumps the panel animation to its end pose and snaps the world list to its nearest snap
        // point.
        worldsScrollRectHolder.GetComponent<ScrollRectSnapController>().SetLerpPositionToClosestSnapPoint();
    }

    public IEnumerator ShowPlusCoinsAnimation()
    {
        plusCoinsHolder.SetActive(true);
        // Shows the video reward amount. Unlike ShowPlusCoinsAnimationForLike, this coroutine does
        // not update coinsNumber.
        plusCoinsHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "+" + GlobalVariables.coinsForWatchedVideo;
        plusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("+Coins", 0, 0);
        yield return new WaitForSeconds(1.6f);
        plusCoinsHolder.SetActive(false);
    }

    public IEnumerator ShowPlusCoinsAnimationForLike()
    {
        // Hides the like button first, so it cannot be pressed again during the 1.6 s animation.
        menuManager.transform.Find("LevelSelect/AnimationHolder/FacebookLikeButton").gameObject.SetActive(false);
        plusCoinsHolder.SetActive(true);
        plusCoinsHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "+" + GlobalVariables.coinsForFacebookPageLike;
        plusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("+Coins", 0, 0);
        yield return new WaitForSeconds(1.6f);
        // The counter is updated only after the animation, although the coins were already added
        // when the button was clicked.
        coinsNumber.text = GlobalVariables.coins.ToString();
        plusCoinsHolder.SetActive(false);
    }

    public void ShowCurrentLevelNativeAd()
    {
        if (!GlobalVariables.isAmazon)
        {
            // GameObject.Find returns only an active object with this name, so it reaches the
            // native ad holder of the currently visible world panel.
            FacebookNativeAd levelSelectNativeAd = GameObject.Find("NativeAdHolder").GetComponent<FacebookNativeAd>();

            levelSelectNativeAd.LoadAd();
        }
    }

    /// <summary>
    /// Stops any pending load and hides the ad while a popup covers the panel.
    /// ShowCurrentLevelNativeAd loads it again when the popup closes.
    /// </summary>
    public void HideCurrentLevelNativeAd()
    {
        if (!GlobalVariables.isAmazon)
        {
            FacebookNativeAd levelSelectNativeAd = GameObject.Find("NativeAdHolder").GetComponent<FacebookNativeAd>();
            levelSelectNativeAd.CancelLoading();
            levelSelectNativeAd.HideNativeAd();
        }
    }

    /// <summary>
    /// A false flag means the app has resumed, so network availability is checked again.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused == false)
        {
            SetInternetVariable();
        }
    }


    /// <summary>
    /// Only the presence of a key matters, not its value; any one of the ten tutorial keys makes
    /// this return true.
    /// </summary>
    public bool CheckIfAtLeastOneTutorialIsPlayed()
    {
        if (PlayerPrefs.HasKey("TutorialCompletedRegular"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedTimeAttack"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedPictures"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedSilhouettes"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedAnagram"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedFlashlight"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedSceneParts"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedFindTheDifference"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedMosaicGame"))
        {
            return true;
        }

        if (PlayerPrefs.HasKey("TutorialCompletedMemoryGame"))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Deletes each tutorial key and clears the matching GlobalVariables flag, so
    /// CheckIfAtLeastOneTutorialIsPlayed returns false afterwards.
    /// </summary>
    public void ResetAllTutorials()
    {
        PlayerPrefs.DeleteKey("TutorialCompletedRegular");
        GlobalVariables.tutorialCompletedRegular = false;

        PlayerPrefs.DeleteKey("TutorialCompletedTimeAttack");
        GlobalVariables.tutorialCompletedTimeAttack = false;

        PlayerPrefs.DeleteKey("TutorialCompletedPictures");
        GlobalVariables.tutorialCompletedPictures = false;

        PlayerPrefs.DeleteKey("TutorialCompletedSilhouettes");
        GlobalVariables.tutorialCompletedSilhouettes = false;

        PlayerPrefs.DeleteKey("TutorialCompletedAnagram");
        GlobalVariables.tutorialCompletedAnagram = false;

        PlayerPrefs.DeleteKey("TutorialCompletedFlashlight");
        GlobalVariables.tutorialCompletedFlashlight = false;

        PlayerPrefs.DeleteKey("TutorialCompletedSceneParts");
        GlobalVariables.tutorialCompletedSceneParts = false;

        PlayerPrefs.DeleteKey("TutorialCompletedFindTheDifference");
        GlobalVariables.tutorialCompletedFindTheDifference = false;

        PlayerPrefs.DeleteKey("TutorialCompletedMosaicGame");
        GlobalVariables.tutorialCompletedMosaicGame = false;

        PlayerPrefs.DeleteKey("TutorialCompletedMemoryGame");
        GlobalVariables.tutorialCompletedMemoryGame = false;

        GlobalVariables.globalVariables.FlurryEvent("TutorialsResetButtonClicked");
        // Disables the reset button, matching the state Awake sets when no tutorial key is
        // present.
        GameObject.Find("ResetTutorialsButton").GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Sums the star counts of all worlds and levels into totalPlayerStars.
    /// </summary>
    public void SetNewTotalNumberOfStars()
    {
        totalPlayerStars = 0;
        for (int i = 0; i < GlobalVariables.levelStars.Length; i++)
        {
            for (int j = 0; j < GlobalVariables.levelStars[i].Count; j++)
            {
                // Only positive counts are added, so locked levels (negative) and zero-star levels
                // add nothing.
                if (GlobalVariables.levelStars[i][j] > 0)
                {
                    totalPlayerStars += GlobalVariables.levelStars[i][j];
                }
            }
        }
    }
}
