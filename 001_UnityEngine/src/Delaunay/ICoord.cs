/*
 * A contract for any object that exposes a 2D position as a Unity Vector2 through Coord.
 */
using UnityEngine;
using Delaunay.Geo;
using Delaunay.Utils;

namespace Delaunay
{
	public interface ICoord
	{
		Vector2 Coord { get; }
	}
}
