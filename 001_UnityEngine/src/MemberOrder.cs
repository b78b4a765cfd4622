// A member's place in the turn order of a round: faster members go first, each once a round.
public class MemberOrder
{
	private static int created;

	public MemberOrder(Character member)
	{
		this.member = member;
		this.sequence = created++;
	}

	public Character member { get; private set; }
	public int sequence { get; private set; }
	public bool isPassed { get; private set; }

	public float speed
	{
		get
		{
			float value;
			return member != null && member.GetParamValue(ECharacterParam.SPEED, out value) ? value : 0f;
		}
	}

	public void Pass()
	{
		isPassed = true;
	}

	public void Reset()
	{
		isPassed = false;
	}
}
