/// <summary>
/// Key that groups effects into one stack by effect type plus parameter, with NONE when only the
/// type matters. As a dictionary key it compares both fields.
/// </summary>
public struct PassiveEffectStackId {
    public EPassiveEffectType passiveEffectType;
    public ECharacterParam param;

    public PassiveEffectStackId(EPassiveEffectType passiveEffectType) : this(passiveEffectType, ECharacterParam.NONE) {
        
    }
    
    public PassiveEffectStackId(EPassiveEffectType passiveEffectType, ECharacterParam param) {
        this.passiveEffectType = passiveEffectType;
        this.param = param;
    }
}
