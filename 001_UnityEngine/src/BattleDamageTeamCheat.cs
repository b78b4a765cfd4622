/*
 * Battle cheat that damages every living member of one team by an amount the given function
 * computes for each member. Afterwards it ends the selected character's actions if that team has
 * nobody alive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleDamageTeamCheat : ICheat
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<BattleDamageTeamCheat>();

    private readonly string cheatName;
    private readonly ETeamType teamType;
    private readonly Func<Character, int> damage;

    public BattleDamageTeamCheat(string name, ETeamType teamType, Func<Character, int> damage)
    {
        this.cheatName = name;
        this.teamType = teamType;
        this.damage = damage;
    }

    public string name
    {
        get
        {
            return cheatName;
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
        Team team = BattleController.Team.GetTeamByType(teamType);
        if (team == null)
        {
            logger.Error("Run: team " + teamType + " is null");
            return;
        }
        // The loop goes over a copy of the member list, so the team's list can change during
        // damage without breaking the enumeration.
        foreach (Character member in team.members.ToArray())
        {
            if (member != null && member.isAlive)
            {
                // The function's result is negated, so it must return a positive amount to deal
                // damage. Example: a function returning curHealth passes -curHealth for each
                // member.
                member.ChangeHealth(-damage(member), 0, ECharacterWeakness.HOLY, EDamageFactor.NONE, StaticDamagers.CHEAT);
            }
        }
        if (character != null && team.aliveCount == 0)
        {
            character.EndActions(); // the battle ends as a turn does
        }
    }
}
