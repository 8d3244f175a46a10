/*
 * Keeps the on-screen list of hidden objects in step with play, runs the hint and bonus fill bars,
 * and handles normal and forced pauses for the GameplayManager. When an object is found,
 * RefreshInterfaceOfferedHiddenObjects finds its slot by label text, sprite or UV rect, depending
 * on gameMode. It then either puts the next waiting object in that slot or empties it with a
 * departing animation. The hint and bonus bars are coroutines that compare Time.time against a
 * start time and a duration, and they stop when gamePaused becomes true. PauseGame stores the time
 * each bar had left, and UnpauseGame starts the AfterPause coroutines, which finish from that
 * stored value. Coroutines are started and stopped by string name, because StopCoroutine with a
 * name only stops coroutines that were started by that same name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public partial class GameplayManager : MonoBehaviour
{
    //User interface options
    public void RefreshInterfaceOfferedHiddenObjects(ObjectProperties foundObjectProperties)
    {
        // A waiting object exists, so the found object's slot is refilled with
        // remainingHiddenObjectsList[0]. This method only reads element 0 and never removes it
        // from the list. When the list is empty, the else branch below clears the slot instead.
        if (remainingHiddenObjectsList.Count > 0)
        {
            //Update user interface 
            switch (gameMode)
            {
                // The slot is matched by comparing the label Text under child 1 with the found
                // object's translation. Because of the break, only the first matching slot is
                // refilled, so two slots with the same text would never both change in one call.
                case (int)GlobalEnums.GameModes.Regular:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].translation;
                            // Playing with normalizedTime 0 restarts the bump animation from its
                            // first frame, even if it is already running on that slot.
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);
                            break;
                        }
                    }
                    break;

                // Time attack refills a slot exactly the way Regular does: it matches the label
                // and writes the next translation into it.
                case (int)GlobalEnums.GameModes.TimeAttackMode:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].translation;
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);
                            break;
                        }
                    }
                    break;

                // Pictures mode matches slots by the Sprite reference on the ImageMask/Image
                // child, not by any text.
                case (int)GlobalEnums.GameModes.Pictures:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite)
                        {

                            //Different y Axis depending on the sprite height returned
                            if (remainingHiddenObjectsList[0].objectSprite.textureRect.height < 50f && remainingHiddenObjectsList[0].objectSprite.textureRect.width > 55f)
                                hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 45);
                            else
                                hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 80);

                            // The sprite is swapped after the resize, so the new sprite is drawn
                            // in a box that already has the size chosen for it.
                            hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);
                            break;
                        }
                    }
                    break;

                // Silhouettes uses the same sprite matching and height rule as Pictures.
                case (int)GlobalEnums.GameModes.Silhouettes:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite)
                        {

                            //Different y Axis depending on the sprite height returned
                            if (remainingHiddenObjectsList[0].objectSprite.textureRect.height < 50f && remainingHiddenObjectsList[0].objectSprite.textureRect.width > 55f)
                                hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 45);
                            else
                                hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RectTransform>().sizeDelta.x, 80);

                            hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = remainingHiddenObjectsList[0].objectSprite;
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);
                            break;
                        }
                    }
                    break;

                // An Anagram slot can hold either the found object's anagram or its translation. A
                // match on either one is refilled with the next object's anagram, never its
                // translation.
                case (int)GlobalEnums.GameModes.Anagram:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.anagram)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].anagram;
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);

                            // The != -1 test comes first because IndexOf returns -1 when the
                            // object is not in currentHiddenObjects. Without that test, an object
                            // that is not in the list would clear a hint that is not set. On a
                            // match the hint is cleared: hintedObjectIndex goes back to -1,
                            // hintHolder is moved to x = -2200, and its first child's animator
                            // returns to HintIdle.
                            if (hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
                            {
                                hintedObjectIndex = -1;
                                hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200, 0, 0);
                                hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0);
                            }
                            break;
                        }
                        else if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].anagram;
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);

                            if (hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
                            {
                                hintedObjectIndex = -1;
                                hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200, 0, 0);
                                hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0);

                            }
                            break;
                        }
                    }
                    break;

                case (int)GlobalEnums.GameModes.Flashlight:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = remainingHiddenObjectsList[0].translation;
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);
                            break;
                        }
                    }
                    break;

                // Mosaic slots are matched when both uvRect.x and uvRect.y equal those of the
                // RawImage at the found object's child(0).child(0). The floats are compared
                // exactly.
                case (int)GlobalEnums.GameModes.MosaicGame:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x)
                        {
                            if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y)
                            {
                                // The whole uvRect of the next object is copied in. The slot's
                                // texture is left as it is, and only the region it samples
                                // changes.
                                hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect = remainingHiddenObjectsList[0].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect;
                                hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectBump", 0, 0);
                                break;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }
        else
        {
            // No objects are waiting. The matched slot plays its departing animation and is
            // blanked, and it is not refilled.
            switch (gameMode)
            {
                case (int)GlobalEnums.GameModes.Regular:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            // The text is cleared after the animation starts, so the departing
                            // animation plays on a slot whose label is already empty.
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
                            break;
                        }
                    }
                    break;

                // Time attack, unlike Regular, also sets the slot image to transparentSprite when
                // it empties the slot.
                case (int)GlobalEnums.GameModes.TimeAttackMode:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
                            hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = transparentSprite;
                            break;
                        }
                    }
                    break;

                case (int)GlobalEnums.GameModes.Pictures:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            // A Pictures slot is emptied by giving it transparentSprite, and its
                            // RectTransform size is left unchanged.
                            hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = transparentSprite;
                            break;
                        }
                    }
                    break;

                case (int)GlobalEnums.GameModes.Silhouettes:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite == foundObjectProperties.objectSprite)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<Image>().sprite = transparentSprite;
                            break;
                        }
                    }
                    break;

                // A translation match counts only if the found object is the currently hinted one.
                // The hintedObjectIndex != -1 test runs first, and && stops there, so
                // currentHiddenObjects is never indexed with -1.
                case (int)GlobalEnums.GameModes.Anagram:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.anagram)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
                            break;
                        }
                        else if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation && hintedObjectIndex != -1 && foundObjectProperties == currentHiddenObjects[hintedObjectIndex])
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
                            break;
                        }
                    }
                    // This hint reset sits after the loop, so it runs even when no slot matched
                    // the found object.
                    if (hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
                    {
                        hintedObjectIndex = -1;
                        hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200, 0, 0);
                        hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0);
                    }
                    break;

                case (int)GlobalEnums.GameModes.Flashlight:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == foundObjectProperties.translation)
                        {
                            hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                            hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text = string.Empty;
                            break;
                        }
                    }
                    break;

                // A Mosaic slot is emptied by setting its RawImage texture to null. Its uvRect is
                // left as it was.
                case (int)GlobalEnums.GameModes.MosaicGame:
                    for (int i = 0; i < hiddenObjectsHolderInterface.childCount; i++)
                    {
                        if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x)
                        {
                            if (hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y)
                            {
                                hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);
                                hiddenObjectsHolderInterface.GetChild(i).Find("ImageMask/Image").GetComponent<RawImage>().texture = null;
                                break;
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }
    }


    //Hint countdown
    IEnumerator PLayHintButtonAnimation()
    {
        // WaitForSeconds uses scaled time. PauseGame stops this coroutine by name, so the delayed
        // activation never fires while the popup is open.
        yield return new WaitForSeconds(hintCountDownTime);
        hintButtonAnimator.Play("HintButtonActive", 0, 0);
        SoundManager.Instance.Play_HintInactive();
    }

    //Hint progress
    IEnumerator HintProgressCoroutine()
    {
        // hintValue picks how long the bar takes to fill: 6 s for the first hint, 10 s for the
        // second, and 15 s after that. The fill is 1 - remaining / duration. For example, with
        // hintFillStartTime 100, Time.time 103 and a 6 s duration, 3 s remain and the fill is 0.5.
        if (hintValue == 0)
        {
            // The loop also ends as soon as gamePaused is true. That leaves the bar partly filled,
            // so PauseGame can record how much time was left.
            while (hintFillStartTime + 6 > Time.time && !gamePaused)
            {
                hintProgressImage.fillAmount = 1 - ((hintFillStartTime + 6 - Time.time) / 6f);
                // Waiting Time.deltaTime seconds is about one frame, so the fill updates roughly
                // once per frame.
                yield return new WaitForSeconds(Time.deltaTime);
            }

            // One more frame passes before gamePaused is checked again. That check tells apart a
            // loop that ended because the time ran out from one that ended because of a pause. A
            // paused run skips the completion block.
            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                // hintValue only goes up from 0 and 1, so every hint after the second takes the 15
                // s duration.
                hintValue += 1;
                hintProgressImage.fillAmount = 1;
                hintReady = true;
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().color = Color.white;
                hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                // The hint button becomes clickable only here, after the bar is full and hintReady
                // is set.
                hintButtonAnimator.GetComponent<Button>().enabled = true;
            }
        }
        else if (hintValue == 1)
        {
            while (hintFillStartTime + 10 > Time.time && !gamePaused)
            {
                hintProgressImage.fillAmount = 1 - ((hintFillStartTime + 10 - Time.time) / 10f);
                yield return new WaitForSeconds(Time.deltaTime);
            }

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                hintValue += 1;
                hintProgressImage.fillAmount = 1;
                hintReady = true;
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().color = Color.white;
                hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                hintButtonAnimator.GetComponent<Button>().enabled = true;
            }
        }
        else
        {
            // This branch covers hintValue 2 and above. hintValue is not increased here, so the
            // duration stays at 15 s.
            while (hintFillStartTime + 15 > Time.time && !gamePaused)
            {
                hintProgressImage.fillAmount = 1 - ((hintFillStartTime + 15 - Time.time) / 15f);
                yield return new WaitForSeconds(Time.deltaTime);
            }

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                hintProgressImage.fillAmount = 1;
                hintReady = true;
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().color = Color.white;
                hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                hintButtonAnimator.GetComponent<Button>().enabled = true;
            }
        }
    }

    //Continues hint progress after a pause
    IEnumerator HintProgressAfterPauseCoroutine()
    {
        // The end time is recomputed as now + hintTimeLeftWhenPaused, but the fill is still
        // divided by the full duration, so the bar continues from where it stopped. For example,
        // with 2 s left of a 6 s fill, it resumes at 1 - 2/6, about 0.67.
        if (hintValue == 0)
        {
            hintFillStartTime = Time.time;
            while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time && !gamePaused)
            {
                hintProgressImage.fillAmount = 1 - (((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 6f);
                yield return new WaitForSeconds(Time.deltaTime);
            }

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                hintProgressImage.fillAmount = 1;
                hintTimeLeftWhenPaused = 0;
                // Setting hintFillStartTime to -6 makes 6 + hintFillStartTime equal 0, which is
                // always below Time.time. A later PauseGame therefore treats this timer as
                // finished and does not save a new remainder from it.
                hintFillStartTime = -6;
                hintValue += 1;
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().color = Color.white;
                hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                hintButtonAnimator.GetComponent<Button>().enabled = true;

            }
        }
        else if (hintValue == 1)
        {
            hintFillStartTime = Time.time;
            while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time && !gamePaused)
            {
                hintProgressImage.fillAmount = 1 - (((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 10f);
                yield return new WaitForSeconds(Time.deltaTime);
            }

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                hintProgressImage.fillAmount = 1;
                hintTimeLeftWhenPaused = 0;
                // Setting hintFillStartTime to -10 makes 10 + hintFillStartTime equal 0, which
                // marks the 10 s timer as finished for PauseGame.
                hintFillStartTime = -10;
                hintValue += 1;
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().color = Color.white;
                hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                hintButtonAnimator.GetComponent<Button>().enabled = true;
            }
        }
        else
        {
            hintFillStartTime = Time.time;
            while (hintTimeLeftWhenPaused + hintFillStartTime > Time.time && !gamePaused)
            {
                // This branch covers hintValue 2 and above. It resumes the 15 s fill and does not
                // change hintValue.
                hintProgressImage.fillAmount = 1 - (((hintTimeLeftWhenPaused + hintFillStartTime) - Time.time) / 15f);
                yield return new WaitForSeconds(Time.deltaTime);
            }

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                hintProgressImage.fillAmount = 1;
                hintTimeLeftWhenPaused = 0;
                // Setting hintFillStartTime to -15 makes 15 + hintFillStartTime equal 0, which
                // marks the 15 s timer as finished for PauseGame.
                hintFillStartTime = -15;
                hintButtonAnimator.transform.Find("HintIcon").GetComponent<Image>().color = Color.white;
                hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                hintButtonAnimator.GetComponent<Button>().enabled = true;
            }
        }
    }

    //Bonus points progress bar
    IEnumerator BonusProgresBarCoroutine()
    {
        // The bar drains from 1 to 0 over bonusTime seconds, starting at bonusTimerStartTime. For
        // example, with bonusTime 10, a start at 50 and Time.time 57, the fill is 3/10 = 0.3.
        while (bonusTime + bonusTimerStartTime > Time.time && !gamePaused)
        {
            bonusPointsTimeBar.fillAmount = ((bonusTime + bonusTimerStartTime) - Time.time) / bonusTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        // As with the hint bar, one frame passes and then gamePaused is checked again, so a paused
        // run keeps its partial fill.
        yield return new WaitForSeconds(Time.deltaTime);

        if (!gamePaused)
        {
            bonusPointsTimeBar.fillAmount = 0;
        }
    }

    //Continues bonus points progress bar after a pause
    IEnumerator BonusProgresBarCoroutineAfterPause()
    {
        // The bar restarts its clock at the moment of resuming and runs for the saved remainder.
        // Dividing by the full bonusTime keeps the bar at the fraction it had when paused.
        bonusTimerStartTime = Time.time;
        while (bonusTimeLeftWhenPaused + bonusTimerStartTime > Time.time && !gamePaused)
        {
            bonusPointsTimeBar.fillAmount = ((bonusTimeLeftWhenPaused + bonusTimerStartTime) - Time.time) / bonusTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(Time.deltaTime);

        if (!gamePaused)
        {
            bonusPointsTimeBar.fillAmount = 0;
            bonusTimeLeftWhenPaused = 0;
            // Setting bonusTimerStartTime to -bonusTime makes bonusTime + bonusTimerStartTime
            // equal 0, so PauseGame sees no bonus timer running.
            bonusTimerStartTime = -bonusTime;
        }
    }

    //Adds points
    public void AddPoints(int amount)
    {
        // The amount is added without any check, so a negative amount lowers the score.
        score += amount;
    }

    //Pause the game
    public void PauseGame()
    {
        // Pausing is refused before the game starts, while it is already paused, or while any
        // menuManager popup is open.
        if (gameStarted && !gamePaused && !menuManager.popupOpened)
        {
            gamePaused = true;
            //resets repeated clicks
            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter = 0;
            menuManager.ShowPopUpMenu(pausePanel);
            // The countdown text is cleared and the pause buttons are shown, because a forced
            // pause may have hidden them and left a number on screen.
            pauseCounterText.text = string.Empty;
            pauseButtonsHolder.SetActive(true);

            if (!GlobalVariables.isAmazon)
                ZenvirixCMS.Instance.ShowBanner(ZenvirixCMS.pauseBanner);

            // Only coroutines started under this exact name are stopped.
            // BonusProgresBarCoroutineAfterPause is not stopped here, and its loop ends by itself
            // once gamePaused is true.
            StopCoroutine("BonusProgresBarCoroutine");
            if (GlobalVariables.isAmazon)
                StopCoroutine("HintProgressCoroutine");

            //Pause bonus counter before continuing
            if ((bonusTime + bonusTimerStartTime > Time.time) && bonusTimeLeftWhenPaused <= 0)
                bonusTimeLeftWhenPaused = (bonusTime + bonusTimerStartTime) - Time.time;
            else
                bonusTimeLeftWhenPaused = (bonusTimeLeftWhenPaused + bonusTimerStartTime) - Time.time;

            //Pause hint counter before continuing
            if (GlobalVariables.isAmazon)
            {
                // This uses the same remainder rule as the bonus bar, with the 6, 10 or 15 s
                // duration that matches hintValue.
                if (hintValue == 0)
                {
                    if ((6 + hintFillStartTime > Time.time) && hintTimeLeftWhenPaused <= 0)
                        hintTimeLeftWhenPaused = (6 + hintFillStartTime) - Time.time;
                    else
                        hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;
                }
                else if (hintValue == 1)
                {
                    if ((10 + hintFillStartTime > Time.time) && hintTimeLeftWhenPaused <= 0)
                        hintTimeLeftWhenPaused = (10 + hintFillStartTime) - Time.time;
                    else
                        hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;
                }
                else
                {
                    if ((15 + hintFillStartTime > Time.time) && hintTimeLeftWhenPaused <= 0)
                        hintTimeLeftWhenPaused = (15 + hintFillStartTime) - Time.time;
                    else
                        hintTimeLeftWhenPaused = (hintTimeLeftWhenPaused + hintFillStartTime) - Time.time;

                }
            }
            // The delayed hint-button activation is cancelled on every platform. When
            // GlobalVariables.isAmazon is false, UnpauseGame starts it again.
            StopCoroutine("PLayHintButtonAnimation");

            if (!GlobalVariables.isAmazon)
                ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.pauseInterstitial);

            SoundManager.Instance.Play_ButtonClick();
        }
    }

    //Unpause the game
    public void UnpauseGame()
    {
        // During a forced pause both button holders are inactive, so this check refuses to unpause
        // until the countdown has finished and the continue button is shown.
        if (gameStarted && gamePaused)
        {
            //to avoid bugs if pressed after the countdown
            if (pauseButtonsHolder.activeInHierarchy || continueButtonHolder.activeInHierarchy)
            {
                gamePaused = false;

                // A remainder of zero or less means no bonus timer was running, so no coroutine is
                // started.
                if (bonusTimeLeftWhenPaused > 0)
                    StartCoroutine("BonusProgresBarCoroutineAfterPause");

                if (GlobalVariables.isAmazon)
                {
                    if (hintTimeLeftWhenPaused > 0)
                        StartCoroutine("HintProgressAfterPauseCoroutine");
                }
                menuManager.ClosePopUpMenu(pausePanel);
                if (!GlobalVariables.isAmazon)
                {
                    // Stopping the coroutine before starting it again ensures only one copy runs,
                    // and the full hintCountDownTime starts again from now.
                    StopCoroutine("PLayHintButtonAnimation");
                    StartCoroutine("PLayHintButtonAnimation");
                    ZenvirixCMS.Instance.HideBanner();
                }

                SoundManager.Instance.Play_ButtonClick();
            }
        }
    }

    //Force a puase if the player spams the pause button
    IEnumerator PauseCountDownAfterRepetitveClicks()
    {
        // A forced pause sets gamePaused and hides both button holders. Unlike PauseGame, it does
        // not stop any coroutine or save a timer remainder. The bar loops simply stop at their
        // next check of gamePaused.
        if (gameStarted && !gamePaused)
        {
            if (!GlobalVariables.isAmazon)
                ZenvirixCMS.Instance.ShowBanner(ZenvirixCMS.pauseBanner);

            gamePaused = true;
            //resets repeated clicks
            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter = 0;

            continueButtonHolder.SetActive(false);
            menuManager.ShowPopUpMenu(pausePanel);
            pauseButtonsHolder.SetActive(false);


            // Invoke calls the method by name after one second of scaled time, while the countdown
            // below is still running.
            Invoke("ShowForcePauseInterstitial", 1);

            // The (int) cast drops the fraction, so a pauseCounterTime of 3.7 shows 3, 2, 1, one
            // second each. A value below 1 shows no number at all.
            for (int i = 0; i < (int)pauseCounterTime; i++)
            {
                pauseCounterText.text = ((int)pauseCounterTime - i).ToString();
                pauseCounterText.GetComponent<Animator>().Play("CounterNumber", 0, 0);
                yield return new WaitForSeconds(1);
            }

            // Showing continueButtonHolder lets UnpauseGame's button check pass, so the player can
            // resume only from this point.
            pauseCounterText.text = string.Empty;
            continueButtonHolder.SetActive(true);
        }
    }

    /// <summary>
    /// Runs through the one-second Invoke in the forced pause coroutine. It shows the forced-pause
    /// interstitial only when GlobalVariables.isAmazon is false.
    /// </summary>
    public void ShowForcePauseInterstitial()
    {
        if (!GlobalVariables.isAmazon)
            ZenvirixCMS.Instance.ShowInterstitial(ZenvirixCMS.forcePauseInterstitial);
    }
}
