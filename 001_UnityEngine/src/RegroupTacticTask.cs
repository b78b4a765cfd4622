/*
 * Tactic task that always builds a regroup action for the character and ignores the target. The
 * current tick count is appended to vary the scheme name.
 */
using UnityEngine;
using System;

public class RegroupTacticTask : AbstractTacticTask {
    public RegroupTacticTask() {}

    public override ActionScheme CreateScheme(Character character, CharacterPlaceholder target) {
        ActionElement action = ActionElement.CreateRegroupCharacter();
        ActionScheme scheme = ActionScheme.Create(character, "regroup_tactic_task_" + DateTime.Now.Ticks, action);

        return scheme;
    }
}
