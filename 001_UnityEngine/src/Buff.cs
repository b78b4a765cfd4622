using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Class to work with buff
/// </summary>
public class Buff : IBuff<PassiveEffect>
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<Buff>();

    /// <summary>
    /// The owner who casted the buff
    /// </summary>
    public Character owner { get; private set; }

    /// <summary>
    /// The owner on which the buff is applied
    /// </summary>
    public Character target { get; private set; }

    /// <summary>
    /// Information about the buff
    /// </summary>
    public BuffInfo buffInfo { get; private set; }

    /// <summary>
    /// The current duration of a buff in turns
    /// </summary>
    public uint duration { get { return buffInfo != null ? buffInfo.duration : 0; } }

    /// <summary>
    /// Check if buff is activated
    /// </summary>
    public bool isActivated { get; private set; }

    /// <summary>
    /// Check if buff's duration is expired
    /// </summary>
    public bool isExpired { get { return duration == 0; } }

    /// <summary>
    /// A list of passive effects
    /// </summary>
    private readonly List<PassiveEffect> passiveEffects = new List<PassiveEffect>();

    /// <summary>
    /// The number of passive effects
    /// </summary>
    public int passiveEffectsCount { get { return passiveEffects.Count; } }


    /// <summary>
    /// A constructor
    /// </summary>
    /// <param name="owner">Character who casted the buff</param>
    /// <param name="target">Character on which the buff is applied</param>
    /// <param name="buffInfo">Information about the buff</param>
    public Buff(Character owner, Character target, BuffInfo buffInfo)
    {
        this.owner = owner;
        this.target = target;
        this.buffInfo = buffInfo;
        isActivated = false;
    }

    /// <summary>
    /// Get a passive effect by index in the list
    /// </summary>
    /// <param name="index">The index of a passive effect in the list</param>
    /// <returns>A passive effect</returns>
    public PassiveEffect GetPassiveEffect(int index)
    {
        if (index > -1 && index < passiveEffects.Count)
        {
            return passiveEffects[index];
        }
        return null;
    }

    /// <summary>
    /// Check passive effect with type in collection
    /// </summary>
    /// <param name="type">The type of a passive effect</param>
    /// <returns>TRUE if a passive effect with the type is found</returns>
    public bool HasPassiveEffect(EPassiveEffectType type)
    {
        if (isActivated)
        {
            for (int i = 0; i < passiveEffects.Count; i++)
            {
                if (passiveEffects[i].effectType == type)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Activate a buff
    /// </summary>
    /// <returns>IEnumerator</returns>
    public IEnumerator Activate()
    {
        if (!isActivated)
        {
            for (int i = 0; i < buffInfo.elements.Count; i++)
            {
                PassiveEffect passiveEffect = PassiveEffect.Create(target, buffInfo.elements[i]);
                if (passiveEffect != null)
                {
                    AddPassiveEffectResult result = new AddPassiveEffectResult();
                    yield return target.AddPassiveEffect(passiveEffect, result);
                    if (result.result)
                    {
                        passiveEffects.Add(passiveEffect);
                    }
                }
                else
                {
                    logger.Error(target.debugName + " passiveEffect is null for id=" + buffInfo.elements[i].effectType);
                }
            }

            isActivated = true;
        }
    }

    /// <summary>
    /// Deactivate buff
    /// </summary>
    public void Deactivate()
    {
        if (isActivated)
        {
            for (int i = 0; i < passiveEffects.Count; i++)
            {
                target.RemovePassiveEffect(passiveEffects[i]);
            }
            passiveEffects.Clear();
        }
    }

    /// <summary>
    /// Update buffs duration every turn
    /// </summary>
    public void OnEndTurn()
    {
        if (buffInfo.duration == uint.MaxValue)
        {
            return;
        }
        buffInfo.duration -= 1;
    }
}
