/*
 * Prepares one round of play when the scene starts, driven by the mode stored in
 * GlobalVariables.gameMode. It copies the round settings from GlobalVariables and shows the mode's
 * tutorial if that mode's completion flag is false. It then destroys the scene objects that belong
 * to other modes and does mode-specific setup, such as building mosaic parts or placing the
 * split-screen cameras. Next it fills remainingHiddenObjectsList with a random pool of objects and
 * moves an offered subset into currentHiddenObjects, creating a list entry for each, while reading
 * and updating the lastPlayedWorld, lastPlayedLevel and lastTwoObjects globals. The mode switch
 * must run before selection because the cameras it positions and the parts it creates feed the
 * selection, and the countdown coroutine starts only after everything else is ready.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public partial class GameplayManager : MonoBehaviour {
	// Use this for initialization
	void Start ()
    {
        // gameMode is read first because every later branch, including the holder lookup and the
        // big switch, depends on it; the selection code further down compares
        // GlobalVariables.gameMode directly, which holds the same value at this point.
        gameMode = GlobalVariables.gameMode;

        // hiddenObjectsNumber sets how many mosaic parts are built and how many distinct objects
        // the selection loops collect before they stop.
        hiddenObjectsNumber = GetNumberOfHiddenObjects();
        numberOfOfferedObjectsForSearching = GlobalVariables.numberOfOfferedObjectsForSearching;

        hintCountDownTime = GlobalVariables.hintCountDownTime;
        timeAttackModeTime = GlobalVariables.timeAttackModeTime;
        basicPointsValue = GlobalVariables.basicPointsValue;
        maxBonusPointsMultiplier = GlobalVariables.maxBonusMultiplier;
        bonusTime = GlobalVariables.bonusTime;
        // Each round starts with no coins collected.
        coinsCollected = 0;

        // All three zoom flags start false, so no pan or zoom is treated as in progress when play
        // begins.
        isMovingZoomedImage = false;
        isZooming = false;
        isZoomedIn = false;

        // In the mosaic mode the searchable objects are the generated scene parts under the
        // gameplay canvas, not the prefab's ObjectsHolder, so every later use of
        // hiddenObjectsHolder works on those parts instead.
        if (gameMode != (int) GlobalEnums.GameModes.MosaicGame)
            hiddenObjectsHolder = GameObject.Find("SceneHolder/ObjectsHolder");
        else
            hiddenObjectsHolder = GameObject.Find("ScenePrefab/Canvas/GameplayPanel/ScenePartsHolder");

        // Each case shows the mode's tutorial only when its completion flag is false, then
        // destroys the scene objects used by other modes; Destroy is deferred to the end of the
        // frame, so those objects still exist for the rest of Start.
        switch (gameMode)
        {
            case (int)GlobalEnums.GameModes.Regular:
                if (!GlobalVariables.tutorialCompletedRegular)
                {
                    // The tutorial is parented under menuManager, and its offsets are zeroed so
                    // its edges sit exactly on its anchors; localScale is reset because SetParent
                    // keeps the world scale by default, which could leave the panel scaled oddly
                    // under the canvas.
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                // Regular mode keeps only the shared hidden-object setup, so the flashlight,
                // find-the-difference, mosaic, card and memory objects and the render camera are
                // all removed.
                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.TimeAttackMode:
                if (!GlobalVariables.tutorialCompletedTimeAttack)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                // The total time is split for the timer display, for example 150 gives 2 minutes
                // and 30 seconds; the int cast applies to timeAttackModeTime before the division.
                timeAttackTimerHolder.minutes = (int)timeAttackModeTime / 60;
                timeAttackTimerHolder.seconds = timeAttackModeTime % 60;
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.Pictures:
                if (!GlobalVariables.tutorialCompletedPictures)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.Silhouettes:
                if (!GlobalVariables.tutorialCompletedSilhouettes)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.Anagram:
                if (!GlobalVariables.tutorialCompletedAnagram)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.Flashlight:
                if (!GlobalVariables.tutorialCompletedFlashlight)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                // Flashlight is the only mode that keeps flashLightHolder; everything else from
                // the other modes is removed as in the regular case.
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.MosaicGame:
                if (!GlobalVariables.tutorialCompletedSceneParts)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                // The prefab's ObjectsHolder is destroyed because hiddenObjectsHolder already
                // points at ScenePartsHolder; textureRenderCamera is kept in this mode because
                // each generated part samples its target texture.
                Destroy(GameObject.Find("SceneHolder/ObjectsHolder").gameObject);
                Destroy(Camera.main.GetComponent<CameraZoom>());

                // wDif and hDif are the width and height of each part's sampled window, as
                // fractions of the render texture's UV space.
                float wDif = 0.428f;
                float hDif = 0.07704f;
                // Builds hiddenObjectsNumber parts named Part1, Part2 and so on; objectName
                // matches the GameObject name, so the lastTwoObjects matching below can find them.
                for (int i = 0; i < hiddenObjectsNumber; i++)
                {
                    GameObject newScenePart = (GameObject)Instantiate(scenePartPrefab, Vector3.zero, Quaternion.identity);
                    newScenePart.transform.parent = hiddenObjectsHolder.transform;
                    newScenePart.transform.localScale = Vector3.one;
                    newScenePart.transform.localPosition = Vector3.zero;

                    // ObjectProperties is added at runtime, which is what lets the later loops
                    // treat these parts like regular hidden objects.
                    newScenePart.AddComponent<ObjectProperties>();
                    newScenePart.GetComponent<ObjectProperties>().objectName = "Part" + (i + 1);
                    newScenePart.name = "Part" + (i + 1);
                    newScenePart.GetComponent<ObjectProperties>().objectPosition = Vector3.zero;

                    // With these ranges the window's right edge reaches at most 0.58 + 0.428 =
                    // 1.008 and its top edge at most 0.91 + 0.07704 = 0.98704 of the texture.
                    float wOffset = UnityEngine.Random.Range(0.0f, 0.58f);
                    float hOffset = UnityEngine.Random.Range(0.16f, 0.91f);

                    newScenePart.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture = textureRenderCamera.GetComponent<Camera>().targetTexture;
                    newScenePart.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect = new Rect(wOffset, hOffset, wDif, hDif);
                    // The part is centred on the centre of its UV window, mapped into a 1080-unit
                    // square centred on the origin; for example wOffset 0.3 gives x = 1080 × (0.3
                    // + 0.214) − 540 = 15.12, and hOffset 0.5 gives y = 1080 × 0.53852 − 540 ≈
                    // 41.6.
                    newScenePart.transform.localPosition = new Vector2(1080.0f * (wOffset + wDif / 2.0f) - 540.0f, 1080.0f * (hOffset + hDif / 2.0f) - 540.0f);
                }

                // The holder is scaled by 1.778 divided by the camera aspect, so an aspect of
                // 1.778 gives 1 and an aspect of 1.333 gives about 1.334.
                float modifier = 1.778f / Camera.main.aspect;
                hiddenObjectsHolder.transform.localScale = new Vector3(modifier, modifier, 1);

                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);

                break;
            case (int)GlobalEnums.GameModes.FindTheDifference:
                if (!GlobalVariables.tutorialCompletedFindTheDifference)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                // The main camera now draws only the left half of the screen;
                // findTheDifferenceCamera is given the same world position below so both halves
                // show the same region.
                Camera.main.rect = new Rect(new Vector2(0, 0), new Vector2(0.5f, 1.0f));
                Destroy(Camera.main.GetComponent<CameraZoom>());

                // A random horizontal offset between 0 and a quarter of the screen width is
                // chosen, and its sign is picked by extremeSpot; this must happen before the
                // visibility filter below, which measures distance from Camera.main's new x.
                float spawnRange = UnityEngine.Random.Range(0.0f, halfScreenWidth / 2.0f);
                int extremeSpot = UnityEngine.Random.Range(0, 2);
                if (extremeSpot == 0)
                {
                    Camera.main.transform.position = new Vector3(-spawnRange, 0.0f, -10.0f);
                    findTheDifferenceCamera.transform.position = new Vector3(-spawnRange, 0.0f, -10.0f);
                }
                else
                {
                    Camera.main.transform.position = new Vector3(spawnRange, 0.0f, -10.0f);
                    findTheDifferenceCamera.transform.position = new Vector3(spawnRange, 0.0f, -10.0f);
                }

                // The regular bonus bar and its background are hidden, and the field is repointed
                // to the bar inside FindTheDifferenceFrameHolder, so the fillAmount reset near the
                // end of Start and any later updates act on that bar.
                bonusPointsTimeBar.GetComponent<Image>().enabled = false;
                bonusPointsTimeBar.transform.parent.Find("BonusProgressBG").gameObject.SetActive(false);
                bonusPointsTimeBar = GameObject.Find("FindTheDifferenceFrameHolder/BonusProgress").GetComponent<Image>();
                // The found counter starts empty, for example "0 / 5" when five differences are
                // required.
                findTheDifferenceText.text = "0 / " + hiddenObjectsNumber;

                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);
                Destroy(textureRenderCamera);

                break;
            case (int)GlobalEnums.GameModes.MosaicGame2:
                if (!GlobalVariables.tutorialCompletedMosaicGame)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                // This mosaic variant hides the bonus bar, swaps the hint icon, and deactivates
                // the hidden-object holder; it keeps mosaicGamePanelHolder, and it skips the
                // object selection below entirely.
                bonusPointsTimeBar.GetComponent<Image>().enabled = false;
                bonusPointsTimeBar.transform.parent.Find("BonusProgressBG").gameObject.SetActive(false);
                Destroy(Camera.main.GetComponent<CameraZoom>());
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().sprite = mosaicGameHintIcon;
                // The holder is deactivated rather than destroyed, and iterating its transform
                // below still visits inactive children, so their idle sounds are still collected.
                hiddenObjectsHolder.SetActive(false);
                Destroy(cardGamePanelHolder);
                Destroy(memoryGameInterfaceHolder);

                break;
            case (int)GlobalEnums.GameModes.MemoryGame:
                if (!GlobalVariables.tutorialCompletedMemoryGame)
                {
                    tutorialObject = ((GameObject)Instantiate(tutorialPrefab)).transform;
                    tutorialObject.name = tutorialPrefab.name;
                    tutorialObject.SetParent(menuManager.transform);

                    RectTransform tutorialRect = tutorialObject.GetComponent<RectTransform>();
                    tutorialRect.offsetMin = Vector2.zero;
                    tutorialRect.offsetMax = Vector2.zero;
                    tutorialObject.localScale = Vector3.one;
                }

                Destroy(flashLightHolder);
                Destroy(findTheDifferenceCamera);
                Destroy(GameObject.Find("FindTheDifferenceFrameHolder"));
                // Memory mode keeps the card panel and memory interface and, like the mosaic
                // variant, takes no part in the hidden-object selection below.
                bonusPointsTimeBar.GetComponent<Image>().enabled = false;
                bonusPointsTimeBar.transform.parent.Find("BonusProgressBG").gameObject.SetActive(false);
                Destroy(Camera.main.GetComponent<CameraZoom>());
                Destroy(mosaicGamePanelHolder.transform.parent.gameObject);
                Destroy(textureRenderCamera);

                break;
            default:
                break;
        }

        // remainingHiddenObjectsList is the pool still waiting to be offered, and
        // currentHiddenObjects holds those currently shown for searching; objects move from the
        // first list to the second.
        remainingHiddenObjectsList = new List<ObjectProperties>();
        currentHiddenObjects = new List<ObjectProperties>();

        ambientAndIdleSounds = new List<AudioSource>();
        // Every child of AmbientSoundsHolder contributes its AudioSource; if the holder is absent,
        // the list holds only the idle sounds gathered next.
        if (GameObject.Find("AmbientSoundsHolder") != null)
        {
            GameObject ambientSoundsHolder = GameObject.Find("AmbientSoundsHolder");
            foreach (Transform ambientSound in ambientSoundsHolder.transform)
            {
                ambientAndIdleSounds.Add(ambientSound.GetComponent<AudioSource>());
            }
        }
        // Every child of the holder must carry ObjectProperties; those with a soundIdle set are
        // expected to have an AudioSource at AnimationHolder/AudioHolder.
        foreach (Transform hiddenObject in hiddenObjectsHolder.transform)
        {
            if (hiddenObject.GetComponent<ObjectProperties>().soundIdle != null)
            {
                ambientAndIdleSounds.Add(hiddenObject.Find("AnimationHolder/AudioHolder").GetComponent<AudioSource>());
            }
        }

        // -1 marks that no object is hinted yet.
        hintedObjectIndex = -1;

        remainingHiddenObjectsList.Clear();
        currentHiddenObjects.Clear();

        // Three paths follow: most modes select a fixed number of objects, time attack pools all
        // objects, and the mosaic variant and memory mode select nothing here.
        if (GlobalVariables.gameMode != (int) GlobalEnums.GameModes.TimeAttackMode && GlobalVariables.gameMode != (int) GlobalEnums.GameModes.MosaicGame2 &&
            GlobalVariables.gameMode != (int) GlobalEnums.GameModes.MemoryGame)
        { 
            int objectCounter = 0;

            // Reusing the previous round's first two objects applies only outside
            // find-the-difference, pictures and silhouettes; in those three modes the stored pair
            // is cleared.
            if (gameMode != (int) GlobalEnums.GameModes.FindTheDifference && gameMode != (int) GlobalEnums.GameModes.Pictures && gameMode != (int) GlobalEnums.GameModes.Silhouettes)
            {
                // The pair is reused only when the same world and level are replayed and a pair
                // was stored; the stored string is split on commas and its first two names are
                // compared.
                if (GlobalVariables.lastPlayedWorld == GlobalVariables.selectedWorld && GlobalVariables.lastPlayedLevel == GlobalVariables.selectedLevel && GlobalVariables.lastTwoObjects != string.Empty)
                {
                    string[] lastTwoObjects = GlobalVariables.lastTwoObjects.Split(','); ;

                    for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++)
                    {
                        // A child matching either stored name is pre-added to the pool, and
                        // objectCounter counts it toward hiddenObjectsNumber.
                        if (hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().objectName == lastTwoObjects[0] ||
                        hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().objectName == lastTwoObjects[1])
                        {
                            remainingHiddenObjectsList.Add(hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>());

                            objectCounter++;

                            if (objectCounter == 2)
                            {
                                // Once both names are found the stored pair is cleared, so the
                                // check at the end of selection records a fresh pair from this
                                // round; if only one matches, the old pair stays stored.
                                GlobalVariables.lastTwoObjects = string.Empty;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                GlobalVariables.lastTwoObjects = string.Empty;
            }

            if (gameMode != (int) GlobalEnums.GameModes.FindTheDifference)
            {
                if (gameMode != (int) GlobalEnums.GameModes.Pictures && gameMode != (int) GlobalEnums.GameModes.Silhouettes)
                {
                    // Rejection sampling: random children are drawn until hiddenObjectsNumber
                    // distinct ones are in the pool, so the holder must have at least that many
                    // children for the loop to finish.
                    while (objectCounter < hiddenObjectsNumber)
                    {
                        int randomSelection = UnityEngine.Random.Range(0, hiddenObjectsHolder.transform.childCount);

                        if (!(remainingHiddenObjectsList.Contains(hiddenObjectsHolder.transform.GetChild(randomSelection).GetComponent<ObjectProperties>())))
                        {
                            remainingHiddenObjectsList.Add(hiddenObjectsHolder.transform.GetChild(randomSelection).GetComponent<ObjectProperties>());

                            objectCounter++;
                        }
                    }
                }
                else if (gameMode == (int) GlobalEnums.GameModes.Pictures)
                {
                    // Pictures mode draws only from objects that have objectSprite set, because
                    // the list shows their image; that pool must hold at least hiddenObjectsNumber
                    // entries.
                    List<ObjectProperties> picturesObjects = new List<ObjectProperties>();
                    for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++)
                    {
                        if (hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().objectSprite != null)
                        {
                            picturesObjects.Add(hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>());
                        }
                    }
                    while (objectCounter < hiddenObjectsNumber)
                    {
                        int randomSelection = UnityEngine.Random.Range(0, picturesObjects.Count);

                        if (!(remainingHiddenObjectsList.Contains(picturesObjects[randomSelection])))
                        {
                            remainingHiddenObjectsList.Add(picturesObjects[randomSelection]);

                            objectCounter++;
                        }
                    }
                }
                else if (gameMode == (int)GlobalEnums.GameModes.Silhouettes)
                {
                    // Silhouettes mode further requires isSilhouette, and draws from that narrower
                    // pool in the same way.
                    List<ObjectProperties> silhouetteObjects = new List<ObjectProperties>();
                    for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++)
                    {
                        if (hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().objectSprite != null && hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>().isSilhouette)
                        {
                            silhouetteObjects.Add(hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>());
                        }
                    }
                    while (objectCounter < hiddenObjectsNumber)
                    {
                        int randomSelection = UnityEngine.Random.Range(0, silhouetteObjects.Count);

                        if (!(remainingHiddenObjectsList.Contains(silhouetteObjects[randomSelection])))
                        {
                            remainingHiddenObjectsList.Add(silhouetteObjects[randomSelection]);

                            objectCounter++;
                        }
                    }
                }
            }
            else
            {
                // Only objects whose x lies within a quarter screen width minus 0.3 of the camera
                // are eligible; for example, with halfScreenWidth 4 an object counts if it is
                // within 1.7 units of the camera's x.
                List<ObjectProperties> visibleObjectsList = new List<ObjectProperties>();
                for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++)
                {
                    if (Mathf.Abs(hiddenObjectsHolder.transform.GetChild(i).position.x - Camera.main.transform.position.x) <= (halfScreenWidth / 2) - 0.3f)
                    {
                        visibleObjectsList.Add(hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>());
                    }
                }

                while (objectCounter < hiddenObjectsNumber)
                {
                    int randomSelection = UnityEngine.Random.Range(0, visibleObjectsList.Count);

                    if (!(remainingHiddenObjectsList.Contains(visibleObjectsList[randomSelection])))
                    {
                        remainingHiddenObjectsList.Add(visibleObjectsList[randomSelection]);

                        objectCounter++;
                    }
                }
            }

            // The pool is shuffled, so the pair recorded below and the order of candidates vary
            // between rounds.
            ShuffleListElements<ObjectProperties>(remainingHiddenObjectsList);

            // The world and level are recorded so the next Start can tell whether the same level
            // is being replayed.
            GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;

            if (GlobalVariables.lastTwoObjects == string.Empty)
            {
                // The first two pool entries after shuffling become the stored pair; this needs at
                // least two objects in the pool.
                GlobalVariables.lastTwoObjects = remainingHiddenObjectsList[0].objectName + "," + remainingHiddenObjectsList[1].objectName;
            }

            objectCounter = 0;
            if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference)
            {
                // Each pass moves one random pool entry into currentHiddenObjects, enables its
                // collider, and adds its list entry, so each offered object is removed from the
                // pool and cannot be picked twice.
                while (objectCounter < numberOfOfferedObjectsForSearching)
                {
                    int selection = UnityEngine.Random.Range(0, remainingHiddenObjectsList.Count);

                    GameObject hiddenObjectInterface = (GameObject)Instantiate(hiddenObjectInterfacePrefab, Vector3.zero, hiddenObjectInterfacePrefab.transform.rotation);
                    hiddenObjectInterface.transform.SetParent(hiddenObjectsHolderInterface);
                    hiddenObjectInterface.transform.localScale = Vector3.one;

                    // Generated mosaic parts keep their collider under ScenePartImage, while the
                    // other modes use AnimationHolder/ObjectSprite.
                    if (gameMode != (int) GlobalEnums.GameModes.MosaicGame)
                        remainingHiddenObjectsList[selection].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;
                    else
                        remainingHiddenObjectsList[selection].transform.FindChild("AnimationHolder/ScenePartImage").GetComponent<Collider2D>().enabled = true;

                    currentHiddenObjects.Add(remainingHiddenObjectsList[selection]);
                    remainingHiddenObjectsList.RemoveAt(selection);

                    switch (gameMode)
                    {
                        case (int)GlobalEnums.GameModes.Regular:
                            hiddenObjectInterface.transform.GetChild(0).gameObject.SetActive(false);
                            // The text modes hide child 0 of the entry and show text in child 1:
                            // the translation here, in time attack and in flashlight, and the
                            // anagram field in anagram mode.
                            hiddenObjectInterface.transform.GetChild(1).GetComponent<Text>().text = currentHiddenObjects[currentHiddenObjects.Count - 1].translation;

                            break;
                        case (int) GlobalEnums.GameModes.TimeAttackMode:
                            hiddenObjectInterface.transform.GetChild(0).gameObject.SetActive(false);
                            hiddenObjectInterface.transform.GetChild(1).GetComponent<Text>().text = currentHiddenObjects[currentHiddenObjects.Count - 1].translation;

                            break;
                        case (int) GlobalEnums.GameModes.Pictures:
                            // The picture modes do the reverse, hiding the text child and showing
                            // the object's sprite in ImageMask/Image.
                            hiddenObjectInterface.transform.GetChild(1).gameObject.SetActive(false);
                            hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<Image>().sprite = currentHiddenObjects[currentHiddenObjects.Count - 1].objectSprite;
                            // Wide, short sprites get a 45-unit tall image and all others 80,
                            // keeping the width; a 60×40 sprite gets 45, and 60×60 or 50×40 gets
                            // 80.
                            if (currentHiddenObjects[currentHiddenObjects.Count - 1].objectSprite.textureRect.height < 50 && currentHiddenObjects[currentHiddenObjects.Count - 1].objectSprite.textureRect.width > 55)
                            {
                                hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 45);
                            }
                            else
                            {
                                hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 80);
                            }

                            break;
                        case (int)GlobalEnums.GameModes.Silhouettes:
                            hiddenObjectInterface.transform.GetChild(1).gameObject.SetActive(false);
                            hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<Image>().sprite = currentHiddenObjects[currentHiddenObjects.Count - 1].objectSprite;
                            // Silhouettes reuse the picture layout but tint the sprite black.
                            hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<Image>().color = Color.black;
                            if (currentHiddenObjects[currentHiddenObjects.Count - 1].objectSprite.textureRect.height < 50 && currentHiddenObjects[currentHiddenObjects.Count - 1].objectSprite.textureRect.width > 55)
                            {
                                hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 45);
                            }
                            else
                            {
                                hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectInterface.transform.Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 80);
                            }

                            break;
                        case (int) GlobalEnums.GameModes.Anagram:
                            hiddenObjectInterface.transform.GetChild(0).gameObject.SetActive(false);
                            hiddenObjectInterface.transform.GetChild(1).GetComponent<Text>().text = currentHiddenObjects[currentHiddenObjects.Count - 1].anagram;

                            break;
                        case (int) GlobalEnums.GameModes.Flashlight:
                            hiddenObjectInterface.transform.GetChild(0).gameObject.SetActive(false);
                            hiddenObjectInterface.transform.GetChild(1).GetComponent<Text>().text = currentHiddenObjects[currentHiddenObjects.Count - 1].translation;

                            break;
                        case (int) GlobalEnums.GameModes.MosaicGame:
                            hiddenObjectInterface.transform.GetChild(1).gameObject.SetActive(false);

                            GameObject interfaceObject = hiddenObjectInterface.transform.Find("ImageMask/Image").gameObject;
                            // The Image is removed with DestroyImmediate because a GameObject can
                            // hold only one Graphic, and a deferred Destroy would still block
                            // adding the RawImage on the next line.
                            DestroyImmediate(interfaceObject.GetComponent<Image>());
                            // The entry shows the same render texture and UV window as its scene
                            // part, so it previews exactly that cut-out.
                            interfaceObject.AddComponent<RawImage>().texture = currentHiddenObjects[currentHiddenObjects.Count - 1].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().texture;
                            interfaceObject.GetComponent<RawImage>().uvRect = currentHiddenObjects[currentHiddenObjects.Count - 1].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect;
                            break;
                        default:
                            break;
                    }

                    objectCounter++;

                    // The offered count is capped at hiddenObjectsNumber; for example, with 4
                    // offered slots and only 3 objects needed, three entries are created.
                    if (objectCounter == hiddenObjectsNumber)
                        break;
                }
            }
            else
            { 
                // In find-the-difference every selected object becomes current at once and no list
                // entries are created, since progress shows in the counter text instead.
                for (int i = 0; i < remainingHiddenObjectsList.Count; i++)
                {
                    currentHiddenObjects.Add(remainingHiddenObjectsList[i]);

                    remainingHiddenObjectsList[i].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;

                    // Each difference is put on layer 9 or layer 10 at random, with equal chance.
                    int differenceLayer = UnityEngine.Random.Range(0, 2);
                    if (differenceLayer == 0)
                    {
                        remainingHiddenObjectsList[i].transform.Find("AnimationHolder/ObjectSprite").gameObject.layer = 9;
                    }
                    else
                    {
                        remainingHiddenObjectsList[i].transform.Find("AnimationHolder/ObjectSprite").gameObject.layer = 10;
                    }
                }

                // The pool is emptied because every selected object is already current.
                remainingHiddenObjectsList.Clear();
            }
        }
        else if (GlobalVariables.gameMode == (int) GlobalEnums.GameModes.TimeAttackMode)
        {
            // Time attack pools every child of the holder instead of a fixed count; whatever is
            // not offered now remains in remainingHiddenObjectsList.
            for (int i = 0; i < hiddenObjectsHolder.transform.childCount; i++)
            {
                remainingHiddenObjectsList.Add(hiddenObjectsHolder.transform.GetChild(i).GetComponent<ObjectProperties>());
            }

            ShuffleListElements<ObjectProperties>(remainingHiddenObjectsList);

            GlobalVariables.lastPlayedWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedLevel = GlobalVariables.selectedLevel;

            // Unlike the loop above, this one has no hiddenObjectsNumber cap, so exactly
            // numberOfOfferedObjectsForSearching entries are created, which requires at least that
            // many children.
            for (int i = 0; i < numberOfOfferedObjectsForSearching; i++)
            {
                int selection = UnityEngine.Random.Range(0, remainingHiddenObjectsList.Count);

                GameObject hiddenObjectInterface = (GameObject)Instantiate(hiddenObjectInterfacePrefab, Vector3.zero, hiddenObjectInterfacePrefab.transform.rotation);
                hiddenObjectInterface.transform.SetParent(hiddenObjectsHolderInterface);
                hiddenObjectInterface.transform.localScale = Vector3.one;

                remainingHiddenObjectsList[selection].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;

                currentHiddenObjects.Add(remainingHiddenObjectsList[selection]);
                remainingHiddenObjectsList.RemoveAt(selection);

                hiddenObjectInterface.transform.GetChild(0).gameObject.SetActive(false);
                hiddenObjectInterface.transform.GetChild(1).GetComponent<Text>().text = currentHiddenObjects[currentHiddenObjects.Count - 1].translation;
            }
        }

        // This resets whichever bar the mode switch left assigned, including the
        // find-the-difference bar.
        bonusPointsTimeBar.fillAmount = 0.0f;

        gameplayManager = this;
        gameStarted = false;
        SetTextsTranslations();
        // Each off icon is shown only when its SoundManager flag equals 0.
        soundOffIcon.SetActive(SoundManager.soundOn == 0);
        musicOffIcon.SetActive(SoundManager.musicOn == 0);
        SoundManager.Instance.Play_GameplayMusic();
        // The countdown is started last, after all lists, interface entries and cameras are set
        // up.
        StartCoroutine(StartGameCountdownPhase());
    }
}
