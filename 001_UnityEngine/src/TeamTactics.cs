/*
 * Owns a team's regroup tactic and a forward-position buff. A character placed in either middle
 * placeholder gets a buff that carries the forward-position passive effect, and one moved
 * elsewhere loses it. The buffed set records who holds the buff, so a character is not buffed
 * twice and removal runs only for characters buffed here.
 */
using System.Collections.Generic;

// A team's tactics: regroup (once a round), and the armor bonus of whoever stands forward (the middle place).
public class TeamTactics
{
	private static readonly PassiveEffectElement[] FORWARD_POSITION_EFFECTS = new[]
	{
		new PassiveEffectElement { effectType = EPassiveEffectType.TACTIC_IMPROVE_FORWARD_POSITION, effectTargets = EPassiveEffectTargets.OWNER }
	};

	private readonly HashSet<Character> buffed = new HashSet<Character>();

	public TeamTactics(Team team)
	{
		this.team = team;
		TacticRegroup = new Tactic(new RegroupTacticTask());
	}

	public Team team { get; private set; }
	public Tactic TacticRegroup { get; private set; }

	public void Reset()
	{
		TacticRegroup.Reset();
	}

	public void AddBuffIfNeed(Character character, ECharacterPlaceholderType placeholderType)
	{
		if (placeholderType != ECharacterPlaceholderType.LEFT_MIDDLE && placeholderType != ECharacterPlaceholderType.RIGHT_MIDDLE)
		{
			RemoveBuffIfNeed(character);
		}
		else if (buffed.Add(character))
		{
			// The buff lasts BuffInfo.MAX_DURATION and is activated as a coroutine on the
			// character itself.
			character.StartCoroutine(character.buffManager.Activate(new Buff(character, character, new BuffInfo(FORWARD_POSITION_EFFECTS, BuffInfo.MAX_DURATION))));
		}
	}

	public void RemoveBuffIfNeed(Character character)
	{
		if (buffed.Remove(character))
		{
			character.buffManager.RemoveWithEffect(EPassiveEffectType.TACTIC_IMPROVE_FORWARD_POSITION);
		}
	}
}
