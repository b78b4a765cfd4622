/// <summary>
/// For each non-null target, asks its buff manager to remove each listed passive effect, passing
/// true. Dead targets are included, and the location is always reported for saving, even when
/// nothing was removed.
/// </summary>
public class RemovePassiveEffectsActTask : AbstractActTask
{
    public EPassiveEffectType[] passiveEffects { get; private set; }

    public RemovePassiveEffectsActTask(ICharacter owner, ActionElement element, EPassiveEffectType[] passiveEffects) : base(owner, element)
    {
        this.passiveEffects = passiveEffects;
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        for (int i = 0; i < targets.Length; ++i)
        {
            var target = targets[i];
            for (int j = 0; target != null && j < passiveEffects.Length; ++j)
            {
                target.buffManager.RemoveWithEffect(passiveEffects[j], true);
            }
        }
        return ELoadInfoMask.LOCATION;
    }
}
