/*
 * Ability base that, while selected, collects targets from the tile under the rogue-like cursor
 * and highlights them. The old highlight is cleared when the hover moves or the ability is not
 * selected. It subscribes to a static hover event when constructed and unsubscribes on dispose and
 * in the finalizer.
 */
using UnityEngine;

public abstract class AbstractSelectRogueLikeAbility : AbstractRogueLikeAbility
{
	private RogueLikeTile targetingTile;

	public AbstractSelectRogueLikeAbility(CharacterInfo characterInfo, RogueLikeAbilityEntity entity)
		: base(characterInfo, entity)
	{
		RogueLikeController.onRogueLikeCursorHover += OnRogueLikeCursorHover;
	}

	~AbstractSelectRogueLikeAbility()
	{
		RogueLikeController.onRogueLikeCursorHover -= OnRogueLikeCursorHover;
	}

	protected override void OnDispose()
	{
		base.OnDispose();
		// A null hover clears any highlighted targets in both the selected and unselected
		// branches, before the handler is detached.
		OnRogueLikeCursorHover(null);
		RogueLikeController.onRogueLikeCursorHover -= OnRogueLikeCursorHover;
	}

	private void OnRogueLikeCursorHover(RogueLikeTile tile)
	{
		if (isSelected)
		{
			// Hovering the same tile again skips clearing and collects into the existing list.
			if (targetingTile != null && targetingTile != tile)
			{
				ClearTargetingList();
			}
			if (tile != null)
			{
				CollectTargets(tile, ref targetingList);
				RogueLikeController.Targeting.Select(targetingList, true);
			}
			targetingTile = tile;
		}
		else
		{
			ClearTargetingList();
			targetingTile = null;
		}
	}

	protected override void ClearTargetingList()
	{
		if (targetingList.Count > 0)
		{
			RogueLikeController.Targeting.Deselect(targetingList);
		}
		base.ClearTargetingList();
	}
}
