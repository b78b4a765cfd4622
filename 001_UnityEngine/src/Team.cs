/*
 * Holds one battle side: its member characters, its placeholders, a list of items and a
 * TeamTactics object made with it. Members and placeholders are added without duplicates, while
 * items are appended even when repeated. Select stores the current member and notifies
 * onMemberChanged; OnSelected and OnDeselected then forward to that member. Placeholder look-ups
 * return the first empty match or a random one, or null.
 */
using System;
using System.Collections.Generic;

// One side of the battle: its members, places, shared items and tactics, and the member whose turn it is.
public class Team
{
	public Action<Character> onMemberChanged;

	public Team(ETeamType teamType)
	{
		this.teamType = teamType;
		members = new List<Character>();
		placeholders = new List<CharacterPlaceholder>();
		items = new List<Item>();
		Tactics = new TeamTactics(this);
	}

	public ETeamType teamType { get; private set; }
	public List<Character> members { get; private set; }
	public List<CharacterPlaceholder> placeholders { get; private set; }
	public List<Item> items { get; private set; }
	public TeamTactics Tactics { get; private set; }
	public Character selected { get; private set; }
	public bool isFlee { get; private set; }

	/// <summary>
	/// Counts only non-null living members, so it can be lower than members.Count.
	/// </summary>
	public int aliveCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < members.Count; i++)
			{
				if (members[i] != null && members[i].isAlive)
				{
					count++;
				}
			}
			return count;
		}
	}

	#region Members
	public void AddCharacter(Character character)
	{
		if (character != null && !members.Contains(character))
		{
			members.Add(character);
		}
	}

	public void RemoveCharacter(Character character)
	{
		members.Remove(character);
	}

	public bool ContainsCharacter(Character character)
	{
		return character != null && members.Contains(character);
	}

	public void Select(Character character)
	{
		// Null is accepted; it clears the selection and is still passed to onMemberChanged.
		selected = character;
		if (onMemberChanged != null)
		{
			onMemberChanged(character);
		}
	}

	public void OnSelected()
	{
		if (selected != null)
		{
			selected.OnSelected();
		}
	}

	public void OnDeselected()
	{
		if (selected != null)
		{
			selected.OnDeselected();
		}
	}

	public void Flee()
	{
		// Only sets the flag; the members and placeholders stay as they are.
		isFlee = true;
	}
	#endregion

	#region Placeholders
	public void AddPlaceholder(CharacterPlaceholder placeholder)
	{
		if (placeholder != null && !placeholders.Contains(placeholder))
		{
			placeholders.Add(placeholder);
		}
	}

	public void RemovePlaceholder(CharacterPlaceholder placeholder)
	{
		placeholders.Remove(placeholder);
	}

	public CharacterPlaceholder GetEmptyPlaceholder(ECharacterPlaceholderType placeholderType)
	{
		return GetEmptyPlaceholder(type => type == placeholderType);
	}

	public CharacterPlaceholder GetEmptyPlaceholder(Func<ECharacterPlaceholderType, bool> condition)
	{
		// Scans in list order and returns the first empty placeholder whose type passes the
		// condition, or null when none does.
		for (int i = 0; i < placeholders.Count; i++)
		{
			if (condition(placeholders[i].placeholderType) && placeholders[i].IsEmpty())
			{
				return placeholders[i];
			}
		}
		return null;
	}

	public CharacterPlaceholder GetRandomEmptyPlaceholder()
	{
		// Only empty placeholders of a major type are candidates; null is returned when there are
		// none.
		var empty = placeholders.FindAll(p => p.placeholderType.IsMajor() && p.IsEmpty());
		return empty.Count > 0 ? empty[Randomx.Range(0, empty.Count)] : null;
	}
	#endregion

	#region Items
	public void AddItem(Item item)
	{
		if (item != null)
		{
			items.Add(item);
		}
	}

	public Item GetItemByIndex(int index)
	{
		// Out-of-range indices, including negative ones, give null instead of throwing.
		return index >= 0 && index < items.Count ? items[index] : null;
	}
	#endregion
}
