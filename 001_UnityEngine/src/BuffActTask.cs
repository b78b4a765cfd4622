/*
 * Applies buffs out of battle: for each living target, every configured buff element becomes a new
 * ActBuff handed to that target's buff manager. Run adds LOCATION to its mask when at least one
 * buff was accepted.
 */
using System.Collections.Generic;

public class BuffActTask : AbstractActTask
{
    public List<BuffElement> elements { get; private set; }

    public BuffActTask(ICharacter owner, ActionElement element) : base(owner, element)
    {
        elements = new List<BuffElement>(element.buff_buffs);
    }

    public override ELoadInfoMask Run(CharacterInfo[] targets)
    {
        ELoadInfoMask mask = 0;
        for (int i = 0; i < targets.Length; ++i)
        {
            var target = targets[i];
            if (target == null || !target.isAlive)
            {
                continue;
            }
            for (int j = 0; j < elements.Count; ++j)
            {
                // A fresh ActBuff is made per target and element, so no buff object is shared
                // between targets.
                var buff = new ActBuff(target, new BuffInfo(elements[j].passiveEffects, elements[j].duration));
                if (target.buffManager.Activate(buff))
                {
                    logger.Debug("Run: buff of " + buff.passiveEffectsCount + " effects for " + buff.duration + " turns on " + target.debugName);
                    mask |= ELoadInfoMask.LOCATION;
                }
            }
        }
        return mask;
    }
}
