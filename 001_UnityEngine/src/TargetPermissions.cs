/*
 * Tests a character against a bit mask of target rules. Each flag that is set adds one condition,
 * and the first failed condition returns false. The int overload casts straight to
 * ETargetPermissions, so masks stored as numbers follow the same rules.
 */
using UnityEngine;

public static class TargetPermissions {
	public static bool CheckPermission(ICharacter character, int mask) { return CheckPermission(character, (ETargetPermissions)mask); }
	public static bool CheckPermission(ICharacter character, ETargetPermissions mask) {
		// A null character passes only when TARGET_EMPTY is set, and no other flag is checked in
		// that case.
		if (character == null)
		{
			if (mask.Has(ETargetPermissions.TARGET_EMPTY))
				return true;
			return false;
		}
		// TARGET_DEAD requires a character that is not alive. Without it, a dead character is
		// always rejected.
		if(mask.Has(ETargetPermissions.TARGET_DEAD)) {
			if(character.isAlive) {
				return false;
			}
		} else if(character.isDead) {
			return false;
		}
        
        if(mask.Has(ETargetPermissions.TARGET_DAMAGED) && character.isFullHealth) {
            return false;
        }
        if(mask.Has(ETargetPermissions.TARGET_RAGE_NOT_FULL) && character.isFullRage) {
            return false;
        }

        // WITH flags require the effect to be present and WITHOUT flags require it to be absent.
        // For example, TARGET_WITH_POISON plus TARGET_WITHOUT_STUN passes only a character that is
        // poisoned and not stunned.
        if(mask.Has(ETargetPermissions.TARGET_WITH_POISON) && !character.HasPassiveEffect(EPassiveEffectType.POISON)) {
			return false;
		}

		if(mask.Has(ETargetPermissions.TARGET_WITH_FLAME) && !character.HasPassiveEffect(EPassiveEffectType.FLAME)) {
			return false;
		}

        if(mask.Has(ETargetPermissions.TARGET_WITHOUT_CURSE_HP) && character.HasPassiveEffect(EPassiveEffectType.CURSE_HP)) {
			return false;
		}

		if(mask.Has(ETargetPermissions.TARGET_WITHOUT_CURSE_RAGE) && character.HasPassiveEffect(EPassiveEffectType.CURSE_RAGE)) {
			return false;
		}

        if (mask.Has(ETargetPermissions.TARGET_WITH_MARK_OF_HUNTER) && !character.HasPassiveEffect(EPassiveEffectType.MARK_OF_HUNTER)) {
            return false;
        }

        if(mask.Has(ETargetPermissions.TARGET_WITHOUT_STUN) && character.HasPassiveEffect(EPassiveEffectType.STUN)) {
            return false;
        }
        return true;
}
}
