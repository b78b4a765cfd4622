/*
 * Runs a configured action scheme on the target after a delay counted in runs. Each run increments
 * a counter, and once the counter exceeds executeAfterTurns the effect builds a scheme from the
 * element's actions, runs it, and resets the counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class RunActionSchemePassiveEffect : PassiveEffect
{
	public int current { get; private set; }

	public int executeAfterTurns { get; private set; }

	public ActionElement[] elements { get; private set; }

	public RunActionSchemePassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
		this.current = 0;
		this.executeAfterTurns = element.runActionScheme_executeAfterTurns;
		this.elements = element.runActionScheme_elements;
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		// The counter advances even when target is null.
		current++;
		if (target == null)
		{
			result.value = false;
			yield break;
		}

		// With executeAfterTurns set to 2, runs one and two report false, and run three executes
		// the scheme and resets current to 0, so the cycle repeats every three runs.
		if (current <= this.executeAfterTurns)
		{
			result.value = false;
			yield break;
		}

		ECharacterPlaceholderType targetType = target.placeholder.placeholderType;
		List<ECharacterPlaceholderType> availableTargets = new List<ECharacterPlaceholderType>() { targetType };
		ActionTaskTarget schemeTargets = new ActionTaskTarget(target);

		ActionScheme scheme = ActionScheme.Create(target, "passive_effect_" + DateTime.Now.Ticks, this.elements);
		yield return scheme.Run(schemeTargets, schemeTargets, availableTargets);

		current = 0;
		result.value = true;
	}

	protected override void OnCancel(Character target)
	{

	}
    
    static readonly Log4Unity logger = Log4Unity.GetLogger<RunActionSchemePassiveEffect>();
}
