/*
 * Drives one tactic option in battle. CanUse gates it, and Select collects the allowed allied
 * positions and highlights them. Use checks the chosen target against that list, runs the task's
 * action scheme and marks the tactic spent. Reset makes the tactic available again, and each
 * change of readiness is passed to onReadyChanged. possibleTargets is shared by Select, Use and
 * the scheme's completion callback, so Select must run before Use.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tactic : ITargeting {
	public Action              onSelected;
	public Action              onDeselected;
	public Action              onError;
	public Action<bool>        onReadyChanged;

    private List<CharacterPlaceholder> possibleTargets = new List<CharacterPlaceholder>();

    public Tactic(ITacticTask task) {
        this.task = task;
        isReady = true;
        if(onReadyChanged != null) {
			onReadyChanged(isReady);
		}
    }

    public List<CharacterPlaceholder> PossibleTargets { get { return possibleTargets; } }
    public ITacticTask task                           { get; private set; }
	public bool                       isReady         { get; private set; }

	/// <summary>
	/// Notifies only when the tactic was spent, so repeated resets stay silent.
	/// </summary>
	public void Reset() {
		if(!isReady) {
			isReady = true;
			if(onReadyChanged != null) {
				onReadyChanged(isReady);
			}
        }
	}
	
	/// <summary>
	/// A missing task takes precedence over readiness: a null task gives INTERNAL_ERROR even when
	/// the tactic is ready.
	/// </summary>
	public ETargetingError CanUse() {
        if(task == null) {
            return ETargetingError.INTERNAL_ERROR;
        }
        if(!isReady) {
            return ETargetingError.NOT_POSSIBLE_TACTIC_THIS_TURN;
        }
		return ETargetingError.OK;
	}
	
	public ETargetingError CanSelect() { return CanUse(); }

	public void ClearPossibleTargets() {
		possibleTargets.Clear();
	}
	
	// результат выбора:
	// OK - был выбран(в результате чего было подсвечено) новый не пустой набор целей
	// NO_AVAILABLE_TARGETS - набор целей пустой и никто не был подсвечен.
	public ETargetingError Select(Character character) {
		ECharacterPlaceholderSelection result;
		// 384 is passed unchanged as the permission mask that TargetPermissions.CheckPermission
		// tests for each candidate.
		if(GetTargetsByType(ref possibleTargets, character, 384, out result)) {
			// On success, the collected placeholders are highlighted as the selection kind that
			// was returned, which is always ALLY here.
			BattleController.Placeholder.Select(possibleTargets, result);
			if(onSelected != null) {
				onSelected();
			}
			return ETargetingError.OK;
		} else {
			if(onError != null) {
				onError();
			}
			return ETargetingError.NO_AVAILABLE_TARGETS;
		}
	}

	// снять выделение всех персонажей
	public void Deselect() {
		BattleController.Placeholder.Deselect();
		if(onDeselected != null) {
			onDeselected();
		}
	}
	
	// запускаем сценарий тактики
	public bool Use(Character character, CharacterPlaceholder target) {
        if (character == null) {
            return false;
        }
        if (target == null) {
            return false;
        }
        // Use accepts only targets gathered by the last Select, and a cleared list rejects every
        // target.
        if (!possibleTargets.Contains(target)) {
            return false;
        }
		// Highlights are cleared before the scheme starts.
		Deselect();
        // This builds a fresh list of placeholder types, so the later clear in the completion
        // callback does not empty what RunScheme received.
        List<ECharacterPlaceholderType> availableTargets = GetAvailableTargets(possibleTargets);
		ActionScheme scheme = task.CreateScheme(character, target);

        character.RunScheme(scheme,
                  character.placeholder.placeholderType,
                  target.placeholderType,
				  availableTargets,
                  () => { 
                    	// The callback given to RunScheme empties the shared target list and ends
                    	// the character's actions.
                    	possibleTargets.Clear();
                    	character.EndActions();
					});

        // The tactic is spent as soon as the scheme starts, not when it finishes. Only Reset makes
        // CanUse return OK again.
        isReady = false;
        if(onReadyChanged != null) {
			onReadyChanged(isReady);
		}
		
		// Only characters with isGamer set increase the TACTICS_USED counter.
		if(character.isGamer) {
			BattleController.Counters.Increment(EBattleCounterType.TACTICS_USED);
		}
		return true;
	}
	
	//===VOLATILE PUBLIC API
	public List<ECharacterPlaceholderType> GetAvailableTargets(List<CharacterPlaceholder> possibleTargets) {
		// Null entries are skipped, so the result can be shorter than the input.
		List<ECharacterPlaceholderType> result = new List<ECharacterPlaceholderType>();
		for(int index = 0; index < possibleTargets.Count; ++index) {
			if(possibleTargets[index] == null) {
				continue;
			}
			
			result.Add(possibleTargets[index].placeholderType);
		}
		return result;
	}
		
	//список позиций союзной команды, разрешенных для тактики персонажа
	private bool GetTargetsByType(ref List<CharacterPlaceholder> results, Character character, int permissionsMask, out ECharacterPlaceholderSelection selection) {
		// The bool is true when at least one placeholder passed the mask.
		selection = GetTargetsByType(ref results, character, permissionsMask);
		return results.Count > 0;
	}

	private ECharacterPlaceholderSelection GetTargetsByType(ref List<CharacterPlaceholder> results, Character character, int permissionsMask) {
		// results is cleared first, so it holds only this call's matches.
		results.Clear();
		Team team = character.team;
		for(int index = 0; index < team.placeholders.Count; ++index) {
			CharacterPlaceholder placeholder = team.placeholders[index];
			// Only major placeholders other than the character's own are considered. The character
			// found for each one goes through CheckPermission, where null passes only with
			// TARGET_EMPTY.
			if(placeholder.placeholderType.IsMajor() && (character.placeholder.placeholderType != placeholder.placeholderType)) {
				Character ch = BattleController.GetCharacterByType(placeholder.placeholderType);
				if(TargetPermissions.CheckPermission(ch, permissionsMask)) {
					results.Add(placeholder);
				}
			}
		}
		// Always reports ALLY, since only the character's own team is scanned.
		return ECharacterPlaceholderSelection.ALLY;
	}
}
