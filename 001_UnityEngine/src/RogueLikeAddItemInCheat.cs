/*
 * Shows every item loaded from GameDictionaries as a paged list and adds the clicked item to the
 * inventory location given at construction. OnDraw renders one page of buttons, stores the click
 * in lastSelectedItem and returns true to signal that Run should follow. Run adds the item and
 * saves the inventory. lastSelectedItem is cleared at the start of each OnDraw, so Run acts only
 * on a click from the most recent draw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeAddItemInCheat: ICheat
{
	private readonly static Log4Unity logger = Log4Unity.GetLogger<RogueLikeAddItemInCheat>();

	private readonly List<BaseItemEntity> itemsList = new List<BaseItemEntity>();
	private EInventoryLocation location;

	private int curIndex = 0;
	private const int ITEMS_LIST_MAX = 20;

	private BaseItemEntity lastSelectedItem = null;

	public RogueLikeAddItemInCheat(EInventoryLocation location)
	{
		this.location = location;
		GameDictionaries.LoadItemEntities(itemsList);
	}

	public string name
	{
		get
		{
			return "Add Item in " + this.location;
		}
	}

	public EGlobalStateType typesMask
	{
		get
		{
			return EGlobalStateType.GARAGE|EGlobalStateType.ROGUE_LIKE_EVENT|EGlobalStateType.ROGUE_LIKE_LOCATION;
		}
	}

	public bool isCustomDraw
	{
		get
		{
			return true;
		}
	}

	public bool OnDraw(Rect rect, out float height)
	{
		bool needRun = false;
		height = 0f;
		
		lastSelectedItem = null;
		// This is the highest page index, not a page count: 45 items at 20 per page give 2, so
		// pages 0 to 2 exist; exactly 40 items also give 2, and page 2 is then empty.
		int itemsMax = itemsList.Count / ITEMS_LIST_MAX;

		UnityEngine.GUI.Label(rect, name + "(" + curIndex + "/" + itemsMax + ")");
		height += rect.height;
		rect.y += rect.height;
		
		for (int i = curIndex * ITEMS_LIST_MAX; i < curIndex * ITEMS_LIST_MAX + ITEMS_LIST_MAX; i++)
		{
			if (i < itemsList.Count)
			{
				if (UnityEngine.GUI.Button(rect, itemsList[i].GameDesignName))
				{
					lastSelectedItem = itemsList[i];
					needRun = true;
				}

				height += rect.height;
				rect.y += rect.height;
			}
		}

		Rect rectBack = rect;
		rectBack.width /= 2;
		Rect rectNext = rectBack;
		rectNext.x += rectNext.width;

		rect.y += rect.height;

		if (UnityEngine.GUI.Button(rectBack, "<<<"))
		{
			// Paging wraps in both directions between page 0 and itemsMax.
			if (curIndex > 0)
				curIndex--;
			else
				curIndex = itemsMax;
		}

		if (UnityEngine.GUI.Button(rectNext, ">>>"))
		{
			if (curIndex < itemsMax)
				curIndex++;
			else
				curIndex = 0;
		}
		
		return needRun;
	}

	public void Run(Character character)
	{
		if (lastSelectedItem == null)
			return;
        
		// Stackable items are added ten at a time, all others singly.
		var count = GameDictionaries.isStackableItem(lastSelectedItem.Id) ? (uint)10 : 1;
		var result = GamerController.gamer.inventoryInfo.AddItem(lastSelectedItem.Id, count, location);
	    if (result)
	    {
	        GamerController.gamer.Save(ELoadInfoMask.INVENTORY, -1);
	        logger.Debug($"[AddItemInCargoCheat] {lastSelectedItem.GameDesignName} added in {location}");
	    }
	    else
	        logger.Error($"[AddItemInCargoCheat] can't add {lastSelectedItem.GameDesignName} in {location}");

	}

}
