/*
 * Adds a CHANGE modifier of a fixed value to one character parameter while active, and removes it
 * on cancel. Stack ids combine the effect type with the parameter, so effects on different
 * parameters land in separate stacks. The modifier is registered with the effect itself as its
 * key, which is what lets OnCancel remove exactly this effect's contribution.
 */
using System.Collections;

public class ChangeParamPassiveEffect : PassiveEffect, IChangeParamPassiveEffect
{
	public ECharacterParam param { get; private set; }

	public int value { get; private set; }

	public ChangeParamPassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
	{
		this.param = element.changeParam_param;
		this.value = element.changeParam_value;
	}

	public override PassiveEffectStackId CreateStackId()
	{
		return new PassiveEffectStackId(this.effectType, this.param);
	}

	public override IPassiveEffectStack CreateStack(IBuff owner)
	{
		return new ChangeParamPassiveEffectStack(this, owner);
	}

	protected override IEnumerator OnRun(Character target, BoolWrapper result)
	{
		ModifierFloat statParameter = target.GetParam(this.param);
		if (statParameter == null)
		{
			logger.Error(this.owner.debugName + " can't find parameter with type " + this.param);
			result.value = false;
			yield break;
		}

		statParameter.Add(this, EModifierType.CHANGE, this.value);
		result.value = true;
		yield break;
	}

	protected override void OnCancel(Character target)
	{
		if (target != null)
		{
			ModifierFloat statParameter = target.GetParam(this.param);
			if (statParameter != null)
			{
				statParameter.Remove(this);
			}
		}
	}

	private static readonly Log4Unity logger = Log4Unity.GetLogger<ChangeParamPassiveEffect>();
}
