/*
 * Fills the current gamer's bestiary. For every level-1 character entity that allows the bestiary,
 * it records one kill and marks each weakness in Constants.Characters.WEAKNESS_ARRAY as known. It
 * then saves the bestiary part of the gamer. It draws nothing itself and is offered in the menu,
 * church, world map and rogue-like location states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalBestiaryCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalBestiaryCheat>();


    public GlobalBestiaryCheat()
    {
    }

    public string name
    {
        get
        {
            return "Fill bestiary";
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

    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        BestiaryInfo bestiaryInfo = GamerController.gamer.bestiaryInfo;
        foreach (CharacterEntity entity in GameDictionaries.GetCharacterEntitiesByLevel(1))
        {
            if (!entity.AllowBestiary)
            {
                continue;
            }
            bestiaryInfo.AddKills(entity.BaseId, 1);
            foreach (ECharacterWeakness weakness in Constants.Characters.WEAKNESS_ARRAY)
            {
                bestiaryInfo.AddKnownWeakness(entity.BaseId, weakness);
                // The same weakness values are passed to both lists, so each one shows as a known
                // weakness and as a known strength.
                bestiaryInfo.AddKnownStrength(entity.BaseId, weakness);
            }
        }
        GamerController.gamer.Save(ELoadInfoMask.BESTIARY, -1);
    }
}
