/*
 * Brings dead targets back with a fraction of their maximum health, applied as HOLY healing.
 * Living and null targets are ignored.
 */
using UnityEngine;

public class ResurrectionActTask : AbstractActTask
{
    public float healthPercent { get; private set; }

    public ResurrectionActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        healthPercent = element.resurrection_healthPercent;
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        ELoadInfoMask mask = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            var target = targets[i];
            if (target != null && target.isDead)
            {
                // healthPercent is a fraction: 0.3 of 95 max health gives ceil(28.5) = 29. PARTY
                // is reported only when someone was revived.
                int magnitude = Mathf.CeilToInt(healthPercent * target.maxHealth);
                target.ChangeHealth(magnitude, ECharacterWeakness.HOLY, 0);
                mask |= ELoadInfoMask.PARTY;
            }
        }
        return mask;
    }
}
