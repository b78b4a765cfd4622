/*
 * Default stack that takes its icon from the dictionary entry for the effect type and its name and
 * description from the type itself. It counts as ready only when the icon has loaded, so
 * PassiveEffectStacks skips it otherwise.
 */
using UnityEngine;

public class PassiveEffectStack : AbstractPassiveEffectStack<IPassiveEffect> {
	private Sprite icon;

	public PassiveEffectStack(IPassiveEffect mainEffect, IBuff owner) : base(mainEffect, owner) {
		PassiveEffectTypeEntity entity = GameDictionaries.GetPassiveEffectTypeEntityByType(mainEffect.effectType);
		if(entity != null) {
			icon = Resources.Load<Sprite>(entity.BuffIconName);
		} else {
			icon = null;
		}
	}

	public override bool   isReady       { get { return (icon != null); } }
	public override Sprite GetIcon       () { return icon; }
	public override string ToLocalizedName() { return passiveEffectType.ToLocalizedNameString(); }
	public override string ToLocalizedDescription() { return passiveEffectType.ToLocaleDescriptionString(); }
}
