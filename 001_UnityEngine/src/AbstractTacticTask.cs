/*
 * Base class whose subclasses build the action scheme for a tactic's chosen target.
 */
using UnityEngine;

public abstract class AbstractTacticTask : ITacticTask {
    public abstract ActionScheme CreateScheme(Character character, CharacterPlaceholder target);
}
