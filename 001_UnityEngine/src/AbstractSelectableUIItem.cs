/*
 * Keeps a static registry of items sorted into groups by an object key, so that selecting one item
 * turns every other item in the same group off. Each instance adds itself to the registry in Awake
 * and removes itself in OnDestroy. An item whose group is null is never registered. StaticSelect
 * walks the group's list and calls OnSelected(true) on the chosen item and OnSelected(false) on
 * the rest. Passing a null item turns every member off. By default OnSelected shows or hides the
 * serialized GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractSelectableUIItem : AbstractUIItem
{
    /// <summary>
    /// All subclasses and instances share this registry, keyed by the group objects' own equality.
    /// A group's list is created on its first registration and stays in the dictionary even after
    /// it becomes empty.
    /// </summary>
    private static readonly Dictionary<object, List<AbstractSelectableUIItem>> selectables = new Dictionary<object, List<AbstractSelectableUIItem>>();

	[SerializeField]
	private List<GameObject> selectableObjects;

	public abstract object group { get; }

	protected override void Awake()
	{
		base.Awake();
		// group is read here, so a subclass must already return its group during Awake. If it
		// returns null, the item is not registered.
		Register();
	}

	protected override void OnDestroy()
	{
		// Removing the item first means later selections in its group no longer call into this
		// destroyed object.
		Unregister();
		base.OnDestroy();
	}

	public static void StaticRegister(AbstractSelectableUIItem selectable)
	{
		if (selectable != null && selectable.group != null)
		{
			List<AbstractSelectableUIItem> value = null;
			if (!selectables.TryGetValue(selectable.group, out value))
			{
				value = new List<AbstractSelectableUIItem>();
				selectables.Add(selectable.group, value);
			}
			// The Contains check means registering the same item twice leaves only one entry.
			if (!value.Contains(selectable))
			{
				value.Add(selectable);
			}
		}
	}

	public static void StaticUnregister(AbstractSelectableUIItem selectable)
	{
		if (selectable != null && selectable.group != null)
		{
			List<AbstractSelectableUIItem> value = null;
			if (selectables.TryGetValue(selectable.group, out value) && value.Contains(selectable))
			{
				value.Remove(selectable);
			}
		}
	}

	public static void StaticSelect(AbstractSelectableUIItem selectable)
	{
		if (selectable != null && selectable.group != null)
		{
			StaticSelect(selectable.group, selectable);
		}
	}

	public static void StaticSelect(object group, AbstractSelectableUIItem selectable)
	{
		// Nothing happens for a group that has no list. Example: if the group holds A, B and C and
		// B is selected, A gets false, B gets true and C gets false.
		if (selectables.TryGetValue(group, out List<AbstractSelectableUIItem> value))
		{
			for (int i = 0; i < value.Count; i++)
			{
				AbstractSelectableUIItem abstractSelectableUIItem = value[i];
				// Destroyed Unity objects compare equal to null, so they are skipped rather than
				// called.
				if (abstractSelectableUIItem != null)
				{
					bool selected = abstractSelectableUIItem == selectable;
					abstractSelectableUIItem.OnSelected(selected);
				}
			}
		}
	}

	public static void StaticDeselect(object group)
	{
		// A null selectable matches no entry, so every member of the group receives
		// OnSelected(false).
		StaticSelect(group, null);
	}

	public void Register()
	{
		StaticRegister(this);
	}

	public void Unregister()
	{
		StaticUnregister(this);
	}

	public virtual void Select()
	{
		StaticSelect(this);
	}

	public virtual void Deselect()
	{
		StaticDeselect(group);
	}

	protected virtual void OnSelected(bool value)
	{
		// The selected state is applied directly as the active flag, so true shows every listed
		// object and false hides them.
		for (int i = 0; i < selectableObjects.Count; i++)
		{
			GameObject gameObject = selectableObjects[i];
			if (gameObject != null)
			{
				gameObject.SetActive(value);
			}
		}
	}
}
