/*
 * Turns action scheme elements into act tasks that change CharacterInfo records outside battle.
 * The array form of Create builds one task per element and skips nulls. The single-element form
 * chooses by element type, and series and parallel elements recurse into their child arrays, so
 * nested schemes become nested ActTasks. Run passes the same targets to each task in list order
 * and ORs their save masks together.
 */
using System.Collections.Generic;

// The act tasks of a list of action elements, run one after another; also the factory of act tasks.
// Elements that only show something in battle (animations, VFX, moves, waits) do nothing here.
public class ActTasks : IActTask
{
	private static readonly Log4Unity logger = Log4Unity.GetLogger<ActTasks>();

	private readonly List<IActTask> tasks = new List<IActTask>();

	public static ActTasks Create(ICharacter owner, ActionElement[] elements)
	{
		var result = new ActTasks();
		for (int i = 0; elements != null && i < elements.Length; i++)
		{
			var task = Create(owner, elements[i]);
			if (task != null)
			{
				result.tasks.Add(task);
			}
		}
		return result;
	}

	public static IActTask Create(ICharacter owner, ActionElement element)
	{
		if (element == null)
		{
			return null;
		}
		switch (element.type)
		{
			case EActionSchemeType._BODY_:
			case EActionSchemeType.SEEKING:
			case EActionSchemeType.FOR_AVAILABLE_TARGETS_SYNC:
			case EActionSchemeType.FOR_AVAILABLE_TARGETS_ASYNC:
			case EActionSchemeType.FOR_RANDOM_TARGET:
				return new EmptyActTask(owner, element);
			case EActionSchemeType.HEAL:
				return new HealActTask(owner, element);
			case EActionSchemeType.DAMAGE:
				return new DamageActTask(owner, element);
			case EActionSchemeType.RESURRECTION:
				return new ResurrectionActTask(owner, element);
			case EActionSchemeType.SOUND:
				return new SoundActTask(owner, element);
			case EActionSchemeType.RANDOM_ACTION:
				return new RandomActionActTask(owner, element);
			case EActionSchemeType.RANDOM_CHANCE:
				return new RandomChanceActTask(owner, element);
			case EActionSchemeType.BUFF:
				return new BuffActTask(owner, element);
			case EActionSchemeType.RAGE:
				return new RageActTask(owner, element);
			case EActionSchemeType.SERIES_ACTION:
				// Series and parallel elements both become an ActTasks, whose Run goes through its
				// tasks one after another.
				return Create(owner, element.seriesAction_actions);
			case EActionSchemeType.PARALLEL:
				return Create(owner, element.body_actions);
			case EActionSchemeType.CONDITION:
				return new ConditionActTask(owner, element);
			case EActionSchemeType.REMOVE_POISON:
				return new RemovePassiveEffectsActTask(owner, element, RemovePoisonActionTask.TARGET_PASSIVE_EFFECTS);
			case EActionSchemeType.DISPELL:
				return new RemovePassiveEffectsActTask(owner, element, DispellActionTask.TARGET_PASSIVE_EFFECTS);
		}
		// An unlisted element type gives an empty ActTasks, whose Run returns a zero mask, rather
		// than null.
		return new ActTasks();
	}

	public ELoadInfoMask Run(params CharacterInfo[] targets)
	{
		// Example: one task returning PARTY and another returning 0 give PARTY.
		ELoadInfoMask mask = 0;
		for (int i = 0; i < tasks.Count; i++)
		{
			mask |= tasks[i].Run(targets);
		}
		return mask;
	}
}
