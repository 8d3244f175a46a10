/*
 * Runs the core tap gameplay of a hidden-object game: starting a round, detecting taps, deciding
 * hit or miss, scoring with a bonus multiplier, and playing pooled feedback animations. StartGame
 * resets score and multiplier, then either starts play at once or leaves that to a tutorial, and
 * starts the hint coroutine chosen by GlobalVariables.isAmazon. Update turns a press and release
 * within 0.2 seconds into a tap, raycasts it, and sends it to ElementHitFunction or
 * ElementMissFunction. Those two share the bonus timer, the repeated-click counter and the lists
 * of current and remaining hidden objects. ElementHitFunction swaps each found object for the next
 * remaining one and ends the game when none are left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public partial class GameplayManager : MonoBehaviour
{

    /// <summary>
    /// Finds the smallest whole multiplier n (at least 1) for which ratio*n, rounded to two
    /// decimals, is a whole number, and returns (ratio*n, n). For 1920x1080 the ratio is 1.7777…; n
    /// = 1 through 8 give 1.78, 3.56 … 14.22, none whole, and n = 9 gives 16.00, so the result is
    /// (16, 9).
    /// </summary>
    public static Vector2 GetAspectRatio(int x, int y)
    {
        // Both operands are cast so the division is done in floating point; integer division would
        // turn 1920/1080 into 1.
        float aspectRatio = (float)x / (float)y;
        int aspectRatioIterator = 0;

        do
        {
            aspectRatioIterator++;

        } while (System.Math.Round((aspectRatio * aspectRatioIterator), 2) != Mathf.RoundToInt(aspectRatio * aspectRatioIterator));

        return new Vector2((float)System.Math.Round((aspectRatio * aspectRatioIterator), 2), aspectRatioIterator);
    }

    /// <summary>
    /// Fisher–Yates shuffle in place: walking down from the end, each slot is swapped with a random
    /// slot at or below it. Lists of zero or one element are left unchanged.
    /// </summary>
    public void ShuffleListElements<T>(List<T> list)
    {
        int elementNumber = list.Count;

        while (elementNumber > 1)
        {
            elementNumber--;
            // The int overload of Random.Range excludes its upper bound, so the +1 lets the slot
            // swap with itself, which an unbiased shuffle needs.
            int elementIndex = Random.Range(0, elementNumber + 1);

            T value = list[elementIndex];
            list[elementIndex] = list[elementNumber];
            list[elementNumber] = value;

        }
    }

    /// <summary>
    /// The two branches below do the same reset and hint setup and differ only in that mosaic mode
    /// also starts MosaicGameManager. When a tutorial object exists, gamePaused and gameStarted are
    /// left unchanged here, so taps stay ignored until something else sets them.
    /// </summary>
    private void StartGame()
    {
        if (gameMode != (int)GlobalEnums.GameModes.MosaicGame2)
        {
            //if there is a tutorial enabled, show it 
            //and after it expires the game will start
            // else it will just start
            if (tutorialObject != null)
            {
                tutorialObject.GetComponent<TutorialManager>().ShowTutorial();
            }


            score = 0;
            currentBonusPointsMultiplier = 1;
        
            if (tutorialObject == null)
            {
            
                gamePaused = false;
                gameStarted = true;
            
            }


            if (!GlobalVariables.isAmazon)
            {
                StartCoroutine("PLayHintButtonAnimation");
            }

            bonusTimeLeftWhenPaused = 0;
            // Places the bonus window start in the past, so the first hit fails the bonus test in
            // ElementHitFunction. With Time.time 10 and bonusTime 5 the start becomes 3, and 3 + 5
            // = 8 is not above 10.
            bonusTimerStartTime = Time.time - bonusTime - 2;

            if (GlobalVariables.isAmazon)
            {

                hintFillStartTime = Time.time;
                StartCoroutine("HintProgressCoroutine");
                

            }


        }

        // This is a separate if rather than an else, but its condition is the exact opposite of
        // the first one, so exactly one branch runs.
        if (gameMode == (int)GlobalEnums.GameModes.MosaicGame2)  //mosaic mode
        {

            if (tutorialObject != null)
                tutorialObject.GetComponent<TutorialManager>().ShowTutorial();
            score = 0;
            currentBonusPointsMultiplier = 1;
           
            if (tutorialObject == null)
            {

                gamePaused = false;
                gameStarted = true;

            }


            if (!GlobalVariables.isAmazon)
            {
                StartCoroutine("PLayHintButtonAnimation");
            }

            bonusTimeLeftWhenPaused = 0;
            bonusTimerStartTime = Time.time - bonusTime - 2;

            
            if (GlobalVariables.isAmazon)
            {
                hintFillStartTime = Time.time;
                StartCoroutine("HintProgressCoroutine");

            }
            // Called last, after score, multiplier and pause flags have been reset.
            mosaicGamePanelHolder.GetComponent<MosaicGameManager>().StartGame();

        }

    }

    /*
    // for starting the game it is needed to wait for a contdown animation to end
    // just after that the game can start
     */
    IEnumerator StartGameCountdownPhase()
    {
        // Must be started with StartCoroutine; calling it directly only creates the iterator and
        // never reaches StartGame.
        yield return new WaitForSeconds(2.9f);
        StartGame();
    }

    /// <summary>
    /// Casts a zero-length 2D ray, which acts as a point test, and returns the first of the top two
    /// hits whose grandparent carries ObjectProperties. Hidden objects are built as root
    /// (ObjectProperties) / AnimationHolder / sprite with collider, which is why callers also go up
    /// two parents. Only in MosaicGame mode is pos used as a world point without camera conversion.
    /// Returns null when neither hit qualifies.
    /// </summary>
    Transform RaycastFunction2D(Vector3 pos, Camera cam)
    {
        RaycastHit2D[] hit;

        if (gameMode != (int)GlobalEnums.GameModes.MosaicGame)
        {
            hit = Physics2D.RaycastAll(cam.ScreenToWorldPoint(pos), Vector2.zero);
        }
        else
        {
            hit = Physics2D.RaycastAll(pos, Vector2.zero);
        }

        if (hit.Length > 0)
        {
            if (hit[0].transform.parent.parent.GetComponent<ObjectProperties>() != null)
            {
                return hit[0].transform;
            }
            else if (hit.Length > 1 && hit[1].transform.parent.parent.GetComponent<ObjectProperties>() != null)
            {
                return hit[1].transform;
            }
        }
        return null;

    }

    /// <summary>
    /// Run through Invoke 0.2 seconds after a press; once it fires, a later release no longer
    /// counts as a tap.
    /// </summary>
    public void SetTouchToBeSwipe()
    {
        isTap = false;
    }

    // Update is called once per frame
    void Update()
    {

        // MosaicGame2 and MemoryGame skip this block and handle taps elsewhere. A press starts the
        // tap and restarts the 0.2-second timer; CancelInvoke drops the timer from an earlier
        // press so each press gets a full window.
        if (gameMode != (int)GlobalEnums.GameModes.MosaicGame2 && gameMode != (int)GlobalEnums.GameModes.MemoryGame) // interaction for not mosaic mode
        {

            if (Input.GetMouseButtonDown(0) && gameStarted && !gamePaused && EventSystem.current.currentSelectedGameObject==null)
            {

                isTap = true;
                CancelInvoke("SetTouchToBeSwipe");
                Invoke("SetTouchToBeSwipe", 0.2f);

            }
            // A tap is accepted only if the release comes within that window, the game is running
            // and unpaused, no UI element is selected, and no zoom or pan is in progress.
            if (Input.GetMouseButtonUp(0) && isTap && gameStarted && !gamePaused && EventSystem.current.currentSelectedGameObject == null && !isZooming && !isMovingZoomedImage) //if tap is done correctly
            {
                
                Transform colliderObject;
                
                if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference) //for all modes except find the difference
                {
                    colliderObject = RaycastFunction2D(Input.mousePosition, Camera.main);

                }
                else //for  find the difference we have 2 cameras
                {
                    // The two halves of the screen show the two pictures, each through its own
                    // camera, so the tap's x position picks the camera used for the raycast.
                    if (Input.mousePosition.x <= Screen.width / 2)
                    {
                        colliderObject = RaycastFunction2D(Input.mousePosition, Camera.main);
                    }
                    else
                    {
                        colliderObject = RaycastFunction2D(Input.mousePosition, findTheDifferenceCamera.GetComponent<Camera>());
                    }

                }

                // Any hit that is not one of the currently offered targets counts as a miss,
                // including an empty raycast.
                if (colliderObject != null && currentHiddenObjects.Contains(colliderObject.transform.parent.parent.GetComponent<ObjectProperties>()))//if correct hit
                {
                    if (gameMode != (int)GlobalEnums.GameModes.Flashlight)//if not flashlight mode
                    {
                        ElementHitFunction(colliderObject);
                    }
                    else
                    {
                        // In flashlight mode the target must also be inside the light area as
                        // tracked by FlashLightControler; otherwise the correct object still
                        // counts as a miss.
                        if (flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().objectsInsideFlashlight.Contains(colliderObject.transform.parent.parent.GetComponent<ObjectProperties>()))
                        {
                            ElementHitFunction(colliderObject);
                        }
                        else
                        {
                            ElementMissFunction();
                        }
                    }
                }
                else
                {
                    ElementMissFunction();
                }
            }
        }


        // Escape toggles pause in every mode, whether or not the game has started.
        if (Input.GetKeyDown(KeyCode.Escape))//pause game manager
        {
            if (gamePaused)
            {
                UnpauseGame();
            }
            else
            {
                PauseGame();
            }

        }
    }

    /*
    this method is called when a wrong element is hit or the flashlight mode is on and the user did not hit any elements from the
    flashlight area
     */
    void ElementMissFunction()
    {
        // Sets both bonus values to -bonusTime so the bonus test (start + bonusTime > Time.time)
        // becomes 0 > Time.time, which is false; the next hit then scores without bonus and resets
        // the multiplier.
        bonusTimerStartTime = -bonusTime;
        bonusTimeLeftWhenPaused = -bonusTime;
        bonusPointsTimeBar.fillAmount = 0;
        ObjectMissAnimationPlay();
        // Counts misses that each come within clicksTimeoutTime of the previous miss or hit. With
        // a timeout of 1 and a maximum of 3, misses 0.5 s apart raise the counter to 1, 2, 3, and
        // the third resets it and starts the pause coroutine. A slow miss only moves the start
        // time and keeps the count.
        if (Time.time < clicksTimeoutStartTime + clicksTimeoutTime)
        {
            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter++;
            if (clicksTimeoutCounter == clicksTimeoutMaxClicks)
            {
                clicksTimeoutCounter = 0;
                StartCoroutine("PauseCountDownAfterRepetitveClicks");
            }
        }
        else
        {
            clicksTimeoutStartTime = Time.time;
            
        }

		SoundManager.Instance.Play_Wrong ();
    }
    /*
     this method is called when the user hits a correct object
   */
    void ElementHitFunction(Transform colliderHit)
    {
        colliderHit.GetComponent<BoxCollider2D>().enabled = false;

        int hitObjectIndex = currentHiddenObjects.IndexOf(colliderHit.transform.parent.parent.GetComponent<ObjectProperties>());

        // A hit within bonusTime of the previous hit scores basicPointsValue times the multiplier
        // and gives 2 coins, and the multiplier then rises up to maxBonusPointsMultiplier. With
        // basic 100 and max 4, quick hits after a slow one score 100, 200, 300, 400, 400.
        if (bonusTimerStartTime + bonusTime > Time.time)
        {

            AddPoints(basicPointsValue * currentBonusPointsMultiplier);
            coinsCollected += 2;

            ObjectHitAnimationPlay(colliderHit.transform.parent.FindChild("Pivot").transform.position, basicPointsValue * currentBonusPointsMultiplier);

            if (currentBonusPointsMultiplier < maxBonusPointsMultiplier)
            {


                currentBonusPointsMultiplier++;

            }

            bonusTimerStartTime = Time.time;

        }
        else
        {
            // Set to 1 before the animation call so the popup shows "X 1" for a hit without bonus,
            // then raised to 2 so a quick follow-up hit scores double.
            currentBonusPointsMultiplier = 1;
            AddPoints(basicPointsValue);
            bonusTimerStartTime = Time.time;
            coinsCollected ++;
            ObjectHitAnimationPlay(colliderHit.transform.parent.FindChild("Pivot").transform.position, basicPointsValue);
            currentBonusPointsMultiplier = 2;
        }

        // if hint active
        

        if ((hintedObjectIndex != -1 && hintedObjectIndex == hitObjectIndex && gameMode != (int)GlobalEnums.GameModes.Anagram))//if the hinted object was hit while the hint was active
        {
            // Clears the hint when its own object is found; Anagram mode keeps the hint state.
            // Moving hintHolder to x = -2200 places it off screen.
            hintedObjectIndex = -1;

            hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200, 0, 0);//the anim is hidden
            hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0);


        }

        //replacing hit object

        if (remainingHiddenObjectsList.Count > 0)
        {
			// The next waiting object becomes hittable by enabling its collider. Mosaic pieces
			// keep it on ScenePartImage instead of ObjectSprite.
			if (gameMode != (int)GlobalEnums.GameModes.MosaicGame) {
				remainingHiddenObjectsList [0].transform.FindChild ("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true;

			} else {
				remainingHiddenObjectsList [0].transform.FindChild ("AnimationHolder/ScenePartImage").GetComponent<Collider2D>().enabled = true;
			}

            

            // Appending at the end leaves hitObjectIndex pointing at the hit object, which the
            // interface refresh below depends on.
            currentHiddenObjects.Add(remainingHiddenObjectsList[0]);

            

        }

        // Must run before the RemoveAt calls, because it reads the hit object by its index.
        RefreshInterfaceOfferedHiddenObjects(currentHiddenObjects[hitObjectIndex]);

        if (remainingHiddenObjectsList.Count > 0)
        {
            remainingHiddenObjectsList.RemoveAt(0);
        }



        // Removing the hit object shifts every later entry down by one.
        currentHiddenObjects.RemoveAt(hitObjectIndex);


        //adjust hinted object index
        if (hintedObjectIndex != -1 && hintedObjectIndex > hitObjectIndex)
        {
            // A hinted object after the removed one has moved down, so its index is looked up
            // again. A hinted object that was itself hit was already set to -1 above.
            hintedObjectIndex = currentHiddenObjects.IndexOf(hintedGameObject);
        }

        //resetting the bonus progress bar
        StopCoroutine("BonusProgresBarCoroutine");
        // Both bar coroutines are stopped so only one fresh bar countdown runs after the restart.
        StopCoroutine("BonusProgresBarCoroutineAfterPause");

        StartCoroutine("BonusProgresBarCoroutine");

        if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference)
        {
            colliderHit.transform.parent.GetComponent<Animator>().Play("ObjectClicked", 0, 0);
        }

        if (gameMode == (int)GlobalEnums.GameModes.FindTheDifference)
        {
            // Shows found / total; with 7 differences and 5 still offered the text is "2 / 7".
            findTheDifferenceText.text = (hiddenObjectsNumber - currentHiddenObjects.Count).ToString() + " / " + hiddenObjectsNumber.ToString();

        }

        // An object's own click sound is used only when sound is on; otherwise the shared
        // correct-click sound is played. Stopping the AudioSource and the idle-sound coroutine
        // first keeps the idle clip from continuing over the click.
        if (colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().soundClick != null && SoundManager.soundOn == 1)
        {
            colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Stop();
            colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().StopIdleSoundCoroutine();
            colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().clip = colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().soundClick;
            colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Play();
        }
        else
        {
			SoundManager.Instance.Play_CorrectClick ();
        }

        if (colliderHit.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>() != null)
            colliderHit.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>().Play();


        // A correct hit clears the repeated-miss count and starts a new timing window.
        clicksTimeoutStartTime = Time.time;
        clicksTimeoutCounter = 0;

        if (!GlobalVariables.isAmazon)
        {
            StopCoroutine("PLayHintButtonAnimation");
            StartCoroutine("PLayHintButtonAnimation");
        }

        // Targets are refilled from the remaining list, so this list empties only after every
        // remaining object has been offered and found.
        if (currentHiddenObjects.Count == 0)
        {
            GameOver();
        }



    }

    /*
     this method plays a miss animation at the position where the user clicked
     */
    public void ObjectMissAnimationPlay()
    {


        // Uses the first inactive pool entry and places it where the pointer is, converted through
        // the main camera with z set to 0. When every entry is active, no miss graphic appears.
        for (int i = 0; i < missGraphicsPool.Length; i++)
        {

            if (!missGraphicsPool[i].activeInHierarchy)
            {
                Vector3 hitPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                hitPoint.z = 0;

               
                    missGraphicsPool[i].SetActive(true);

                    SetObjectPositionToCanvasPosition(missGraphicsPool[i], hitPoint);

                    missGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectMiss", 0, 0);

                break;
            }

        }
    }

    /*
    	 this method plays a hit animation with the points earned at the position of the hit object
        */
    public void ObjectHitAnimationPlay(Vector3 position, int pointsNumber)
    {


        // Takes the first inactive pool entry, the same way as the miss animation.
        for (int i = 0; i < hitGraphicsPool.Length; i++)
        {

            if (!hitGraphicsPool[i].activeInHierarchy)
            {

                hitGraphicsPool[i].SetActive(true);

                if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference)
                {
                    SetObjectPositionToCanvasPosition(hitGraphicsPool[i], position);

                }
                else
                {

                    if (Input.mousePosition.x <= Screen.width / 2)
                    {

                        SetObjectPositionToCanvasPosition(hitGraphicsPool[i], position);

                    }
                    else
                    {

                        // A tap on the right half shows the popup over the right picture by
                        // shifting the position by halfScreenWidth.
                        SetObjectPositionToCanvasPosition(hitGraphicsPool[i], position + new Vector3(halfScreenWidth, 0, 0));
                    }

                }




                if (gameMode != (int)GlobalEnums.GameModes.MemoryGame)
                {
                    hitGraphicsPool[i].transform.Find("AnimationHolder/PointsTextHolder/XText").GetComponent<Text>().text = "X " + currentBonusPointsMultiplier.ToString();
                }
                else
                {
                    hitGraphicsPool[i].transform.Find("AnimationHolder/PointsTextHolder/XText").GetComponent<Text>().text = string.Empty;

                }

                string stringPointsToDisplay = string.Empty;
                if (gameMode != (int)GlobalEnums.GameModes.MemoryGame)
                {
                    // The text is built from basicPointsValue, not from the pointsNumber argument,
                    // with dots between thousands. 2,345,000 gives "2.345.000 PTS", 5,500 gives
                    // "5.000 PTS" (hundreds are dropped), 750 gives "750 PTS", and exactly
                    // 1,000,000 takes the second branch and gives "1000.000 PTS".
                    if (basicPointsValue > 1000000)
                    {
                        stringPointsToDisplay = stringPointsToDisplay + (basicPointsValue / 1000000).ToString() + ".";
                        stringPointsToDisplay = stringPointsToDisplay + (((basicPointsValue % 1000000) / 1000)).ToString("000") + ".000 PTS";
                    }
                    else if (basicPointsValue >= 1000)
                    {
                        stringPointsToDisplay = stringPointsToDisplay + (basicPointsValue / 1000).ToString() + ".000 PTS";

                    }
                    else if (basicPointsValue < 1000)
                    {

                        stringPointsToDisplay = stringPointsToDisplay + basicPointsValue.ToString() + " PTS";

                    }

                }
                else
                {

                    // Memory mode shows three times basicPointsValue with no multiplier text. Here
                    // the thousands test is strict, so a tripled value of exactly 1000 matches no
                    // branch and the text stays empty.
                    if (basicPointsValue * 3 > 1000000)
                    {
                        stringPointsToDisplay = stringPointsToDisplay + ((basicPointsValue * 3) / 1000000).ToString() + ".";
                        stringPointsToDisplay = stringPointsToDisplay + ((((basicPointsValue * 3) % 1000000) / 1000)).ToString("000") + ".000 PTS";
                    }
                    else if (basicPointsValue * 3 > 1000)
                    {
                        stringPointsToDisplay = stringPointsToDisplay + ((basicPointsValue * 3) / 1000).ToString() + ".000 PTS";

                    }
                    else if (basicPointsValue * 3 < 1000)
                    {

                        stringPointsToDisplay = stringPointsToDisplay + (basicPointsValue * 3).ToString() + " PTS";

                    }
                }

                hitGraphicsPool[i].transform.Find("AnimationHolder/PointsTextHolder/PointsText").GetComponent<Text>().text = stringPointsToDisplay;


                if (gameMode != (int)GlobalEnums.GameModes.FindTheDifference)
                {
                    // Chooses the popup direction from the world position. Objects with x of at
                    // least 4 or -4 or less, or y beyond ±4.17, get a variant that flies right or
                    // left, up or down; positions near the centre use the plain animation.
                    if ((position.x >= 4 && position.y >= 0) || (position.x >= 0 && position.y >= 4.17f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightUp", 0, 0);
                    }
                    else if ((position.x >= 4 && position.y <= 0) || (position.x >= 0 && position.y <= -4.17f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightDown", 0, 0);
                    }
                    else if ((-4 >= position.x && position.y >= 0) || (0 >= position.x && position.y >= 4.17f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftUp", 0, 0);
                    }
                    else if ((-4 >= position.x && position.y <= 0) || (0 >= position.x && position.y <= -4.17f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftDown", 0, 0);
                    }
                    else
                    {
                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHit", 0, 0);
                    }
                }
                else
                {
                    // For find-the-difference the direction is chosen from the pointer's screen
                    // position instead: the outer 30% bands pick the directional variants.
                    if ((Input.mousePosition.x > Screen.width * 0.7f && Input.mousePosition.y > Screen.height / 2) || (Input.mousePosition.x > Screen.width / 2 && Input.mousePosition.y > Screen.height * 0.7f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightUp", 0, 0);
                    }
                    else if ((Input.mousePosition.x > Screen.width * 0.7f && Input.mousePosition.y < Screen.height / 2) || (Input.mousePosition.x > Screen.width / 2 && Input.mousePosition.y < Screen.height * 0.3f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightDown", 0, 0);
                    }
                    else if ((Input.mousePosition.x < Screen.width * 0.3f && Input.mousePosition.y > Screen.height / 2) || (Input.mousePosition.x < Screen.width / 2 && Input.mousePosition.y > Screen.height * 0.7f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftUp", 0, 0);
                    }
                    else if ((Input.mousePosition.x < Screen.width * 0.3f && Input.mousePosition.y < Screen.height / 2) || (Input.mousePosition.x < Screen.width / 2 && Input.mousePosition.y < Screen.height * 0.3f))
                    {

                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftDown", 0, 0);
                    }
                    else
                    {
                        hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHit", 0, 0);
                    }
                    // Marker entries are used in pairs, j over the left picture and j+1 shifted by
                    // halfScreenWidth over the right, so entry j+1 must exist whenever entry j is
                    // the first inactive one.
                    for (int j = 0; j < findTheDifferencePool.Length; j++)
                    {
                        if (!findTheDifferencePool[j].activeInHierarchy)
                        {

                            findTheDifferencePool[j].SetActive(true);
                            SetObjectPositionToCanvasPosition(findTheDifferencePool[j], position);
                            findTheDifferencePool[j].transform.GetChild(0).GetComponent<Animator>().Play("FindTheDifferenceCorrectFound", 0, 0);

                            findTheDifferencePool[j + 1].SetActive(true);
                            SetObjectPositionToCanvasPosition(findTheDifferencePool[j + 1], position + new Vector3(halfScreenWidth, 0, 0));
                            findTheDifferencePool[j + 1].transform.GetChild(0).GetComponent<Animator>().Play("FindTheDifferenceCorrectFound", 0, 0);

                            break;
                        }

                    }



                }

                // Stops after the first inactive entry so each hit uses only one popup.
                break;
            }


        }
    }
}
