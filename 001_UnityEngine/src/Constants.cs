/*
 * Holds fixed values for the whole game and arrays of enum values, grouped into nested classes by
 * area. Each enum array is filled once, during static initialization, from Enum.GetValues on
 * TypeOf<T>.Raw, so callers can loop over the values without calling reflection again.
 * Rooms.MAX_ROOM_DIMENSION is the only mutable static; every other field here is const or
 * readonly.
 */
using System;
using System.Text;
using UnityEngine;

public class Constants
{
    #region Consts

    public const String HOMEPAGE_URL = "http://game.example";
    public const String STEAMPAGE_URL = "http://store.steampowered.com/app/STEAM_APP_ID/ExampleGame/";
    public const String TWITTER_URL = "https://twitter.com/examplegame";
    public const String DISCORD_URL = "https://discord.gg/EXAMPLE_INVITE";
    public const String KICKSTARTER_PAGE_URL = "https://www.kickstarter.com/projects/examplestudio/example-game";
    public const Single CRITICAL_DAMAGE_MULTIPLIER = 2.0f;
    public const Int32 PARTY_CHARACTERS_MIN_COUNT = 1;
    public const Int32 PARTY_CHARACTERS_MAX_COUNT = 3;
    public const Int32 BACKPACK_ITEMS_MAX_COUNT = 5;
    public const Int32 CARGO_ITEMS_PER_PAGE = 25;
    public const Int32 CARGO_ITEMS_PAGES = 10;
    /// <summary>
    /// Computed at compile time as 25 per page times 10 pages, which gives 250 slots in all.
    /// Changing either factor changes this total.
    /// </summary>
    public const Int32 CARGO_ITEMS_COUNT = CARGO_ITEMS_PER_PAGE * CARGO_ITEMS_PAGES;
    public const Int32 BACKGROUND_ORDER_LAYER = 0;
    public const Int32 CHARACTER_ORDER_LAYER = 1;
    public const Int32 CHARACTER_WITH_SUPER_ABILITY_ORDER_LAYER = 6;
    public const Int32 CHARACTER_MIN_LEVEL = 1;
    public const Int32 CHARACTER_MAX_LEVEL = 5;
    public const Int32 ABILITY_MAX_COUNT = 5;
    public const Single ROOM_SHOW_TIME = 0.5F;
    public const Single PATH_SHOW_TIME = 0.35F;
    public const Int32 SINMETER_MAX_VALUE = 100;
    public const Int32 SETTINGS_AUDIO_VOLUME_STEPS = 10;
    public const String UNKNOWN_VALUE = "???";
    /// <summary>
    /// Built at compile time from UNKNOWN_VALUE, so it reads "???/???" and follows any change to
    /// that constant.
    /// </summary>
    public const String UNKNOWN_KEY_VALUE = UNKNOWN_VALUE + "/" + UNKNOWN_VALUE;
    /// <summary>
    /// Multiplying a percent by this gives a 0..1 fraction, for example 25 * 0.01f = 0.25f.
    /// </summary>
    public const Single PERCENT01_MULTIPLIER = 0.01f;

    #endregion

    public static readonly Encoding ENCODING = Encoding.UTF8;

    public class Rooms
    {
        #region Static Fields

        /// <summary>
        /// This field is neither const nor readonly, so any code can reassign it at runtime, and
        /// every later reader sees the new value.
        /// </summary>
        public static int MAX_ROOM_DIMENSION = 9;
        /// <summary>
        /// Enum.GetValues returns its values sorted by their underlying number. The cast works
        /// because the returned array's element type is the enum itself.
        /// </summary>
        public static readonly ELocationRoomSchemeType[] ROOM_SCHEME_TYPES = (ELocationRoomSchemeType[])Enum.GetValues(TypeOf<ELocationRoomSchemeType>.Raw);

        #endregion
    }

    public class Tiles
    {
        #region Static Fields

        /// <summary>
        /// Each array is built the first time Tiles is accessed. All callers share the same arrays
        /// and can write to them, so changing an element changes it for everyone.
        /// </summary>
        public static readonly ERogueLikeTileType[] TYPES_ARRAY = (ERogueLikeTileType[])Enum.GetValues(TypeOf<ERogueLikeTileType>.Raw);
        public static readonly ERogueLikeTileStatus[] STATUS_ARRAY = (ERogueLikeTileStatus[])Enum.GetValues(TypeOf<ERogueLikeTileStatus>.Raw);
        public static readonly ERogueLikeTilePosition[] POSITIONS_ARRAY = (ERogueLikeTilePosition[])Enum.GetValues(TypeOf<ERogueLikeTilePosition>.Raw);
        public static readonly ERogueLikeTilePart[] PARTS_ARRAY = (ERogueLikeTilePart[])Enum.GetValues(TypeOf<ERogueLikeTilePart>.Raw);

        #endregion
    }

    public class Characters
    {
        #region Static Fields

        /// <summary>
        /// Distinct removes repeats that appear when two enum names share one numeric value,
        /// because GetValues lists one entry per name. The other arrays here would keep such
        /// repeats.
        /// </summary>
        public static readonly ECharacterParam[] PARAMS_ARRAY = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct((ECharacterParam[])Enum.GetValues(TypeOf<ECharacterParam>.Raw)));
        public static readonly ECharacterWeakness[] WEAKNESS_ARRAY = (ECharacterWeakness[])Enum.GetValues(TypeOf<ECharacterWeakness>.Raw);
        public static readonly EActionSchemeType[] ACTION_SCHEME_TYPES_ARRAY = (EActionSchemeType[])Enum.GetValues(TypeOf<EActionSchemeType>.Raw);
        public static readonly ECraftType[] CRAFT_TYPES_ARRAY = (ECraftType[])Enum.GetValues(TypeOf<ECraftType>.Raw);

        #endregion
    }

    public class Global
    {
        #region Static Fields

        public static readonly EGlobalStateType[] GLOBAL_STATES_ARRAY = (EGlobalStateType[])Enum.GetValues(TypeOf<EGlobalStateType>.Raw);

        #endregion
    }

    public class UI
    {
        #region Static Fields

        public static readonly EManagementWindowState[] MANAGEMENT_WINDOW_STATES_ARRAY = (EManagementWindowState[])Enum.GetValues(TypeOf<EManagementWindowState>.Raw);

        #endregion
    }

    public class Sockets
    {
        #region Consts

        /// <summary>
        /// Every named socket below ends with this postfix.
        /// </summary>
        public const String SOCKET_POSTFIX = "_SOCKET";
        public const String INFO_SOCKET = "INFO_SOCKET";
        public const String BUFF_FORWARD_SOCKET = "BUFF_FORWARD_SOCKET";
        public const String BANTER_SOCKET = "BANTER_SOCKET";
        public const String FOOT_SOCKET = "FOOT_SOCKET";

        #endregion
    }

    public class Debug
    {
        #region Static Fields

        /// <summary>
        /// Eight distinct keys are taken here: H, G, T, I, K, L, J and A. A new entry needs a
        /// different key so that one press cannot match two entries.
        /// </summary>
        public static readonly KeyCode HIDE_UI = KeyCode.H;
        public static readonly KeyCode HIDE_CHEATS = KeyCode.G;
        public static readonly KeyCode SHOW_TUTORIAL_WINDOW = KeyCode.T;
        public static readonly KeyCode SHOW_MANAGEMENT_WINDOW_WITH_FULL_USAGES = KeyCode.I;
        public static readonly KeyCode SHOW_ROGUE_MAP_DEBUG_TILE_TYPE_INFO = KeyCode.K;
        public static readonly KeyCode SHOW_ROGUE_MAP_DEBUG_TILE_STATUS_INFO = KeyCode.L;
        public static readonly KeyCode SHOW_ROGUE_MAP_DEBUG_TILE_MARK_INFO = KeyCode.J;
        public static readonly KeyCode SHOW_TEST_CINEMATIC = KeyCode.A;

        #endregion
    }

    public class HexCodes
    {
        #region Consts

        /// <summary>
        /// The first two codes have six hex digits and the last three have eight, so anything that
        /// parses these strings must accept both lengths.
        /// </summary>
        public const String POSITIVE_HEXCODE = "#2DCF31";
        public const String NEGATIVE_HEXCODE = "#FE541C";
        public const String BONUS_HEXCODE = "#FFBB00FF";
        public const String GOLD_HEXCODE = "#F8A369FF";
        public const String PURPLE_HEXCODE = "#EC89FBFF";

        #endregion
    }
}
