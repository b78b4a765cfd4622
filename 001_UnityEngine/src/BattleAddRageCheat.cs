/*
 * Debug cheat offered in battle that changes the selected character's rage by a fixed amount. It
 * draws no custom UI and only logs an error when no character is selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleAddRageCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleAddRageCheat>();

    private readonly int rage;

    public BattleAddRageCheat(int rage)
    {
        this.rage = rage;
    }

    public string name
    {
        get
        {
            // Example: 5 gives "Rage +5", -5 gives "Rage -5", 0 gives "Rage 0".
            return "Rage " + (rage > 0 ? "+" : "") + rage;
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
        character.ChangeRage(rage);
    }
}
