/// <summary>
/// Describes a rectangle of grid cells whose bounds include xMin and yMin but exclude xMax and
/// yMax, and sorts a cell into corner, edge, interior or outside. With xMin=0 and width=3 the cells
/// are x 0..2, and xMax is 3.
/// </summary>
public abstract class AbstractRogueLikeObjectInfo
{
    public int xMin;
    public int yMin;
    public int width;
    public int height;

    public AbstractRogueLikeObjectInfo(int x, int y, int width, int height)
    {
        this.xMin = x;
        this.yMin = y;
        this.width = width;
        this.height = height;
    }

    public int size => width * height;
    public int xMax => xMin + width;
    public int yMax => yMin + height;
    
    public bool Contains(int x, int y)
    {
        return (xMin <= x && x < xMax) && (yMin <= y && y < yMax);
    }

    /// <summary>
    /// Corners are checked first, because a corner also matches the edge test. For a 3x3 box at the
    /// origin: (0,0) is OUTER_CORNER, (1,0) is EDGE, (1,1) is NORMAL and (3,1) is DONT_EXIST.
    /// </summary>
    public ERogueLikeTilePosition GetTilePosition(int rx, int ry)
    {
        if (Contains(rx, ry))
        {
            if (rx == this.xMin || rx == this.xMax - 1)
            {
                if (ry == this.yMin || ry == this.yMax - 1)
                {
                    return ERogueLikeTilePosition.OUTER_CORNER;
                }
            }
            if (rx == this.xMin || rx == this.xMax - 1 || ry == this.yMin || ry == this.yMax - 1)
            {
                return ERogueLikeTilePosition.EDGE;
            }
            return ERogueLikeTilePosition.NORMAL;
        }
        return ERogueLikeTilePosition.DONT_EXIST;
    }
}
