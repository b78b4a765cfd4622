/*
 * Stacks effects that change one character parameter and sums their values to decide whether the
 * stack shows as a buff or a debuff. The constructor looks up the parameter's dictionary entry and
 * loads both icons. Recalculate, run by the base class on each add or remove, refreshes the sum.
 * GetIcon and ToLocalizedDescription then pick the icon, text key and color from the sign of that
 * sum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChangeParamPassiveEffectStack : AbstractPassiveEffectStack<IChangeParamPassiveEffect> {
	private ECharacterParam param;

	private CharacterParamEntity entity;

	private int buffSum;
	private bool isBuff;

	private Sprite buffIcon;
	private Sprite debuffIcon;

	public ChangeParamPassiveEffectStack(IChangeParamPassiveEffect passiveEffect, IBuff owner) : base(passiveEffect, owner) {
		param = passiveEffect.param;
		entity = GameDictionaries.GetCharacterParamEntityByParam(passiveEffect.param);
		if (entity != null)
		{
			buffIcon = !String.IsNullOrEmpty(entity.BuffIconName) ? Resources.Load<Sprite>(entity.BuffIconName) : null;
			// A parameter without a debuff variant reuses the buff icon, so its icon is the same
			// whatever the sign.
			if (entity.HasDebuff)
			{
				debuffIcon = !String.IsNullOrEmpty(entity.DebuffIconName) ? Resources.Load<Sprite>(entity.DebuffIconName) : null;

			}
			else
			{
				debuffIcon = buffIcon;
			}
		}
		else
		{
			buffIcon = null;
			debuffIcon = null;
		}
	}

	public override bool isReady { get { return entity != null; } }
	public override Sprite GetIcon() { return (isBuff) ? buffIcon : debuffIcon; }
	public override string ToLocalizedName() { return param.ToLocalizedString(); }
	public override string ToLocalizedDescription() {
		string        key      = String.Empty;
		string        value    = String.Empty;
		string        valueStr = String.Empty;
		string        color    = String.Empty;

		if(isBuff) {
			key      = "PassiveEffects/ChangeParam/Buff/Description";
			valueStr = Ability.GetChangeParamString(param, buffSum);
			color    = "#2DCF31";
		} else {
			key      = "PassiveEffects/ChangeParam/Debuff/Description";
			valueStr = Ability.GetChangeParamString(param, buffSum);
			color    = "#FE541C";
		}
		return LocaleResources.GetStringByName(key, new object[] { valueStr.Colorize(color) });
	}

	/// <summary>
	/// The base constructor already calls this override, so buffSum and isBuff are set before this
	/// class's constructor body runs.
	/// </summary>
	public override void Recalculate() {
		base.Recalculate();
		buffSum = 0;
		foreach(KeyValuePair<IChangeParamPassiveEffect, IBuff> pair in passiveEffects) {
			buffSum += pair.Key.value;
		}
		// Zero counts as a buff. Values +5 and -3 give buffSum 2 and a buff, and +2 and -2 give 0,
		// which is still a buff.
		isBuff = (buffSum >= 0);
	}
}
