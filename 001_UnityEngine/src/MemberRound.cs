using System.Collections.Generic;

// One round of turns: every member acts once, the fastest first; a team that flees gives up its turns to the end of the round.
public class MemberRound
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<MemberRound>();
	private readonly List<MemberOrder> orders;

	public MemberRound(uint index, List<MemberOrder> orders)
	{
		this.index = index;
		this.orders = orders;
		logger.Info("Round " + index);
	}

	public uint index { get; private set; }
	public bool hasFlee { get; private set; }

	public bool isCompleted
	{
		get
		{
			for (int i = 0; i < orders.Count; i++)
			{
				if (!orders[i].isPassed)
				{
					return false;
				}
			}
			return true;
		}
	}

	public void Reset()
	{
		for (int i = 0; i < orders.Count; i++)
		{
			orders[i].Reset();
		}
		Resort();
	}

	// Members yet to act first, by speed, then by the order they came in.
	public void Resort()
	{
		orders.Sort((a, b) =>
		{
			if (a.isPassed != b.isPassed)
			{
				return a.isPassed ? 1 : -1;
			}
			int bySpeed = b.speed.CompareTo(a.speed);
			return bySpeed != 0 ? bySpeed : a.sequence.CompareTo(b.sequence);
		});
	}

	public bool IsPassed(Character character)
	{
		for (int i = 0; i < orders.Count; i++)
		{
			if (orders[i].member == character)
			{
				return orders[i].isPassed;
			}
		}
		return false;
	}

	// The team none of whose members is alive, if any.
	public ETeamType? GetDeadTeam()
	{
		var teams = BattleController.Team.all;
		for (int t = 0; t < teams.Count; t++)
		{
			bool alive = false;
			for (int i = 0; i < teams[t].members.Count && !alive; i++)
			{
				alive = teams[t].members[i] != null && teams[t].members[i].isAlive;
			}
			if (!alive)
			{
				return teams[t].teamType;
			}
		}
		return null;
	}

	public void Flee(ETeamType teamType)
	{
		hasFlee = true;
		for (int i = 0; i < orders.Count; i++)
		{
			if (orders[i].member != null && orders[i].member.team != null && orders[i].member.team.teamType == teamType)
			{
				orders[i].Pass();
			}
		}
	}
}
