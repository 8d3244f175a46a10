// Stand-in for the Audience Network SDK's native ad (an ad service, not part of this program), compiled
// into the game so it uses the game's own delegate types. There is no ad network here: LoadAd answers, on
// the next frame as a network does (through the object registered for the ad), with "No fill", unless a
// test has set testAdTitle (then the test's ad is served).
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace AudienceNetwork
{
    public class NativeAd : IDisposable
    {
        // FOR TESTS ONLY (not part of the SDK): the ad LoadAd serves. Null title (the default): no fill.
        public static string testAdTitle;
        public static string testAdCallToAction;
        public static string testAdIconImageURL;
        public static string testAdCoverImageURL;

        string placementId;
        bool disposed;
        GameObject registered;

        public NativeAd(string placementId)
        {
            this.placementId = placementId;
        }

        public string Title { get; private set; }
        public string CallToAction { get; private set; }
        public string IconImageURL { get; private set; }
        public string CoverImageURL { get; private set; }

        public Sprite IconImage { get; set; }
        public Sprite CoverImage { get; private set; }

        public FBNativeAdBridgeCallback NativeAdDidLoad { get; set; }
        public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError { get; set; }
        public FBNativeAdBridgeCallback NativeAdWillLogImpression { get; set; }
        public FBNativeAdBridgeCallback NativeAdDidClick { get; set; }

        public void RegisterGameObjectForImpression(GameObject gameObject, Button[] clickableButtons)
        {
            registered = gameObject;
        }

        public void LoadAd()
        {
            registered.GetComponent<MonoBehaviour>().StartCoroutine(Answer());
        }

        IEnumerator Answer()
        {
            yield return null;
            if (testAdTitle == null)
            {
                if (NativeAdDidFailWithError != null)
                {
                    NativeAdDidFailWithError("No fill");
                }
                yield break;
            }
            Title = testAdTitle;
            CallToAction = testAdCallToAction;
            IconImageURL = testAdIconImageURL;
            CoverImageURL = testAdCoverImageURL;
            if (NativeAdDidLoad != null)
            {
                NativeAdDidLoad();
            }
        }

        static Sprite BlankSprite()
        {
            Texture2D texture = new Texture2D(64, 64);
            return Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
        }

        public IEnumerator LoadIconImage(string url)
        {
            yield return null;
            IconImage = BlankSprite();
        }

        public IEnumerator LoadCoverImage(string url)
        {
            yield return null;
            CoverImage = BlankSprite();
        }

        public void Dispose()
        {
            disposed = true;
        }

        public static implicit operator bool(NativeAd obj)
        {
            return obj != null && !obj.disposed;
        }
    }
}
