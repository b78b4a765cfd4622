/*
 * Runs a teleport map event. On activation it picks a random tile matching fixed type and status
 * filters as the destination, or shows a broken teleport when no such tile is found. The window
 * buttons lead to the use, leave or broken handlers, which set isVisited and then call Deactivate;
 * OnDeactivate reads that flag to decide whether the source tile becomes VISITED. Using the
 * teleport hands two coroutines to RogueLikeController.Teleport: one plays the source tile's
 * effects, and the other marks and animates the destination.
 */
using System;
using System.Collections;
using UnityEngine;

public class TeleportRogueLikeMapEvent : AbstractRogueLikeMapEvent
{
	[SerializeField]
	private GameObject iconPrefabDestroyed;

	/// <summary>
	/// Filters for GetRandomTile: a destination must have type NONE and status UNAVAILABLE.
	/// </summary>
	private static readonly ERogueLikeTileType[] RANDOM_TYPES = new ERogueLikeTileType[]
	{
		ERogueLikeTileType.NONE
	};

	private static readonly ERogueLikeTileStatus[] RANDOM_STATUSES = new ERogueLikeTileStatus[]
	{
		ERogueLikeTileStatus.UNAVAILABLE
	};

	/// <summary>
	/// Only the coordinates are kept. The tile is fetched again by position when the teleport is
	/// used.
	/// </summary>
	private Vector2i destTilePos;

	/// <summary>
	/// Read by OnDeactivate. When true, after using the teleport or closing a broken one, the tile
	/// is marked VISITED; when false, after leaving, the tile keeps its status.
	/// </summary>
	private bool isVisited;

	protected override bool OnSetupState(RogueLikeTile tile)
	{
		return true;
	}

	protected override bool OnActivate()
	{
		RogueLikeTile randomTile = RogueLikeController.GetRandomTile(TeleportRogueLikeMapEvent.RANDOM_TYPES, TeleportRogueLikeMapEvent.RANDOM_STATUSES);
		bool result;
		// A null tile means no destination exists, so the event shows the broken variant with a
		// single leave button.
		if (randomTile != null)
		{
			base.SetLocalizedTitle("RogueLikeEvents/Teleport/Normal/Name");
			this.ChangeIcon(this.iconPrefab);
			this.destTilePos = new Vector2i(randomTile.x, randomTile.y);
			this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, delegate(CommonEventButton x)
			{
				x.SetupLocalizedText("Glossary/Action/Touch", new string[0]);
			}, new Action<CommonEventButton>(this.OnUseTeleport));
			this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, false, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, delegate(CommonEventButton x)
			{
				x.SetupLocalizedText("Glossary/Action/Leave", new string[0]);
			}, new Action<CommonEventButton>(this.OnLeaveTeleport));
		}
		else
		{
			base.SetLocalizedTitle("RogueLikeEvents/Teleport/Broken/Name");
			this.ChangeIcon(this.iconPrefabDestroyed);
			this.window.AddButton<CommonEventButton>(ERogueLikeEventStatePosition.BOTTOM, true, GlobalAssetsController.RogueLikeEventButtonWithTextPrefab, delegate(CommonEventButton x)
			{
				x.SetupLocalizedText("Glossary/Action/Leave", new string[0]);
			}, new Action<CommonEventButton>(this.OnBrokenTeleport));
		}
		result = true;
		return result;
	}

	protected override ELoadInfoMask OnDeactivate()
	{
		ELoadInfoMask eloadInfoMask = (ELoadInfoMask)0;
		RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
		eloadInfoMask |= ELoadInfoMask.LOCATION;
		if (this.isVisited)
		{
			eloadInfoMask |= base.tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
		}
		return eloadInfoMask;
	}

	private void OnUseTeleport(CommonEventButton button)
	{
		this.isVisited = true;
		this.Deactivate();
		// The tile may be null here; AfterTeleportCoroutine skips the state change in that case.
		RogueLikeTile tile = RogueLikeController.GetTile(this.destTilePos.x, this.destTilePos.y);
		RogueLikeController.Teleport(tile, this.BeforeTeleportCoroutine(base.tile), this.AfterTeleportCoroutine(tile));
	}

	private IEnumerator BeforeTeleportCoroutine(RogueLikeTile tile)
	{
		yield return RogueLikeController.BeforeTeleportCoroutine(tile, ERogueLikeVfxPosition.TILE_CENTER, BuiltinSettingsController.RogueLikeEventTeleportBeforeActivationVfxId, BuiltinSettingsController.RogueLikeEventTeleportBeforeActivationDelay01, BuiltinSettingsController.RogueLikeEventTeleportBeforeActivationSoundId);
		yield break;
	}

	private IEnumerator AfterTeleportCoroutine(RogueLikeTile tile)
	{
		if (tile != null)
		{
			// Marks the destination as a visited, neighbour-marked teleport before its arrival
			// effects play.
			tile.ChangeState(ERogueLikeTileType.TELEPORT, ERogueLikeTileStatus.VISITED, ERogueLikeTileMark.NEIGHBOUR);
		}
		yield return RogueLikeController.AfterTeleportCoroutine(tile, ERogueLikeVfxPosition.TILE_CENTER, BuiltinSettingsController.RogueLikeEventTeleportAfterActivationVfxId, BuiltinSettingsController.RogueLikeEventTeleportAfterActivationDelay01, BuiltinSettingsController.RogueLikeEventTeleportAfterActivationSoundId);
		yield break;
	}

	private void OnLeaveTeleport(CommonEventButton button)
	{
		this.isVisited = false;
		this.Deactivate();
	}

	private void OnBrokenTeleport(CommonEventButton button)
	{
		this.isVisited = true;
		this.Deactivate();
	}
}
