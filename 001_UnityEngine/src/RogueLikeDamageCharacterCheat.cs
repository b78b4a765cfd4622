/*
 * Deals a fixed amount of damage, with a randomly chosen weakness type, to the party members whose
 * slot indexes were given at construction. Run builds one damage action, wraps it in a task list
 * and runs it on each matching non-null slot. It has no custom drawing, so OnDraw reports zero
 * height and never requests a run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeDamageCharacterCheat: ICheat
{
    public RogueLikeDamageCharacterCheat(string name, int damage, int[] idx)
    {
        this.name = name;
        this.damage = damage;
        
        // The indexes are copied into a set, so duplicates collapse and the lookups in Run are
        // constant time; an index outside the party is never matched.
        this.idx = new HashSet<int>();
        for (int i = 0; i < idx.Length; i++)
        {
            var curIdx = idx[i];
            this.idx.Add(curIdx);
        }
    }

    public string name { get; private set; }

    public EGlobalStateType typesMask
    {
        get
        {
            return EGlobalStateType.ROGUE_LIKE_LOCATION;
        }
    }

    public bool isCustomDraw
    {
        get
        {
            return false;
        }
    }

    public int damage { get; private set; }

    public HashSet<int> idx { get; private set; }

    public bool OnDraw(Rect rect, out float height)
    {
        height = 0f;
        return false;
    }

    public void Run(Character character)
    {
        var damageElement = ActionElement.CreateDamage(CustomExtensions.Random<ECharacterWeakness>(Constants.Characters.WEAKNESS_ARRAY), new CharacterParamFloat[0], damage, new DamageEffectElement[0], new DamageEffectElement[0], EActionTaskTargetPosition.TARGET_CURRENT_POSITION);
        var tasks = ActTasks.Create(StaticCharacters.EMPTY, new ActionElement[] { damageElement });
        var party = GamerController.gamer.partyInfo.party;
        for (int i = 0; i < party.Length; i++)
        {
            if (idx.Contains(i) && party[i] != null)
            {
                tasks.Run(party[i]);
            }
        }
    }
}
