/*
 * Two sides, LEFT and RIGHT; LEFT is zero, so an unset field defaults to it.
 */
using UnityEngine;
using Delaunay.Geo;

namespace Delaunay.LR
{
	public enum Side
	{
		LEFT,
		RIGHT
	}
}
