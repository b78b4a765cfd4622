/*
 * Runs a grid-based map mode in Unity, keeping one static instance so that static methods and
 * properties can reach the live map. Awake builds the sub-controllers, sets isInitialized and
 * applies saved buffs. Start loads the location, or generates it from a seed, then spawns tile
 * objects, places the party and sets isReady. Once the global location state is active it sets
 * isStarted. Callers can queue callbacks on these three lifecycle flags, and each queue is flushed
 * only once. Update tracks the tile under the pointer and turns clicks into ability use, pathed
 * movement or tile use. That work runs in three coroutine fields, and interaction is blocked while
 * any of them is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RogueLikeController : AbstractStateController
{
  private static readonly Log4Unity logger = Log4Unity.GetLogger<RogueLikeController>();
  /// <summary>
  /// Queued callbacks for the three lifecycle stages. RunAfterInitialize, RunWhenReady and
  /// RunWhenStarted add to them, and Awake, Start and OnRogueLikeActivated invoke each one once and
  /// then set it to null.
  /// </summary>
  private static Action onInitialized = null;
  private static Action onReady = null;
  private static Action onStarted = null;
  /// <summary>
  /// Raised from inside the seeded generation in CreateSchemeInfo, so it fires only when a new
  /// layout is generated and not when a stored location is loaded.
  /// </summary>
  public static Action<RogueLikeSchemeInfo> onRoomsGenerated = null;
  /// <summary>
  /// Raised at the end of CreateTiles with the world positions of the START and LAST_POSITION tiles
  /// and the bounds that enclose every spawned tile's position.
  /// </summary>
  public static Action<Vector2, Vector2, Bounds> onRoomsCreated = null;
  /// <summary>
  /// Raised with the tile type and the new turnsCount, and only when
  /// locationInfo.IncrementTurnsDone reports that the turn was counted.
  /// </summary>
  public static Action<ERogueLikeTileType, int> onRogueLikeMapTurnDone = null;
  public static Action<RogueLikeLocationInfo> onRogueLikeMapChanged = null;
  /// <summary>
  /// Raised on every FindBestCampTileInternal call, with null when no opened camp tile exists.
  /// </summary>
  public static Action<RogueLikeTile> onRogueLikeMapBestCampTileFound = null;
  /// <summary>
  /// Shared hover state kept by Update. OnHoverExit is called on the old tile before OnHoverEnter
  /// is called on a new one, so at most one tile is inside its hover at any time.
  /// </summary>
  public static RogueLikeTile hoveredTile = null;
  /// <summary>
  /// Raised every frame that hover is evaluated, with the hovered tile or with null when nothing is
  /// hovered or interaction is blocked.
  /// </summary>
  public static Action<RogueLikeTile> onRogueLikeCursorHover = null;
  /// <summary>
  /// Raised only when RegisterTileInternal actually adds the tile, not when it rejects a duplicate.
  /// </summary>
  public static Action<RogueLikeTile> onTileRegistered = null;
  /// <summary>
  /// Raised only when the tile was found in its type's list and removed.
  /// </summary>
  public static Action<RogueLikeTile> onTileUnregistered = null;
  /// <summary>
  /// Passed to WindowsManager.HasOpenedWindows in CanInteractInternal. Interaction counts as idle
  /// only when that call returns false.
  /// </summary>
  private Type[] WINDOWS_TO_ALLOW_INTERACT = new Type[1]{ typeof (RogueLikeMapHUDWindow) };
  /// <summary>
  /// A single shared list returned by GetRegisteredTilesInternal for any type that has no
  /// registrations. Anything added to it would appear for every such type.
  /// </summary>
  private static List<RogueLikeTile> EMPTY_TILES_LIST = new List<RogueLikeTile>();
  private const int ROOM_DIMENSION_MIN = 8;
  private const int PATH_DIMENSION_MIN = 1;
  /// <summary>
  /// These defaults match what the static LocationId, LocationLevel and Seed accessors return when
  /// no instance exists. Setup overwrites locationId and locationLevel, and Start replaces seed
  /// with the stored location's seed.
  /// </summary>
  private int locationId = -1;
  private int locationLevel = 1;
  private int seed = -1;
  [SerializeField]
  private float tilesRotateAngle;
  [SerializeField]
  [Range(-1f, 1f)]
  private float tilesOffset;
  [SerializeField]
  [Range(-1f, 1f)]
  private float tilesShift;
  [SerializeField]
  private bool tilesClimbEnabled;
  [SerializeField]
  private float tilesClimbStep;
  [SerializeField]
  private int tilesClimbStepMax = 10;
  [SerializeField]
  private Color tilesDeniedColor = new Color(1f, 0.5019608f, 0.5019608f, 0.25f);
  /// <summary>
  /// Sentinel returned by GetVfxWorldPosition when the requested anchor (tile, character or foot
  /// socket) cannot be resolved.
  /// </summary>
  private static readonly Vector3 INVALID_VFX_WORLD_POSITION = new Vector3(-999f, -999f, -999f);
  [SerializeField]
  private List<RogueLikeTileEventAssets> tilesAssets;
  [SerializeField]
  private List<RogueLikeTileEventStateAssets> eventStateAssets;
  [SerializeField]
  private List<RogueLikeArrowAssets> arrowAssets;
  [SerializeField]
  private Audio audio;
  private static RogueLikeController instance;
  private RogueLikeSwapperController swapper;
  private RogueLikeQuestController quests;
  private RogueLikeGlobalBuffsController globalBuffs;
  private RogueLikePoolController pool;
  private RogueLikeVFXController vfx;
  private RogueLikeTargetingController targeting;
  private RogueLikePathfindingController pathfinding;
  private RogueLikeDelayedTaskController delayedTask;
  private RogueLikeResultController result;
  private RogueLikePreloaderController preloader;
  private RogueLikeBanterController banter;
  /// <summary>
  /// Fixed buffer for Physics2D.RaycastNonAlloc, so at most 10 hits per frame are considered and
  /// hitsCount says how many slots are valid.
  /// </summary>
  private RaycastHit2D[] hits = new RaycastHit2D[10];
  /// <summary>
  /// Reused every frame to sort the valid hits by distance without allocating a new list.
  /// </summary>
  private List<RaycastHit2D> sortedHits = new List<RaycastHit2D>();
  public static Action<int, AbstractRogueLikeAbility> onRogueLikeAbilityChanged = null;
  private int hitsCount;
  private RogueLikeCamera cam;
  /// <summary>
  /// Each of these three is non-null only while its coroutine runs, and a completion callback or
  /// lambda resets it. CanInteractInternal treats any non-null one as busy.
  /// </summary>
  private Coroutine moveCoroutine;
  private Coroutine abilityCoroutine;
  private Coroutine tileCoroutine;
  private CharacterInMap partyInMap;
  /// <summary>
  /// Indexed [x, y] in the same coordinates as locationInfo. A cell stays null when no tile was
  /// spawned there.
  /// </summary>
  private RogueLikeTile[,] tiles;
  /// <summary>
  /// Perlin heights per cell, normalized to 0..1 in CreateTiles and read only by the climb branch
  /// of GetTileWorldPositionInternal.
  /// </summary>
  private float[,] tilesHeight;
  private RogueLikeLocationInfo locationInfo;
  private bool cheatDisableFogOfWar;
  private bool cheatEnableCameraControlByMouse;
  /// <summary>
  /// Cached result of FindBestCampTileInternal, recomputed after Start builds the map and after
  /// every finished turn. It may be null.
  /// </summary>
  private RogueLikeTile bestCampTile;
  /// <summary>
  /// Lists of live tiles per type, filled through RegisterTile and UnregisterTile.
  /// </summary>
  private readonly Dictionary<ERogueLikeTileType, List<RogueLikeTile>> registeredTiles = new Dictionary<ERogueLikeTileType, List<RogueLikeTile>>();
  /// <summary>
  /// These three ability collections are rebuilt together by OnPartyCharactersChanged. The
  /// by-base-id map can hold null values for characters that have no ability.
  /// </summary>
  private List<AbstractRogueLikeAbility> rogueLikeAbilitiesList = new List<AbstractRogueLikeAbility>();
  private Dictionary<int, AbstractRogueLikeAbility> rogueLikeAbilitiesByCharacterBaseId = new Dictionary<int, AbstractRogueLikeAbility>();
  private Dictionary<ERogueLikeAbilityEffectType, List<AbstractRogueLikeAbility>> rogueLikeAbilitiesByEffectType = new Dictionary<ERogueLikeAbilityEffectType, List<AbstractRogueLikeAbility>>();
  private bool resultWindowShown;

  /// <summary>
  /// Falls back to Color.red when no controller instance exists.
  /// </summary>
  public static Color TilesDeniedColor
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.tilesDeniedColor;
      return Color.red;
    }
  }

  /// <summary>
  /// Like every sub-controller accessor below, this returns null without an instance. The fields
  /// are assigned in Awake, so they are also null before Awake runs.
  /// </summary>
  public static RogueLikeSwapperController Swapper
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.swapper;
      return null;
    }
  }

  public static RogueLikeQuestController Quests
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.quests;
      return null;
    }
  }

  public static RogueLikeGlobalBuffsController GlobalBuffs
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.globalBuffs;
      return null;
    }
  }

  public static RogueLikePoolController Pool
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.pool;
      return null;
    }
  }

  public static RogueLikeVFXController Vfx
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.vfx;
      return null;
    }
  }

  public static RogueLikeTargetingController Targeting
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.targeting;
      return null;
    }
  }

  public static RogueLikePathfindingController Pathfinding
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.pathfinding;
      return null;
    }
  }

  public static RogueLikeDelayedTaskController DelayedTask
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.delayedTask;
      return null;
    }
  }

  public static RogueLikeResultController Result
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.result;
      return null;
    }
  }

  public static RogueLikePreloaderController Preloader
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.preloader;
      return null;
    }
  }

  public static RogueLikeBanterController Banter
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.banter;
      return null;
    }
  }

  /// <summary>
  /// Set in Awake once all sub-controllers exist, and cleared in OnDestroy.
  /// </summary>
  public static bool isInitialized { get; private set; }

  /// <summary>
  /// Set in Start after tiles, the best camp tile and the party are created, and cleared in
  /// OnDestroy.
  /// </summary>
  public static bool isReady { get; private set; }

  /// <summary>
  /// Set 0.85 seconds after the location's global state is activated, and cleared in OnDestroy.
  /// </summary>
  public static bool isStarted { get; private set; }

  public static CharacterInMap PartyInMap
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.partyInMap;
      return null;
    }
  }

  /// <summary>
  /// Returns the controller's own array, so callers see tiles that are spawned later and can write
  /// into it.
  /// </summary>
  public static RogueLikeTile[,] GetTiles()
  {
    if (RogueLikeController.instance != null)
      return RogueLikeController.instance.tiles;
    return null;
  }

  /// <summary>
  /// Reads dimension 0 of tiles, so it needs CreateTiles to have run. Before that, tiles is null
  /// and reading it throws.
  /// </summary>
  private int width
  {
    get
    {
      return this.tiles.GetLength(0);
    }
  }

  /// <summary>
  /// Zero when no instance exists. With an instance it has the same precondition on tiles as width.
  /// </summary>
  public static int Width
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.width;
      return 0;
    }
  }

  private int height
  {
    get
    {
      return this.tiles.GetLength(1);
    }
  }

  public static int Height
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.height;
      return 0;
    }
  }

  private Vector2i size
  {
    get
    {
      return new Vector2i(this.width, this.height);
    }
  }

  public static Vector2i Size
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.size;
      return Vector2i.zero;
    }
  }

  public static int LocationId
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.locationId;
      return -1;
    }
  }

  public static int LocationLevel
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.locationLevel;
      return 1;
    }
  }

  /// <summary>
  /// Converts LocationLevel, so without an instance this gives the Roman form of 1.
  /// </summary>
  public static string LocationLevelRoman
  {
    get
    {
      return TextUtils.ToRoman(RogueLikeController.LocationLevel);
    }
  }

  public static RogueLikeLocationInfo LocationInfo
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.locationInfo;
      return null;
    }
  }

  public static int Seed
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.seed;
      return -1;
    }
  }

  /// <summary>
  /// The setter is ignored and the getter returns false when no instance exists.
  /// </summary>
  public static bool CheatDisableFogOfWar
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.cheatDisableFogOfWar;
      return false;
    }
    set
    {
      if (RogueLikeController.instance == null)
        return;
      RogueLikeController.instance.cheatDisableFogOfWar = value;
    }
  }

  public static bool CheatEnableCameraControlByMouse
  {
    get
    {
      if (RogueLikeController.instance != null)
        return RogueLikeController.instance.cheatEnableCameraControlByMouse;
      return false;
    }
    set
    {
      if (RogueLikeController.instance == null)
        return;
      RogueLikeController.instance.cheatEnableCameraControlByMouse = value;
    }
  }

  /// <summary>
  /// Returns the live dictionary, not a copy, or null without an instance.
  /// </summary>
  public static Dictionary<ERogueLikeTileType, List<RogueLikeTile>> GetRegisteredTiles()
  {
    if (RogueLikeController.instance == null)
      return (Dictionary<ERogueLikeTileType, List<RogueLikeTile>>) null;
    return RogueLikeController.instance.registeredTiles;
  }

  /// <summary>
  /// Gives RogueLikeLocationInfo.INVALID_POSITION when there is no instance or no location has been
  /// loaded yet.
  /// </summary>
  public static Vector2i GetPosition(ERogueLikePositionType type)
  {
    if (RogueLikeController.instance == null)
      return RogueLikeLocationInfo.INVALID_POSITION;
    return RogueLikeController.instance.GetPositionInternal(type);
  }

  private Vector2i GetPositionInternal(ERogueLikePositionType type)
  {
    if (this.locationInfo == null)
      return RogueLikeLocationInfo.INVALID_POSITION;
    else
      return this.locationInfo.GetPosition(type);
  }

  /// <summary>
  /// Returns false only when there is no instance or no locationInfo. Otherwise the position is
  /// stored and the result is true.
  /// </summary>
  public static bool SetPosition(ERogueLikePositionType type, int x, int y)
  {
    return RogueLikeController.SetPosition(type, new Vector2i(x, y));
  }

  public static bool SetPosition(ERogueLikePositionType type, Vector2i pos)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.SetPositionInternal(type, pos);
  }

  private bool SetPositionInternal(ERogueLikePositionType type, int x, int y)
  {
    return this.SetPositionInternal(type, new Vector2i(x, y));
  }

  private bool SetPositionInternal(ERogueLikePositionType type, Vector2i pos)
  {
    if (this.locationInfo == null)
      return false;
    this.locationInfo.SetPosition(type, pos);
    return true;
  }

  /// <summary>
  /// Returns false without an instance or location. Otherwise it delegates to
  /// locationInfo.ClearPosition and returns true.
  /// </summary>
  public static bool ClearPosition(ERogueLikePositionType type)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.ClearPositionInternal(type);
  }

  private bool ClearPositionInternal(ERogueLikePositionType type)
  {
    if (this.locationInfo == null)
      return false;
    this.locationInfo.ClearPosition(type);
    return true;
  }

  /// <summary>
  /// Returns false without an instance. Otherwise it reports whether the tile was newly added.
  /// </summary>
  public static bool RegisterTile(ERogueLikeTileType type, RogueLikeTile tile)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.RegisterTileInternal(type, tile);
  }

  /// <summary>
  /// Creates the type's list on first use. A tile already in the list is rejected with false, so
  /// onTileRegistered fires once per tile and type. Contains is linear in the list size.
  /// </summary>
  private bool RegisterTileInternal(ERogueLikeTileType type, RogueLikeTile tile)
  {
    List<RogueLikeTile> rogueLikeTileList = null;
    if (!this.registeredTiles.TryGetValue(type, out rogueLikeTileList))
    {
      rogueLikeTileList = new List<RogueLikeTile>();
      this.registeredTiles.Add(type, rogueLikeTileList);
    }
    if (rogueLikeTileList.Contains(tile))
      return false;
    rogueLikeTileList.Add(tile);
    if (RogueLikeController.onTileRegistered != null)
      RogueLikeController.onTileRegistered(tile);
    return true;
  }

  /// <summary>
  /// Returns false without an instance.
  /// </summary>
  public static bool UnregisterTile(ERogueLikeTileType type, RogueLikeTile tile)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.UnregisterTileInternal(type, tile);
  }

  /// <summary>
  /// Returns true whenever a list exists for the type, even if the tile was not in it. It returns
  /// false only when the type was never registered. The event fires only on an actual removal.
  /// </summary>
  private bool UnregisterTileInternal(ERogueLikeTileType type, RogueLikeTile tile)
  {
    List<RogueLikeTile> rogueLikeTileList;
    if (this.registeredTiles.TryGetValue(type, out rogueLikeTileList))
    {
      if (rogueLikeTileList.Contains(tile))
      {
        rogueLikeTileList.Remove(tile);
        if (RogueLikeController.onTileUnregistered != null)
          RogueLikeController.onTileUnregistered(tile);
      }
      return true;
    }
    return false;
  }

  /// <summary>
  /// Returns null without an instance or when no arrow entry matches the offset.
  /// </summary>
  public static Sprite GetArrowSpriteByOffset(Vector2i offset)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetArrowSpriteByOffsetInternal(offset);
  }

  /// <summary>
  /// Compares the whole Vector2i offset, so a step such as (1, 0) needs its own entry, separate
  /// from (-1, 0).
  /// </summary>
  private Sprite GetArrowSpriteByOffsetInternal(Vector2i offset)
  {
    for (int index = 0; index < this.arrowAssets.Count; ++index)
    {
      RogueLikeArrowAssets rogueLikeArrowAssets = this.arrowAssets[index];
      if (rogueLikeArrowAssets != null && rogueLikeArrowAssets.offset == offset)
        return rogueLikeArrowAssets.sprite;
    }
    return null;
  }

  public static List<RogueLikeTileEventAssets> GetTileEventAssets()
  {
    if (RogueLikeController.instance != null)
      return RogueLikeController.instance.tilesAssets;
    return null;
  }

  /// <summary>
  /// Returns null without an instance or when no asset entry has the type.
  /// </summary>
  public static RogueLikeTileEventAssets GetTileEventAssetByType(ERogueLikeTileType type)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetTileEventAssetByTypeInternal(type);
  }

  private RogueLikeTileEventAssets GetTileEventAssetByTypeInternal(ERogueLikeTileType type)
  {
    for (int index = 0; index < this.tilesAssets.Count; ++index)
    {
      RogueLikeTileEventAssets rogueLikeTileEventAssets = this.tilesAssets[index];
      if (rogueLikeTileEventAssets != null && rogueLikeTileEventAssets.type == type)
        return rogueLikeTileEventAssets;
    }
    return null;
  }

  public static List<RogueLikeTileEventStateAssets> GetTileEventStateAssets()
  {
    if (RogueLikeController.instance != null)
      return RogueLikeController.instance.eventStateAssets;
    return null;
  }

  /// <summary>
  /// Returns null without an instance or when no state asset entry has the type.
  /// </summary>
  public static RogueLikeTileEventStateAssets GetTileEventStateAssetByType(ERogueLikeTileType type)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetTileEventStateAssetByTypeInternal(type);
  }

  /// <summary>
  /// Linear search that skips null entries; the first entry whose type matches is returned.
  /// </summary>
  private RogueLikeTileEventStateAssets GetTileEventStateAssetByTypeInternal(ERogueLikeTileType type)
  {
    for (int index = 0; index < this.eventStateAssets.Count; ++index)
    {
      RogueLikeTileEventStateAssets eventStateAssets = this.eventStateAssets[index];
      if (eventStateAssets != null && eventStateAssets.type == type)
        return eventStateAssets;
    }
    return null;
  }

  /// <summary>
  /// Never returns null with an instance. Types with no registrations get the shared empty list.
  /// </summary>
  public static List<RogueLikeTile> GetRegisteredTiles(ERogueLikeTileType type)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetRegisteredTilesInternal(type);
  }

  /// <summary>
  /// Returns the live per-type list, so later registrations and removals show up in it.
  /// </summary>
  private List<RogueLikeTile> GetRegisteredTilesInternal(ERogueLikeTileType type)
  {
    if (!this.registeredTiles.ContainsKey(type))
      return RogueLikeController.EMPTY_TILES_LIST;
    else
      return this.registeredTiles[type];
  }

  /// <summary>
  /// Without an instance it always returns false. With one it always checks the cheat overlay.
  /// </summary>
  public static bool CanInteract(bool checkHUD)
  {
    if (RogueLikeController.instance != null)
      return RogueLikeController.instance.CanInteractInternal(checkHUD, true);
    return false;
  }

  /// <summary>
  /// Every condition must hold. No move, ability or tile coroutine may be running, and
  /// HasOpenedWindows must be false for the listed window types. The camera must be absent or allow
  /// interaction. When checkHUD is set, the pointer must not be over a UI GameObject. When
  /// checkCheats is set, the cheats panel must be neither clicked nor hovered. For example, during
  /// a MoveCoroutine moveCoroutine is set, so clicks and hover are ignored.
  /// </summary>
  public bool CanInteractInternal(bool checkHUD, bool checkCheats = true)
  {
    bool isIdle = this.moveCoroutine == null && this.abilityCoroutine == null && (this.tileCoroutine == null && !WindowsManager.HasOpenedWindows(this.WINDOWS_TO_ALLOW_INTERACT));
    bool cameraAllows = RogueLikeCamera.instance == null || RogueLikeCamera.instance.canInteract;
    bool pointerAllows = true;
    if (checkHUD)
      pointerAllows = !UniversalInput.IsPointerOverGameObject();
    bool cheatsAllow = true;
    if (checkCheats)
      cheatsAllow = !(GlobalCheatsController.IsClicked || GlobalCheatsController.IsMouseOver);
    if (isIdle && cameraAllows && pointerAllows)
      return cheatsAllow;
    return false;
  }

  /// <summary>
  /// Start reads locationId and locationLevel, so values set after Start has run do not affect
  /// which location is loaded or generated.
  /// </summary>
  public static void Setup(int locationId, int locationLevel)
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.SetupInternal(locationId, locationLevel);
  }

  private void SetupInternal(int locationId, int locationLevel)
  {
    this.locationId = locationId;
    this.locationLevel = locationLevel;
  }

  /// <summary>
  /// Order matters here. instance is assigned first so the static accessors work for the
  /// sub-controllers added next. onInitialized is flushed only after every sub-controller exists.
  /// The party abilities are built before the party-change subscription so the current party is
  /// covered too.
  /// </summary>
  private void Awake()
  {
    RogueLikeController.instance = this;
    this.cam = UnityEngine.Object.FindObjectOfType<RogueLikeCamera>();
    this.swapper = this.AddSubController<RogueLikeSwapperController>();
    this.quests = this.AddSubController<RogueLikeQuestController>();
    this.globalBuffs = this.AddSubController<RogueLikeGlobalBuffsController>();
    this.pool = this.AddSubController<RogueLikePoolController>();
    this.vfx = this.AddSubController<RogueLikeVFXController>();
    this.targeting = this.AddSubController<RogueLikeTargetingController>();
    this.pathfinding = this.AddSubController<RogueLikePathfindingController>();
    this.delayedTask = this.AddSubController<RogueLikeDelayedTaskController>();
    this.result = this.AddSubController<RogueLikeResultController>();
    this.preloader = this.AddSubController<RogueLikePreloaderController>();
    this.banter = this.AddSubController<RogueLikeBanterController>();
    // Queued callbacks run once and the delegate is then nulled, so later RunAfterInitialize calls
    // run their callback immediately instead of queueing.
    RogueLikeController.isInitialized = true;
    if (RogueLikeController.onInitialized != null)
    {
      RogueLikeController.onInitialized();
      RogueLikeController.onInitialized = null;
    }
    // Applies the current volume once, then subscribes so later changes reach the audio as well.
    this.OnVolumeChanged(GlobalSettingsController.current.SoundVolume.value);
    GlobalSettingsController.current.SoundVolume.onValueChanged += new Action<float>(this.OnVolumeChanged);
    this.OnPartyCharactersChanged(GamerController.gamer.partyInfo.party);
    GamerController.gamer.partyInfo.onPartyChanged += new Action<CharacterInfo[]>(this.OnPartyCharactersChanged);
    // Reapplies buffs stored in the current location. Each key is looked up as a character base id
    // among the PARTY characters. Null lists, empty lists, characters not found and null buff
    // entries are all skipped.
    RogueLikeLocationInfo currentLocation = GamerController.gamer.GetCurrentLocation();
    if (currentLocation != null)
    {
      using (Dictionary<int, List<BuffInfo>>.Enumerator enumerator = currentLocation.buffs.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<int, List<BuffInfo>> current = enumerator.Current;
          List<BuffInfo> list = current.Value;
          if (list != null)
          {
            if (list.Count != 0)
            {
              CharacterInfo byBaseId = GamerController.gamer.partyInfo.GetCharacterByBaseId(current.Key, EPartyLocation.PARTY);
              if (byBaseId != null)
              {
                for (int index = 0; index < list.Count; ++index)
                {
                  if (list[index] != null)
                  {
                    BuffInfo data = list[index];
                    // Each stored BuffInfo is wrapped in a new ActBuff for its character and
                    // activated through that character's buffManager.
                    ActBuff actBuff = new ActBuff(byBaseId, data);
                    byBaseId.buffManager.Activate(actBuff);
                  }
                }
              }
            }
          }
        }
      }
    }
    else
      RogueLikeController.logger.Error("Awake: locationInfo is null");
  }

  /// <summary>
  /// Removes itself from the state's onActivated first, so a later activation does not run it
  /// again. Then it waits 0.85 seconds before marking the map started.
  /// </summary>
  private void OnRogueLikeActivated()
  {
    IGlobalState state = GlobalSequenceController.GetState(EGlobalStateType.ROGUE_LIKE_LOCATION);
    if (state != null)
      state.onActivated -= new Action(this.OnRogueLikeActivated);
    RuntimeController.Delay(new WaitForSeconds(0.85f), (Action) (() =>
    {
      // isStarted is set before onStarted is flushed, so a callback that calls RunWhenStarted from
      // inside runs its new callback immediately.
      RogueLikeController.isStarted = true;
      if (RogueLikeController.onStarted != null)
      {
        RogueLikeController.onStarted();
        RogueLikeController.onStarted = null;
      }
      GlobalTutorialController.Triggers.Invoke(ECustomTriggerType.ROGUE_LIKE_STARTED);
      // The ambient music comes from the location entity. A missing entity is logged and leaves
      // the music unchanged.
      LocationEntity entityById = GameDictionaries.GetEntityById<int, LocationEntity>(this.locationId);
      if (entityById != null)
      {
        GlobalMusicController.PlayMusic(EGlobalStateType.ROGUE_LIKE_LOCATION, entityById.AmbientMusicId);
      }
      else
      {
        RogueLikeController.logger.Error("location entity with id=" + this.locationId + " is null");
      }
    }));
  }

  /// <summary>
  /// Clears all three lifecycle flags, strips every buff from each party character, removes both
  /// subscriptions made in Awake and stops any running coroutines.
  /// </summary>
  private void OnDestroy()
  {
    RogueLikeController.isInitialized = false;
    RogueLikeController.isReady = false;
    RogueLikeController.isStarted = false;
    // Walks the party array and disposes the enumerator when it supports IDisposable, as a foreach
    // loop would.
    IEnumerator enumerator = GamerController.gamer.partyInfo.party.GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        CharacterInfo characterInfo = (CharacterInfo) enumerator.Current;
        characterInfo.buffManager.RemoveAll(false);
      }
    }
    finally
    {
      IDisposable disposable;
      if ((disposable = enumerator as IDisposable) != null)
        disposable.Dispose();
    }
    GlobalSettingsController.current.SoundVolume.onValueChanged -= new Action<float>(this.OnVolumeChanged);
    GamerController.gamer.partyInfo.onPartyChanged -= new Action<CharacterInfo[]>(this.OnPartyCharactersChanged);
    if (this.moveCoroutine != null)
    {
      this.StopCoroutine(this.moveCoroutine);
      this.moveCoroutine = null;
    }
    if (this.abilityCoroutine != null)
    {
      this.StopCoroutine(this.abilityCoroutine);
      this.abilityCoroutine = null;
    }
    if (this.tileCoroutine == null)
      return;
    this.StopCoroutine(this.tileCoroutine);
    this.tileCoroutine = null;
  }

  /// <summary>
  /// A null callback is ignored. After initialization the callback runs at once; before it, the
  /// callback is queued and flushed once by Awake.
  /// </summary>
  public static void RunAfterInitialize(Action callback)
  {
    if (callback == null)
      return;
    if (RogueLikeController.isInitialized)
    {
      callback();
    }
    else
    {
      RogueLikeController.onInitialized += callback;
    }
  }

  /// <summary>
  /// Loads the location by id, generating it first when it is not valid. It then builds global
  /// buffs, the tile objects, the best camp tile and the party, and sets isReady. If the location
  /// entity is missing it logs and returns early, so isReady is never set and onReady is never
  /// flushed.
  /// </summary>
  private void Start()
  {
    this.locationInfo = GamerController.gamer.GetLocationById(this.locationId);
    LocationEntity entityById = GameDictionaries.GetEntityById<int, LocationEntity>(this.locationId);
    if (entityById == null)
    {
      RogueLikeController.logger.Error("location entity with id=" + this.locationId + " is null");
    }
    else
    {
      if (!this.locationInfo.isValid)
      {
        // Generation runs inside RunAndSave with the LOCATION mask. The scheme and the location
        // info are built from the same random seed, so the whole layout follows from that seed.
        GamerController.gamer.RunAndSave(ELoadInfoMask.LOCATION, (Action) (() =>
        {
          int randomSeed = Randomx.Range(int.MaxValue);
          List<LocationRoomEntity> roomEntities = new List<LocationRoomEntity>();
          for (int index = 0; index < entityById.RoomIds.Length; ++index)
          {
            int id = entityById.RoomIds[index];
            LocationRoomEntity roomEntity = GameDictionaries.GetEntityById<int, LocationRoomEntity>(id);
            // Only enabled room entities go into generation, where CreateActInfo's Voronoi uses
            // them to assign a room entity to each cell.
            if (roomEntity != null && roomEntity.IsEnabled)
              roomEntities.Add(roomEntity);
          }
          RogueLikeSchemeInfo schemeInfo = this.CreateSchemeInfo(this.locationId, this.locationLevel, randomSeed, entityById);
          RogueLikeDifficultyInfo difficulty = RogueLikeController.GetLocationDifficultyByLevel(entityById, this.locationLevel);
          this.locationInfo = this.CreateActInfo(schemeInfo, randomSeed, entityById, roomEntities, difficulty);
        }), this.locationId);
      }
      // The seed is read back from locationInfo, so a loaded and a newly generated map expose
      // their stored seed in the same way.
      this.seed = this.locationInfo.seed;
      Sprite globalBuffsIcon = Resources.Load<Sprite>(entityById.GlobalBuffsIconName);
      // Two global buff groups are added: the location entity's own group with its icon and locale
      // key, and the group referenced by the location's customGlobalBuffsId.
      GlobalBuff locationGlobalBuff = GlobalBuff.Create(entityById, false, globalBuffsIcon, entityById.GlobalBuffsLocaleKey, string.Empty, entityById.GlobalBuffs);
      this.globalBuffs.AddGlobalBuffs(locationGlobalBuff);
      GlobalBuff customGlobalBuff = GlobalBuff.Create(this, false, null, this.locationInfo.customGlobalBuffsId);
      this.globalBuffs.AddGlobalBuffs(customGlobalBuff);
      this.globalBuffs.WatchSinmeter(this.locationInfo);
      // Must come before FindBestCampTileInternal and CreateParty. CreateParty looks up its tile
      // through GetTile, which reads the tiles array that CreateTiles fills.
      this.CreateTiles(ref this.tiles, ref this.tilesHeight, this.locationInfo);
      this.FindBestCampTileInternal();
      // The party is placed on LAST_POSITION, so a reloaded map puts it back where it stopped.
      this.CreateParty(this.locationInfo.GetPosition(ERogueLikePositionType.LAST_POSITION), GamerController.gamer.partyInfo.party);
      RogueLikeController.isReady = true;
      if (RogueLikeController.onReady != null)
      {
        RogueLikeController.onReady();
        RogueLikeController.onReady = null;
      }
      // When the location state is already active, activation runs now. Otherwise it is hooked to
      // onActivated. With no state registered it also runs at once.
      IGlobalState state = GlobalSequenceController.GetState(EGlobalStateType.ROGUE_LIKE_LOCATION);
      if (state != null)
      {
        if (state.activeType == EGlobalStateActivateType.ACTIVE)
        {
          this.OnRogueLikeActivated();
        }
        else
        {
          IGlobalState iglobalState = state;
          iglobalState.onActivated = (Action) Delegate.Combine((Delegate) iglobalState.onActivated, (Delegate) new Action(this.OnRogueLikeActivated));
        }
      }
      else
        this.OnRogueLikeActivated();
    }
  }

  public static void RunWhenReady(Action callback)
  {
    if (callback == null)
      return;
    if (RogueLikeController.isReady)
    {
      callback();
    }
    else
    {
      RogueLikeController.onReady += callback;
    }
  }

  public static void RunWhenStarted(Action callback)
  {
    if (callback == null)
      return;
    if (RogueLikeController.isStarted)
    {
      callback();
    }
    else
    {
      RogueLikeController.onStarted += callback;
    }
  }

  /// <summary>
  /// Evaluates hover only when no result is set and interaction is allowed. It casts the pointer
  /// ray from the main camera into 2D physics, sorts hits by distance and takes the nearest
  /// collider that has a RogueLikeTile. Then it turns a left click into ability use or tile use.
  /// </summary>
  private void Update()
  {
    bool isTileHovered = false;
    if (this.result.Current == ERogueLikeResult.NONE && this.CanInteractInternal(true, true))
    {
      Ray ray = Camera.main.ScreenPointToRay((Vector3) UniversalInput.mousePosition);
      // The ray's origin and direction are reduced to 2D, and up to 10 hits fill the reused
      // buffer.
      this.hitsCount = Physics2D.RaycastNonAlloc((Vector2) ray.origin, (Vector2) ray.direction, this.hits);
      this.sortedHits.Clear();
      for (int index = 0; index < this.hitsCount; ++index)
        this.sortedHits.Add(this.hits[index]);
      this.sortedHits.Sort(new Comparison<RaycastHit2D>(Physics2DUtils.SortByDistance));
      RogueLikeTile rogueLikeTile = null;
      for (int index = 0; index < this.sortedHits.Count; ++index)
      {
        rogueLikeTile = this.sortedHits[index].collider.GetComponent<RogueLikeTile>();
        if (rogueLikeTile != null)
          break;
      }
      if (rogueLikeTile != null)
      {
        isTileHovered = true;
        // A different tile gets an exit on the old one before the enter on the new one. The same
        // tile keeps its hover without repeated enter calls.
        if (RogueLikeController.hoveredTile != null && RogueLikeController.hoveredTile != rogueLikeTile)
        {
          RogueLikeController.hoveredTile.OnHoverExit();
          RogueLikeController.hoveredTile = null;
        }
        if (RogueLikeController.hoveredTile == null)
        {
          RogueLikeController.hoveredTile = rogueLikeTile;
          RogueLikeController.hoveredTile.OnHoverEnter();
        }
        if (RogueLikeController.onRogueLikeCursorHover != null)
          RogueLikeController.onRogueLikeCursorHover(rogueLikeTile);
      }
    }
    // When nothing is hovered, including when interaction is blocked, the old hover ends and
    // listeners get null on every such frame.
    if (!isTileHovered)
    {
      if (RogueLikeController.hoveredTile != null)
      {
        RogueLikeController.hoveredTile.OnHoverExit();
        RogueLikeController.hoveredTile = null;
      }
      if (RogueLikeController.onRogueLikeCursorHover != null)
        RogueLikeController.onRogueLikeCursorHover(null);
    }
    // Clicks are handled only when the gamepad cursor reports that nothing is pressed and the left
    // mouse button went down this frame.
    if (!GamepadCursor.IsPressedNothing || !UniversalInput.GetKeyDown("Mouse_Left_Button"))
      return;
    // With any ability selected, the click is spent on it. It is used on the hovered tile only if
    // no result is set, a tile is hovered and the ability is ready. Its selection is cancelled
    // either way.
    bool isAbilitySelected = false;
    using (Dictionary<int, AbstractRogueLikeAbility>.ValueCollection.Enumerator enumerator = this.rogueLikeAbilitiesByCharacterBaseId.Values.GetEnumerator())
    {
      while (enumerator.MoveNext())
      {
        AbstractRogueLikeAbility current = enumerator.Current;
        if (current != null && current.isSelected)
        {
          isAbilitySelected = true;
          if (this.result.Current == ERogueLikeResult.NONE && RogueLikeController.hoveredTile != null && current.isReady)
          {
            bool closeEventWindow;
            this.UseAbilityInternal(current, RogueLikeController.hoveredTile, out closeEventWindow);
          }
          current.CancelSelect();
        }
      }
    }
    // A tile is used only when no ability took the click, no result is set, a tile is hovered and
    // that tile is not under fog of war.
    if (isAbilitySelected || Result.Current != ERogueLikeResult.NONE || RogueLikeController.hoveredTile == null || RogueLikeFogOfWar.IsFogOfWarHere(RogueLikeController.hoveredTile.transform))
      return;
    this.UseTileInternal(RogueLikeController.hoveredTile);
  }

  /// <summary>
  /// Looks up the location entity by id. The overload below reads entity.Id, so the id must resolve
  /// to an existing entity.
  /// </summary>
  public static RogueLikeDifficultyInfo GetLocationDifficultyByLevel(int locationId, int locationLevel)
  {
    LocationEntity entityById = GameDictionaries.GetEntityById<int, LocationEntity>(locationId);
    return RogueLikeController.GetLocationDifficultyByLevel(entityById, locationLevel);
  }

  /// <summary>
  /// Throws when the dictionaries hold no difficulty row for this location id and level. There is
  /// no fallback difficulty.
  /// </summary>
  public static RogueLikeDifficultyInfo GetLocationDifficultyByLevel(LocationEntity entity, int level)
  {
    LocationDifficultyEntity locationDifficulty = GameDictionaries.GetLocationDifficulty(entity.Id, level);
    if (locationDifficulty != null)
      return new RogueLikeDifficultyInfo(locationDifficulty);
    else
      throw new Exception("can't find difficulty of " + typeof (LocationEntity).Name + " with id=" + entity.Id + " and level=" + level);
  }

  /// <summary>
  /// Splits the map into a grid of cells, each MAX_ROOM_DIMENSION square, and places one randomly
  /// sized room inside each cell. Adjacent rooms are joined by one-tile-thick horizontal and
  /// vertical paths. Rooms that end up with no path are dropped. All random draws run under the
  /// given seed, so the same seed reproduces the same scheme.
  /// </summary>
  private RogueLikeSchemeInfo CreateSchemeInfo(int locationId, int locationLevel, int seed, LocationEntity locationEntity)
  {
    List<RogueLikeSchemeRoomInfo> rooms = new List<RogueLikeSchemeRoomInfo>();
    // Map size in tiles is the entity's MapSize in cells times the cell size. columns and rows
    // below therefore equal MapSize.x and MapSize.y; a MapSize of (3, 2) gives six cells.
    int mapWidth = locationEntity.MapSize.x * Constants.Rooms.MAX_ROOM_DIMENSION;
    int mapHeight = locationEntity.MapSize.y * Constants.Rooms.MAX_ROOM_DIMENSION;
    int roomWidth = Constants.Rooms.MAX_ROOM_DIMENSION;
    int roomHeight = Constants.Rooms.MAX_ROOM_DIMENSION;
    // The latch times each phase for the debug logs, with a Watch before the phase and a Cancel
    // after it.
    CountdownLatch countdownLatch = new CountdownLatch();
    countdownLatch.Watch();
    int columns = mapWidth / roomWidth;
    int rows = mapHeight / roomHeight;
    RogueLikeSchemeRoomInfo[,] matrix = new RogueLikeSchemeRoomInfo[columns, rows];
    int[,] neighbours = new int[columns, rows];
    RogueLikeController.logger.Warning("Seed: " + seed);
    return Randomx.RunWithSeed<RogueLikeSchemeInfo>(seed, (Func<RogueLikeSchemeInfo>) (() =>
    {
      for (int index1 = 0; index1 < matrix.GetLength(0); ++index1)
      {
        for (int index2 = 0; index2 < matrix.GetLength(1); ++index2)
        {
          // Each room is at least 8 tiles wide and tall and no wider than its cell. Its position
          // inside the cell is offset by the room's spare width and height.
          int width = Randomx.Range(8, roomWidth);
          int height = Randomx.Range(8, roomHeight);
          int relativeX = Randomx.Range(0, roomWidth - width);
          int relativeY = Randomx.Range(0, roomHeight - height);
          // Cell position plus offset gives the absolute position. With a cell size of 16, column
          // 2 and an offset of 3, the room starts at x = 35.
          int x1 = index1 * roomWidth + relativeX;
          int y1 = index2 * roomHeight + relativeY;
          RogueLikeSchemeRoomInfo info = new RogueLikeSchemeRoomInfo(x1, y1, width, height);
          matrix[index1, index2] = info;
          rooms.Add(info);
        }
      }
      float roomsSeconds;
      countdownLatch.Cancel(out roomsSeconds);
      RogueLikeController.logger.Debug("GenerateRooms: rooms completed in " + roomsSeconds.ToString("n2") + " seconds");
      List<RogueLikeSchemePathInfo> paths = new List<RogueLikeSchemePathInfo>();
      countdownLatch.Watch();
      for (int index1 = 0; index1 < matrix.GetLength(0); ++index1)
      {
        for (int index2 = 0; index2 < matrix.GetLength(1); ++index2)
        {
          // Only the right and lower neighbours are checked, so each adjacent pair is tried once.
          // Parse returns null when the two rooms cannot be joined, and then neither neighbour
          // count grows.
          if (index1 + 1 < matrix.GetLength(0))
          {
            int pathThickness = 1;
            RogueLikeSchemeRoomInfo left = matrix[index1, index2];
            RogueLikeSchemeRoomInfo right = matrix[index1 + 1, index2];
            RogueLikeSchemePathInfo rogueLikeSchemePathInfo = RogueLikeSchemePathInfo.ParseHorizontal(left, right, pathThickness);
            if (rogueLikeSchemePathInfo != null)
            {
              paths.Add(rogueLikeSchemePathInfo);
              ++neighbours[index1, index2];
              ++neighbours[index1 + 1, index2];
            }
          }
          if (index2 + 1 < matrix.GetLength(1))
          {
            int pathThickness = 1;
            RogueLikeSchemeRoomInfo top = matrix[index1, index2];
            RogueLikeSchemeRoomInfo bottom = matrix[index1, index2 + 1];
            RogueLikeSchemePathInfo rogueLikeSchemePathInfo = RogueLikeSchemePathInfo.ParseVertical(top, bottom, pathThickness);
            if (rogueLikeSchemePathInfo != null)
            {
              paths.Add(rogueLikeSchemePathInfo);
              ++neighbours[index1, index2];
              ++neighbours[index1, index2 + 1];
            }
          }
        }
      }
      float pathsSeconds;
      countdownLatch.Cancel(out pathsSeconds);
      RogueLikeController.logger.Debug("CreateSchemeInfo: paths completed in " + pathsSeconds.ToString("n2") + " seconds");
      countdownLatch.Watch();
      // A room whose neighbour count is still 0 has no path, so it is removed from the room list.
      // The matrix keeps it, but only the list goes into the scheme.
      for (int index1 = 0; index1 < neighbours.GetLength(0); ++index1)
      {
        for (int index2 = 0; index2 < neighbours.GetLength(1); ++index2)
        {
          if (neighbours[index1, index2] == 0)
          {
            RogueLikeSchemeRoomInfo schemeRoomInfo = matrix[index1, index2];
            if (schemeRoomInfo != null)
              rooms.Remove(schemeRoomInfo);
          }
        }
      }
      float aloneRoomsSeconds;
      countdownLatch.Cancel(out aloneRoomsSeconds);
      RogueLikeController.logger.Debug("GenerateRooms: remove alone rooms " + aloneRoomsSeconds.ToString("n2") + " seconds");
      RogueLikeSchemeInfo schemeInfo = new RogueLikeSchemeInfo(locationId, locationLevel, seed, mapWidth, mapHeight, roomWidth, roomHeight, rooms, paths);
      if (RogueLikeController.onRoomsGenerated != null)
        RogueLikeController.onRoomsGenerated(schemeInfo);
      return schemeInfo;
    }));
  }

  /// <summary>
  /// Turns the scheme into per-tile data under the same seed. It picks a start room and the boss
  /// room farthest from it, then fills rooms with a mix of event tiles and paths with occasional
  /// battles or traps. Every other in-bounds cell becomes a RESTRICTED filler. It opens the start's
  /// neighbours and plans the delayed shop and quest tasks.
  /// </summary>
  private RogueLikeLocationInfo CreateActInfo(RogueLikeSchemeInfo schemeInfo, int seed, LocationEntity locationEntity, List<LocationRoomEntity> roomEntities, RogueLikeDifficultyInfo difficulty)
  {
    CountdownLatch countdownLatch = new CountdownLatch();
    countdownLatch.Watch();
    // The Voronoi is built from the enabled room entities and the entity's VoronoiPoints.
    // GetRoomEntity then names the room entity for each cell.
    RogueLikeVoronoi voronoi = new RogueLikeVoronoi(schemeInfo.mapWidth, schemeInfo.mapHeight, locationEntity.VoronoiPoints, roomEntities);
    return Randomx.RunWithSeed<RogueLikeLocationInfo>(seed, (Func<RogueLikeLocationInfo>) (() =>
    {
      int startRoomIndex = Randomx.Range(schemeInfo.rooms.Count);
      RogueLikeSchemeRoomInfo startRoom = schemeInfo.rooms[startRoomIndex];
      Vector2i startPos;
      bool isStartMarked = startRoom.Mark(ERogueLikeSchemeRoomInfoType.START, out startPos);
      if (!isStartMarked)
        RogueLikeController.logger.Error("CreateActInfo: startTile not exist");
      RogueLikeSchemeRoomInfo bossRoom = null;
      // Starting below every real distance means the first room is always taken, so with a single
      // room the boss room is the start room itself. On equal distances the earlier room is kept.
      float maxDistance = float.MinValue;
      for (int index2 = 0; index2 < schemeInfo.rooms.Count; ++index2)
      {
        RogueLikeSchemeRoomInfo otherRoom = schemeInfo.rooms[index2];
        // Distance between the rooms' minimum corners. A start at (3, 5) and a room at (35, 21)
        // are sqrt(32² + 16²) ≈ 35.8 apart.
        float distance = Vector2.Distance(new Vector2((float) otherRoom.xMin, (float) otherRoom.yMin), new Vector2((float) startRoom.xMin, (float) startRoom.yMin));
        if ((double) distance > (double) maxDistance)
        {
          bossRoom = otherRoom;
          maxDistance = distance;
        }
      }
      if (bossRoom != null)
      {
        Vector2i bossPos;
        bool isBossMarked = bossRoom.Mark(ERogueLikeSchemeRoomInfoType.BOSS, out bossPos);
        if (!isBossMarked)
          RogueLikeController.logger.Error("CreateActInfo: bossRoom not created");
      }
      else
        RogueLikeController.logger.Error("CreateActInfo: bossRoom is null, wtf?");
      // startPos comes from the START mark above and is passed into the new location.
      RogueLikeLocationInfo locationInfo = GamerController.gamer.CreateLocationById(schemeInfo.locationId, schemeInfo.locationLevel, schemeInfo.seed, schemeInfo.mapWidth, schemeInfo.mapHeight, startPos);
      for (int index2 = 0; index2 < schemeInfo.rooms.Count; ++index2)
      {
        RogueLikeSchemeRoomInfo room = schemeInfo.rooms[index2];
        if (room.type == ERogueLikeSchemeRoomInfoType.NONE)
        {
          Vector2i unusedPos;
          room.Mark(ERogueLikeSchemeRoomInfoType.NONE, out unusedPos);
        }
        // Every room gets the same type counts: 4 battles, 1 chest, 1 trap, 1 altar, 1 fountain, 5
        // random events and 1 teleport, with NONE added at the end. Dequeue then hands out one
        // type per remaining room cell.
        RogueLikeSpawnerRule rogueLikeSpawnerRule = new RogueLikeSpawnerRule(room.size);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.BATTLE, 4);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.CHEST, 1);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.TRAP, 1);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.ALTAR, 1);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.FOUNTAIN, 1);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.RANDOM_EVENT, 5);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.TELEPORT, 1);
        rogueLikeSpawnerRule.AddToEnd(ERogueLikeTileType.NONE);
        for (int xMin = room.xMin; xMin < room.xMax; ++xMin)
        {
          for (int yMin = room.yMin; yMin < room.yMax; ++yMin)
          {
            ERogueLikeTileType type;
            ERogueLikeTileStatus status;
            ERogueLikeTileMark mark = ERogueLikeTileMark.NONE;
            if (room.Exist(xMin, yMin))
            {
              // The camp tile starts OPENED and KEEPED and takes no type from the rule, so one
              // NONE is removed from the rule in its place. The boss tile likewise bypasses the
              // rule.
              if (room.type == ERogueLikeSchemeRoomInfoType.START && room.typePos.x == xMin && room.typePos.y == yMin)
              {
                status = ERogueLikeTileStatus.OPENED;
                type = ERogueLikeTileType.CAMP;
                rogueLikeSpawnerRule.Decrease(ERogueLikeTileType.NONE);
                mark |= ERogueLikeTileMark.KEEPED;
              }
              else if (room.type == ERogueLikeSchemeRoomInfoType.BOSS && room.typePos.x == xMin && room.typePos.y == yMin)
              {
                status = ERogueLikeTileStatus.UNAVAILABLE;
                type = ERogueLikeTileType.BOSS;
              }
              else
              {
                status = ERogueLikeTileStatus.UNAVAILABLE;
                type = rogueLikeSpawnerRule.Dequeue();
              }
              if (locationInfo.Contains(xMin, yMin))
                Randomx.RunWithSeed(seed, (Action) (() =>
                {
                  LocationRoomEntity roomEntity = voronoi.GetRoomEntity(xMin, yMin);
                  locationInfo[xMin, yMin] = new RogueLikeTileInfo(xMin, yMin, roomEntity.Id, type, status, mark);
                  locationInfo[xMin, yMin].Setup(new RogueLikeTileInfo.RogueLikeTileInfoSetupDelegate(this.OnSetupTile), locationEntity, difficulty);
                }));
            }
          }
        }
      }
      for (int index2 = 0; index2 < schemeInfo.paths.Count; ++index2)
      {
        RogueLikeSchemePathInfo path = schemeInfo.paths[index2];
        RogueLikeSpawnerRule rogueLikeSpawnerRule = new RogueLikeSpawnerRule(path.size);
        // Up to half the path length can be special. For a path of size 7, the limit is 3. Battles
        // are drawn from Range(0, 3); if that gives 1, the limit drops to 2 and traps are drawn
        // from Range(0, 2). Traps are not taken off the limit after their draw.
        int maxSpecialTiles = path.size / 2;
        int battleTiles = 0;
        if (maxSpecialTiles > 0)
        {
          battleTiles = Randomx.Range(0, Mathf.Max(1, maxSpecialTiles));
          maxSpecialTiles -= battleTiles;
        }
        int trapTiles = 0;
        if (maxSpecialTiles > 0)
        {
          trapTiles = Randomx.Range(0, Mathf.Max(1, maxSpecialTiles));
        }
        // A path that drew no battle and no trap still gets exactly one of them with a 66% chance,
        // split evenly between battle and trap.
        if (battleTiles == 0 && trapTiles == 0 && Randomx.Random100(66f))
        {
          if (Randomx.Random100(50f))
            battleTiles = 1;
          else
            trapTiles = 1;
        }
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.BATTLE, battleTiles);
        rogueLikeSpawnerRule.Add(ERogueLikeTileType.TRAP, trapTiles);
        rogueLikeSpawnerRule.AddToEnd(ERogueLikeTileType.NONE);
        for (int xMin = path.xMin; xMin < path.xMax; ++xMin)
        {
          for (int yMin = path.yMin; yMin < path.yMax; ++yMin)
          {
            // The type is dequeued before the bounds check, so out-of-bounds cells still take
            // their share of the rule.
            ERogueLikeTileType type = rogueLikeSpawnerRule.Dequeue();
            if (locationInfo.Contains(xMin, yMin))
            {
              LocationRoomEntity roomEntity = voronoi.GetRoomEntity(xMin, yMin);
              // Path cells where the Voronoi gives no room entity are left unset, and the filler
              // pass below tries them again.
              if (roomEntity != null)
              {
                locationInfo[xMin, yMin] = new RogueLikeTileInfo(xMin, yMin, roomEntity.Id, type, ERogueLikeTileStatus.UNAVAILABLE, ERogueLikeTileMark.NONE);
                locationInfo[xMin, yMin].Setup(new RogueLikeTileInfo.RogueLikeTileInfoSetupDelegate(this.OnSetupTile), locationEntity, difficulty);
              }
            }
          }
        }
      }
      // Fills every in-bounds cell still empty with a RESTRICTED tile of type NONE. Cells the
      // Voronoi cannot resolve stay null, and CreateTiles spawns nothing there.
      for (int x = 0; x < locationInfo.width; ++x)
      {
        for (int y = 0; y < locationInfo.height; ++y)
        {
          if (locationInfo.Contains(x, y) && locationInfo[x, y] == null)
          {
            LocationRoomEntity roomEntity = voronoi.GetRoomEntity(x, y);
            if (roomEntity != null)
            {
              locationInfo[x, y] = new RogueLikeTileInfo(x, y, roomEntity.Id, ERogueLikeTileType.NONE, ERogueLikeTileStatus.RESTRICTED, ERogueLikeTileMark.NONE);
              locationInfo[x, y].Setup(new RogueLikeTileInfo.RogueLikeTileInfoSetupDelegate(this.OnSetupTile), locationEntity, difficulty);
            }
          }
        }
      }
      // The ring around START becomes AVAILABLE and marked NEIGHBOUR. The ring around each of
      // those tiles only gets the NEIGHBOUR mark, and keeps its status.
      List<RogueLikeTileInfo> neighbours = locationInfo.GetNeighbours(locationInfo.GetPosition(ERogueLikePositionType.START), 1);
      for (int index2 = 0; index2 < neighbours.Count; ++index2)
      {
        RogueLikeTileInfo rogueLikeTileInfo = neighbours[index2];
        if (rogueLikeTileInfo != null)
        {
          rogueLikeTileInfo.status = ERogueLikeTileStatus.AVAILABLE;
          rogueLikeTileInfo.AddMark(ERogueLikeTileMark.NEIGHBOUR);
        }
        foreach (RogueLikeTileInfo neighbourOfNeighbour in locationInfo.GetNeighbours(rogueLikeTileInfo.x, rogueLikeTileInfo.y, 1))
          neighbourOfNeighbour.AddMark(ERogueLikeTileMark.NEIGHBOUR);
      }
      // Room stats are gathered so the shop delay can depend on the number of battles in the
      // location.
      Dictionary<ERogueLikeLocationStatsType, int> stats = new Dictionary<ERogueLikeLocationStatsType, int>();
      locationInfo.GetRoomStats(stats);
      if (locationEntity.DelayedEvents != null)
      {
        // One delayed event is picked at random, and it is scheduled only when it is a shop whose
        // entity exists. Other event types are not scheduled here.
        LocationDelayedEventElement delayedEvent = locationEntity.DelayedEvents.Random<LocationDelayedEventElement>();
        if (delayedEvent != null && delayedEvent.EventType == ELocationEventType.SHOP)
        {
          LocationShopEntity entityById = GameDictionaries.GetEntityById<int, LocationShopEntity>(delayedEvent.EventId);
          if (entityById != null)
          {
            int battlesCount = stats[ERogueLikeLocationStatsType.BATTLES];
            int turnsBeforeActivation = delayedEvent.GetRandomTurnsBeforeActivation(battlesCount);
            RogueLikeDelayedTaskInfo entry = RogueLikeDelayedTaskInfo.CreateSpawnShop(turnsBeforeActivation, entityById.Id);
            locationInfo.AddDelayedTask(entry);
            RogueLikeController.logger.Debug("CreateActInfo: planning " + entry.type + " in " + turnsBeforeActivation + " turns");
          }
          else
          {
            RogueLikeController.logger.Error("CreateActInfo: can't planning delayed event with type " + delayedEvent.EventType + ", " + typeof (LocationShopEntity).Name + " is null for eventId=" + delayedEvent.EventId);
          }
        }
      }
      else
        RogueLikeController.logger.Error("CreateActInfo: shopIds is null for " + typeof (LocationEntity).Name + " with id=" + locationEntity.Id);
      int questId;
      int questTurnsBeforeActivation;
      // A quest task is added only when the quest controller provides one for this location id and
      // seed.
      if (this.quests.GetRandomQuestId(locationInfo.id, locationInfo.seed, out questId, out questTurnsBeforeActivation))
      {
        RogueLikeDelayedTaskInfo entry = RogueLikeDelayedTaskInfo.CreateSpawnQuest(questTurnsBeforeActivation, questId);
        locationInfo.AddDelayedTask(entry);
        RogueLikeController.logger.Debug("CreateActInfo: planning " + entry.type + " in " + questTurnsBeforeActivation + " turns");
      }
      float seconds;
      countdownLatch.Cancel(out seconds);
      RogueLikeController.logger.Debug("CreateActInfo: completed in " + seconds.ToString("n2") + " seconds");
      return locationInfo;
    }));
  }

  /// <summary>
  /// Replaces any existing party figure with a new one at tilePos. It uses the character at index 1
  /// of the party array as the displayed character. A missing tile, character, entity or prefab is
  /// logged and leaves partyInMap null.
  /// </summary>
  private void CreateParty(Vector2i tilePos, CharacterInfo[] partyInfo)
  {
    if (this.partyInMap != null)
    {
      this.partyInMap.DestroySelf();
      this.partyInMap = null;
    }
    RogueLikeTile tile = RogueLikeController.GetTile(tilePos);
    if (tile == null)
    {
      RogueLikeController.logger.Error("CreateParty: tile is null for tilePos=" + tilePos);
    }
    else
    {
      CharacterInfo characterInfo = partyInfo[1];
      if (characterInfo == null)
      {
        RogueLikeController.logger.Error("CreateParty: leaderInfo is null");
      }
      else
      {
        CharacterEntity byBaseIdAndLevel = GameDictionaries.GetCharacterEntityByBaseIdAndLevel(characterInfo.baseId, characterInfo.level);
        if (byBaseIdAndLevel == null)
        {
          RogueLikeController.logger.Error("CreateParty: leaderEntity is null for id=" + characterInfo.baseId + " and level=" + characterInfo.level);
        }
        else
        {
          GameObject original = Resources.Load<GameObject>(byBaseIdAndLevel.PrefabName);
          if (original == null)
          {
            RogueLikeController.logger.Error("CreateParty: can't load prefab for character with id=" + byBaseIdAndLevel.BaseId + " and level=" + byBaseIdAndLevel.Level);
          }
          else
          {
            Vector3 tileWorldPositionInternal = this.GetTileWorldPositionInternal(tile.x, tile.y, false);
            // The figure sits at the tile's placeholder offset but looks at the tile's own
            // position. Climb is not used, so the figure ignores climb heights.
            Vector3 partyPosition = tileWorldPositionInternal + tile.placeholderOffset;
            this.partyInMap = UnityEngine.Object.Instantiate<GameObject>(original).AddOrGetComponent<CharacterInMap>();
            // The figure gets a new CharacterInfo with the same base id, level and current health,
            // not the party's own CharacterInfo.
            this.partyInMap.Setup(byBaseIdAndLevel, new CharacterInfo(byBaseIdAndLevel.BaseId, byBaseIdAndLevel.Level, characterInfo.curHealth));
            this.partyInMap.transform.SetParent(this.transform);
            this.partyInMap.transform.position = CharacterPlaceholder.GetCharacterPosition(partyPosition);
            this.partyInMap.transform.localRotation = Quaternion.identity;
            this.partyInMap.transform.localScale = Vector3.one;
            this.partyInMap.LookAt(tileWorldPositionInternal);
            this.partyInMap.SetSortingOrder(5);
          }
        }
      }
    }
  }

  /// <summary>
  /// Because both arrays are passed by ref to this controller's fields, the new tiles and heights
  /// arrays are live on the controller as soon as they are assigned. That matters because
  /// SpawnTile's GetTileWorldPositionInternal reads tilesHeight for the climb. Heights are filled
  /// and normalized before any tile is spawned.
  /// </summary>
  private void CreateTiles(ref RogueLikeTile[,] result, ref float[,] heights, RogueLikeLocationInfo locationInfo)
  {
    CountdownLatch countdownLatch = new CountdownLatch();
    countdownLatch.Watch();
    Vector2 startPos = Vector2.zero;
    Vector2 lastPos = Vector2.zero;
    Vector2 minTilePos = new Vector2(float.MaxValue, float.MaxValue);
    Vector2 maxTilePos = new Vector2(float.MinValue, float.MinValue);
    result = new RogueLikeTile[locationInfo.width, locationInfo.height];
    heights = new float[locationInfo.width, locationInfo.height];
    float x = 0.0f;
    float y = 0.0f;
    float noiseScale = 4f;
    float minHeight = float.MaxValue;
    float maxHeight = float.MinValue;
    for (int index1 = 0; index1 < heights.GetLength(0); ++index1)
    {
      for (int index2 = 0; index2 < heights.GetLength(1); ++index2)
      {
        // Samples Perlin noise over four noise units per axis. On a 40-wide map, column 10 samples
        // at noiseX 1.0.
        float noiseX = x + (float) index1 / (float) heights.GetLength(0) * noiseScale;
        float noiseY = y + (float) index2 / (float) heights.GetLength(1) * noiseScale;
        float noise = Mathf.PerlinNoise(noiseX, noiseY);
        if ((double) noise > (double) maxHeight)
          maxHeight = noise;
        if ((double) noise < (double) minHeight)
          minHeight = noise;
        heights[index1, index2] = noise;
      }
    }
    for (int index1 = 0; index1 < heights.GetLength(0); ++index1)
    {
      for (int index2 = 0; index2 < heights.GetLength(1); ++index2)
        heights[index1, index2] = Mathx.Unlerp(heights[index1, index2], minHeight, maxHeight);
    }
    // All spawned tiles are parented under one new GameObject named Rooms.
    Transform transform = new GameObject("Rooms").transform;
    Vector2i startTilePos = locationInfo.GetPosition(ERogueLikePositionType.START);
    Vector2i lastTilePos = locationInfo.GetPosition(ERogueLikePositionType.LAST_POSITION);
    for (int index1 = 0; index1 < locationInfo.width; ++index1)
    {
      for (int index2 = 0; index2 < locationInfo.height; ++index2)
      {
        ERogueLikeTilePosition tilePosition = locationInfo.GetTilePosition(index1, index2);
        // Cells whose tile position is NONE get no object. A cell whose bottom prefab fails also
        // stays null in the tiles array.
        if (tilePosition != ERogueLikeTilePosition.NONE)
        {
          RogueLikeTile rogueLikeTile = this.SpawnTile(transform, locationInfo[index1, index2], tilePosition);
          if (rogueLikeTile != null)
          {
            result[index1, index2] = rogueLikeTile;
            if (startTilePos.x == index1 && startTilePos.y == index2)
              startPos = (Vector2) rogueLikeTile.transform.position;
            if (lastTilePos.x == index1 && lastTilePos.y == index2)
              lastPos = (Vector2) rogueLikeTile.transform.position;
            if ((double) rogueLikeTile.transform.position.x < (double) minTilePos.x)
              minTilePos.x = rogueLikeTile.transform.position.x;
            if ((double) rogueLikeTile.transform.position.x > (double) maxTilePos.x)
              maxTilePos.x = rogueLikeTile.transform.position.x;
            if ((double) rogueLikeTile.transform.position.y < (double) minTilePos.y)
              minTilePos.y = rogueLikeTile.transform.position.y;
            if ((double) rogueLikeTile.transform.position.y > (double) maxTilePos.y)
              maxTilePos.y = rogueLikeTile.transform.position.y;
          }
        }
      }
    }
    float seconds;
    countdownLatch.Cancel(out seconds);
    RogueLikeController.logger.Debug("CreateTiles: completed in " + seconds.ToString("n2") + " seconds");
    float boundsWidth = maxTilePos.x - minTilePos.x;
    float boundsHeight = maxTilePos.y - minTilePos.y;
    // The bounds are centred between the extreme tile positions and span them exactly, with zero
    // depth. Tiles at X 0 and 20 give a centre X of 10 and a width of 20.
    float centerX = minTilePos.x + boundsWidth / 2f;
    float centerY = minTilePos.y + boundsHeight / 2f;
    Bounds bounds = new Bounds(new Vector3(centerX, centerY, 0.0f), new Vector3(boundsWidth, boundsHeight, 0.0f));
    if (RogueLikeController.onRoomsCreated == null)
      return;
    RogueLikeController.onRoomsCreated(startPos, lastPos, bounds);
  }

  /// <summary>
  /// Reseeds from the current Randomx seed plus a pseudo-seed of the tile's coordinates.
  /// Swapper.UpdateTile then draws the same values for the same cell every time.
  /// </summary>
  private void OnSetupTile(RogueLikeTileInfo tile, LocationEntity locationEntity, RogueLikeDifficultyInfo difficulty)
  {
    int tileSeed = Randomx.seed + Randomx.PseudoSeed(tile.x, tile.y);
    Randomx.RunWithSeed(tileSeed, (Action) (() => RogueLikeController.Swapper.UpdateTile(tile.type, tile, locationEntity, difficulty)));
  }

  /// <summary>
  /// Restricted tiles use the impassable prefab lists and all others use the passable ones. The
  /// bottom prefab must provide a RogueLikeTile, otherwise nothing is spawned and null is returned.
  /// The top props are optional. Only restricted tiles are placed with climb.
  /// </summary>
  private RogueLikeTile SpawnTile(Transform parentTransform, RogueLikeTileInfo info, ERogueLikeTilePosition position)
  {
    RandomList<RandomLocationRoomPrefabElement> bottomPrefabs;
    RandomList<RandomLocationRoomPrefabElement> topPrefabs;
    if (info.status == ERogueLikeTileStatus.RESTRICTED)
    {
      bottomPrefabs = GameDictionaries.GetLocationRoomPrefabsByRoomId(info.actRoomId, LocationRoomPrefabElement.ELocationRoomPrefabType.BOTTOM_IMPASSABLE);
      topPrefabs = GameDictionaries.GetLocationRoomPrefabsByRoomId(info.actRoomId, LocationRoomPrefabElement.ELocationRoomPrefabType.TOP_IMPASSABLE);
    }
    else
    {
      bottomPrefabs = GameDictionaries.GetLocationRoomPrefabsByRoomId(info.actRoomId, LocationRoomPrefabElement.ELocationRoomPrefabType.BOTTOM_PASSABLE);
      topPrefabs = GameDictionaries.GetLocationRoomPrefabsByRoomId(info.actRoomId, LocationRoomPrefabElement.ELocationRoomPrefabType.TOP_PASSABLE);
    }
    RogueLikeTile rogueLikeTile = RogueLikeController.SpawnObject<RogueLikeTile>(info.x, info.y, bottomPrefabs);
    if (rogueLikeTile == null)
      return null;
    RogueLikeTileProps props = RogueLikeController.SpawnObject<RogueLikeTileProps>(info.x, info.y, topPrefabs);
    Vector3 worldPosition = this.GetTileWorldPositionInternal(info.x, info.y, info.status == ERogueLikeTileStatus.RESTRICTED);
    // The script is set up with its parent, info and position first. The props, tile event and
    // additionals are then attached, and UpdateVisual runs last.
    rogueLikeTile.SetupScript(parentTransform, info, worldPosition);
    rogueLikeTile.AddTileProps(props);
    rogueLikeTile.AddTileEvent(rogueLikeTile.actRoomId);
    rogueLikeTile.AddTileAdditionals();
    rogueLikeTile.UpdateVisual();
    return rogueLikeTile;
  }

  /// <summary>
  /// The seed depends only on the coordinates, so a cell picks the same prefab from a given list on
  /// every load. A null list, a null element or a failed load returns null. Instantiating the
  /// component clones its whole GameObject.
  /// </summary>
  private static T SpawnObject<T>(int x, int y, RandomList<RandomLocationRoomPrefabElement> randomList) where T : Component
  {
    if (randomList == null)
      return null;
    int objectSeed = Randomx.PseudoSeed(x, y);
    return Randomx.RunWithSeed<T>(objectSeed, (Func<T>) (() =>
    {
      LocationRoomPrefabElement element = randomList.GetRandom().Element;
      if (element == null)
        return null;
      T obj = Resources.Load<T>(element.PrefabName);
      if (obj == null)
        return null;
      else
        return UnityEngine.Object.Instantiate<T>(obj);
    }));
  }

  /// <summary>
  /// Returns Vector3.zero without an instance.
  /// </summary>
  public static Vector3 GetTileWorldPosition(int x, int y, bool useClimb)
  {
    if (RogueLikeController.instance == null)
      return Vector3.zero;
    return RogueLikeController.instance.GetTileWorldPositionInternal(x, y, useClimb);
  }

  /// <summary>
  /// Offset and shift are applied in grid space, then the point is rotated. With shift 0.1 and
  /// offset 0.2, cell (3, 2) maps to X = 3 + 0.2 + 0.6 = 3.8 and Y = 2 + 0.3 + 0.4 = 2.7 before
  /// rotation.
  /// </summary>
  private Vector3 GetTileWorldPositionInternal(int x, int y, bool useClimb)
  {
    Vector3 point = new Vector3((float) x + (float) y * this.tilesShift + (float) x * this.tilesOffset, (float) y + (float) x * this.tilesShift + (float) y * this.tilesOffset, 0.0f);
    Vector3 position = Matrix4x4.Rotate(Quaternion.Euler(0.0f, 0.0f, this.tilesRotateAngle)).MultiplyPoint3x4(point);
    // With climb, step 0.1, max 10 and height 0.55, int(5.5) is 5 steps, so Y rises by 0.1 + 0.5 =
    // 0.6.
    if (this.tilesClimbEnabled & useClimb)
    {
      position.y += this.tilesClimbStep;
      int climbSteps = (int) ((double) this.tilesHeight[x, y] * (double) this.tilesClimbStepMax);
      position.y += (float) climbSteps * this.tilesClimbStep;
    }
    return position;
  }

  public static RogueLikeTile GetTile(Vector2i pos)
  {
    return RogueLikeController.GetTile(pos.x, pos.y);
  }

  public static RogueLikeTile GetTile(int x, int y)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetTileInternal(x, y);
  }

  /// <summary>
  /// Returns null when Contains rejects (x, y). Otherwise it returns the stored cell, which may
  /// itself be null.
  /// </summary>
  private RogueLikeTile GetTileInternal(int x, int y)
  {
    if (!this.tiles.Contains<RogueLikeTile>(x, y))
      return null;
    else
      return this.tiles[x, y];
  }

  public static bool IsBorderTile(int x, int y)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.IsBorderTileInternal(x, y);
  }

  /// <summary>
  /// True for any cell on the outer edge. On a 10 by 8 map, (9, 3) and (4, 7) are border cells and
  /// (4, 3) is not.
  /// </summary>
  private bool IsBorderTileInternal(int x, int y)
  {
    if (x != 0 && x != this.width - 1 && y != 0)
      return y == this.height - 1;
    return true;
  }

  /// <summary>
  /// Returns null without an instance. Otherwise it returns a new list from the tiles array's
  /// GetNeighbours for the given radius.
  /// </summary>
  public static List<RogueLikeTile> GetNeighbours(int x, int y, int radius)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetNeighboursInternal(x, y, radius);
  }

  private List<RogueLikeTile> GetNeighboursInternal(int x, int y, int radius)
  {
    return this.tiles.GetNeighbours<RogueLikeTile>(x, y, radius);
  }

  /// <summary>
  /// Fills the caller's list instead of returning a new one, so the caller can reuse one list.
  /// Without an instance the list is left unchanged.
  /// </summary>
  public static void GetNeighbours(int x, int y, int radius, ref List<RogueLikeTile> result)
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.GetNeighboursInternal(x, y, radius, ref result);
  }

  private void GetNeighboursInternal(int x, int y, int radius, ref List<RogueLikeTile> result)
  {
    this.tiles.GetNeighbours<RogueLikeTile>(x, y, radius, ref result);
  }

  /// <summary>
  /// Cross neighbours come from the tiles array's GetNeighboursCross extension. Without an instance
  /// the result is null.
  /// </summary>
  public static List<RogueLikeTile> GetNeighboursCross(int x, int y)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetNeighboursCrossInternal(x, y);
  }

  private List<RogueLikeTile> GetNeighboursCrossInternal(int x, int y)
  {
    return this.tiles.GetNeighboursCross<RogueLikeTile>(x, y);
  }

  public static void GetNeighboursCross(int x, int y, ref List<RogueLikeTile> result)
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.GetNeighboursCrossInternal(x, y, ref result);
  }

  private void GetNeighboursCrossInternal(int x, int y, ref List<RogueLikeTile> result)
  {
    this.tiles.GetNeighboursCross<RogueLikeTile>(x, y, ref result);
  }

  public static RogueLikeTile GetRandomTile(ERogueLikeTileType[] types, ERogueLikeTileStatus[] statuses)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetRandomTileInternal(types, statuses);
  }

  /// <summary>
  /// Scans every spawned tile and collects those whose type is in types and whose status is in
  /// statuses. Both must match. One of them is then picked at random.
  /// </summary>
  private RogueLikeTile GetRandomTileInternal(ERogueLikeTileType[] types, ERogueLikeTileStatus[] statuses)
  {
    List<RogueLikeTile> rogueLikeTileList = new List<RogueLikeTile>();
    RogueLikeTile rogueLikeTile = null;
    for (int index1 = 0; index1 < this.tiles.GetLength(0); ++index1)
    {
      for (int index2 = 0; index2 < this.tiles.GetLength(1); ++index2)
      {
        if (this.tiles[index1, index2] != null)
        {
          rogueLikeTile = this.tiles[index1, index2];
          if (types.Contains<ERogueLikeTileType>(rogueLikeTile.type) && statuses.Contains<ERogueLikeTileStatus>(rogueLikeTile.status))
            rogueLikeTileList.Add(this.tiles[index1, index2]);
        }
        else
          rogueLikeTile = null;
      }
    }
    return rogueLikeTileList.Random<RogueLikeTile>();
  }

  public static ELoadInfoMask UnblockTile(int x, int y, int radius)
  {
    if (RogueLikeController.instance == null)
      return ELoadInfoMask.NONE;
    return RogueLikeController.instance.UnblockTileInternal(x, y, radius);
  }

  /// <summary>
  /// The tile at (x, y) must exist, since its status is changed to VISITED without a null check.
  /// Tiles that locationInfo reports as unblocked in the radius get their visuals refreshed. The
  /// returned save mask comes from the status change alone.
  /// </summary>
  private ELoadInfoMask UnblockTileInternal(int x, int y, int radius)
  {
    RogueLikeTile tileInternal = this.GetTileInternal(x, y);
    ELoadInfoMask elInfoMask = tileInternal.ChangeStatus(ERogueLikeTileStatus.VISITED);
    List<RogueLikeTileInfo> rogueLikeTileInfoList = this.locationInfo.UnblockTile(x, y, radius);
    for (int index = 0; index < rogueLikeTileInfoList.Count; ++index)
    {
      RogueLikeTileInfo rogueLikeTileInfo = rogueLikeTileInfoList[index];
      RogueLikeTile rogueLikeTile = this.GetTileInternal(rogueLikeTileInfo.x, rogueLikeTileInfo.y);
      rogueLikeTile.UpdateVisual();
    }
    return elInfoMask;
  }

  public static int BlockTile(int x, int y, int radius)
  {
    if (RogueLikeController.instance == null)
      return 0;
    return RogueLikeController.instance.BlockTileInternal(x, y, radius);
  }

  /// <summary>
  /// Returns how many tile infos locationInfo blocked, after refreshing each matching tile's
  /// visual.
  /// </summary>
  private int BlockTileInternal(int x, int y, int radius)
  {
    List<RogueLikeTileInfo> rogueLikeTileInfoList = this.locationInfo.BlockTile(x, y, radius);
    for (int index = 0; index < rogueLikeTileInfoList.Count; ++index)
    {
      RogueLikeTileInfo rogueLikeTileInfo = rogueLikeTileInfoList[index];
      RogueLikeTile rogueLikeTile = this.GetTileInternal(rogueLikeTileInfo.x, rogueLikeTileInfo.y);
      rogueLikeTile.UpdateVisual();
    }
    return rogueLikeTileInfoList.Count;
  }

  public static bool VisibleCharacter(CharacterInMap character, bool value)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.VisibleCharacterInternal(character, value);
  }

  /// <summary>
  /// Shows or hides the whole character GameObject. It returns false only when the character is
  /// null.
  /// </summary>
  private bool VisibleCharacterInternal(CharacterInMap character, bool value)
  {
    if (character == null)
      return false;
    character.gameObject.SetActive(value);
    return true;
  }

  public static bool MoveCharacter(CharacterInMap character, RogueLikeTile tile)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.MoveCharacterInternal(character, tile);
  }

  /// <summary>
  /// Moves the figure at once, without animation. It rewrites LAST_USED, LAST_POSITION and
  /// LOGICAL_POSITION and reveals the tile and every UNAVAILABLE neighbour, which become AVAILABLE
  /// and NEIGHBOUR. Fog is applied once at the end. The positions and fog update even when
  /// character is null.
  /// </summary>
  private bool MoveCharacterInternal(CharacterInMap character, RogueLikeTile tile)
  {
    if (tile == null)
      return false;
    if (character != null)
    {
      Vector3 worldPosition = this.GetTileWorldPositionInternal(tile.x, tile.y, false);
      Vector3 position = worldPosition + tile.placeholderOffset;
      character.transform.position = CharacterPlaceholder.GetCharacterPosition(position);
      character.LookAt(worldPosition);
    }
    this.ClearPositionInternal(ERogueLikePositionType.LAST_USED);
    this.SetPositionInternal(ERogueLikePositionType.LAST_POSITION, tile.x, tile.y);
    this.SetPositionInternal(ERogueLikePositionType.LOGICAL_POSITION, tile.x, tile.y);
    RogueLikeFogOfWar.OpenView(tile.transform, false);
    List<RogueLikeTile> neighboursInternal = this.GetNeighboursInternal(tile.x, tile.y, 1);
    for (int index = 0; index < neighboursInternal.Count; ++index)
    {
      RogueLikeTile rogueLikeTile = neighboursInternal[index];
      if (rogueLikeTile.status == ERogueLikeTileStatus.UNAVAILABLE)
      {
        rogueLikeTile.ChangeStatus(ERogueLikeTileStatus.AVAILABLE);
        rogueLikeTile.AddMark(ERogueLikeTileMark.NEIGHBOUR);
        RogueLikeFogOfWar.OpenView(rogueLikeTile.transform, false);
      }
    }
    RogueLikeFogOfWar.Apply();
    return true;
  }

  public static bool Teleport(RogueLikeTile tile, IEnumerator beforeCallback, IEnumerator afterCallback)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.TeleportInternal(tile, beforeCallback, afterCallback);
  }

  /// <summary>
  /// Only clears the targeting path and starts the camera move. The party itself is moved by
  /// AfterTeleportCoroutine when it runs as afterCallback.
  /// </summary>
  private bool TeleportInternal(RogueLikeTile destTile, IEnumerator beforeCallback, IEnumerator afterCallback)
  {
    if (destTile == null)
      return false;
    this.targeting.Depathfinding();
    RogueLikeCamera.Move(destTile.transform.position, beforeCallback, afterCallback);
    return true;
  }

  public static void CancelAbility()
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.CancelAbilityInternal();
  }

  private void CancelAbilityInternal()
  {
    List<AbstractRogueLikeAbility> likeAbilitiesInternal = this.GetRogueLikeAbilitiesInternal();
    for (int index = 0; index < likeAbilitiesInternal.Count; ++index)
    {
      AbstractRogueLikeAbility likeAbility = likeAbilitiesInternal[index];
      if (likeAbility != null)
        likeAbility.CancelSelect();
    }
  }

  public static bool UseAbility(AbstractRogueLikeAbility ability, RogueLikeTile tile, out bool closeEventWindow)
  {
    if (RogueLikeController.instance == null)
    {
      closeEventWindow = false;
      return false;
    }
    else
      return RogueLikeController.instance.UseAbilityInternal(ability, tile, out closeEventWindow);
  }

  /// <summary>
  /// Only one ability coroutine may run at a time, and a second request returns false.
  /// closeEventWindow is taken from the ability before it runs. The completion lambda clears
  /// abilityCoroutine.
  /// </summary>
  private bool UseAbilityInternal(AbstractRogueLikeAbility ability, RogueLikeTile tile, out bool closeEventWindow)
  {
    if (ability == null)
    {
      closeEventWindow = false;
      return false;
    }
    else if (this.abilityCoroutine != null)
    {
      closeEventWindow = false;
      return false;
    }
    else
    {
      closeEventWindow = ability.abilityUseCloseEventWindow;
      this.abilityCoroutine = this.StartCoroutine(this.UseAbilityCoroutine(ability, tile, (Action) (() => this.abilityCoroutine = null)));
      return true;
    }
  }

  /// <summary>
  /// Waits one frame, then lets the ability run. On success it saves the ability's own mask plus
  /// LOCATION and STATS, after counting the use. The callback runs whether or not the ability
  /// succeeded, so abilityCoroutine is always released.
  /// </summary>
  private IEnumerator UseAbilityCoroutine(AbstractRogueLikeAbility ability, RogueLikeTile tile, Action callback)
  {
    RogueLikeAbilityResult abilityResult = new RogueLikeAbilityResult();
    yield return null;
    yield return ability.Use(tile, abilityResult);
    if (abilityResult.result)
    {
      RogueLikeController.logger.Debug("UseAbility: " + ability.entity.GameDesignName + " of " + ability.characterInfo.debugName + " used on " + tile.name);
      ELoadInfoMask saveMask = abilityResult.saveMask;
      saveMask |= ELoadInfoMask.LOCATION;
      GamerController.gamer.statsInfo.ROGUE_LIKE_ABILITIES_USED.Increment();
      saveMask |= ELoadInfoMask.STATS;
      GamerController.gamer.Save(saveMask, this.locationId);
    }
    if (callback != null)
      callback();
  }

  public static void UseTileNextFrame(RogueLikeTile tile)
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.UseTileNextFrameInternal(tile);
  }

  /// <summary>
  /// Defers UseTileInternal until the end of the current frame.
  /// </summary>
  private void UseTileNextFrameInternal(RogueLikeTile tile)
  {
    this.StartCoroutine(this.UseTileNextFrameCoroutine(tile));
  }

  private IEnumerator UseTileNextFrameCoroutine(RogueLikeTile tile)
  {
    yield return new WaitForEndOfFrame();
    this.UseTileInternal(tile);
  }

  public static bool UseTile(RogueLikeTile tile)
  {
    if (RogueLikeController.instance == null)
      return false;
    return RogueLikeController.instance.UseTileInternal(tile);
  }

  /// <summary>
  /// Restricted or LOCKED targets only play the denied task. Otherwise the party paths from
  /// LAST_POSITION to the target and walks the path when there are steps. With no steps, an
  /// AVAILABLE target is opened and an OPENED target is used, with each result saved. Any other
  /// status does nothing. The result is true in every case.
  /// </summary>
  private bool UseTileInternal(RogueLikeTile target)
  {
    if (target.status == ERogueLikeTileStatus.RESTRICTED || target.mark.Has(ERogueLikeTileMark.LOCKED))
    {
      RogueLikeController.logger.Debug("UseTile: " + target.name + " is " + target.status + ", denied");
      // The task methods take tileCoroutine by ref so they can store the coroutine they start.
      // Each callback clears it again, which releases CanInteractInternal.
      target.TaskDenied(ref this.tileCoroutine, (Action<RogueLikeTile>) (x => this.tileCoroutine = null));
      return true;
    }
    Vector2i position = this.locationInfo.GetPosition(ERogueLikePositionType.LAST_POSITION);
    List<RogueLikeTile> path = this.pathfinding.GetPath(position, target);
    if (path.Count > 0)
      this.moveCoroutine = this.StartCoroutine(this.MoveCoroutine(path));
    else if (target.status == ERogueLikeTileStatus.AVAILABLE)
      target.TaskOpen(ref this.tileCoroutine, (Action<RogueLikeTile>) (x =>
      {
        ELoadInfoMask elInfoMask;
        x.Use(out elInfoMask);
        GamerController.gamer.Save(elInfoMask, this.locationId);
        this.tileCoroutine = null;
      }));
    else if (target.status == ERogueLikeTileStatus.OPENED)
      target.TaskUse(ref this.tileCoroutine, (Action<RogueLikeTile>) (x =>
      {
        ELoadInfoMask elInfoMask;
        x.Use(out elInfoMask);
        GamerController.gamer.Save(elInfoMask, this.locationId);
        this.tileCoroutine = null;
      }));
    return true;
  }

  /// <summary>
  /// Walks the path one tile per iteration. Each step records the previous tile as LAST_POSITION
  /// and the next as LOGICAL_POSITION, then moves the figure and opens the tile in parallel, then
  /// records LAST_USED. A tile whose use reports a stop ends the walk early. All save masks are
  /// merged into one save at the end, after which the pathfinding cache is reset and moveCoroutine
  /// is released.
  /// </summary>
  private IEnumerator MoveCoroutine(List<RogueLikeTile> path)
  {
    ELoadInfoMask saveMask = ELoadInfoMask.LOCATION;
    for (int index = 0; index < path.Count; ++index)
    {
      RogueLikeTile prev = index > 0 ? path[index - 1] : null;
      RogueLikeTile next = path[index];
      if (this.partyInMap != null)
      {
        if (prev != null)
        {
          RogueLikeController.SetPosition(ERogueLikePositionType.LAST_POSITION, prev.x, prev.y);
        }
        else
        {
          // The first step has no previous tile, so the current LAST_POSITION is written back
          // unchanged.
          Vector2i lastPosition = RogueLikeController.GetPosition(ERogueLikePositionType.LAST_POSITION);
          RogueLikeController.SetPosition(ERogueLikePositionType.LAST_POSITION, lastPosition);
        }
        RogueLikeController.SetPosition(ERogueLikePositionType.LOGICAL_POSITION, next.x, next.y);
        Vector3 worldPos = this.GetTileWorldPositionInternal(next.x, next.y, false);
        Vector3 worldPosWithOffset = worldPos + next.placeholderOffset;
        // The figure flips when the target lies to its left; from X 4.2 to a tile at X 3.0, flipX
        // is true.
        bool flipX = this.partyInMap.transform.position.x > worldPos.x;
        MoveResultWrapper stop = new MoveResultWrapper();
        Enumerators.SpeedInfo speedInfo = new Enumerators.SpeedInfo(EMoveActionTaskValueType.SPEED, 5f);
        Vector3 srcPos = this.partyInMap.transform.position;
        Vector3 destPos = CharacterPlaceholder.GetCharacterPosition(worldPosWithOffset);
        float moveDuration = speedInfo.CalculateDuration(srcPos, destPos);
        // needOpen comes from CheckStatus against UNAVAILABLE combined with AVAILABLE. For such
        // tiles BeforeOpen's mask is added, and an open animation runs for the length of the move.
        bool needOpen = next.CheckStatus(ERogueLikeTileStatus.UNAVAILABLE | ERogueLikeTileStatus.AVAILABLE);
        if (needOpen)
          saveMask |= next.BeforeOpen();
        CoroutineWrappers wrappers = new CoroutineWrappers();
        wrappers.Add(this.partyInMap.MoveCoroutine(flipX, destPos, speedInfo, this.OnMoveCoroutineComplete(stop, next)));
        if (needOpen)
          wrappers.Add(next.OpenCoroutine(moveDuration, (Action<RogueLikeTile>) (x => this.tileCoroutine = null)));
        ParallelGroupCoroutineExecutor executor = new ParallelGroupCoroutineExecutor();
        yield return executor.Execute(this, wrappers);
        executor.Dispose();
        RogueLikeController.SetPosition(ERogueLikePositionType.LAST_USED, next.x, next.y);
        saveMask |= stop.saveMask;
        // A stop turns the figure to face the tile it reached and ends the walk without visiting
        // the remaining tiles.
        if (stop.value)
        {
          this.partyInMap.LookAt(worldPos);
          break;
        }
      }
    }
    GamerController.gamer.Save(saveMask, this.locationId);
    RogueLikeController.Pathfinding.ResetCache();
    this.moveCoroutine = null;
  }

  /// <summary>
  /// Runs as the move's completion step. UNAVAILABLE, AVAILABLE and OPENED tiles are used, and
  /// Use's result decides whether the walk stops. Tiles with any other status get the NEIGHBOUR
  /// mark and never stop the walk.
  /// </summary>
  private IEnumerator OnMoveCoroutineComplete(MoveResultWrapper result, RogueLikeTile tile)
  {
    if (tile.status == ERogueLikeTileStatus.UNAVAILABLE || tile.status == ERogueLikeTileStatus.AVAILABLE)
    {
      ELoadInfoMask openMask;
      result.value = tile.Use(out openMask);
      result.saveMask |= openMask;
      yield break;
    }
    if (tile.status == ERogueLikeTileStatus.OPENED)
    {
      ELoadInfoMask useMask;
      result.value = tile.Use(out useMask);
      result.saveMask |= useMask;
      yield break;
    }
    tile.AddMark(ERogueLikeTileMark.NEIGHBOUR);
    result.value = false;
  }

  public static void OnRogueLikeMapTurnDone(ERogueLikeTileType tileType)
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.OnRogueLikeMapTurnDoneInternal(tileType);
  }

  /// <summary>
  /// The turn counter may decline to count a turn. Only a counted turn raises the event and saves
  /// LOCATION. The party's new-turn step, the PARTY save and the camp search run on every call.
  /// </summary>
  private void OnRogueLikeMapTurnDoneInternal(ERogueLikeTileType tileType)
  {
    bool isTurnCounted = this.locationInfo.IncrementTurnsDone();
    if (isTurnCounted)
    {
      if (RogueLikeController.onRogueLikeMapTurnDone != null)
        RogueLikeController.onRogueLikeMapTurnDone(tileType, this.locationInfo.turnsCount);
      GamerController.gamer.Save(ELoadInfoMask.LOCATION, this.locationId);
    }
    GamerController.gamer.partyInfo.OnNewTurn();
    GamerController.gamer.Save(ELoadInfoMask.PARTY, -1);
    this.FindBestCampTileInternal();
  }

  public static void OnRogueLikeMapChanged()
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.OnRogueLikeMapChangedInternal();
  }

  /// <summary>
  /// Passes the current LocationInfo to listeners and does nothing when nobody listens.
  /// </summary>
  private void OnRogueLikeMapChangedInternal()
  {
    if (RogueLikeController.onRogueLikeMapChanged == null)
      return;
    RogueLikeController.onRogueLikeMapChanged(RogueLikeController.LocationInfo);
  }

  public static RogueLikeTile GetBestCampTile()
  {
    if (RogueLikeController.instance != null)
      return RogueLikeController.instance.GetBestCampTileInternal();
    return null;
  }

  private RogueLikeTile GetBestCampTileInternal()
  {
    return this.bestCampTile;
  }

  public static void FindBestCampTile()
  {
    if (RogueLikeController.instance == null)
      return;
    RogueLikeController.instance.FindBestCampTileInternal();
  }

  /// <summary>
  /// Among registered CAMP tiles that are OPENED, picks the one with the smallest turnsPenalty. On
  /// equal penalties the earlier one is kept, so penalties 3, 1, 1 select the second tile. The
  /// result is null when there is no such tile.
  /// </summary>
  private void FindBestCampTileInternal()
  {
    int minTurnsPenalty = int.MaxValue;
    RogueLikeTile rogueLikeTile = null;
    List<RogueLikeTile> regTilesOfType = this.GetRegisteredTilesInternal(ERogueLikeTileType.CAMP);
    if (regTilesOfType != null)
    {
      for (int index = 0; index < regTilesOfType.Count; ++index)
      {
        if (regTilesOfType[index] != null && regTilesOfType[index].info.status == ERogueLikeTileStatus.OPENED && regTilesOfType[index].info.camp.turnsPenalty < minTurnsPenalty)
        {
          minTurnsPenalty = regTilesOfType[index].info.camp.turnsPenalty;
          rogueLikeTile = regTilesOfType[index];
        }
      }
    }
    this.bestCampTile = rogueLikeTile;
    if (RogueLikeController.onRogueLikeMapBestCampTileFound == null)
      return;
    RogueLikeController.onRogueLikeMapBestCampTileFound(this.bestCampTile);
  }

  /// <summary>
  /// Resolves the VFX anchor. A missing tile or character, a missing foot socket or an unknown enum
  /// value all give the off-map sentinel.
  /// </summary>
  private static Vector3 GetVfxWorldPosition(ERogueLikeVfxPosition position, RogueLikeTile tile, CharacterInMap character)
  {
    switch (position)
    {
      case ERogueLikeVfxPosition.TILE_CENTER:
        if (tile != null)
          return tile.transform.position;
        return RogueLikeController.INVALID_VFX_WORLD_POSITION;
      case ERogueLikeVfxPosition.CHARACTER_CENTER_POSITION:
        if (character != null)
          return character.transform.position;
        return RogueLikeController.INVALID_VFX_WORLD_POSITION;
      case ERogueLikeVfxPosition.CHARACTER_FOOT_POSITION:
        Vector3 result;
        if (character != null && character.GetSocketWorldPosition(Constants.Sockets.FOOT_SOCKET, out result))
          return result;
        return RogueLikeController.INVALID_VFX_WORLD_POSITION;
      default:
        RogueLikeController.logger.Error("GetVfxWorldPosition: unknown " + typeof (ERogueLikeVfxPosition).Name + " " + position);
        return RogueLikeController.INVALID_VFX_WORLD_POSITION;
    }
  }

  /// <summary>
  /// Plays the sound and shows the VFX, then hides the party partway through the VFX lifetime and
  /// waits out the rest. With a 2 s lifetime and vfxDelay01 of 0.25, the party vanishes at 0.5 s
  /// and the coroutine ends 1.5 s later. Without a VFX object the party is hidden at once.
  /// </summary>
  public static IEnumerator BeforeTeleportCoroutine(RogueLikeTile tile, ERogueLikeVfxPosition vfxPosition, int vfxId, float vfxDelay01, int soundId)
  {
    GlobalSoundController.PlaySound(soundId);
    CharacterInMap party = RogueLikeController.PartyInMap;
    Vector3 vfxWorldPosition = RogueLikeController.GetVfxWorldPosition(vfxPosition, tile, party);
    VFX shownVfx = RogueLikeController.Vfx.ShowVFX(vfxId, vfxWorldPosition, Quaternion.identity);
    if (shownVfx.gameObject != null)
    {
      float delay01 = Mathf.Clamp01(vfxDelay01);
      float lifeTime = shownVfx.lifeTime;
      yield return new WaitForSeconds(lifeTime * delay01);
      RogueLikeController.VisibleCharacter(party, false);
      yield return new WaitForSeconds(lifeTime * (1f - delay01));
    }
    else
      RogueLikeController.VisibleCharacter(party, false);
  }

  /// <summary>
  /// Moves the party to the destination before resolving the VFX position, so character-based
  /// anchors use the new location. It reveals the party partway through the VFX as in
  /// BeforeTeleportCoroutine and then waits another 0.3 seconds.
  /// </summary>
  public static IEnumerator AfterTeleportCoroutine(RogueLikeTile tile, ERogueLikeVfxPosition vfxPosition, int vfxId, float vfxDelay01, int soundId)
  {
    GlobalSoundController.PlaySound(soundId);
    CharacterInMap party = RogueLikeController.PartyInMap;
    RogueLikeController.MoveCharacter(party, tile);
    Vector3 vfxWorldPosition = RogueLikeController.GetVfxWorldPosition(vfxPosition, tile, party);
    VFX shownVfx = RogueLikeController.Vfx.ShowVFX(vfxId, vfxWorldPosition, Quaternion.identity);
    if (shownVfx.gameObject != null)
    {
      float delay01 = Mathf.Clamp01(vfxDelay01);
      float lifeTime = shownVfx.lifeTime;
      yield return new WaitForSeconds(lifeTime * delay01);
      RogueLikeController.VisibleCharacter(party, true);
      yield return new WaitForSeconds(lifeTime * (1f - delay01));
    }
    else
      RogueLikeController.VisibleCharacter(party, true);
    yield return new WaitForSeconds(0.3f);
  }

  /// <summary>
  /// Returns the live ability list, or null without an instance.
  /// </summary>
  public static List<AbstractRogueLikeAbility> GetRogueLikeAbilities()
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetRogueLikeAbilitiesInternal();
  }

  private List<AbstractRogueLikeAbility> GetRogueLikeAbilitiesInternal()
  {
    return this.rogueLikeAbilitiesList;
  }

  public static AbstractRogueLikeAbility GetRogueLikeAbilityByCharacterBaseId(int baseId)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetRogueLikeAbilityByCharacterBaseIdInternal(baseId);
  }

  /// <summary>
  /// Returns null both for unknown base ids and for party characters that have no ability, since
  /// those are stored with a null value.
  /// </summary>
  private AbstractRogueLikeAbility GetRogueLikeAbilityByCharacterBaseIdInternal(int baseId)
  {
    AbstractRogueLikeAbility rogueLikeAbility = null;
    if (this.rogueLikeAbilitiesByCharacterBaseId.TryGetValue(baseId, out rogueLikeAbility))
      return rogueLikeAbility;
    return null;
  }

  public static List<AbstractRogueLikeAbility> GetRogueLikeAbilityByEffectType(ERogueLikeAbilityEffectType effectType)
  {
    if (RogueLikeController.instance == null)
      return null;
    return RogueLikeController.instance.GetRogueLikeAbilityByEffectTypeInternal(effectType);
  }

  /// <summary>
  /// Returns the live list of abilities with that effect type, or null when the type has no
  /// abilities.
  /// </summary>
  private List<AbstractRogueLikeAbility> GetRogueLikeAbilityByEffectTypeInternal(ERogueLikeAbilityEffectType effectType)
  {
    List<AbstractRogueLikeAbility> rogueLikeAbilityList = null;
    if (this.rogueLikeAbilitiesByEffectType.TryGetValue(effectType, out rogueLikeAbilityList))
      return rogueLikeAbilityList;
    return null;
  }

  private void OnVolumeChanged(float volume01)
  {
    if (this.audio == null)
      return;
    this.audio.volume = volume01;
  }

  /// <summary>
  /// Disposes every old ability before rebuilding the three collections from the new party. Every
  /// non-null character gets a by-base-id entry, even with a null ability. The change event fires
  /// with that possibly null ability. A repeated base id is logged and keeps its first entry, but
  /// its ability is still added to the list and to the effect-type map.
  /// </summary>
  private void OnPartyCharactersChanged(CharacterInfo[] characterInfos)
  {
    this.rogueLikeAbilitiesByCharacterBaseId.Clear();
    this.rogueLikeAbilitiesByEffectType.Clear();
    if (this.rogueLikeAbilitiesList.Count > 0)
    {
      for (int index = 0; index < this.rogueLikeAbilitiesList.Count; ++index)
      {
        AbstractRogueLikeAbility data = this.rogueLikeAbilitiesList[index];
        if (data != null)
          data.Dispose();
      }
    }
    this.rogueLikeAbilitiesList.Clear();
    for (int index = 0; index < characterInfos.Length; ++index)
    {
      CharacterInfo characterInfo = characterInfos[index];
      if (characterInfo != null)
      {
        RogueLikeAbilityEntity characterRogueLikeAbility = GameDictionaries.GetCharacterRogueLikeAbilityByCharacterEntityId(characterInfo.baseId);
        AbstractRogueLikeAbility data;
        if (characterRogueLikeAbility != null)
          data = AbstractRogueLikeAbility.CreateAbility(characterInfo, characterRogueLikeAbility);
        else
          data = null;
        if (data != null)
        {
          this.rogueLikeAbilitiesList.Add(data);
          if (!this.rogueLikeAbilitiesByEffectType.ContainsKey(data.abilityType))
            this.rogueLikeAbilitiesByEffectType.Add(data.abilityType, new List<AbstractRogueLikeAbility>()
            {
              data
            });
          else
            this.rogueLikeAbilitiesByEffectType[data.abilityType].Add(data);
        }
        if (!this.rogueLikeAbilitiesByCharacterBaseId.ContainsKey(characterInfo.baseId))
        {
          this.rogueLikeAbilitiesByCharacterBaseId.Add(characterInfo.baseId, data);
          if (RogueLikeController.onRogueLikeAbilityChanged != null)
            RogueLikeController.onRogueLikeAbilityChanged(characterInfo.baseId, data);
        }
        else
          RogueLikeController.logger.Error("OnPartyCharactersChanged: character with baseId=" + characterInfo.baseId + " already contains ability");
      }
    }
  }
}
