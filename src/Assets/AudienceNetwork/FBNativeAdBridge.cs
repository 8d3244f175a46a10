/*
 * Callback shapes for native ads: the internal variants take an int uniqueId, plus an error string
 * on failure, and the public variants drop the id.
 */
using UnityEngine;

namespace AudienceNetwork
{
	internal delegate void FBNativeAdBridgeExternalCallback(int uniqueId);
	internal delegate void FBNativeAdBridgeErrorExternalCallback(int uniqueId, string error);

	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);
}
