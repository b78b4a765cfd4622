/*
 * Summons a character, choosing from its configuration where it goes, which character it is and at
 * what level. The spot is either the target or an empty placeholder of the owner's team whose type
 * IsMajor. The character comes either from a fixed id or from the initiator's first or last
 * damager. An in-place summon appears at the spot directly. An offscreen summon spawns on the left
 * offscreen placeholder for the first team and the right one otherwise; it may become a shadow,
 * then runs an entry action scheme or is positioned directly before being bound to the spot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SummonCharacterActionTask : AbstractSummonActionTask
{
    public ESummonCharacterType summonType { get; private set; }

    public ESummonCharacterIdType summonCharacterIdType { get; private set; }

    public int characterBaseId { get; private set; }

    public bool customCharacterLevel { get; private set; }

    public int characterLevel { get; private set; }

    public bool summonAsShadow { get; private set; }

    public bool toOwnerTeamEmptyPlaceholder { get; private set; }


    public SummonCharacterActionTask(ActionElement element, Character owner)
        :
        base(element.type, owner)
    {
        summonType = element.summonCharacter_summonType;
        summonCharacterIdType = element.summonCharacter_summonCharacterIdType;
        characterBaseId = element.summonCharacter_characterId;
        customCharacterLevel = element.summonCharacter_customCharacterLevel;
        characterLevel = element.summonCharacter_characterLevel;
        summonAsShadow = element.summonCharacter_asShadow;

        toOwnerTeamEmptyPlaceholder = element.summonCharacter_toOwnerTeamEmptyPlaceholder;
    }
    
    
    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target,
                                    List<ECharacterPlaceholderType> availableTargets)
    {
        ActionTaskTarget summonTarget;
        if (toOwnerTeamEmptyPlaceholder)
        {
            CharacterPlaceholder emptyPlaceholder =
                owner.team.GetEmptyPlaceholder(type => type.IsMajor());
            if (emptyPlaceholder == null)
            {
                // With no free placeholder, the task ends without summoning.
                yield break;
            }
            summonTarget = new ActionTaskTarget(emptyPlaceholder);
        }
        else
        {
            summonTarget = target;
        }

        // Both values stay 0 when a damager case has no initiator character or the id type matches
        // no case, and these zeros are then passed to Summon.
        int summonBaseId = 0;
        int summonLevel = 0;
        switch (summonCharacterIdType)
        {
            case ESummonCharacterIdType.CHARACTER_ID:
                summonBaseId = characterBaseId;
                // Falls back to the initiator's level, or to level 1 when there is no initiator
                // character.
                summonLevel = customCharacterLevel
                                  ? characterLevel
                                  : initiator.character != null ? initiator.character.level : 1;
                break;

            case ESummonCharacterIdType.FIRST_DAMAGER_ID:
                if (initiator.character != null)
                {
                    summonBaseId = initiator.character.firstDamagerBaseId;
                    summonLevel = customCharacterLevel ? characterLevel : initiator.character.firstDamagerLevel;
                }
                break;

            case ESummonCharacterIdType.LAST_DAMAGER_ID:
                if (initiator.character != null)
                {
                    summonBaseId = initiator.character.lastDamagerBaseId;
                    summonLevel = customCharacterLevel ? characterLevel : initiator.character.lastDamagerLevel;
                }
                break;
        }

        // Any other summonType ends the task without summoning.
        switch (summonType)
        {
            case ESummonCharacterType.INPLACE:
                Summon(summonBaseId, summonLevel, summonTarget.placeholder);
                break;

            case ESummonCharacterType.OFFSCREEN:
                CharacterPlaceholder offscreenPlaceholder =
                    BattleController.GetCharacterPlaceholderByType(
                        owner.team.teamType == ETeamType.FIRST
                            ? ECharacterPlaceholderType.LEFT_OFFSCREEN
                            : ECharacterPlaceholderType.RIGHT_OFFSCREEN);
                if (offscreenPlaceholder == null)
                {
                    // A missing offscreen placeholder ends the switch with nothing summoned.
                    break;
                }
                Character spawned = Summon(summonBaseId, summonLevel, offscreenPlaceholder);
                if (spawned == null)
                {
                    yield break;
                }

                if (summonAsShadow)
                {
                    spawned.MakeShadow();
                }

                // Try to use special action scheme
                int schemeEntityId = BuiltinSettingsController.BattleAbilitySummonCharacterActionSchemeId;
                // The scheme id comes from built-in settings; if the dictionary has no such
                // entity, no scheme runs.
                ActionSchemeEntity schemeEntity = GameDictionaries.GetEntityById<int, ActionSchemeEntity>(schemeEntityId);
                ActionScheme actionScheme = schemeEntity != null ? ActionScheme.Create(spawned, schemeEntity) : null;

                ActionTaskTarget spawnedInitiator = new ActionTaskTarget(spawned);

                // The spawned character is detached from the offscreen placeholder while it moves
                // and is attached to the summon target only afterwards.
                BattleController.RemoveCharacterPlaceholder(spawned);
                if (actionScheme != null)
                {
                    // The spawned character is the initiator and the summon target is the target,
                    // and the summon waits for the whole scheme to finish.
                    yield return actionScheme.Run(spawnedInitiator, summonTarget, availableTargets);
                }
                else
                {
                    // Without a scheme, the character is put at the offscreen placeholder's
                    // position before being attached to the target placeholder.
                    spawned.transform.position = offscreenPlaceholder.characterPosition;
                }
                BattleController.AddCharacterPlaceholder(spawned, summonTarget.placeholder);
                break;
        }
    }
}
