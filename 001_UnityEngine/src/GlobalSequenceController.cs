/// <summary>
/// Drives the global state machine: typed state-data objects name which state to enter and carry
/// its arguments, and a persistent singleton controller owns one instance of each state and
/// switches between them one at a time. ChangeState looks up the target by the data's stateType. If
/// the current state is not already DEACTIVE, it deactivates that state and activates the next one
/// with the data only once the old state reports DEACTIVE. The static IsStateChanging flag stays
/// true from the request until the new state reaches ACTIVE, and any request arriving in that
/// window is dropped. At startup the controller also installs the persistent UI and service
/// components.
/// </summary>
public class BattleGlobalStateData : IGlobalStateData
{
    public string prefabName;
    public BattleInfo battleInfo;
    public BattleGlobalStateData(string prefabName, BattleInfo battleInfo)
    {
        this.prefabName = prefabName;
        this.battleInfo = battleInfo;
    }

    public EGlobalStateType stateType
    {
        get
        {
            return EGlobalStateType.BATTLE;
        }
    }
}

public class CinematicGlobalStateData : IGlobalStateData
{
    public int cinematicId;
    /// <summary>
    /// Holds another state's data alongside the cinematic id. The controller itself does not read
    /// it.
    /// </summary>
    public IGlobalStateData nextStateData;
    public CinematicGlobalStateData(int cinematicId, IGlobalStateData nextStateData)
    {
        this.cinematicId = cinematicId;
        this.nextStateData = nextStateData;
    }

    public EGlobalStateType stateType
    {
        get
        {
            return EGlobalStateType.CINEMATIC;
        }
    }
}

/// <summary>
/// The constructor is private, so instances come from the static properties below; each builds a
/// new value that carries only a state type.
/// </summary>
public struct EmptyGlobalStateData : IGlobalStateData
{
    private EmptyGlobalStateData(EGlobalStateType stateType)
    {
        this.stateType = stateType;
    }

    public EGlobalStateType stateType
    {
        get; private set;
    }

    // ==============================================================================
    // Default states
    // ==============================================================================
    public static EmptyGlobalStateData PRELOADER
    {
        get
        {
            return new EmptyGlobalStateData(EGlobalStateType.PRELOADER);
        }
    }

    public static EmptyGlobalStateData MENU
    {
        get
        {
            return new EmptyGlobalStateData(EGlobalStateType.MENU);
        }
    }

    public static EmptyGlobalStateData CHURCH
    {
        get
        {
            return new EmptyGlobalStateData(EGlobalStateType.CHURCH);
        }
    }

    public static EmptyGlobalStateData WORLD_MAP
    {
        get
        {
            return new EmptyGlobalStateData(EGlobalStateType.WORLD_MAP);
        }
    }
}

public class RogueLikeGlobalStateData : IGlobalStateData
{
    public int locationId;
    public int locationLevel;
    public RogueLikeGlobalStateData(int locationId, int locationLevel)
    {
        this.locationId = locationId;
        this.locationLevel = locationLevel;
    }

    public EGlobalStateType stateType
    {
        get
        {
            return EGlobalStateType.ROGUE_LIKE_LOCATION;
        }
    }
}

public class GlobalSequenceController : UnityEngine.MonoBehaviour
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<GlobalSequenceController>();

    /// <summary>
    /// Set by Awake. While it is unset, GetState and GetCurrentState return null and ChangeState
    /// logs an error.
    /// </summary>
    private static GlobalSequenceController instance = null;

    /// <summary>
    /// Holds one instance per state type, keyed by its id and filled in Awake. Dictionary.Add
    /// throws if two states report the same id.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<EGlobalStateType, IGlobalState> states = new System.Collections.Generic.Dictionary<EGlobalStateType, IGlobalState>();
    private IGlobalState currentState = null;

    public static bool IsStateChanging
    {
        get; private set;
    }

    private void Awake()
    {
        instance = this;
        IsStateChanging = false;
        DontDestroyOnLoad(gameObject);

        // States are created once here and reused by every later ChangeState, so any fields they
        // hold carry over between visits.
        foreach (IGlobalState state in new IGlobalState[] { new GlobalStatePreloader(), new GlobalStateMenu(), new GlobalStateChurch(), new GlobalStateWorldMap(),
            new GlobalStateRogueLikeLocation(), new GlobalStateBattle(), new GlobalStateCinematic() })
        {
            states.Add(state.id, state);
        }

        DontDestroyOnLoad(Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/EventSystem")));
        UniversalInput.onInputChanged += OnInputChanged;
        gameObject.AddComponent<RuntimeController>();
        gameObject.AddComponent<LoadSceneController>();
        gameObject.AddComponent<GlobalTransitionController>();
        gameObject.AddComponent<GamerController>();
        gameObject.AddComponent<GlobalCheatsController>();
        DontDestroyOnLoad(Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("UI/GlobalTooltips")));
        gameObject.AddComponent<GlobalMusicController>();
        gameObject.AddComponent<GlobalSoundController>();
        gameObject.AddComponent<GlobalBanterController>();
        gameObject.AddComponent<GlobalLegacyGUIController>();
        gameObject.AddComponent<GlobalColorsController>();
    }

    private void Start()
    {
        // There is no current state yet, so this goes straight to Activate.
        ChangeState(EmptyGlobalStateData.PRELOADER);
    }

    // The gamepad aims and presses with its cursor, the keyboard and the mouse without it.
    private static void OnInputChanged(EInputType type)
    {
        logger.Info("OnInputChanged: " + type);
        if (type == EInputType.GAMEPAD)
        {
            GamepadCursor.Activate();
        }
        else
        {
            GamepadCursor.Deactivate();
        }
    }

    public static IGlobalState GetState(EGlobalStateType stateType)
    {
        IGlobalState state = null;
        if (instance != null)
        {
            instance.states.TryGetValue(stateType, out state);
        }
        return state;
    }

    public static IGlobalState GetCurrentState()
    {
        return instance != null ? instance.currentState : null;
    }

    public static void ChangeState(IGlobalStateData stateData)
    {
        // A missing controller instance also ends here, because GetState then returns null.
        IGlobalState nextState = GetState(stateData.stateType);
        if (nextState == null)
        {
            logger.Error("ChangeState: unknown state " + stateData.stateType);
            return;
        }

        // The request is dropped, not queued, and the caller gets no signal beyond the warning.
        if (IsStateChanging)
        {
            logger.Warning("ChangeState: " + stateData.stateType + " ignored, the state is changing");
            return;
        }

        IsStateChanging = true;
        IGlobalState previousState = instance.currentState;
        if (previousState != null && previousState.activeType != EGlobalStateActivateType.DEACTIVE)
        {
            // Subscribing before Deactivate puts the continuation in place even if the state
            // reaches DEACTIVE inside the Deactivate call itself.
            previousState.RunOnce(EGlobalStateActivateType.DEACTIVE, delegate() { Activate(nextState, stateData); });
            previousState.Deactivate();
        }
        else
        {
            // Taken on the first start and whenever the current state is already DEACTIVE.
            Activate(nextState, stateData);
        }
    }

    private static void Activate(IGlobalState nextState, IGlobalStateData stateData)
    {
        // currentState switches before the next state becomes ACTIVE, so GetCurrentState returns
        // it while it is still ACTIVATING.
        instance.currentState = nextState;
        // Clears IsStateChanging only once the new state reaches ACTIVE; the Activate call below
        // moves it only as far as ACTIVATING.
        nextState.RunOnce(EGlobalStateActivateType.ACTIVE, delegate() { IsStateChanging = false; });
        logger.Info("ChangeState: " + nextState.id);
        nextState.Activate(stateData);
    }
}
