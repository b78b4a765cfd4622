/*
 * Builds and runs the church scene. Awake registers four sub-controllers and spawns the party,
 * reserve and NPC objects at placeholder positions. It then marks the scene initialized and runs
 * any callbacks queued through RunAfterInitialize. A single static instance serves the
 * sub-controllers, current state and NPC list to other code, and returns null, TABLE or an empty
 * list when no controller exists. Party moves walk the matching character to its new placeholder,
 * and state changes set which way the main party faces. Leaving for the world map needs a full
 * party; otherwise a popup offers to open the characters window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Do not forget to call <see cref="ChurchController.RunAfterInitialize"/> in Awake of Monobehaviour, because this script is reinitialized
/// </summary>
public class ChurchController : AbstractStateController
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<ChurchController>();

    private static ChurchController instance = null;
    /// <summary>
    /// Holds callbacks queued before Awake finishes; Awake invokes them once and then clears the
    /// field.
    /// </summary>
    private static Action onInitialized = null;

    public static Action<EChurchState> onChurchStateChanged = null;

    public static Action<NPCInChurch> onChurchNPCAdded = null;
    public static Action<NPCInChurch> onChurchNPCRemoved = null;

    [SerializeField] private List<ChurchCharacterPlaceholder> mainPlaceholders;
    [SerializeField] private List<ChurchCharacterPlaceholder> additionalPlaceholders;
    [SerializeField] private List<ChurchCharacterPlaceholder> npcPlaceholders;

    private ChurchPreloaderController preloader;
    private ChurchCursorController cursor;
    private ChurchBanterController banter;
    private ChurchQuestController quest;

    private EChurchState churchState;
    public static bool isInitialized { get; private set; }

    private List<CharacterInChurch> characters = new List<CharacterInChurch>();
    private List<NPCInChurch> npcs = new List<NPCInChurch>();

    public static ChurchPreloaderController Preloader => instance != null ? instance.preloader : null;
    public static ChurchCursorController Cursor => instance != null ? instance.cursor : null;
    public static ChurchBanterController Banter => instance != null ? instance.banter : null;
    public static ChurchQuestController Quest => instance != null ? instance.quest : null;
	
    public static EChurchState ChurchState => instance != null ? instance.churchState : EChurchState.TABLE;

    private void Awake()
    {
        // Assigned before spawning so static accessors already resolve inside handlers raised
        // during the rest of Awake, such as onChurchNPCAdded.
        instance = this;
		
		preloader = AddSubController<ChurchPreloaderController>();
		cursor = AddSubController<ChurchCursorController>();
		banter = AddSubController<ChurchBanterController>();
		quest = AddSubController<ChurchQuestController>();
		
		// Both calls append to the same characters list: party entries go to mainPlaceholders by
		// index, reserved entries to additionalPlaceholders by index.
		RefillCharacters(GamerController.gamer.partyInfo.party, mainPlaceholders, characters);
		RefillCharacters(GamerController.gamer.partyInfo.reserved, additionalPlaceholders, characters);
		
		RefillNPCs(GamerController.gamer.actsInfo.churchNPCs, npcPlaceholders, npcs);

		// Set only after every object is spawned, so queued callbacks see filled character and NPC
		// lists.
		isInitialized = true;
		
		if (onInitialized != null)
		{
			// The queue is cleared right after invoking, so each queued callback runs once; later
			// callers run directly through RunAfterInitialize.
			onInitialized();
			onInitialized = null;
		}

		GamerController.gamer.partyInfo.onPartyMoved += OnPartyMoved;

		cursor.onHoverEnter += OnCursorHoverEnter;
		cursor.onHoverExit += OnCursorHoverExit;
		cursor.onClick += OnCursorClick;
	}

	private void OnDestroy()
	{
		instance = null;
		isInitialized = false;

		cursor.onHoverEnter -= OnCursorHoverEnter;
		cursor.onHoverExit -= OnCursorHoverExit;
		cursor.onClick -= OnCursorClick;
		
		GamerController.gamer.partyInfo.onPartyMoved -= OnPartyMoved;

		// Each spawned object is destroyed and its slot nulled; null slots are skipped, and the
		// list is then cleared and dropped.
		if (characters != null)
		{
			for (int i = 0; i < characters.Count; i++)
			{
				var character = characters[i];
				if (character == null)
				{
					continue;
				}
				character.DestroySelf();
				characters[i] = null;
			}
			characters.Clear();
			characters = null;
		}

		if (npcs != null)
		{
			for (int i = 0; i < npcs.Count; i++)
			{
				var npc = npcs[i];
				if (npc == null)
				{
					continue;
				}
				npc.DestroySelf();
				npcs[i] = null;
			}
			npcs.Clear();
			npcs = null;
		}
	}

	/// <summary>
	/// A null callback is ignored. Because OnDestroy resets isInitialized, a callback registered
	/// while no church is loaded waits for the next Awake.
	/// </summary>
	public static void RunAfterInitialize(Action callback)
	{
		if (callback != null)
		{
			if (isInitialized)
			{
				callback();
			}
			else
			{
				onInitialized += callback;
			}
		}
	}
	
	private void OnCursorHoverEnter(AbstractObjectIn character)
	{
		character.Select(ECharacterSelection.ALLY);
	}

	private void OnCursorHoverExit(AbstractObjectIn character)
	{
		character.Select(ECharacterSelection.NONE);
	}

	/// <summary>
	/// NPCInChurch is checked before ObjectInChurch. Anything else shows its church banter and
	/// plays the default click sound.
	/// </summary>
	private void OnCursorClick(AbstractObjectIn objectIn)
	{
		if (objectIn == null)
		{
			return;
		}

		if (objectIn is NPCInChurch)
		{
			var npc = objectIn as NPCInChurch;
			npc.Click();
		}
		else if (objectIn is ObjectInChurch)
		{
			var o = objectIn as ObjectInChurch;
			o.Click();
		}
		else
		{
			objectIn.ShowBanter(EGlobalStateType.CHURCH);
			GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundButtonClickId);
		}
	}

	/// <summary>
	/// Returns the controller's live list, not a copy; with no instance a new empty list is
	/// returned.
	/// </summary>
	public static List<NPCInChurch> GetNPCs()
	{
		if (instance == null)
		{
			return new List<NPCInChurch>();
		}
		return instance.GetNPCsInternal();
	}
    
	private List<NPCInChurch> GetNPCsInternal()
	{
		return npcs;
	}
    
	/// <summary>
	/// Loops over every NPC entity in the dictionary, not over the ID list. Each entity whose
	/// BaseId is listed is spawned, so two entities sharing a BaseId both appear, while a repeated
	/// ID in the list adds nothing. A missing placeholder name, placeholder or prefab is logged and
	/// that entity is skipped. Each spawned NPC raises onChurchNPCAdded.
	/// </summary>
	private static void RefillNPCs(List<int> baseNpcIDs, List<ChurchCharacterPlaceholder> placeholders, List<NPCInChurch> result)
	{
		var npcEntities = GameDictionaries.GetAllDictionaryObjects<int, NPCEntity>();
		for (int i = 0; i < npcEntities.Count; i++)
		{
			var npcEntity = npcEntities[i];
			if (npcEntity == null)
			{
				continue;
			}
			
			if (!baseNpcIDs.Contains(npcEntity.BaseId))
			{
				continue;
			}
			
			if (String.IsNullOrEmpty(npcEntity.ChurchPlaceholderName))
			{
				logger.Error("RefillNPCs: church placeholder not assigned for " + TypeOf<NPCEntity>.Name + " with baseId=" + npcEntity.BaseId);
				continue;
			}
            
			var placeholder = GetPlaceholderByName(npcEntity.ChurchPlaceholderName, placeholders);
			if (placeholder == null)
			{
				logger.Error("RefillNPCs: placeholder with name " + npcEntity.ChurchPlaceholderName + " not found");
				continue;
			}
			
			var prefab = Resources.Load<GameObject>(npcEntity.PrefabName);
			if (prefab == null)
			{
				logger.Error("Awake: can't load prefab for character with id=" + npcEntity.BaseId + " and level=" + npcEntity.Level);
				continue;
			}

			var npcInChurch = CreateCharacterObject<NPCInChurch>(prefab, placeholder, x =>
			{
				x.Setup(npcEntity);
			});
			
			result.Add(npcInChurch);
			
			if (onChurchNPCAdded != null)
			{
				onChurchNPCAdded(npcInChurch);
			}
		}
	}
    
	private static void RefillCharacters(List<CharacterInfo> list, List<ChurchCharacterPlaceholder> placeholders, List<CharacterInChurch> result)
	{
		RefillCharacters(list.ToArray(), placeholders, result);
	}
    
	/// <summary>
	/// The placeholder comes from the entry's position in the array, and null entries still use up
	/// an index. For example, party [A, null, C] puts C on placeholder 2 and leaves placeholder 1
	/// empty. An index past the placeholder count is logged and skipped.
	/// </summary>
	private static void RefillCharacters(CharacterInfo[] array, List<ChurchCharacterPlaceholder> placeholders, List<CharacterInChurch> result)
	{
		for (int i = 0; i < array.Length; i++)
		{
			var characterInfo = array[i];
			if (characterInfo == null)
			{
				continue;
			}
			
			var characterEntity = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterInfo.baseId, characterInfo.level);
			if (characterEntity == null)
			{
				continue;
			}
			
			var placeholder = GetPlaceholderByIndex(i, placeholders);
			if (placeholder == null)
			{
				logger.Error("Awake: can't spawn " + TypeOf<CharacterInChurch>.Name + " because placeholder not found");
				continue;
			}
			
			var prefab = Resources.Load<GameObject>(characterEntity.PrefabName);
			if (prefab == null)
			{
				logger.Error("Awake: can't load prefab for character with id=" + characterInfo.baseId + " and level=" + characterInfo.level);
				continue;
			}
			
			var characterInChurch = CreateCharacterObject<CharacterInChurch>(prefab, placeholder, x =>
			{
				x.Setup(characterEntity, characterInfo);
			});
			
			result.Add(characterInChurch);
		}
	}
    
	/// <summary>
	/// The setup callback runs before position and flip are applied, so the placeholder's position
	/// and flipX always win over anything Setup sets for them.
	/// </summary>
	private static T CreateCharacterObject<T>(GameObject prefab, ChurchCharacterPlaceholder placeholder, Action<T> callback) where T : AbstractBaseCharacterIn
	{
		var obj = Instantiate(prefab);
		var character = obj.AddOrGetComponent<T>();
		if (callback != null)
		{
			callback(character);
		}
		character.transform.position = placeholder.worldPosition;
		character.flipX = placeholder.flipX;
		return character;
	}
    
	/// <summary>
	/// Returns the first placeholder whose name matches exactly, or null.
	/// </summary>
	private static ChurchCharacterPlaceholder GetPlaceholderByName(string name, List<ChurchCharacterPlaceholder> list)
	{
		if (list.Count == 0)
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].name == name)
			{
				return list[i];
			}
		}
		return null;
	}
    
	private static ChurchCharacterPlaceholder GetPlaceholderByIndex(int idx, List<ChurchCharacterPlaceholder> list)
	{
		if (list.Count == 0)
		{
			return null;
		}
		if (idx < 0 || idx >= list.Count)
		{
			return null;
		}
		return list[idx];
	}
    
	/// <summary>
	/// Returns the first placeholder with no character exactly on its world position. If all are
	/// taken, it falls back to the first placeholder.
	/// </summary>
	private static ChurchCharacterPlaceholder GetPlaceholderByEmpty(List<CharacterInChurch> characters, List<ChurchCharacterPlaceholder> list)
	{
		if (list.Count == 0)
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			var placeholder = list[i];
			if (placeholder == null)
			{
				continue;
			}
			bool check = false;
			foreach (var character in characters)
			{
				if (character.transform.position.Equals(placeholder.worldPosition))
				{
					check = true;
					break;
				}
			}
			if (check)
			{
				continue;
			}
			return placeholder;
		}
		return list[0];
	}
    
	private static CharacterInChurch GetCharacterByCharacterInfo(CharacterInfo characterInfo, List<CharacterInChurch> list)
	{
		if (list.Count == 0)
		{
			return null;
		}
		for (int i = 0; i < list.Count; i++)
		{
			var character = list[i];
			if (character == null || character.characterInfo != characterInfo)
			{
				continue;
			}
			return character;
		}
		return null;
	}
    
	/// <summary>
	/// Finds a character by comparing its position with the placeholder's using the Vector3 !=
	/// operator, so a character still walking there is not found.
	/// </summary>
	private static CharacterInChurch GetCharacterByPlaceholder(ChurchCharacterPlaceholder placeholder, List<CharacterInChurch> list)
	{
		if (placeholder == null)
		{
			return null;
		}
        
		for (int i = 0; i < list.Count; i++)
		{
			var character = list[i];
			if (character == null || character.transform.position != placeholder.worldPosition)
			{
				continue;
			}
			return character;
		}
        
		return null;
	}
    
	/// <summary>
	/// Results follow placeholder order; placeholders with no character on them are skipped, so the
	/// result can be shorter than the list.
	/// </summary>
	private static List<CharacterInChurch> GetCharactersByPlaceholders(List<ChurchCharacterPlaceholder> placeholders, List<CharacterInChurch> list)
	{
		var result = new List<CharacterInChurch>();
		for (int i = 0; i < placeholders.Count; i++)
		{
			var placeholder = placeholders[i];
			var character = GetCharacterByPlaceholder(placeholder, list);
			if (character == null)
			{
				continue;
			}
			result.Add(character);
		}
		return result;
	}

	/// <summary>
	/// Only PARTY and RESERVED map to placeholders; any other target, or an index outside the list,
	/// leaves the character where it is.
	/// </summary>
	private void OnPartyMoved(CharacterInfo characterInfo, EPartyLocation fromLocation, int fromIndex, EPartyLocation toLocation, int toIndex)
	{
		var character = GetCharacterByCharacterInfo(characterInfo, characters);
		if (character == null)
		{
			return;
		}
		
		ChurchCharacterPlaceholder placeholder = null;
		
		switch (toLocation)
		{
			case EPartyLocation.PARTY:
				placeholder = GetPlaceholderByIndex(toIndex, mainPlaceholders);
				break;
			case EPartyLocation.RESERVED:
				placeholder = GetPlaceholderByIndex(toIndex, additionalPlaceholders);
				break;
		}
		
		if (placeholder == null)
		{
			return;
		}
		
		// The enumerator is built here but its body runs only when AutoMove steps it, so
		// churchState is read at that moment, not when the move starts.
		character.AutoMove(placeholder.worldPosition, new Enumerators.SpeedInfo(EMoveActionTaskValueType.SPEED, 5), OnPartyMovedCallback(character, toLocation, placeholder));
	}
    
	private IEnumerator OnPartyMovedCallback(CharacterInChurch character, EPartyLocation toLocation, ChurchCharacterPlaceholder placeholder)
	{
		// In LEFT state, a character arriving in the party faces the same way ChangeStateInternal
		// sets for party members; otherwise it takes its placeholder's flip.
		if (churchState == EChurchState.LEFT && toLocation == EPartyLocation.PARTY)
		{
			character.flipX = true;
		}
		else
		{
			character.flipX = placeholder.flipX;
		}
		yield break;
	}

	/// <summary>
	/// Returns false when there is no instance, or when the state is unchanged and force is false;
	/// force re-applies the same state and raises the event again.
	/// </summary>
	public static bool ChangeState(EChurchState newState, bool force = false)
	{
		if (instance == null)
		{
			return false;
		}
		return instance.ChangeStateInternal(newState, force);
	}
    
	private bool ChangeStateInternal(EChurchState newState, bool immediately = false)
	{
		if (churchState == newState && !immediately)
		{
			return false;
		}

		// Stored before the event fires so handlers reading ChurchState see the new value.
		churchState = newState;

		if (onChurchStateChanged != null)
		{
			onChurchStateChanged(churchState);
		}

		// Only characters standing exactly on main placeholders are turned; reserve characters
		// keep their facing.
		var party = GetCharactersByPlaceholders(mainPlaceholders, characters);
		foreach (var member in party)
		{
			// LEFT sets flipX to true and every other state sets it to false.
			member.flipX = newState == EChurchState.LEFT;
		}
		return true;
	}
	
	public void OnPressExitToWorldMap()
	{
		ExitToWorldMapInternal();
	}

    public static bool ExitToWorldMap()
    {
	    if (instance == null)
	    {
		    return false;
	    }
		return instance.ExitToWorldMapInternal();
    }

    /// <summary>
    /// Returns false while the popup is shown and true once the global state change to the world
    /// map is requested.
    /// </summary>
    private bool ExitToWorldMapInternal()
    {
        if (!GamerController.gamer.partyInfo.IsPartyFull())
        {
	        PopupWindow.ShowWindowYesNo(
		        "UI/ChurchHUDWindow/Popup/PartyNotFull/Title",
		        "UI/ChurchHUDWindow/Popup/PartyNotFull/Description",
		        "Glossary/Yes", "Glossary/No", OnPopupAnswerPartyNotFull);
	        return false;
        }
        GlobalSequenceController.ChangeState(EmptyGlobalStateData.WORLD_MAP);
        return true;
    }
    
    private void OnPopupAnswerPartyNotFull(EPopupResult result)
    {
	    // Opens the characters window only on YES and only if it is not already visible.
	    if (result == EPopupResult.YES && !ChurchCharactersWindow.IsVisible)
	    {
		    ChurchCharactersWindow.ShowWindow();
	    }
    }
}
