/// <summary>
/// Runs an ability's task list as a coroutine after working out how many times its
/// FOR_AVAILABLE_TARGETS_SYNC tasks repeat. Each REPEAT_ABILITY passive effect on the owner that
/// matches this ability id adds one repeat. A non-random effect always adds it; a random one adds
/// it only when its chance check passes, and the index of that pass is recorded. The owner's LUCK
/// scheme, if it has one, then plays before each recorded pass. isRunning stays true until all
/// tasks and the callback have run.
/// </summary>
public class AbilityScheme: ActionScheme {
	public AbilityScheme(Character owner, int abilityId, string name) : base(name) {
		this.owner = owner;
		this.abilityId = abilityId;
	}

	// === Properties === //
	public Character owner { get; private set; }
	public int abilityId { get; private set; }

	// === Run === //
	public override System.Collections.IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, System.Collections.Generic.List<ECharacterPlaceholderType> availableTargets, System.Action callback) {
		isRunning = true;
		var repeatAbilityCount = 1;
		var luckIndexes = new System.Collections.Generic.HashSet<int>();
		for (var i = 0; i < owner.passiveEffectsCount; i++) {
			if (owner.GetPassiveEffectByIndex(i).effectType == EPassiveEffectType.REPEAT_ABILITY) {
				var repeatAbilityEffect = owner.GetPassiveEffectByIndex(i) as RepeatAbilityPassiveEffect;
				if (repeatAbilityEffect.abilityId == abilityId) {
					if (repeatAbilityEffect.isNonRandom) {
						repeatAbilityCount++;
					} else {
						if (repeatAbilityEffect.CheckRandomChance()) {
							// The index is recorded before the count grows, so it names the pass
							// this effect creates. Example: a non-random effect, then a random one
							// that succeeds, gives a count of 3 and luck index 2. Passes 0, 1 and
							// 2 run, with LUCK before pass 2.
							luckIndexes.Add(repeatAbilityCount);
							repeatAbilityCount++;
						}
					}
				}
			}
		}
			
		for (var i = 0; i < tasks.Count; i++) {
			// repeat action if it's row action
			if (tasks[i].type == EActionSchemeType.FOR_AVAILABLE_TARGETS_SYNC) {
				for (var j = 0; j < repeatAbilityCount; j++) {
					// Pass 0 never plays LUCK, because luck indexes start at 1.
					if (luckIndexes.Contains(j) && owner.ContainsScheme(ActionScheme.LUCK)) {
						yield return owner.GetScheme(ActionScheme.LUCK).Run(initiator, target, availableTargets, null);
					}
					yield return tasks[i].Run(initiator, target, availableTargets);
				}
			} else {
				yield return tasks[i].Run(initiator, target, availableTargets);
			}
		}
		if (callback != null) {
			callback();
		}
		isRunning = false;
	}
}
