/// <summary> A room of the scheme: a rectangle whose corners may be cut, and the spot of its start camp or boss. </summary>
public class RogueLikeSchemeRoomInfo : AbstractRogueLikeObjectInfo
{
	private bool[,] cut;

	public RogueLikeSchemeRoomInfo(int x, int y, int width, int height) : base(x, y, width, height)
	{
		typePos = RogueLikeLocationInfo.INVALID_POSITION;
	}

	public ERogueLikeSchemeRoomInfoType type { get; private set; }
	public Vector2i typePos { get; private set; }

	public bool Exist(int x, int y)
	{
		return Contains(x, y) && (cut == null || !cut[x - xMin, y - yMin]);
	}

	/// <summary> Gives the room its type and shape (random, from the current seed) and picks an inner spot for it. </summary>
	public bool Mark(ERogueLikeSchemeRoomInfoType type, out Vector2i pos)
	{
		this.type = type;
		if (cut == null)
		{
			cut = new bool[width, height];
			for (int i = 0; i < 4; i++)
			{
				cut[i % 2 == 0 ? 0 : width - 1, i < 2 ? 0 : height - 1] = Randomx.Random100(50f);
			}
		}
		pos = new Vector2i(Randomx.Range(xMin + 1, xMax - 1), Randomx.Range(yMin + 1, yMax - 1));
		typePos = pos;
		return Exist(pos.x, pos.y);
	}
}
