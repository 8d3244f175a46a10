/*
 * Shows a native ad from the AudienceNetwork SDK in child 0 of this UI object. When dualAd is set,
 * it falls back to a randomly chosen cross-promotion entry in child 1 whenever the ad fails or is
 * hidden. LoadAd disposes any previous ad, creates a new one for
 * GlobalVariables.nativeAdPlacementID, wires callbacks that fill the title, call-to-action and
 * images on load, and reschedules itself every 8 seconds so the ad refreshes. Visibility and
 * enable callbacks start or cancel that cycle, and OnGUI copies the icon and cover sprites once
 * the SDK's image coroutines have fetched them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AudienceNetwork;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasRenderer))]
[RequireComponent(typeof(RectTransform))]
public class FacebookNativeAd : MonoBehaviour
{
    private NativeAd nativeAd;

    [Header("Text:")]
    public Text title;

    [Header("Images:")]
    public bool hasCoverImage;
    public Image coverImage;
    public Image iconImage;

    [Header("Buttons:")]
    public Text callToAction;
    public Button callToActionButton;

    public RawImage zenvirixAdIcon;
    public Text zenvirixAdTitle;
    public string zenvirixAdURL;

    public bool dualAd;
    public bool isVisible;
    public bool loadOnAwake = false;

    void Awake()
    {
        Debug.Log("Native ad ready to load.");
        if (loadOnAwake)
        {
            LoadAd();
        }
    }

    /// <summary>
    /// OnGUI runs on every GUI event, so the sprites appear as soon as the image coroutines finish.
    /// </summary>
    void OnGUI()
    {
        if (hasCoverImage && nativeAd != null && nativeAd.CoverImage != null)
        {
            coverImage.sprite = nativeAd.CoverImage;
        }

        if (nativeAd != null && nativeAd.IconImage != null)
        {
            iconImage.sprite = nativeAd.IconImage;
        }
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the index is always within
    /// crossPromotionData; the title is looked up by the currently selected language.
    /// </summary>
    public void SetDefaultAdParameters()
    {
        int randomAdIndex = UnityEngine.Random.Range(0, CrossPromotion.Instance.crossPromotionData.Count);
        zenvirixAdTitle.text = CrossPromotion.Instance.crossPromotionData[randomAdIndex].appNameTranslations[LanguageManager.selectedLanguage];
        zenvirixAdIcon.texture = CrossPromotion.Instance.crossPromotionData[randomAdIndex].appIcon;
        zenvirixAdURL = CrossPromotion.Instance.crossPromotionData[randomAdIndex].link;

    }

    void OnDestroy()
    {
        // Dispose of native ad when the scene is destroyed
        if (nativeAd)
        {
            nativeAd.Dispose();
        }

        Debug.Log("NativeAdTest was destroyed!");
    }

    public void LoadAd()
    {
        Debug.Log("Placement id:   " + GlobalVariables.nativeAdPlacementID);
        // Disposing the previous ad first means only one NativeAd instance is alive at a time.
        if (this.nativeAd)
        {
            this.nativeAd.Dispose();
        }
        NativeAd nativeAd = new NativeAd(GlobalVariables.nativeAdPlacementID);
        this.nativeAd = nativeAd;
        // Set delegates to get notified on changes or when the user interacts with the ad.
        nativeAd.RegisterGameObjectForImpression(gameObject, new Button[] { callToActionButton });

        nativeAd.NativeAdDidLoad = (delegate () {
            // The load callback can arrive after the object has been hidden; it starts coroutines,
            // so it only acts while active.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(nativeAd.LoadIconImage(nativeAd.IconImageURL));
                StartCoroutine(nativeAd.LoadCoverImage(nativeAd.CoverImageURL));
                title.text = nativeAd.Title;
                callToAction.text = nativeAd.CallToAction;
                ShowNativeAd();
            }
        });
        // A failure swaps in the fallback ad and marks the internet as unavailable for the
        // level-select screen.
        nativeAd.NativeAdDidFailWithError = delegate (string error) {
            Debug.Log("Native ad failed to load with error: " + error);
            HideNativeAd();
            LevelSelectManager.levelSelectManager.isInternetAvailable = false;
        };
        nativeAd.NativeAdWillLogImpression = delegate () {
            Debug.Log("Native ad logged impression.");
        };
        nativeAd.NativeAdDidClick = delegate () {
            Debug.Log("Native ad clicked.");
        };
        nativeAd.LoadAd();
        // Cancelling before Invoke keeps a single pending refresh, 8 seconds after this load.
        CancelLoading();
        Invoke("LoadAd", 8.0f);
    }
    public void CancelLoading()
    {
        CancelInvoke("LoadAd");
    }

    public void ShowNativeAd()
    {
        transform.GetChild(0).gameObject.SetActive(true);

        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The ad's icon is cleared so OnGUI does not overwrite the fallback icon placed in iconImage.
    /// </summary>
    public void HideNativeAd()
    {
        if (dualAd)
        {
            SetDefaultAdParameters();
            if (nativeAd != null && nativeAd.IconImage != null)
            {
                nativeAd.IconImage = null;
            }

            if (zenvirixAdIcon.texture != null)
            {
                // Builds a full-texture sprite with a centred pivot from the fallback icon
                // texture.
                iconImage.sprite = Sprite.Create(zenvirixAdIcon.texture as Texture2D, new Rect(0.0f, 0.0f, zenvirixAdIcon.texture.width, zenvirixAdIcon.texture.height), new Vector2(0.5f, 0.5f));
                title.text = zenvirixAdTitle.text;
                callToAction.text = "Install";
            }
            transform.GetChild(1).gameObject.SetActive(true);
        }
        transform.GetChild(0).gameObject.SetActive(false);
    }
    /// <summary>
    /// Stops the refresh cycle as well as hiding, unlike HideNativeAd.
    /// </summary>
    public void HideBothAds()
    {
        CancelLoading();

        if (dualAd)
        {
            if (nativeAd != null && nativeAd.IconImage != null)
            {
                nativeAd.IconImage = null;
            }
            transform.GetChild(1).gameObject.SetActive(false);
        }
        transform.GetChild(0).gameObject.SetActive(false);
    }

    public void LoadAdWithDelay(float delay)
    {
        StartCoroutine(LoadadWithDelayCoroutine(delay));
    }
    IEnumerator LoadadWithDelayCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        LoadAd();
    }

    public void GoToMarket()
    {
        Application.OpenURL(zenvirixAdURL);
    }

    /// <summary>
    /// The renderer entering view restarts loading; leaving view cancels it and shows the fallback.
    /// </summary>
    void OnBecameVisible()
    {
        isVisible = true;
        LoadAd();
    }

    void OnBecameInvisible()
    {
        isVisible = false;
        CancelLoading();
        HideNativeAd();
    }

    void OnDisable()
    {
        isVisible = false;
        CancelLoading();
        HideNativeAd();
    }

    void OnEnable()
    {
        SetDefaultAdParameters();
        if (loadOnAwake && !IsInvoking("LoadAd")) LoadAd(); // shown again: OnDisable cancelled the load
    }
    /// <summary>
    /// Cancels the refresh, then hides the ad children and this object.
    /// </summary>
    public void RemoveAdCompletly()
    {
        CancelLoading();
        transform.GetChild(0).gameObject.SetActive(false);
        if (dualAd)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        gameObject.SetActive(false);
    }
}
