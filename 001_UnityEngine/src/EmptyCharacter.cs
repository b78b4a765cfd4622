/*
 * Stands in as an ICharacter that answers every query with a fixed default: alive, at full health
 * and rage, level 1, and holding no passive effects and no parameter, strength or weakness values.
 * Its only state is a parameter dictionary that starts empty. The methods that would change a
 * character do nothing, so calls on it leave no trace.
 */
using System.Collections.Generic;

public class EmptyCharacter : ICharacter
{
    public EmptyCharacter()
    {
        // Created here so parameters is never null; nothing in this class adds entries to it.
        parameters = new Dictionary<ECharacterParam, ModifierFloat>();
    }

    public Dictionary<ECharacterParam, ModifierFloat> parameters { get; private set; }
    public int baseId { get { return 0; } }
    public int level { get { return 1; } }
    public int raceId { get { return 0; } }
    public string debugName { get { return "empty_character"; } }
    public bool isAlive { get { return true; } }
    /// <summary>
    /// Derived from isAlive, which is fixed at true, so this is always false.
    /// </summary>
    public bool isDead { get { return !isAlive; } }
    public bool isFullHealth { get { return true; } }
    public bool isFullRage { get { return true; } }

    public bool HasPassiveEffect(EPassiveEffectType passiveEffect)
    {
        return false;
    }

    /// <summary>
    /// Leaves result as it was and adds no effects.
    /// </summary>
    public void GetPassiveEffect(EPassiveEffectType passiveEffect, List<IPassiveEffect> result)
    {

    }

    /// <summary>
    /// Returns false with value 0 to show that no parameter is set; the strength and weakness
    /// lookups below follow the same pattern.
    /// </summary>
    public bool GetParamValue(ECharacterParam param, out float value)
    {
        value = 0f;
        return false;
    }

    public bool GetStrengthsValue(ECharacterWeakness weakness, out float value)
    {
        value = 0f;
        return false;
    }

    public bool GetWeaknessValue(ECharacterWeakness weakness, out float value)
    {
        value = 0f;
        return false;
    }

    public void OnDamageFactor(EDamageFactor damageFactor)
    {

    }

    public void AddFittingPassiveEffects(ItemInfo itemInfo)
    {

    }

    public void RemoveFittingPassiveEffects(ItemInfo itemInfo)
    {

    }
}
