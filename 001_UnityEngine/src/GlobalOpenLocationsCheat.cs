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
            foreach (int difficultyId in entity.DifficultyIds)
            {
                LocationDifficultyEntity difficulty = GameDictionaries.GetEntityById<int, LocationDifficultyEntity>(difficultyId);
                if (difficulty != null)
                {
                    GamerController.gamer.actsInfo.AddCompletedLocation(entity.Id, Mathf.Max(difficulty.Level1, Mathf.Max(difficulty.Level2, difficulty.Level3)));
                }
            }
        }
        GamerController.gamer.Save(ELoadInfoMask.ACTS, -1);
    }
}
