/*
 * Battle cheat that changes the selected character's health by a fixed signed amount through
 * ChangeHealth, as holy damage with no factor and the cheat damager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleChangeHealthCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleChangeHealthCheat>();

    private readonly int health;

    public BattleChangeHealthCheat(int health)
    {
        this.health = health;
    }

    public string name
    {
        get
        {
            // Example: 10 gives "Health +10", -10 gives "Health -10".
            return "Health " + (health > 0 ? "+" : "") + health;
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
        // The stored signed amount goes to ChangeHealth unchanged; only the selected character is
        // affected.
        character.ChangeHealth(health, 0, ECharacterWeakness.HOLY, EDamageFactor.NONE, StaticDamagers.CHEAT);
    }
}
