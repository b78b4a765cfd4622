using System;
using UnityEngine;

public static class Defines
{
    public const String DEBUG_BUILD = nameof(DEBUG_BUILD);
    public const String DEMO_VERSION = nameof(DEMO_VERSION);
    public const String DISABLESTEAMWORKS = nameof(DISABLESTEAMWORKS);
    public const String KICKSTARTER_ENABLED = nameof(KICKSTARTER_ENABLED);

    public static bool isDebug
    {
        get
        {
            #if DEBUG_BUILD
                return true;
            #else
                return false;
            #endif
        }
    }

    public static bool isConsole
    {
        get
        {
            return Application.isConsolePlatform;
        }
    }

    public static bool isMobile
    {
        get
        {
            return Application.isMobilePlatform;
        }
    }

    public static bool isDemo
    {
        get
        {
            #if DEMO_VERSION
                return true;
            #else
                return false;
            #endif
        }
    }

    public static bool isSteamEnabled
    {
        get
        {
            #if DISABLESTEAMWORKS
                return false;
            #else
                return true;
            #endif
        }
    }

    public static bool isKickstarterEnabled
    {
        get
        {
            #if KICKSTARTER_ENABLED
                return true;
            #else
                return false;
            #endif
        }
    }

    public static Boolean IsEnabled(EDefinesEnabledMask mask)
    {
        if (mask.Has(EDefinesEnabledMask.DEMO) && Defines.isDemo)
            return true;

        if (mask.Has(EDefinesEnabledMask.FULL) && !Defines.isDemo)
            return true;

        return false;
    }
}
