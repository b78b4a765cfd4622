public partial class RandomList<T>
{
	/// <summary> An item picked with a chance proportional to its weight (Randomx, so seeded blocks repeat); default when nothing has weight. </summary>
	public T GetRandom()
	{
		int total = 0;
		for (int i = 0; i < this.Count; i++)
		{
			total += System.Math.Max(0, this[i].Weight);
		}
		if (total <= 0)
		{
			return default(T);
		}
		int roll = Randomx.Range(total);
		for (int i = 0; i < this.Count; i++)
		{
			roll -= System.Math.Max(0, this[i].Weight);
			if (roll < 0)
			{
				return this[i];
			}
		}
		return default(T);
	}
}
