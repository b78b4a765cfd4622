// Stands in for the Voronoi class of the Delaunay library (as3delaunay's Unity port, whose enums sit in 001_UnityEngine/src/Delaunay): site regions clipped to the plot bounds.
using System.Collections.Generic;
using UnityEngine;
using Delaunay.Geo;

namespace Delaunay
{
	public sealed class Voronoi
	{
		private readonly List<Vector2> sites;
		private readonly Rect plotBounds;

		public Voronoi(List<Vector2> points, List<uint> colors, Rect plotBounds)
		{
			this.sites = new List<Vector2>(points);
			this.plotBounds = plotBounds;
		}

		/// <summary> The region of each site, in site order: the bounds clipped by the bisector half-planes against every other site, counterclockwise. </summary>
		public List<List<Vector2>> Regions()
		{
			List<List<Vector2>> regions = new List<List<Vector2>>(sites.Count);
			for (int i = 0; i < sites.Count; i++)
			{
				List<Vector2> region = new List<Vector2>
				{
					new Vector2(plotBounds.xMin, plotBounds.yMin), new Vector2(plotBounds.xMax, plotBounds.yMin),
					new Vector2(plotBounds.xMax, plotBounds.yMax), new Vector2(plotBounds.xMin, plotBounds.yMax)
				};
				for (int j = 0; j < sites.Count && region.Count > 0; j++)
				{
					if (sites[j] != sites[i])
					{
						region = Clip(region, sites[i], sites[j]);
					}
				}
				if (GetWinding(region) == Winding.CLOCKWISE)
				{
					region.Reverse();
				}
				regions.Add(region);
			}
			return regions;
		}

		/// <summary> Keeps the part of the polygon nearer to site than to other (one Sutherland-Hodgman step). </summary>
		private static List<Vector2> Clip(List<Vector2> polygon, Vector2 site, Vector2 other)
		{
			Vector2 normal = other - site;
			float limit = Vector2.Dot((site + other) * 0.5f, normal);
			List<Vector2> result = new List<Vector2>(polygon.Count + 1);
			for (int k = 0; k < polygon.Count; k++)
			{
				Vector2 a = polygon[k];
				Vector2 b = polygon[(k + 1) % polygon.Count];
				float da = Vector2.Dot(a, normal) - limit;
				float db = Vector2.Dot(b, normal) - limit;
				if (da <= 0f)
				{
					result.Add(a);
				}
				if ((da < 0f && db > 0f) || (da > 0f && db < 0f))
				{
					Vector2 cut = a + (b - a) * (da / (da - db));
					if (result.Count == 0 || result[result.Count - 1] != cut)
					{
						result.Add(cut);
					}
				}
			}
			return result;
		}

		private static Winding GetWinding(List<Vector2> polygon)
		{
			float area2 = 0f;
			for (int k = 0; k < polygon.Count; k++)
			{
				Vector2 a = polygon[k];
				Vector2 b = polygon[(k + 1) % polygon.Count];
				area2 += a.x * b.y - b.x * a.y;
			}
			return area2 > 0f ? Winding.COUNTERCLOCKWISE : area2 < 0f ? Winding.CLOCKWISE : Winding.NONE;
		}
	}
}
