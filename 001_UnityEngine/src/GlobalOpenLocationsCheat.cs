/*
 * Marks every location entity as completed at one below that location's GetLocationDifficultyMax,
 * then saves the acts part of the gamer. It draws nothing itself and is offered in the menu,
 * church, world map and rogue-like location states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GlobalOpenLocationsCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalOpenLocationsCheat>();


    public GlobalOpenLocationsCheat()
    {
    }

    public string name
    {
        get
        {
            return "Open locations";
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
        foreach (LocationEntity entity in GameDictionaries.GetAllDictionaryObjects<int, LocationEntity>())
        {
            // With a maximum difficulty of 3, the location is recorded as completed at difficulty
            // 2.
            GamerController.gamer.actsInfo.AddCompletedLocation(entity.Id, GameDictionaries.GetLocationDifficultyMax(entity.Id) - 1);
        }
        GamerController.gamer.Save(ELoadInfoMask.ACTS, -1);
    }
}
