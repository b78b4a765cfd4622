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
