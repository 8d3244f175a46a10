/*
 * Callback shapes for interstitial ads: the internal variants take an int uniqueId, plus an error
 * string on failure, and the public variants omit the id.
 */
using UnityEngine;

namespace AudienceNetwork
{
	internal delegate void FBInterstitialAdBridgeExternalCallback(int uniqueId);
	internal delegate void FBInterstitialAdBridgeErrorExternalCallback(int uniqueId, string error);

	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
}
