/*
 * Shows the gamer's characters in two columns, party and reserved, and moves a pressed character
 * to the other column. A static, lazily loaded instance backs ShowWindow, HideWindow and
 * DestroyWindow. OnShow builds a working PartyInfo from the gamer's party info, subscribes to its
 * onPartyMoved and fills both columns. A press calls MoveCharacter on that working PartyInfo, and
 * OnPartyMoved moves one item between the columns. The close button hands the working party and
 * reserved lists back to the gamer's party info with MoveGroup and saves only when that reports a
 * change.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChurchCharactersWindow : BaseWindow
{
	private static bool initialized = false;

	private static ChurchCharactersWindow _instance = null;

	/// <summary>
	/// Loads the window on first access and sets initialized so it is not loaded again; only
	/// DestroyWindow clears the flag, which lets a later access load a fresh one.
	/// </summary>
	private static ChurchCharactersWindow instance
	{
		get
		{
			if (_instance == null && !initialized)
			{
				_instance = WindowsManager.LoadAndGet<ChurchCharactersWindow>();
				initialized = true;
			}
			return _instance;
		}
	}

	public static bool IsInitialized => initialized;

	/// <summary>
	/// Returns false until the window has been loaded, so asking for visibility never forces a
	/// load.
	/// </summary>
	public static bool IsVisible
	{
		get
		{
			if (!initialized)
			{
				return false;
			}
			return _instance.visible;
		}
	}

	[SerializeField]
	private RectTransform characterPartyLayout;

	[SerializeField]
	private ChurchCharactersCharacterItem characterItemTemplate;

	[SerializeField]
	private RectTransform characterReservedLayout;

	/// <summary>
	/// Built in OnShow and dropped in OnHide; every move made during one showing edits this object
	/// rather than the gamer's party info.
	/// </summary>
	private PartyInfo internalParty;

	private readonly List<ChurchCharactersCharacterItem> characterPartyItems = new List<ChurchCharactersCharacterItem>();

	private readonly List<ChurchCharactersCharacterItem> characterReservedItems = new List<ChurchCharactersCharacterItem>();

	protected override void OnAwake()
	{
		base.OnAwake();
		// The template stays inactive so it never shows in a layout; CreateItem activates each
		// clone it makes.
		if (characterItemTemplate != null)
		{
			characterItemTemplate.gameObject.SetActive(false);
		}
	}

	public static void ShowWindow()
	{
		instance.ShowNow();
	}

	public static void HideWindow()
	{
		instance.HideNow();
	}

	public static void DestroyWindow()
	{
		if (initialized)
		{
			// initialized is cleared first, but _instance is still set, so the getter returns the
			// existing window instead of loading a new one.
			initialized = false;
			instance.DestroyNow();
			_instance = null;
		}
	}

	protected override void OnShow()
	{
		internalParty = new PartyInfo(GamerController.gamer.partyInfo);
		internalParty.onPartyMoved += OnPartyMoved;
		RefillCharacters(internalParty.party, characterItemTemplate, characterPartyLayout, EPartyLocation.PARTY, characterPartyItems, OnPressCharacterItem);
		RefillCharacters(internalParty.reserved, characterItemTemplate, characterReservedLayout, EPartyLocation.RESERVED, characterReservedItems, OnPressCharacterItem);
		// Selection goes to the first party item and falls back to the first reserved one; when
		// both columns are empty nothing is selected.
		if (characterPartyItems.Count > 0)
		{
			characterPartyItems[0].Select();
		}
		else if (characterReservedItems.Count > 0)
		{
			characterReservedItems[0].Select();
		}
	}

	protected override void OnHide()
	{
		// Unsubscribing before dropping the reference keeps later moves on this PartyInfo from
		// reaching a hidden window.
		if (internalParty != null)
		{
			internalParty.onPartyMoved -= OnPartyMoved;
			internalParty = null;
		}
		UIUtils.Clear(characterPartyItems);
		UIUtils.Clear(characterReservedItems);
	}

	private static bool RefillCharacters(List<CharacterInfo> list, ChurchCharactersCharacterItem prefab, RectTransform layout, EPartyLocation partyLocation, List<ChurchCharactersCharacterItem> result, System.Action<ChurchCharactersCharacterItem> onButtonClick)
	{
		return RefillCharacters(list.ToArray(), prefab, layout, partyLocation, result, onButtonClick);
	}

	private static bool RefillCharacters(CharacterInfo[] array, ChurchCharactersCharacterItem prefab, RectTransform layout, EPartyLocation partyLocation, List<ChurchCharactersCharacterItem> result, System.Action<ChurchCharactersCharacterItem> onButtonClick)
	{
		// Result is cleared before the prefab check, so a null prefab leaves an empty list and
		// returns false; null entries in the array are skipped.
		UIUtils.Clear(result);
		if (prefab == null)
		{
			return false;
		}
		for (byte b = 0; b < array.Length; b++)
		{
			CharacterInfo characterInfo = array[b];
			if (characterInfo != null)
			{
				CreateItem(characterInfo, prefab, layout, partyLocation, result, onButtonClick);
			}
		}
		return true;
	}

	private static ChurchCharactersCharacterItem CreateItem(CharacterInfo characterInfo, ChurchCharactersCharacterItem prefab, RectTransform layout, EPartyLocation partyLocation, List<ChurchCharactersCharacterItem> result, System.Action<ChurchCharactersCharacterItem> onButtonClick)
	{
		ChurchCharactersCharacterItem churchCharactersCharacterItem = Object.Instantiate(prefab);
		churchCharactersCharacterItem.gameObject.SetActive(true);
		churchCharactersCharacterItem.SetupScript(layout);
		churchCharactersCharacterItem.SetupCharacter(characterInfo, null, onButtonClick);
		churchCharactersCharacterItem.SetupPartyCharacter(partyLocation);
		result.Add(churchCharactersCharacterItem);
		return churchCharactersCharacterItem;
	}

	private void OnPartyMoved(CharacterInfo characterInfo, EPartyLocation fromLocation, int fromIndex, EPartyLocation toLocation, int toIndex)
	{
		List<ChurchCharactersCharacterItem> fromItems;
		List<ChurchCharactersCharacterItem> toItems;
		RectTransform toLayout;
		// The source column picks the list to search and also the destination list and layout, so
		// a move always crosses to the other column; toLocation only tags the new item.
		switch (fromLocation)
		{
		case EPartyLocation.PARTY:
			fromItems = characterPartyItems;
			toItems = characterReservedItems;
			toLayout = characterReservedLayout;
			break;
		case EPartyLocation.RESERVED:
			fromItems = characterReservedItems;
			toItems = characterPartyItems;
			toLayout = characterPartyLayout;
			break;
		default:
			logger.Error("Unknown from location type " + fromLocation);
			return;
		}
		// Searches backward by reference and stops at the first match, so only one item is removed
		// even if the same CharacterInfo appears twice.
		for (int i = fromItems.Count - 1; i >= 0; i--)
		{
			ChurchCharactersCharacterItem churchCharactersCharacterItem = fromItems[i];
			if (churchCharactersCharacterItem != null && (object)churchCharactersCharacterItem.characterInfo == characterInfo)
			{
				churchCharactersCharacterItem.DestroySelf();
				fromItems.RemoveAt(i);
				break;
			}
		}
		ChurchCharactersCharacterItem movedItem = CreateItem(characterInfo, characterItemTemplate, toLayout, toLocation, toItems, OnPressCharacterItem);
		if (movedItem != null)
		{
			// Places the new item one past toIndex among the layout's children; for example,
			// toIndex 0 gives sibling index 1.
			movedItem.transform.SetSiblingIndex(toIndex + 1);
		}
	}

	private void OnPressCharacterItem(ChurchCharactersCharacterItem item)
	{
		item.Select();
		int characterIdx;
		EPartyLocation destLocation;
		// The lookup uses the base id and the item's current column and supplies the destination.
		// When nothing matches, the press only selects. The item lists are not touched here; they
		// change only in OnPartyMoved.
		bool found = internalParty.GetCharacterIdxByBaseId(item.characterInfo.baseId, item.characterLocation, out characterIdx, out destLocation);
		if (found)
		{
			internalParty.MoveCharacter(characterIdx, destLocation);
		}
	}

	public void OnPressCloseButton()
	{
		// Only a true result from MoveGroup triggers a save; the window hides either way, which
		// runs OnHide and clears both columns.
		bool moved = GamerController.gamer.partyInfo.MoveGroup(internalParty.party, internalParty.reserved);
		if (moved)
		{
			GamerController.gamer.Save(ELoadInfoMask.PARTY, -1);
		}
		HideWindow();
	}
}
