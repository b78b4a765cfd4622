/*
 * Battle cheat that deals the selected character damage equal to its current health, then ends its
 * actions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleSuicideCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleSuicideCheat>();


    public BattleSuicideCheat()
    {
    }

    public string name
    {
        get
        {
            return "Suicide";
        }
    }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.BATTLE;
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
        if (character == null)
        {
            logger.Error("Run: no selected character");
            return;
        }
        // Example: at 37 health the call passes -37, and EndActions follows so the turn moves on.
        character.ChangeHealth(-character.curHealth, 0, ECharacterWeakness.HOLY, EDamageFactor.NONE, StaticDamagers.CHEAT);
        character.EndActions(); // the dead have no turn
    }
}
