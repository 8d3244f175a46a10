/*
 * Defines three ad sizes with fixed int values 0, 1 and 2.
 */
using UnityEngine;

namespace AudienceNetwork
{
	public enum AdSize {
		BANNER_HEIGHT_50 = 0,
		BANNER_HEIGHT_90 = 1,
		RECTANGLE_HEIGHT_250 = 2,
	}
}
