/*
 * Shows battle state as text through the legacy GUI. Awake registers OnLegacyGUI with
 * GlobalLegacyGUIController and OnDestroy unregisters it, so the callback ends with the component.
 * When isVisible is set, each call prints the screen size. Once BattleController is initialized,
 * it also prints the current control, the current team, and the selected character with its
 * passive effects.
 */
using System;
using UnityEngine;

public class DebugGUI : MonoBehaviour
{
    #region Static Fields

    /// <summary>
    /// Bottom, middle and top slots for each side, used as the pools for GetRandomEnemyType.
    /// </summary>
    private static readonly ECharacterPlaceholderType[] LEFT_TYPES = new ECharacterPlaceholderType[]
    {
        ECharacterPlaceholderType.LEFT_BOTTOM,
        ECharacterPlaceholderType.LEFT_MIDDLE,
        ECharacterPlaceholderType.LEFT_TOP
    };

    private static readonly ECharacterPlaceholderType[] RIGHT_TYPES = new ECharacterPlaceholderType[]
    {
        ECharacterPlaceholderType.RIGHT_BOTTOM,
        ECharacterPlaceholderType.RIGHT_MIDDLE,
        ECharacterPlaceholderType.RIGHT_TOP
    };

    #endregion

    /// <summary>
    /// Off by default. Nothing in this class changes it, so it is set only through the serialized
    /// value.
    /// </summary>
    [SerializeField]
    private Boolean isVisible = false;

    private void Awake()
    {
        GlobalLegacyGUIController.Register(this.OnLegacyGUI);
    }

    private void OnDestroy()
    {
        GlobalLegacyGUIController.Unregister(this.OnLegacyGUI);
    }

    private void OnLegacyGUI()
    {
        if (this.isVisible)
        {
            GUILayout.Label(Screen.width + ":" + Screen.height);

            // Without this guard, the labels would read BattleController state before it has been
            // set up.
            if (BattleController.isInitialized)
            {
                IControl control = BattleController.Control.current;
                GUILayout.Label("Current Control: " + (control != null ? control.controlType.ToString() : "none"));

                Team team = BattleController.Team.current;
                GUILayout.Label("Current Team: " + (team != null ? team.teamType.ToString() : "none"));

                if (team == null)
                {
                    GUILayout.Label("Current Character: team is null");
                }
                else
                {
                    if (team.selected == null)
                    {
                        GUILayout.Label("Current Character: none");
                    }
                    else
                    {
                        GUILayout.Label("Current Character: " + team.selected.debugName);

                        // Lists each passive effect by index, then adds a status label. STUN is
                        // checked before SLEEP, so a character that is both stunned and asleep
                        // shows only STUNNED.
                        for (int i = 0; i < team.selected.passiveEffectsCount; i++)
                        {
                            PassiveEffect effect = team.selected.GetPassiveEffectByIndex(i);
                            GUILayout.Label(effect.effectType + ", sequence=" + effect.effectSequence + ", targets=" + effect.effectTargets);
                        }

                        if (team.selected.HasPassiveEffect(EPassiveEffectType.STUN))
                        {
                            GUILayout.Label("STUNNED");
                        }
                        else if (team.selected.HasPassiveEffect(EPassiveEffectType.SLEEP))
                        {
                            GUILayout.Label("SLEEPING");
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a random slot on the opposite side: a left character gets one of the three right
    /// slots, and a right character gets a left slot. A placeholder that is neither left nor right
    /// throws. The array length is passed as the upper bound of Randomx.Range.
    /// </summary>
    private ECharacterPlaceholderType GetRandomEnemyType(Character character)
    {
        if (character.placeholder.isLeft) return RIGHT_TYPES[Randomx.Range(0, RIGHT_TYPES.Length)];
        if (character.placeholder.isRight) return LEFT_TYPES[Randomx.Range(0, LEFT_TYPES.Length)];
        throw new Exception("invalid character placeholder");
    }
}
