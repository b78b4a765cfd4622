/*
 * Two modes, MINIMUM and MAXIMUM; MINIMUM is zero, so an unset field defaults to it.
 */
using UnityEngine;
using Delaunay.Geo;
using Delaunay.Utils;

namespace Delaunay
{
	public enum KruskalType
	{
		MINIMUM, MAXIMUM
	}
}
