/*
 * Declares a validation callback that reports only a success flag.
 */
using UnityEngine;

namespace AudienceNetwork
{
	public delegate void FBNativeAdHandlerValidationCallback(bool success);
}
