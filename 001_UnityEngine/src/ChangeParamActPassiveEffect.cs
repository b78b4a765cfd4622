/// <summary>
/// Passive effect that adds a fixed value to one character parameter while it is active. Running
/// adds a CHANGE modifier, keyed by this effect, to the target's parameter, and cancelling removes
/// that modifier again. The stack id includes the parameter, so each parameter gets its own stack
/// id.
/// </summary>
public class ChangeParamActPassiveEffect : ActPassiveEffect, IChangeParamPassiveEffect
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<ChangeParamActPassiveEffect>();

    public ChangeParamActPassiveEffect(CharacterInfo owner, object initiator, PassiveEffectElement element)
        : base(owner, initiator, element)
    {
        this.param = element.changeParam_param;
        this.value = element.changeParam_value;
    }

    public ECharacterParam param { get; private set; }
    public int value { get; private set; }

    /// <summary>
    /// False, so the parameter change can also be added to and run on dead targets.
    /// </summary>
    public override bool runOnAlive
    {
        get { return false; }
    }

    public override PassiveEffectStackId CreateStackId()
    {
        return new PassiveEffectStackId(effectType, param);
    }

    public override IPassiveEffectStack CreateStack(IBuff owner)
    {
        return new ChangeParamPassiveEffectStack(this, owner);
    }

    protected override void OnRun(CharacterInfo target)
    {
        ModifierFloat modifier = target.GetParam(param);
        // A missing parameter is logged under the owner's debug name, and the effect then does
        // nothing.
        if (modifier == null)
        {
            logger.Error(owner.debugName + " can't find parameter with type " + param);
            return;
        }

        // This effect instance is the modifier's key, which lets OnCancel remove exactly this
        // change.
        modifier.Add(this, EModifierType.CHANGE, value);
    }

    protected override void OnCancel(CharacterInfo target)
    {
        // A null target, or a target without the parameter, is skipped without logging.
        if (target != null)
        {
            ModifierFloat modifier = target.GetParam(param);
            if (modifier != null)
            {
                modifier.Remove(this);
            }
        }
    }
}
