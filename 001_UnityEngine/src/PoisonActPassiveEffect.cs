/// <summary>
/// Continuous-damage effect that deals its per-turn damage as poison damage, using the poison
/// damage factor.
/// </summary>
public class PoisonActPassiveEffect : AbstractContinuousDamageActPassiveEffect
{
    public PoisonActPassiveEffect(CharacterInfo owner, object initiator, PassiveEffectElement element)
        : base(owner, initiator, element, ECharacterWeakness.POISON, EDamageFactor.POISON)
    {
    }
}
