/*
 * Tracks character placeholders by placeholder type as they are created and destroyed. A
 * dictionary serves lookups and a list serves iteration. It only subscribes to the static
 * placeholder events once BattleController reports initialization. Select applies a selection mode
 * to a given list of placeholders, and Deselect clears every placeholder in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePlaceholderController : MonoBehaviour
{
    public readonly Dictionary<ECharacterPlaceholderType, CharacterPlaceholder> placeholdersDict = new Dictionary<ECharacterPlaceholderType, CharacterPlaceholder>();
    public readonly List<CharacterPlaceholder> placeholdersList = new List<CharacterPlaceholder>();
    public Team current;
    public System.Action<Team> onTeamChanged;

    private void Awake()
    {
        // Defers subscription until the battle has finished initializing.
        BattleController.RunAfterInitialize(
            new System.Action(this.OnBattleInitialized));
    }

    private void OnBattleInitialized()
    {
        CharacterPlaceholder.onCreated += new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderCreated);
        CharacterPlaceholder.onDestroyed += new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderDestroyed);
    }

    private void OnDestroy()
    {
        CharacterPlaceholder.onCreated -= new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderCreated);
        CharacterPlaceholder.onDestroyed -= new System.Action<CharacterPlaceholder>(this.OnCharacterPlaceholderDestroyed);
    }

    private void OnCharacterPlaceholderCreated(CharacterPlaceholder placeholder)
    {
        if (placeholder == null)
            return;
        // Only the first placeholder of a type is added to the list. A later one of the same type
        // replaces just the dictionary entry.
        if (!this.placeholdersDict.ContainsKey(placeholder.placeholderType))
        {
            this.placeholdersDict.Add(placeholder.placeholderType, placeholder);
            this.placeholdersList.Add(placeholder);
        }
        else
            this.placeholdersDict[placeholder.placeholderType] = placeholder;
    }

    private void OnCharacterPlaceholderDestroyed(CharacterPlaceholder placeholder)
    {
        // Removal is keyed on type, so any destroyed placeholder of a tracked type drops the
        // dictionary entry. List.Remove does nothing if that instance is not in the list.
        if (placeholder == null || !this.placeholdersDict.ContainsKey(placeholder.placeholderType))
            return;
        this.placeholdersDict.Remove(placeholder.placeholderType);
        this.placeholdersList.Remove(placeholder);
    }

    public void Select(List<CharacterPlaceholder> targets, ECharacterPlaceholderSelection selection)
    {
        for (int index = 0; index < targets.Count; ++index)
            targets[index].Select(selection);
    }

    public void Deselect()
    {
        for (int index = 0; index < this.placeholdersList.Count; ++index)
            this.placeholdersList[index].Deselect();
    }
}
