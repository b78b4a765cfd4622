/// <summary>
/// Continuous-damage effect that deals its per-turn damage as flame damage, using the flame damage
/// factor.
/// </summary>
public class FlameActPassiveEffect : AbstractContinuousDamageActPassiveEffect
{
    public FlameActPassiveEffect(CharacterInfo owner, object initiator, PassiveEffectElement element)
        : base(owner, initiator, element, ECharacterWeakness.FLAME, EDamageFactor.FLAME)
    {
    }
}
