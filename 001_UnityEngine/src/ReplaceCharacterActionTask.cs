/*
 * Swaps the owner for a newly summoned character at the target placeholder, destroying the owner
 * first. The new character gets either a configured level or the owner's level. Health and rage
 * can be carried over, and when the owner replaced itself, the new character's actions are stopped
 * and the turn passes on.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ReplaceCharacterActionTask : AbstractSummonActionTask
{
    public int characterBaseId { get; private set; }

    public bool customCharacterLevel { get; private set; }

    public int characterLevel { get; private set; }

    public bool copyHealthAndRage { get; private set; }


    public ReplaceCharacterActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        characterBaseId = element.replaceCharacter_characterBaseId;
        customCharacterLevel = element.replaceCharacter_customCharacterLevel;
        characterLevel = element.replaceCharacter_characterLevel;
        copyHealthAndRage = element.replaceCharacter_copyHealthAndRage;
    }


    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        bool isReplaceSelf = initiator.position == target.position;

        // Stats are captured before DestroySelf so the replacement can reuse them.
        int curLevel = owner.level;

        int curHp = owner.curHealth;
        float maxHp = owner.GetParam(ECharacterParam.HP).floatBase;
        int curRage = owner.curRage;
        float maxRage = owner.GetParam(ECharacterParam.RAGE).floatBase;


        owner.DestroySelf();
        yield return null;

        BattleController.Team.Reorder();

        CharacterPlaceholder placeholder = target.placeholder;
        Character replaced = Summon(characterBaseId,
                               customCharacterLevel ? characterLevel : curLevel, placeholder);
        if (replaced != null)
        {
            if (copyHealthAndRage)
            {
                // Maximums are set before the current values, so the new character ends with the
                // owner's pair, e.g. 40 of 100 HP.
                replaced.GetParam(ECharacterParam.HP).ChangeBaseValue(maxHp);
                replaced.GetParam(ECharacterParam.RAGE).ChangeBaseValue(maxRage);
                replaced.SetHealth(curHp);
                replaced.SetRage(curRage);
            }
            if (isReplaceSelf)
            {
                // For a self replacement, waits for the new character's running actions to finish,
                // then stops them and advances the team turn.
                while (replaced.isActionRunning)
                {
                    yield return null;
                }
                replaced.StopActions();
                BattleController.Team.Next();
            }
        }
    }
}
