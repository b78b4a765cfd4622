/// <summary> A phrase said at a position on screen. </summary>
public class BanterInfo
{
	public string localeKey { get; private set; }
	public IBanterPosition position { get; private set; }

	public BanterInfo(string localeKey, IBanterPosition position)
	{
		this.localeKey = localeKey;
		this.position = position;
	}
}
