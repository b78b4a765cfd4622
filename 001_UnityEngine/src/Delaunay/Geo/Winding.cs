/*
 * Lists the winding states NONE, CLOCKWISE and COUNTERCLOCKWISE; NONE is zero, so an unset field
 * defaults to it.
 */
using UnityEngine;
using Delaunay.LR;

namespace Delaunay.Geo
{
	public enum Winding
	{
		NONE,
		CLOCKWISE,
		COUNTERCLOCKWISE
	}
}
