/*
 * Splits a width-by-height area into random Voronoi cells and assigns a room entity to each cell,
 * so a map position can be turned into a room. The constructor scatters random seed points, gets
 * the cell polygons from the Delaunay library, turns each polygon into a Sector of triangles, and
 * pairs the sectors with entities in rotation. GetRoomEntity tests a point against the sectors in
 * creation order and returns the first match, or null when no sector contains it.
 */
using Delaunay;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeVoronoi
{
    private List<SectorWithRoomEntity> sectorsWithRoomEntities = new List<SectorWithRoomEntity>();

    public RogueLikeVoronoi(int width, int height, uint pointsCount, List<LocationRoomEntity> entities)
    {
        // A count of zero is raised to one seed point.
        if (pointsCount < 1) pointsCount = 1;

        var groups = new List<uint>();
        var vectors = new List<Vector2>();
        for (int i = 0; i < pointsCount; ++i)
        {
            // All points share group 0.
            groups.Add(0);

            var vX = UnityEngine.Random.Range(0.0f, width);
            var vY = UnityEngine.Random.Range(0.0f, height);

            vectors.Add(new Vector2(vX, vY));
        }

        Voronoi v = new Voronoi(vectors, groups, new Rect(0, 0, width, height));
        v.Regions();


        var sectors = new List<Sector>();
        var regions = v.Regions();
        for (int i = 0; i < regions.Count; ++i)
        {
            sectors.Add(Sector.Create(regions[i]));
        }

        int c = 0;
        for (int i = 0; i < sectors.Count; ++i)
        {
            ++c;
            // Entities are assigned round robin starting at index 1. With 3 entities, sectors 0,
            // 1, 2 and 3 get entities 1, 2, 0 and 1. With one entity every sector gets it, and an
            // empty list throws on the first sector.
            if (c > (entities.Count - 1)) c = 0;

            var entity = entities[c];
            sectorsWithRoomEntities.Add(new SectorWithRoomEntity(sectors[i], entity));
        }
    }

    public LocationRoomEntity GetRoomEntity(int x, int y)
    {
        for (int i = 0; i < sectorsWithRoomEntities.Count; ++i)
        {
            var sectorWithRoomEntity = sectorsWithRoomEntities[i];
            // A point on a shared border counts as inside both sectors, so the sector that comes
            // first in the list wins.
            if (sectorWithRoomEntity.sector.Inside(x, y))
            {
                return sectorWithRoomEntity.entity;
            }
        }
        return null;
    }
}

public struct Sector
{
    public List<Triangle> triangles;

    public Sector(List<Triangle> triangles)
    {
        this.triangles = triangles;
    }

    public bool Inside(int x, int y)
    {
        for (int i = 0; i < triangles.Count; ++i)
        {
            if (triangles[i].Inside(x, y))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Pairs each consecutive pair of polygon vertices with every other distinct vertex to form
    /// triangles. For a convex cell such as a Voronoi region, these triangles overlap but together
    /// cover it, which is all Inside needs. Example: square A, B, C, D yields ABC, ABD, BCA, BCD,
    /// CDA and CDB.
    /// </summary>
    public static Sector Create(List<Vector2> region)
    {
        // Создаем треугольники и связываем все точки с помощью них.
        var triangles = new List<Triangle>();
        for (int i = 0; i < region.Count; ++i)
        {
            var v0 = region[i];

            if (i + 1 < region.Count)
            {
                var v1 = region[i + 1];

                for (int ii = 0; ii < region.Count; ++ii)
                {
                    var v2 = region[ii];

                    // Vector2 equality is approximate, so near-duplicate points are also treated
                    // as the same vertex.
                    if (v0 != v1 && v0 != v2 && v1 != v2)
                    {
                        var triangle = new Triangle(v0, v1, v2);
                        triangles.Add(triangle);
                    }
                }
            }
        }

        return new Sector(triangles);
    }
}

public struct SectorWithRoomEntity
{
    public Sector sector;
    public LocationRoomEntity entity;

    public SectorWithRoomEntity(Sector sector, LocationRoomEntity entity)
    {
        this.sector = sector;
        this.entity = entity;
    }
}

public struct Triangle
{
    public Vector2 p0;
    public Vector2 p1;
    public Vector2 p2;

    public Triangle(Vector2 p0, Vector2 p1, Vector2 p2)
    {
        this.p0 = p0;
        this.p1 = p1;
        this.p2 = p2;
    }

    float area(float x1, float y1, float x2, float y2, float x3, float y3)
    {
        return Mathf.Abs((x1 * (y2 - y3) + x2 * (y3 - y1) + x3 * (y1 - y2)) / 2.0f);
    }

    /// <summary>
    /// A point is inside when the three sub-triangles it forms with the corners add up to the whole
    /// area; for an outside point the sum is larger. Mathf.Approximately supplies the tolerance, so
    /// points on an edge count as inside.
    /// </summary>
    public bool Inside(int x, int y)
    {
        /* Calculate the area of the triangle ABC */
        var A = area(p0.x, p0.y, p1.x, p1.y, p2.x, p2.y);

        var A1 = area(x, y, p1.x, p1.y, p2.x, p2.y);

        var A2 = area(p0.x, p0.y, x, y, p2.x, p2.y);

        var A3 = area(p0.x, p0.y, p1.x, p1.y, x, y);

        return Mathf.Approximately(A, A1 + A2 + A3);
    }
}
