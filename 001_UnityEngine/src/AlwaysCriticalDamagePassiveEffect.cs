/*
 * Makes a character's damage critical when a configured requirement holds. Running the effect only
 * reports success; the real test is CheckRequirements, called with both sides of a hit. That
 * method first picks the attacker or the victim by the requirement's affiliation. It then checks
 * that character for a passive effect whose type is parsed from the requirement's string value, or
 * for a race id equal to the requirement's integer value.
 */
using System.Collections;

public class AlwaysCriticalDamagePassiveEffect : PassiveEffect
{
    public RequirementElement requirement { get; private set; }

    public AlwaysCriticalDamagePassiveEffect(Character owner, PassiveEffectElement element) : base(owner, element)
    {
        this.requirement = element.alwaysCriticalDamage_requirement;
    }

    protected override IEnumerator OnRun(Character target, BoolWrapper result)
    {
        result.value = true;
        yield break;
    }

    protected override void OnCancel(Character target)
    {

    }

    public bool CheckRequirements(ICharacter attacker, ICharacter victim)
    {
        ICharacter target = null;
        switch (requirement.affiliation)
        {
            case EDamagerAffiliation.ATTACKER: target = attacker; break;
            case EDamagerAffiliation.VICTIM: target = victim; break;
            default: target = null; break;
        }
        // Any affiliation other than attacker or victim is logged as an error and fails the check.
        if (target == null)
        {
            logger.Error("CheckRequirements: target is null, unknown affiliation type " + requirement.affiliation);
            return false;
        }

        switch (requirement.requirementType)
        {
            case ERequirementsType.PASSIVE_EFFECT_EXIST:
                EPassiveEffectType passiveEffectType;
                // A string that does not parse as an effect type fails the check without logging.
                if (!Enums.TryParse(requirement.requirementStringValue, out passiveEffectType))
                {
                    return false;
                }
                return target.HasPassiveEffect(passiveEffectType);
            case ERequirementsType.TARGET_RACE:
                CharacterEntity characterEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(target.baseId, target.level);
                if (characterEntity == null)
                {
                    return false;
                }
                return characterEntity.RaceId == requirement.requirementIntValue;
            default: return false;
        }
    }

    private static readonly Log4Unity logger = Log4Unity.GetLogger<AlwaysCriticalDamagePassiveEffect>();
}
