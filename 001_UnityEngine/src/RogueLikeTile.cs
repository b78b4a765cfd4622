/*
 * Represents one cell of a rogue-like map. It keeps the tile's info record, spawns the child
 * visuals (availability marker, mark, props and event) and keeps them in step with the tile's
 * type, status and mark flags. ChangeState is the shared path for state changes: it re-registers
 * typed tiles with RogueLikeController, recomputes visuals through CalculateVisual and
 * UpdateCustomVisual, and returns an ELoadInfoMask that tells the caller what to save. Opening a
 * tile first blends this tile and then its unavailable neighbours toward their new look, and only
 * after that commits the new status and marks inside a save. LateUpdate overrides the computed
 * visuals while the controller's fog-of-war cheat is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeTile : AbstractRogueLikeTile
{
	/// <summary>
	/// Source of every state property below. ChangeState, AddMark and RemoveMark write into it in
	/// place, so the record always reflects the last committed state.
	/// </summary>
	public RogueLikeTileInfo info;

	private RogueLikeTileAvailable tileAvailable;

	private RogueLikeTileCloud tileCloud;

	private RogueLikeTileMark tileMark;

	private RogueLikeTileProps tileProps;

	private RogueLikeTileEvent tileEvent;

	/// <summary>
	/// Last value seen of RogueLikeController.CheatDisableFogOfWar; LateUpdate compares against it
	/// each frame to detect a toggle.
	/// </summary>
	private bool cheatDisableFogOfWar;

	/// <summary>
	/// Set when the cheat flag toggles, so LateUpdate redraws the normal visuals exactly once after
	/// the cheat is switched off.
	/// </summary>
	private bool cheatDisableFogOfWarDirty;

	/// <summary>
	/// Total seconds of the open animation: the first half blends this tile, the second half blends
	/// its neighbours.
	/// </summary>
	private const float TASK_OPEN_DURATION = 0.5f;

	/// <summary>
	/// Seconds the denied colour flash takes to fade back to white.
	/// </summary>
	private const float TASK_DENIED_DURATION = 0.25f;

	protected override int sortingOrder
	{
		get
		{
			return 1;
		}
	}

	protected override bool flipAvailable
	{
		get
		{
			return false;
		}
	}

	public int x
	{
		get
		{
			return info.x;
		}
	}

	public int y
	{
		get
		{
			return info.y;
		}
	}

	public ERogueLikeTileType type
	{
		get
		{
			return info.type;
		}
	}

	public ERogueLikeTileStatus status
	{
		get
		{
			return info.status;
		}
	}

	public ERogueLikeTileMark mark
	{
		get
		{
			return info.mark;
		}
	}

	public int actRoomId
	{
		get
		{
			return info.actRoomId;
		}
	}

	/// <summary>
	/// True from the start of an Open, Use or Denied coroutine until after its callback has run.
	/// </summary>
	public bool isTaskProgress { get; private set; }

	public Vector3 placeholderOffset
	{
		get
		{
			// Zero when no event object has been spawned, for example on a NONE tile or when its
			// prefab was missing.
			return (tileEvent == null) ? Vector3.zero : tileEvent.placeholderOffset;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Paired with the Unregister call in OnDestroy so the GUI controller keeps no callback to
		// a destroyed tile.
		GlobalLegacyGUIController.Register(OnLegacyGUI);
	}

	/// <summary>
	/// Expects to be called once right after instantiation. ChangeState receives the values already
	/// in info, so no comparison differs: it only refreshes visuals, fires no change notification
	/// and spawns no event, which means AddTileEvent must be called separately.
	/// </summary>
	public void SetupScript(Transform parentTransform, RogueLikeTileInfo info, Vector3 worldPosition)
	{
		this.info = info;
		// For example x 3, y 5 and type CAMP give the object name "Tile_3_5_CAMP".
		base.name = "Tile_" + info.x + "_" + info.y + "_" + info.type;
		// The parent is set first; the world position and rotation are then assigned explicitly,
		// so the stays-in-world flag only affects scale.
		base.transform.SetParent(parentTransform, true);
		base.transform.position = worldPosition;
		base.transform.eulerAngles = Vector3.zero;
		ChangeState(info.type, info.status, info.mark);
		RegisterTile();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Runs while info.type still holds the type the tile was registered under, so the
		// controller removes the matching entry.
		UnregisterTile();
		GlobalLegacyGUIController.Unregister(OnLegacyGUI);
	}

	/// <summary>
	/// Only CAMP, QUEST, BOSS and SHOP tiles are registered with the controller; every other type
	/// returns false without contacting it. CAMP tiles also subscribe to the turn-done event so
	/// their penalty can count down.
	/// </summary>
	private bool RegisterTile()
	{
		switch (info.type)
		{
		case ERogueLikeTileType.CAMP:
			RogueLikeController.onRogueLikeMapTurnDone += OnRogueLikeMapTurnDone;
			return RogueLikeController.RegisterTile(info.type, this);
		case ERogueLikeTileType.QUEST:
		case ERogueLikeTileType.BOSS:
		case ERogueLikeTileType.SHOP:
			return RogueLikeController.RegisterTile(info.type, this);
		default:
			return false;
		}
	}

	/// <summary>
	/// Mirrors RegisterTile and must run while info.type is still the registered type. This is why
	/// ChangeState calls it before overwriting the type.
	/// </summary>
	private bool UnregisterTile()
	{
		switch (info.type)
		{
		case ERogueLikeTileType.CAMP:
			RogueLikeController.onRogueLikeMapTurnDone -= OnRogueLikeMapTurnDone;
			return RogueLikeController.UnregisterTile(info.type, this);
		case ERogueLikeTileType.QUEST:
		case ERogueLikeTileType.BOSS:
		case ERogueLikeTileType.SHOP:
			return RogueLikeController.UnregisterTile(info.type, this);
		default:
			return false;
		}
	}

	private void OnLegacyGUI()
	{
	}

	private void CalculateDebugTypeName(out string str)
	{
		string text = type.ToString();
		switch (type)
		{
		case ERogueLikeTileType.BATTLE:
		case ERogueLikeTileType.BOSS:
			text = text + " " + info.actRoomId;
			break;
		case ERogueLikeTileType.TRAP:
			text = text + " " + info.trap.trapId;
			break;
		case ERogueLikeTileType.ALTAR:
			text = text + " " + info.altar.altarId;
			break;
		case ERogueLikeTileType.FOUNTAIN:
			text = text + " " + info.fountain.fountainId;
			break;
		case ERogueLikeTileType.RANDOM_EVENT:
			text = text + " " + info.randomEvent.randomEventId;
			break;
		case ERogueLikeTileType.CHEST:
			if (info.chest.isLocked)
			{
				text += " (LOCKED)";
			}
			break;
		}
		str = text;
	}

	private void CalculateDebugStatusName(out string str, out Color color)
	{
		str = status.ToString();
		switch (status)
		{
		case ERogueLikeTileStatus.AVAILABLE:
			color = Color.yellow;
			break;
		case ERogueLikeTileStatus.OPENED:
			color = Color.green;
			break;
		case ERogueLikeTileStatus.RESTRICTED:
			color = Color.red;
			break;
		default:
			color = Color.white;
			break;
		}
	}

	private void CalculateDebugMarkName(out string str, out Color color)
	{
		str = mark.ToFlagsString();
		if (mark.Has(ERogueLikeTileMark.BLOCKED))
		{
			color = Color.red;
		}
		else if (mark.Has(ERogueLikeTileMark.BORDER))
		{
			color = Color.yellow;
		}
		else if (mark.Has(ERogueLikeTileMark.NEIGHBOUR))
		{
			color = Color.green;
		}
		else
		{
			color = Color.white;
		}
	}

	/// <summary>
	/// Tiles whose status is outside the four listed flags, and blocked tiles, are still selected
	/// but flagged as not interactable.
	/// </summary>
	public void OnHoverEnter()
	{
		// No selection at all while the controller disallows interaction.
		if (!RogueLikeController.CanInteract(true))
		{
			return;
		}
		bool interactable = CheckStatus(ERogueLikeTileStatus.RESTRICTED | ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED | ERogueLikeTileStatus.VISITED) && !mark.Has(ERogueLikeTileMark.BLOCKED);
		RogueLikeController.Targeting.Select(this, interactable);
	}

	public void OnHoverExit()
	{
		RogueLikeController.Targeting.Deselect(this);
	}

	/// <summary>
	/// Each child is created only when its field is null, so calling this again does not create
	/// duplicates.
	/// </summary>
	public void AddTileAdditionals()
	{
		if (tileAvailable == null)
		{
			tileAvailable = UnityEngine.Object.Instantiate<RogueLikeTileAvailable>(GlobalAssetsController.RogueLikeAvailablePrefab);
			if (tileAvailable != null)
			{
				// Zero local position and rotation place the child on the tile's origin whatever
				// the prefab was saved with.
				tileAvailable.transform.SetParent(base.transform, true);
				tileAvailable.transform.localPosition = Vector3.zero;
				tileAvailable.transform.eulerAngles = Vector3.zero;
			}
		}
		if (tileMark == null)
		{
			tileMark = UnityEngine.Object.Instantiate<RogueLikeTileMark>(GlobalAssetsController.RogueLikeMarkPrefab);
			if (tileMark != null)
			{
				tileMark.transform.SetParent(base.transform, true);
				tileMark.transform.localPosition = Vector3.zero;
				tileMark.transform.eulerAngles = Vector3.zero;
				tileMark.SetupOwner(this);
			}
		}
	}

	/// <summary>
	/// Takes over newProps and destroys the previous props object first. Passing null only removes
	/// the old props.
	/// </summary>
	public void AddTileProps(RogueLikeTileProps newProps)
	{
		if (tileProps != null)
		{
			UnityEngine.Object.Destroy(tileProps.gameObject);
			tileProps = null;
		}
		tileProps = newProps;
		if (tileProps != null)
		{
			tileProps.transform.SetParent(base.transform, true);
			tileProps.transform.localPosition = Vector3.zero;
			tileProps.transform.eulerAngles = Vector3.zero;
			tileProps.SetupOwner(this);
		}
	}

	/// <summary>
	/// Replaces any existing event object. NONE tiles end with no event, and a missing asset or
	/// prefab is logged and also leaves tileEvent null. The skin follows the location type of the
	/// given room id.
	/// </summary>
	public void AddTileEvent(int locationRoomId)
	{
		if (tileEvent != null)
		{
			UnityEngine.Object.Destroy(tileEvent.gameObject);
			tileEvent = null;
		}
		if (info.type != ERogueLikeTileType.NONE)
		{
			RogueLikeTileEventAssets tileEventAssetByType = RogueLikeController.GetTileEventAssetByType(type);
			if (tileEventAssetByType != null)
			{
				RogueLikeTileEvent prefab = tileEventAssetByType.prefab;
				if (prefab != null)
				{
					// Location type is resolved before instantiation so the skin can be applied
					// straight after the object is created.
					ELocationType locationTypeByLocationRoomId = GetLocationTypeByLocationRoomId(locationRoomId);
					tileEvent = UnityEngine.Object.Instantiate<RogueLikeTileEvent>(prefab);
					tileEvent.ApplySkin(locationTypeByLocationRoomId);
				}
				else
				{
					logger.Error("SpawnTile: prefab " + TypeOf<RogueLikeTileEvent>.Name + " is null for " + TypeOf<RogueLikeTileEventAssets>.Name + " with type " + info.type);
				}
			}
			else
			{
				logger.Error("SpawnTile: can't find " + TypeOf<RogueLikeTileEventAssets>.Name + " for type " + info.type);
			}
		}
		// Only reached with a non-null tileEvent when a new event was spawned just above, because
		// any older one was cleared at the start.
		if (tileEvent != null)
		{
			tileEvent.transform.SetParent(base.transform, true);
			tileEvent.transform.localPosition = Vector3.zero;
			tileEvent.transform.localRotation = Quaternion.identity;
			tileEvent.SetupOwner(this);
		}
	}

	/// <summary>
	/// Looks up the room, then its tiles entry, and returns that entry's location type. It falls
	/// back to FOREST when either lookup finds nothing.
	/// </summary>
	private ELocationType GetLocationTypeByLocationRoomId(int locationRoomId)
	{
		LocationRoomEntity roomEntity = GameDictionaries.GetEntityById<int, LocationRoomEntity>(locationRoomId);
		if (roomEntity == null)
		{
			return ELocationType.FOREST;
		}
		LocationTilesEntity tilesEntity = GameDictionaries.GetEntityById<int, LocationTilesEntity>(roomEntity.LocationTilesId);
		if (tilesEntity == null)
		{
			return ELocationType.FOREST;
		}
		return tilesEntity.Type;
	}

	/// <summary>
	/// Subscribed only by CAMP tiles. Each finished turn lowers the penalty by one, whatever the
	/// tile type or turn count, and it stops at zero. For example, a penalty of 2 reaches 0 after
	/// two turns and stays there.
	/// </summary>
	private void OnRogueLikeMapTurnDone(ERogueLikeTileType tileType, int turnsDone)
	{
		if (info.camp.turnsPenalty > 0)
		{
			info.camp.turnsPenalty--;
		}
	}

	public override void SetStateGreyscale(bool value)
	{
		base.SetStateGreyscale(value);
		// Props sit on top of the tile, so they follow the same greyscale state.
		if (tileProps != null)
		{
			tileProps.SetStateGreyscale(value);
		}
	}

	private static Sprite CreateSprite(Texture tex)
	{
		return Sprite.Create(tex as Texture2D, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f), 100f, 0u, SpriteMeshType.Tight, Vector2.zero);
	}

	/// <summary>
	/// The order of the type branch matters: unregister under the old type, store the new type,
	/// rebuild the event using actRoomId as the room id, then register under the new type. Visuals
	/// are refreshed even when nothing changed, but the map-changed notification and the ROGUE_LIKE
	/// save flag come only on a real change. It returns 0 when all three values are unchanged.
	/// </summary>
	public ELoadInfoMask ChangeState(ERogueLikeTileType newType, ERogueLikeTileStatus newStatus, ERogueLikeTileMark newMark)
	{
		bool changed = false;
		if (info.type != newType)
		{
			UnregisterTile();
			info.type = newType;
			changed = true;
			AddTileEvent(info.actRoomId);
			RegisterTile();
		}
		if (info.status != newStatus)
		{
			info.status = newStatus;
			changed = true;
			if (newStatus == ERogueLikeTileStatus.VISITED)
			{
				// Reports a completed turn to the controller, using the tile's current type.
				RogueLikeController.OnRogueLikeMapTurnDone(info.type);
			}
		}
		if (info.mark != newMark)
		{
			info.mark = newMark;
			changed = true;
		}
		UpdateVisual();
		if (changed)
		{
			RogueLikeController.OnRogueLikeMapChanged();
		}
		return (!changed) ? ((ELoadInfoMask)0) : ELoadInfoMask.ROGUE_LIKE;
	}

	/// <summary>
	/// Computes flags only from the given status and mark, without changing the tile, so Blend can
	/// get both ends of a transition. The cloud-left and mark checks read the tile's current mark
	/// field rather than inspectMark. Example: a BATTLE tile with status AVAILABLE and mark
	/// NEIGHBOUR gives visible TILE|EVENT and empty visited and greyscale. An UNAVAILABLE tile
	/// without NEIGHBOUR gives visible TILE|CLOUD_RIGHT and greyscale TILE|PROPS.
	/// </summary>
	public void CalculateVisual(ERogueLikeTileStatus inspectStatus, ERogueLikeTileMark inspectMark, out ERogueLikeTilePart visible, out ERogueLikeTilePart visited, out ERogueLikeTilePart greyscale)
	{
		visible = ERogueLikeTilePart.TILE;
		visited = (ERogueLikeTilePart)0;
		greyscale = (ERogueLikeTilePart)0;
		bool tileGreyscale = !inspectMark.Has(ERogueLikeTileMark.NEIGHBOUR);
		if (tileGreyscale)
		{
			greyscale |= ERogueLikeTilePart.TILE;
		}
		bool cloudLeftVisible = CheckStatus(inspectStatus, ERogueLikeTileStatus.RESTRICTED) || (CheckStatus(inspectStatus, ERogueLikeTileStatus.VISITED_FOREVER) && (!mark.Has(ERogueLikeTileMark.NEIGHBOUR) || RogueLikeController.IsBorderTile(info.x, info.y)));
		if (cloudLeftVisible)
		{
			visible |= ERogueLikeTilePart.CLOUD_LEFT;
		}
		bool cloudRightVisible = !inspectMark.Has(ERogueLikeTileMark.NEIGHBOUR);
		if (cloudRightVisible)
		{
			visible |= ERogueLikeTilePart.CLOUD_RIGHT;
		}
		// NONE tiles always show their props; other types show them only when restricted or
		// visited forever.
		bool propsVisible = type == ERogueLikeTileType.NONE || CheckStatus(inspectStatus, ERogueLikeTileStatus.RESTRICTED | ERogueLikeTileStatus.VISITED_FOREVER);
		if (propsVisible)
		{
			visible |= ERogueLikeTilePart.PROPS;
		}
		bool propsGreyscale = !inspectMark.Has(ERogueLikeTileMark.NEIGHBOUR);
		if (propsGreyscale)
		{
			greyscale |= ERogueLikeTilePart.PROPS;
		}
		// The border mark appears only on typed, restricted tiles that carry the BORDER flag.
		bool markVisible = type != ERogueLikeTileType.NONE && CheckStatus(inspectStatus, ERogueLikeTileStatus.RESTRICTED) && mark.Has(ERogueLikeTileMark.BORDER);
		if (markVisible)
		{
			visible |= ERogueLikeTilePart.MARK;
		}
		bool eventVisible = CheckStatus(inspectStatus, ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED | ERogueLikeTileStatus.VISITED);
		if (eventVisible)
		{
			visible |= ERogueLikeTilePart.EVENT;
		}
		bool eventVisited = CheckStatus(inspectStatus, ERogueLikeTileStatus.VISITED);
		if (eventVisited)
		{
			visited |= ERogueLikeTilePart.EVENT;
		}
	}

	/// <summary>
	/// While the cheat is on, every frame forces tile and props to visible and visited, with no
	/// clouds, mark or greyscale. The event is shown for the four listed statuses. When the cheat
	/// turns off, the dirty flag triggers one normal UpdateVisual. The base LateUpdate always runs
	/// last.
	/// </summary>
	protected override void LateUpdate()
	{
		if (cheatDisableFogOfWar != RogueLikeController.CheatDisableFogOfWar)
		{
			cheatDisableFogOfWar = RogueLikeController.CheatDisableFogOfWar;
			cheatDisableFogOfWarDirty = true;
		}
		if (cheatDisableFogOfWar)
		{
			ERogueLikeTilePart visible = ERogueLikeTilePart.TILE | ERogueLikeTilePart.PROPS;
			ERogueLikeTilePart visited = ERogueLikeTilePart.TILE | ERogueLikeTilePart.PROPS;
			ERogueLikeTilePart greyscale = (ERogueLikeTilePart)0;
			bool eventVisible = CheckStatus(status, ERogueLikeTileStatus.RESTRICTED | ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED | ERogueLikeTileStatus.VISITED);
			if (eventVisible)
			{
				visible |= ERogueLikeTilePart.EVENT;
			}
			bool eventVisited = CheckStatus(status, ERogueLikeTileStatus.VISITED);
			if (eventVisited)
			{
				visited |= ERogueLikeTilePart.EVENT;
			}
			UpdateCustomVisual(visible, visited, greyscale);
			cheatDisableFogOfWarDirty = false;
		}
		else if (cheatDisableFogOfWarDirty)
		{
			UpdateVisual();
			cheatDisableFogOfWarDirty = false;
		}
		base.LateUpdate();
	}

	/// <summary>
	/// Shows the tile's committed status and mark; the open animation uses Blend instead to move
	/// between two computed states.
	/// </summary>
	public void UpdateVisual()
	{
		CalculateVisual(status, mark, out ERogueLikeTilePart visible, out ERogueLikeTilePart visited, out ERogueLikeTilePart greyscale);
		UpdateCustomVisual(visible, visited, greyscale);
	}

	/// <summary>
	/// Applies each part's flags to its child. Parts that were never spawned are skipped. Before
	/// its flags are applied, the event is handed info so it can refresh its own content.
	/// </summary>
	private void UpdateCustomVisual(ERogueLikeTilePart visible, ERogueLikeTilePart visited, ERogueLikeTilePart greyscale)
	{
		SetStateVisible(visible.Has(ERogueLikeTilePart.TILE));
		SetStateVisited(visited.Has(ERogueLikeTilePart.TILE));
		SetStateGreyscale(greyscale.Has(ERogueLikeTilePart.TILE));
		if (tileCloud != null)
		{
			tileCloud.SetVisible(visible.Has(ERogueLikeTilePart.CLOUD_LEFT), visible.Has(ERogueLikeTilePart.CLOUD_RIGHT));
		}
		if (tileProps != null)
		{
			tileProps.SetStateVisible(visible.Has(ERogueLikeTilePart.PROPS));
			tileProps.SetStateVisited(visited.Has(ERogueLikeTilePart.PROPS));
			tileProps.SetStateGreyscale(greyscale.Has(ERogueLikeTilePart.PROPS));
		}
		if (tileEvent != null)
		{
			tileEvent.UpdateVisual(info);
			tileEvent.SetStateVisible(visible.Has(ERogueLikeTilePart.EVENT));
			tileEvent.SetStateVisited(visited.Has(ERogueLikeTilePart.EVENT));
			tileEvent.SetStateGreyscale(greyscale.Has(ERogueLikeTilePart.EVENT));
		}
		if (tileMark != null)
		{
			tileMark.SetStateVisible(visible.Has(ERogueLikeTilePart.MARK));
			tileMark.SetStateVisited(visited.Has(ERogueLikeTilePart.MARK));
			tileMark.SetStateGreyscale(greyscale.Has(ERogueLikeTilePart.MARK));
		}
		// BLOCKED takes precedence; otherwise the availability marker is lit only for AVAILABLE or
		// OPENED tiles.
		if (mark.Has(ERogueLikeTileMark.BLOCKED))
		{
			if (tileAvailable != null)
			{
				tileAvailable.SetBlocked();
			}
		}
		else if (tileAvailable != null)
		{
			tileAvailable.SetAvailable(CheckStatus(status, ERogueLikeTileStatus.AVAILABLE | ERogueLikeTileStatus.OPENED));
		}
	}

	public bool CheckType(ERogueLikeTileType mask)
	{
		return CheckType(type, mask);
	}

	/// <summary>
	/// True when the inspected value is among the flags in mask, so one call can test several
	/// types, such as QUEST|BOSS.
	/// </summary>
	public static bool CheckType(ERogueLikeTileType inspect, ERogueLikeTileType mask)
	{
		return mask.Has(inspect);
	}

	public bool CheckStatus(ERogueLikeTileStatus mask)
	{
		return CheckStatus(status, mask);
	}

	/// <summary>
	/// Same flag test for statuses; OnHoverEnter and CalculateVisual use it with combined masks.
	/// </summary>
	public static bool CheckStatus(ERogueLikeTileStatus inspect, ERogueLikeTileStatus mask)
	{
		return mask.Has(inspect);
	}

	public ELoadInfoMask ChangeType(ERogueLikeTileType newState)
	{
		return ChangeState(newState, info.status, info.mark);
	}

	/// <summary>
	/// Stats are counted only when the status really changed and the new status is OPENED or
	/// VISITED. They are keyed by the tile's type, and STATS is then added to the save mask.
	/// </summary>
	public ELoadInfoMask ChangeStatus(ERogueLikeTileStatus newStatus)
	{
		ELoadInfoMask eLoadInfoMask = ChangeState(info.type, newStatus, info.mark);
		if (eLoadInfoMask != 0)
		{
			StatsInfo statsInfo = GamerController.gamer.statsInfo;
			switch (newStatus)
			{
			case ERogueLikeTileStatus.OPENED:
				statsInfo.ROGUE_LIKE_TYPES_OPENED[info.type].Increment();
				eLoadInfoMask |= ELoadInfoMask.STATS;
				break;
			case ERogueLikeTileStatus.VISITED:
				statsInfo.ROGUE_LIKE_TYPES_VISITED[info.type].Increment();
				eLoadInfoMask |= ELoadInfoMask.STATS;
				break;
			}
		}
		return eLoadInfoMask;
	}

	public ELoadInfoMask ChangeMark(ERogueLikeTileMark newMark)
	{
		return ChangeState(info.type, info.status, newMark);
	}

	/// <summary>
	/// Unlike ChangeMark, this bypasses ChangeState: there is no map-changed notification, and it
	/// returns LOCATION even if the flag was already set.
	/// </summary>
	public ELoadInfoMask AddMark(ERogueLikeTileMark mark)
	{
		ELoadInfoMask result = (ELoadInfoMask)0;
		info.AddMark(mark);
		UpdateVisual();
		result |= ELoadInfoMask.LOCATION;
		return result;
	}

	/// <summary>
	/// Same as AddMark but clears the flag, and it also reports LOCATION whether or not the flag
	/// was present.
	/// </summary>
	public ELoadInfoMask RemoveMark(ERogueLikeTileMark mark)
	{
		ELoadInfoMask result = (ELoadInfoMask)0;
		info.RemoveMark(mark);
		UpdateVisual();
		result |= ELoadInfoMask.LOCATION;
		return result;
	}

	/// <summary>
	/// Stores the running coroutine in the caller's variable so the caller can track or stop it.
	/// </summary>
	public void TaskOpen(ref Coroutine coroutine, Action<RogueLikeTile> onEndCallback)
	{
		coroutine = StartCoroutine(OpenCoroutine(TASK_OPEN_DURATION, onEndCallback));
	}

	/// <summary>
	/// Steps: blend this tile toward OPENED with NEIGHBOUR, commit both, then collect unvisited
	/// neighbours and blend them in parallel. Their commits, the fog reveal and the position update
	/// happen in one save, and the callback runs last. Each blend takes half of the duration.
	/// </summary>
	public IEnumerator OpenCoroutine(float duration, Action<RogueLikeTile> onEndCallback)
	{
		isTaskProgress = true;
		// Animates from the pre-commit values; the state itself is only changed afterwards by
		// ChangeStatus and AddMark.
		yield return Blend(status, mark, ERogueLikeTileStatus.OPENED, mark | ERogueLikeTileMark.NEIGHBOUR, duration * 0.5f);
		ChangeStatus(ERogueLikeTileStatus.OPENED);
		AddMark(ERogueLikeTileMark.NEIGHBOUR);
		List<RogueLikeTile> neighbours = new List<RogueLikeTile>();
		List<RogueLikeTile> ns = RogueLikeController.GetNeighbours(x, y, 1);
		for (int i = 0; i < ns.Count; i++)
		{
			RogueLikeTile neighbour = ns[i];
			// Keeps only UNAVAILABLE tiles and drops duplicates the neighbour query may return.
			if (neighbour.status == ERogueLikeTileStatus.UNAVAILABLE && !neighbours.Contains(neighbour))
			{
				neighbours.Add(neighbour);
			}
		}
		CoroutineWrappers wrappers = new CoroutineWrappers();
		for (int j = 0; j < neighbours.Count; j++)
		{
			RogueLikeTile tile = neighbours[j];
			// No frame passes between collection and this line, so every collected neighbour is
			// still UNAVAILABLE here and its target status is AVAILABLE.
			ERogueLikeTileStatus status = tile.CheckStatus(ERogueLikeTileStatus.UNAVAILABLE) ? ERogueLikeTileStatus.AVAILABLE : tile.status;
			ERogueLikeTileMark mark = tile.mark | ERogueLikeTileMark.NEIGHBOUR;
			wrappers.Add(tile.Blend(tile.status, tile.mark, status, mark, duration * 0.5f));
		}
		ParallelGroupCoroutineExecutor ie = new ParallelGroupCoroutineExecutor();
		yield return ie.Execute(this, wrappers);
		ie.Dispose();
		ie = null;
		// Commits the neighbours, reveals fog and stores this tile as the USED position, then
		// saves LOCATION for the current location.
		GamerController.gamer.RunAndSave(ELoadInfoMask.LOCATION, delegate
		{
			RogueLikeFogOfWar.OpenView(base.transform, false);
			for (int k = 0; k < neighbours.Count; k++)
			{
				RogueLikeTile neighbour = neighbours[k];
				// Checked again because the blend frames passed since the neighbours were
				// collected.
				if (neighbour.CheckStatus(ERogueLikeTileStatus.UNAVAILABLE))
				{
					neighbour.ChangeStatus(ERogueLikeTileStatus.AVAILABLE);
				}
				neighbour.AddMark(ERogueLikeTileMark.NEIGHBOUR);
				RogueLikeFogOfWar.OpenView(neighbour.transform, false);
			}
			RogueLikeController.SetPosition(ERogueLikePositionType.USED, x, y);
			RogueLikeFogOfWar.Apply();
		}, RogueLikeController.LocationId);
		if (onEndCallback != null)
		{
			onEndCallback(this);
		}
		isTaskProgress = false;
	}

	/// <summary>
	/// Computes the visual flags at both ends and animates only the channels that differ, leaving
	/// the tile's actual state untouched. The state objects are unlocked for the animation and
	/// relocked in reverse order afterwards. When nothing differs, it ends without waiting a frame.
	/// </summary>
	private IEnumerator Blend(ERogueLikeTileStatus fromStatus, ERogueLikeTileMark fromMark, ERogueLikeTileStatus toStatus, ERogueLikeTileMark toMark, float duration)
	{
		CalculateVisual(fromStatus, fromMark, out var curVisible, out var curVisited, out var curGreyscale);
		CalculateVisual(toStatus, toMark, out var nextVisible, out var nextVisited, out var nextGreyscale);
		if (GetBlendValues(curVisible, nextVisible, curVisited, nextVisited, curGreyscale, nextGreyscale, out Dictionary<ERogueLikeTilePart, Vector2> blendVisible, out Dictionary<ERogueLikeTilePart, Vector2> blendVisited, out Dictionary<ERogueLikeTilePart, Vector2> blendGreyscale))
		{
			SetBlend(this, true);
			SetBlend(tileProps, true);
			SetBlend(tileEvent, true);
			SetBlend(tileMark, true);
			CoroutineWrappers wrappers = new CoroutineWrappers();
			ExtractBlendCoroutines(this, ERogueLikeTilePart.TILE, duration, blendVisible, blendVisited, blendGreyscale, wrappers);
			ExtractBlendCoroutines(tileProps, ERogueLikeTilePart.PROPS, duration, blendVisible, blendVisited, blendGreyscale, wrappers);
			ExtractBlendCoroutines(tileEvent, ERogueLikeTilePart.EVENT, duration, blendVisible, blendVisited, blendGreyscale, wrappers);
			ExtractBlendCoroutines(tileMark, ERogueLikeTilePart.MARK, duration, blendVisible, blendVisited, blendGreyscale, wrappers);
			ParallelGroupCoroutineExecutor ie = new ParallelGroupCoroutineExecutor();
			yield return ie.Execute(this, wrappers);
			ie.Dispose();
			ie = null;
			SetBlend(tileMark, false);
			SetBlend(tileEvent, false);
			SetBlend(tileProps, false);
			SetBlend(this, false);
		}
	}

	/// <summary>
	/// Null parts are skipped, because props, event or mark may not exist. The three state objects
	/// stop being constant while value is true.
	/// </summary>
	private static void SetBlend(AbstractRogueLikeTile tile, bool value)
	{
		if (tile != null)
		{
			tile.stateGreyscale.isConstant = !value;
			tile.stateVisited.isConstant = !value;
			tile.stateVisible.isConstant = !value;
		}
	}

	/// <summary>
	/// Adds one float coroutine per channel that differs for this part, running from the recorded
	/// start value to the end value over duration.
	/// </summary>
	private static void ExtractBlendCoroutines(AbstractRogueLikeTile tile, ERogueLikeTilePart part, float duration, Dictionary<ERogueLikeTilePart, Vector2> blendVisible, Dictionary<ERogueLikeTilePart, Vector2> blendVisited, Dictionary<ERogueLikeTilePart, Vector2> blendGreyscale, CoroutineWrappers result)
	{
		if (tile != null)
		{
			if (blendVisible.ContainsKey(part))
			{
				Vector2 visibleBlend = blendVisible[part];
				result.Add(tile.FloatCoroutine(tile.stateVisible, visibleBlend.x, visibleBlend.y, duration));
			}
			if (blendVisited.ContainsKey(part))
			{
				Vector2 visitedBlend = blendVisited[part];
				result.Add(tile.FloatCoroutine(tile.stateVisited, visitedBlend.x, visitedBlend.y, duration));
			}
			if (blendGreyscale.ContainsKey(part))
			{
				Vector2 greyscaleBlend = blendGreyscale[part];
				result.Add(tile.FloatCoroutine(tile.stateGreyscale, greyscaleBlend.x, greyscaleBlend.y, duration));
			}
		}
	}

	/// <summary>
	/// For each part in PARTS_ARRAY, any channel whose membership changes is recorded as start and
	/// end values of 0 or 1. For example, PROPS leaving greyscale gives (1, 0). It returns false
	/// when no part changes in any channel.
	/// </summary>
	private bool GetBlendValues(ERogueLikeTilePart fromVisible, ERogueLikeTilePart toVisible, ERogueLikeTilePart fromVisited, ERogueLikeTilePart toVisited, ERogueLikeTilePart fromGreyscale, ERogueLikeTilePart toGreyscale, out Dictionary<ERogueLikeTilePart, Vector2> resultVisible, out Dictionary<ERogueLikeTilePart, Vector2> resultVisited, out Dictionary<ERogueLikeTilePart, Vector2> resultGreyscale)
	{
		resultVisible = new Dictionary<ERogueLikeTilePart, Vector2>();
		resultVisited = new Dictionary<ERogueLikeTilePart, Vector2>();
		resultGreyscale = new Dictionary<ERogueLikeTilePart, Vector2>();
		for (int i = 0; i < Constants.Tiles.PARTS_ARRAY.Length; i++)
		{
			ERogueLikeTilePart part = Constants.Tiles.PARTS_ARRAY[i];
			bool wasVisible = fromVisible.Has(part);
			bool isVisible = toVisible.Has(part);
			if (wasVisible != isVisible)
			{
				float visibleFrom = wasVisible ? 1 : 0;
				float visibleTo = isVisible ? 1 : 0;
				resultVisible.Add(part, new Vector2(visibleFrom, visibleTo));
			}
			bool wasVisited = fromVisited.Has(part);
			bool isVisited = toVisited.Has(part);
			if (wasVisited != isVisited)
			{
				float visitedFrom = wasVisited ? 1 : 0;
				float visitedTo = isVisited ? 1 : 0;
				resultVisited.Add(part, new Vector2(visitedFrom, visitedTo));
			}
			bool wasGreyscale = fromGreyscale.Has(part);
			bool isGreyscale = toGreyscale.Has(part);
			if (wasGreyscale != isGreyscale)
			{
				float greyscaleFrom = wasGreyscale ? 1 : 0;
				float greyscaleTo = isGreyscale ? 1 : 0;
				resultGreyscale.Add(part, new Vector2(greyscaleFrom, greyscaleTo));
			}
		}
		return resultVisible.Count != 0 || resultVisited.Count != 0 || resultGreyscale.Count != 0;
	}

	public void TaskUse(ref Coroutine coroutine, Action<RogueLikeTile> callback)
	{
		coroutine = StartCoroutine(UseCoroutine(callback));
	}

	/// <summary>
	/// Waits one frame before running the callback, so isTaskProgress is true for at least that
	/// frame.
	/// </summary>
	public IEnumerator UseCoroutine(Action<RogueLikeTile> callback)
	{
		isTaskProgress = true;
		yield return null;
		if (callback != null)
		{
			callback(this);
		}
		isTaskProgress = false;
	}

	public void TaskDenied(ref Coroutine coroutine, Action<RogueLikeTile> callback)
	{
		coroutine = StartCoroutine(DeniedCoroutine(TASK_DENIED_DURATION, callback));
	}

	/// <summary>
	/// Plays the denied sound, flashes the tile, then runs the callback.
	/// </summary>
	private IEnumerator DeniedCoroutine(float duration, Action<RogueLikeTile> callback)
	{
		float soundLength = GlobalSoundController.PlaySound(BuiltinSettingsController.RogueLikeSoundTileDeniedId);
		isTaskProgress = true;
		yield return Denied(RogueLikeController.TilesDeniedColor, duration);
		if (callback != null)
		{
			callback(this);
		}
		isTaskProgress = false;
	}

	/// <summary>
	/// Unlocks the colour state of the tile and each existing child, fades them all in parallel
	/// from the deny colour to white, then relocks them in reverse order.
	/// </summary>
	private IEnumerator Denied(Color denyColor, float duration)
	{
		stateColor.isConstant = false;
		if (tileProps != null)
		{
			tileProps.stateColor.isConstant = false;
		}
		if (tileEvent != null)
		{
			tileEvent.stateColor.isConstant = false;
		}
		if (tileMark != null)
		{
			tileMark.stateColor.isConstant = false;
		}
		CoroutineWrappers wrappers = new CoroutineWrappers();
		wrappers.Add(ColorCoroutine(stateColor, denyColor, Color.white, duration));
		if (tileProps != null)
		{
			wrappers.Add(tileProps.ColorCoroutine(tileProps.stateColor, denyColor, Color.white, duration));
		}
		if (tileEvent != null)
		{
			wrappers.Add(tileEvent.ColorCoroutine(tileEvent.stateColor, denyColor, Color.white, duration));
		}
		if (tileMark != null)
		{
			wrappers.Add(tileMark.ColorCoroutine(tileMark.stateColor, denyColor, Color.white, duration));
		}
		ParallelGroupCoroutineExecutor ie = new ParallelGroupCoroutineExecutor();
		yield return ie.Execute(this, wrappers);
		ie.Dispose();
		ie = null;
		if (tileMark != null)
		{
			tileMark.stateColor.isConstant = true;
		}
		if (tileEvent != null)
		{
			tileEvent.stateColor.isConstant = true;
		}
		if (tileProps != null)
		{
			tileProps.stateColor.isConstant = true;
		}
		stateColor.isConstant = true;
	}

	/// <summary>
	/// For NONE tiles, asks the controller to run any pending delayed task for the current location
	/// on this tile, and adds LOCATION only if one ran. Other types return 0.
	/// </summary>
	public ELoadInfoMask BeforeOpen()
	{
		ELoadInfoMask result = (ELoadInfoMask)0;
		switch (type)
		{
		case ERogueLikeTileType.NONE:
		{
			bool executed = RogueLikeController.DelayedTask.ExecuteTaskIfNeed(GamerController.gamer.GetCurrentLocation(), this);
			if (executed)
			{
				result |= ELoadInfoMask.LOCATION;
			}
			break;
		}
		case ERogueLikeTileType.BATTLE:
		case ERogueLikeTileType.BOSS:
			break;
		}
		return result;
	}

	/// <summary>
	/// Typed tiles open the event window and return true with an empty save mask, leaving their
	/// status unchanged here. All other types clear the LAST_USED position, become VISITED at once
	/// and return false with that change's save mask.
	/// </summary>
	public bool Use(out ELoadInfoMask saveMask)
	{
		int locationId = RogueLikeController.LocationId;
		switch (type)
		{
		case ERogueLikeTileType.BATTLE:
		case ERogueLikeTileType.CHEST:
		case ERogueLikeTileType.TRAP:
		case ERogueLikeTileType.TELEPORT:
		case ERogueLikeTileType.ALTAR:
		case ERogueLikeTileType.CAMP:
		case ERogueLikeTileType.QUEST:
		case ERogueLikeTileType.BOSS:
		case ERogueLikeTileType.RANDOM_EVENT:
		case ERogueLikeTileType.SHOP:
		case ERogueLikeTileType.FOUNTAIN:
			RogueLikeMapEventWindowV2.ShowWindow(locationId, this);
			saveMask = (ELoadInfoMask)0;
			return true;
		default:
			RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
			saveMask = ChangeStatus(ERogueLikeTileStatus.VISITED);
			return false;
		}
	}

	private void OnRogueLikeMapEventWindowClose_Camp(RogueLikeTileEventResult res)
	{
		RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
		if (res.visited)
		{
			info.camp.turnsPenalty = BuiltinSettingsController.GameplayCampTurnsPenalty;
			RogueLikeController.FindBestCampTile();
		}
		GamerController.gamer.Save(ELoadInfoMask.LOCATION, RogueLikeController.LocationId);
	}

	/// <summary>
	/// Shared by all tiles; AddTileEvent logs missing event assets or prefabs through it.
	/// </summary>
	private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeTile>();
}
