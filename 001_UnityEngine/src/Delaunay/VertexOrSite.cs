/*
 * Tags an item as VERTEX or SITE; VERTEX is zero and so is the default.
 */
using UnityEngine;
using Delaunay.Geo;
using Delaunay.LR;
using Delaunay.Utils;

namespace Delaunay
{
	public enum VertexOrSite
	{
		VERTEX,
		SITE
	}
}
