/*
 * Chooses and holds the process-wide platform manager. PreInit tries to start Steam and falls back
 * to GenericPlatform; Init runs PreInit only if no manager exists yet, then calls FinishInit and
 * swaps in GenericPlatform if that throws. currentMgr mirrors mgr after either call, and
 * cloudSaves is created once.
 */
using System;
using System.Runtime.CompilerServices;
using Steamworks.Data;

public static partial class Platform
{
    public static PlatformMgr currentMgr;
    public static CloudSaveMgr cloudSaves;
    public const bool isSteam = true;
    public const bool isMicrosoft = false;
    public const bool isPlaystation = false;
    public const bool isPC = true;
    public const bool isXbox = false;
    public const bool isXboxOne = false;
    public const bool isXboxOneOriginal = false;
    public const bool isXboxOneS = false;
    public const bool isXboxOneX = false;
    public const bool isXboxSeries = false;
    public const bool isXboxSeriesS = false;
    public const bool isXboxSeriesX = false;
    public const uint STEAM_APP_ID = 0u;
    public const uint STEAM_FULL_VERSION_APP_ID = 0u;

    public static PlatformMgr mgr { get; set; }

    public static void Init()
    {
        // PreInit may already have run on its own; this fills mgr only when it has not.
        if (mgr == null)
        {
            PreInit();
        }
        try
        {
            mgr.FinishInit();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            // The Steam manager sits on its own DontDestroyOnLoad object from PreInit, so that
            // object is destroyed rather than left alive across scene loads.
            if (mgr is SteamPlatform steamPlatform)
            {
                UnityEngine.Object.Destroy(steamPlatform.gameObject);
            }
            // FinishInit is not called on this replacement.
            mgr = new GenericPlatform();
        }
        currentMgr = mgr;
    }

    public static void PreInit()
    {
        if (Steamworks.SteamAPI.InitSafe())
        {
            var platformObject = new UnityEngine.GameObject("SteamPlatform");
            UnityEngine.Object.DontDestroyOnLoad(platformObject);
            mgr = platformObject.AddComponent<SteamPlatform>();
        }
        else
        {
            mgr = new GenericPlatform();
        }
        currentMgr = mgr;
        // The ??= keeps an existing cloud save manager when PreInit runs more than once.
        cloudSaves ??= new FileCloudSaveMgr();
    }

    public static Platform.PlatformEnum CurrentPlatform()
    {
        return Platform.PlatformEnum.None;
    }

    /// <summary>
    /// Each platform is its own bit, so several can be combined in one value; None is the empty
    /// set.
    /// </summary>
    [Flags]
    public enum PlatformEnum
    {
        None = 0,
        MSPC = 4,
        Steam = 2,
        XboxOne = 8,
        XboxSeries = 16,
        PS5 = 32,
    }
}
