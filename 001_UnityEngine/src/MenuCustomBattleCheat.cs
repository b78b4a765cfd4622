/*
 * A cheat that is available only in the menu state. It starts a battle in the first room of the
 * first location that has rooms, against at most three level-1 monsters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuCustomBattleCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<MenuCustomBattleCheat>();


    public MenuCustomBattleCheat()
    {
    }

    public string name
    {
        get
        {
            return "Custom battle";
        }
    }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.MENU;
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
    /// The cheat is not custom drawn, so OnDraw reports no height and no action.
    /// </summary>
    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        LocationEntity location = GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>().Find(entity => entity.RoomIds.Length > 0);
        if (location == null)
        {
            logger.Error("Run: no location with rooms");
            return;
        }
        var enemyIds = new List<CharacterId>();
        foreach (CharacterEntity entity in GameDictionaries.GetCharacterEntitiesByLevel(1))
        {
            // Monsters are taken in dictionary order until three have been collected; the rest are
            // skipped.
            if (entity.SubType == ECharacterSubType.MONSTER && enemyIds.Count < 3)
            {
                enemyIds.Add(new CharacterId(entity.BaseId, 1));
            }
        }
        // If no level-1 monster exists, the enemy list passed here is empty.
        TestHelper.StartBattle(location.RoomIds[0], null, enemyIds);
    }
}
