/*
 * Replays the damage steps of another ability for the owner. It looks up the ability by id, finds
 * the owner's scheme named after that ability, and reruns each DAMAGE-type task in order with the
 * current initiator and target. An error is logged when the ability or the scheme is missing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RepeatAbilityActionTask : AbstractActionTask
{
    public RepeatAbilityActionTask(ActionElement element, Character owner)
               : base(element.type, owner)
    {
        abilityId = element.repeatAbility_abilityId;
    }

    public int abilityId { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        AbilityEntity abilityEntity = GameDictionaries.GetEntityById<int, AbilityEntity>(abilityId);
        if (abilityEntity != null)
        {
            if (owner.ContainsScheme(abilityEntity.Name))
            {
                var actionScheme = owner.GetScheme(abilityEntity.Name);
                // Every task of another type in the scheme is skipped.
                for (int i = 0; i < actionScheme.tasks.Count; i++)
                {
                    if (actionScheme.tasks[i].type == EActionSchemeType.DAMAGE)
                    {
                        // The "luck" scheme runs before each damage task, so an ability with two
                        // damage tasks runs luck twice.
                        if (owner.ContainsScheme("luck"))
                        {
                            yield return owner.GetScheme("luck").Run(initiator, target, availableTargets);
                        }

                        // Each damage task is awaited before the loop moves on, so the repeats run
                        // one after another.
                        yield return actionScheme.tasks[i].Run(initiator, target, availableTargets);
                    }
                }
            }
            else
            {
                // The error lists the owner's available scheme names to help match the ability
                // name.
                List<string> schemeNames = new List<string>();
                owner.ExtractSchemeNames(schemeNames);
                logger.Error("owner does not contains actionScheme with name=" + abilityEntity.Name + ", available schemes=" + ArrayUtils.ToString<string>(schemeNames));
            }
        }
        else
        {
            logger.Error("abilityEntity is null for id=" + abilityId);
        }
    }
}
