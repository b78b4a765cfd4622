/*
 * Cheat named "Add character", offered in the menu, church, world map and rogue-like location
 * states. Each run adds to the party's reserve at most one level-1 hero whose base id is not
 * anywhere in the party yet, at that entity's HP, then saves the party. It draws nothing of its
 * own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalAddCharacterCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalAddCharacterCheat>();


    public GlobalAddCharacterCheat()
    {
    }

    public string name
    {
        get
        {
            return "Add character";
        }
    }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.MENU | EGlobalStateType.CHURCH | EGlobalStateType.WORLD_MAP | EGlobalStateType.ROGUE_LIKE_LOCATION;
        }
    }

    public bool isCustomDraw
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// isCustomDraw is false, so this draw hook reports zero height and returns false.
    /// </summary>
    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        // The character argument is not read. The code works on the selected gamer's party, so a
        // profile must be selected first.
        PartyInfo partyInfo = GamerController.gamer.partyInfo;
        foreach (CharacterEntity entity in GameDictionaries.GetCharacterEntitiesByLevel(1))
        {
            // The hero is skipped if its base id is found in any party location
            // (EPartyLocation.ALL), not only among the active members.
            if (entity.SubType != ECharacterSubType.HERO || partyInfo.ContainsCharacterByBaseId(entity.BaseId, EPartyLocation.ALL))
            {
                continue;
            }
            // The first match in the order GetCharacterEntitiesByLevel returns is the one added.
            // The new character starts at level 1 with the entity's ParamHP.
            partyInfo.reserved.Add(new CharacterInfo(entity.BaseId, 1, entity.ParamHP));
            GamerController.gamer.Save(ELoadInfoMask.PARTY, -1);
            logger.Info("Run: added character " + entity.BaseId);
            return;
        }
        // This is reached only when the loop found no level-1 hero missing from the party.
        logger.Warning("Run: every hero is already in the party");
    }
}
