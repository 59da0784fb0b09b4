/*
 * Connects the game to Steam through Steamworks.NET. Awake checks the platform, may relaunch the
 * game through Steam, initializes the API and fills the DLC-to-app-id table; OnEnable then caches
 * the app id and registers the stat, achievement and lobby callbacks. Update pumps Steam callbacks
 * every frame and keeps requesting the user's stats until the request is accepted. Once
 * OnUserStatsReceived marks the stats valid, Update pushes the local RRStats values back to Steam
 * about once a minute. OnUserStatsReceived also copies achievement status into
 * RRAchievementManager and stat values into RRStats, so the stat names used for reading and for
 * writing must match. A lobby invite passes through OnGameLobbyJoinRequested and OnLobbyEnter,
 * which store the lobby's ip and port and steer the game out of whatever screen is showing.
 */
using Steamworks;
using UnityEngine;
using System.Collections.Generic;
using BradaNo.Tools;

/// <summary>
/// Singleton manager. Only the instance that Manager&lt;SteamManager&gt;.Instance points to
/// initializes Steam and registers callbacks, and the static IsInitialized flag gates the Steam
/// work in OnEnable, Update, OnUserStatsReceived, SaveStatsToSteam and OnApplicationQuit.
/// </summary>
public class SteamManager : Manager<SteamManager>, IAchievementUXHandler 
{
    /// <summary>
    /// Available DLC's
    /// </summary>
    public enum DLCs { Kickstarter = 0, NameACharacter, BackerPipe, BackerGuitar, BackerStunGun, DRMFree, ArtBook, Alpha, BackerBike, Max, ExpansionPack }

	/// <summary>
	/// Maps each DLC to its Steam app id. It stays null until Awake gets past a successful
	/// SteamAPI.Init, which is why DoesUserOwnDLC checks for null. Max and DRMFree are never added,
	/// so lookups for them take the error branch.
	/// </summary>
	public Dictionary<DLCs, uint> DLCids;

    #region Utility

    #region steam init
    /// <summary>
    /// Receives Steam's warning text through the hook set in OnEnable. The severity value is not
    /// used, so every message is logged as a warning.
    /// </summary>
    private static void SteamAPIDebugTextHook(int severity, System.Text.StringBuilder pchDebugText)
    {
        PDLogger.LogWarning(pchDebugText);
    }
    #endregion
    #endregion

    // Our GameID.
    private CGameID gameID;

    // Did we get the stats from Steam?
    private bool areStatsRequested = false;
    /// <summary>
    /// Becomes true only after a successful stats callback for this game. Update uses it to decide
    /// whether the periodic save may run, and OnEnable resets it.
    /// </summary>
    private bool areStatsValid = false;

    public bool shouldWeStoreStats = false; // not sure if we will be using this. I dont think we have any acheivements that cotinually update

    /// <summary>
    /// Seconds accumulated since the last periodic save. It is static, so its value is shared at
    /// class level rather than kept per object.
    /// </summary>
    public static float timer;

    /// <summary>
    /// The delegate is held in a field so it is created only once across repeated OnEnable calls,
    /// and so the object Steam calls back into stays referenced.
    /// </summary>
    SteamAPIWarningMessageHook_t steamAPIWarningMessageHook;
    /// <summary>
    /// The Callback handles must stay referenced for their handlers to keep firing when
    /// SteamAPI.RunCallbacks dispatches results.
    /// </summary>
    Callback<UserStatsReceived_t> m_UserStatsReceived;
    Callback<UserStatsStored_t> m_UserStatsStored;
    Callback<UserAchievementStored_t> m_UserAchievementStored;
    //---------------------------------------------------------------------------------------------------------------------------------------------------------------

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
		// A stats result that arrives while Steam is not initialized is dropped without touching
		// RRStats or the achievements.
		if(!IsInitialized){
			return;
		}
        // we may get callbacks for other games' stats arriving, ignore them  
        if ((ulong)gameID == pCallback.m_nGameID)
        {

            // A failed result leaves areStatsValid false. The periodic save then never starts, and
            // Update will not request again because areStatsRequested is already true.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                // UserID is set only when RROverseer exists. Otherwise it keeps its default value,
                // and the crash report upload is skipped as well.
                if (Manager<RROverseer>.Instance != null)
                {
                    UserID = SteamUser.GetSteamID();
                    if (Manager<RROverseer>.Instance.CrashReportUploader != null)
                    {
                        Manager<RROverseer>.Instance.CrashReportUploader.UploadCrashReport();
                    }
                }

                // Setting this flag enables the once-a-minute SaveStatsToSteam in Update.
                areStatsValid = true;

                //ID array
                System.Array achievementIDArray = System.Enum.GetValues(typeof(RRAchievement.AchievementIDs));

                // Returning here also skips GetStatsFromSteam further down, so local RRStats are
                // not refreshed from Steam when there is no achievement manager.
                if (Manager<RRAchievementManager>.Instance == null)
                {
                    return;// we don't want to go through achievements, because as far as we're concerned they don't exist
                }

                //loop through all achievements and update them
                foreach (RRAchievement.AchievementIDs id in achievementIDArray)
                {
                    //Get achievement id 
                    string achieveID = id.ToString();
                    bool isCompleted = false;
                    // GetAchievement looks up the achievement by its enum name as the Steam API
                    // name. If Steam does not know that name, or the game has no matching
                    // RRAchievement, the status is not applied and only a warning is logged.
                    bool GetAchievementSuccessDummy = SteamUserStats.GetAchievement(achieveID, out isCompleted);
                    RRAchievement achievement = Manager<RRAchievementManager>.Instance.GetAchievementById(id);
                    if (GetAchievementSuccessDummy && achievement != null)
                    {
                        // The display name and description come from Steam's "name" and "desc"
                        // attributes and are passed along with the unlocked flag.
                        achievement.SetStatusFromGameService(SteamUserStats.GetAchievementDisplayAttribute(achieveID, "name"), SteamUserStats.GetAchievementDisplayAttribute(achieveID, "desc"), isCompleted);
                    }
                    else
                    {
                        Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + achieveID + "\nIs it registered in the Steam Partner site?");
                    }
                }

                // Pulls stat values after the achievements, which overwrites the matching RRStats
                // entries with Steam's stored numbers.
                GetStatsFromSteam();

            }
            else
            {
                PDLogger.Log("RequestStats - failed failed 1, " + pCallback.m_eResult);
            }

        }
    }
    //-----------------------------------------------------------------------------------------------------------------------------------------------------------------
    private void OnUserStatsStored(UserStatsStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them  
        if ((ulong)gameID == pCallback.m_nGameID)
        {
            // Reports the outcome of the StoreStats call at the end of SaveStatsToSteam.
            if (EResult.k_EResultOK == pCallback.m_eResult)
            {
                PDLogger.Log("StoreStats - success");
            }
            else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
            {
                // One or more stats we set broke a constraint. They've been reverted,
                // and we should re-iterate the values now to keep in sync.
                PDLogger.Log("StoreStats - some failed to validate");

                // Builds a synthetic successful stats result for this game and feeds it back
                // through OnUserStatsReceived. This re-reads every achievement and stat, so
                // RRStats picks up the values Steam reverted.
                UserStatsReceived_t receivedCallback = new UserStatsReceived_t();
                receivedCallback.m_eResult = EResult.k_EResultOK;
                receivedCallback.m_nGameID = (ulong)gameID;
                OnUserStatsReceived(receivedCallback);
            }
            else
            {
                PDLogger.Log("StoreStats - failed, " + pCallback.m_eResult);
            }
        }
    }

    //-----------------------------------------------------------------------------------------------------------------------------------------------
    private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
        // we may get callbacks for other games' stats arriving, ignore them
        if (((ulong)gameID == pCallback.m_nGameID) && (0 == pCallback.m_nMaxProgress))
        {
            // A zero maximum progress marks a real unlock rather than a progress notification, so
            // only unlocks are logged here.
            PDLogger.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
        }
    }

    /// <summary>
    /// True only after SteamAPI.Init succeeded in Awake on the singleton instance. It stays false
    /// on unsupported platforms and in duplicate instances.
    /// </summary>
    public static bool IsInitialized { get; private set; }
    /// <summary>
    /// Detects and initializes Steam
    /// </summary>
    protected override bool Awake()
    {
        // A false return from the base class stops everything, and IsInitialized is left false.
        if (!base.Awake())
        {
            return false;
        }
        //if we are already overloading a singleton object, we dont need to do this
        if (Manager<SteamManager>.Instance != this || !Application.platform.SupportsSteam())
        {
            // Duplicate instances and platforms the extension rejects return true without touching
            // Steam, so they count as a successful Awake without Steam.
            return true; //don't bother
        }

        #region initialise Steamworks
        // Steam seems to try and find "Steam" on all platforms. We dont want to crash on console and mac.
        try
        {
            // If Steam is not supported, this will cause an exception
            InteropHelp.TestIfPlatformSupported();
        }
        catch (System.InvalidOperationException)
        {
            PDLogger.Log(this, "Steam-Steam is not supported on platform: " + Application.platform);
            // Returns false before any Steamworks native call is made on a platform the interop
            // layer rejects.
            return false;
        }

        // When RestartAppIfNecessary returns true, the game quits at once so that Steam can start
        // it again.
        try
        {
            // If Steam is not running or correct App ID file is not present, relaunch through Steam.
            if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
            {
                Application.Quit();
                return false;
            }
        }
        catch (System.DllNotFoundException e)
        { // We catch this exception here, as it will be the first occurence of it.
            // A missing native Steam library also quits the game, because every later Steamworks
            // call would fail the same way.
            PDLogger.LogError(this, "[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e);

            Application.Quit();
            return false;
        }
        #endregion
        //initialise Steam and get the result of steam initialisation
        IsInitialized = SteamAPI.Init();
        Debug.Log("Steam API Initialized--" +IsInitialized);
        if (!IsInitialized)
        {
            // A failed Init is only logged plainly in the editor or in debug builds, but reported
            // as an error in release builds. Awake returns false either way.
            if (Application.isEditor || Debug.isDebugBuild)
            {
                Debug.Log("[Steamworks.NET] is not intialized.", gameObject);
            }
            else
            {
                //if it failed on a build, tell us why
                Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", gameObject);
            }

            return false;
        }
        //to add a DLC, make a new entry and give it a corrisponding ID (appID = DLCid)
        DLCids = new Dictionary<DLCs, uint>();

        // The keys must come from the DLCs enum and the values are the Steam app ids for that
        // content. Add skips duplicate checking only in the sense that it throws, so adding the
        // same key twice throws.
        DLCids.Add(DLCs.Kickstarter, 721830);
        DLCids.Add(DLCs.NameACharacter, 625500);
        DLCids.Add(DLCs.Alpha, 727440);
        DLCids.Add(DLCs.ArtBook, 725880);
        DLCids.Add(DLCs.BackerGuitar, 734760);
        DLCids.Add(DLCs.BackerStunGun, 734780);
        DLCids.Add(DLCs.BackerPipe, 734770);
        DLCids.Add(DLCs.BackerBike, 734790);
        DLCids.Add(DLCs.ExpansionPack, 1180010);

        return true;
    }
    //---------------------------------------------------------------------------------------------------------------------------------
    void OnEnable()
    {
		// Unity calls OnEnable after Awake, so the IsInitialized check sees the result of
		// initialization. Duplicate instances never register callbacks.
		if(!IsInitialized || Manager<SteamManager>.Instance!=this){
			return;
		}
        // The hook is installed only on the first enable, while later enables skip it.
        if (steamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            steamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(steamAPIWarningMessageHook);
        }


        // cache the GameID for use in the callbacks
        gameID = new CGameID(SteamUtils.GetAppID());
        // The cached gameID is what the three stat callbacks compare against to ignore results for
        // other apps.
        PDLogger.Log("GAME ID" +gameID);
        #region steam callbacks
        //steam callbacks
        m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
        // The callbacks are recreated on every enable, so disabling and re-enabling the object
        // replaces the handles.
        m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
        #endregion


        // reset stats
        areStatsRequested = false;
        // Clearing both flags makes Update issue a fresh stats request and holds off saving until
        // that request answers.
        areStatsValid = false;

        #region lobby stuff

        // The call result is bound to a specific join request later, in OnGameLobbyJoinRequested.
        OnLobbyEnterCallResult = CallResult<LobbyEnter_t>.Create(OnLobbyEnter);
        // Fires when the user accepts a lobby invite or a join from the Steam overlay.
        m_GameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);

        #endregion
    }

    private void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t pCallback)
    {

        // Logs the lobby and friend Steam ids for the join request.
        Debug.Log("[" + 333 + " - GameLobbyJoinRequested] - " + pCallback.m_steamIDLobby + " -- " + pCallback.m_steamIDFriend);
        // Kept so that OnLobbyEnter can read the "ipAddress" and "port" lobby data for this lobby.
        lobbyThatYouHaveJustJoined = pCallback.m_steamIDLobby;
        // JoinLobby returns a call handle rather than a result.
        SteamAPICall_t joinHandle = SteamMatchmaking.JoinLobby(pCallback.m_steamIDLobby);
        Debug.Log("Testing Lobby Data Retrieval2 ipAddress: " + SteamMatchmaking.GetLobbyData(lobbyThatYouHaveJustJoined, "port"));
        // Binding the handle makes OnLobbyEnter run through SteamAPI.RunCallbacks once the join
        // completes.
        OnLobbyEnterCallResult.Set(joinHandle);

    }

    /// <summary>
    /// Set by the most recent join request, so a second invite before the first finishes replaces
    /// it.
    /// </summary>
    private CSteamID lobbyThatYouHaveJustJoined;
    CallResult<LobbyEnter_t> OnLobbyEnterCallResult;
    Callback<GameLobbyJoinRequested_t> m_GameLobbyJoinRequested;
    EChatRoomEnterResponse m_LobbyEnterResponse;
    /// <summary>
    /// Called with the join result. Only a successful enter changes game state: it reads the host
    /// address from the lobby data, then uses the first matching screen or scene check to leave the
    /// current activity.
    /// </summary>
    private void OnLobbyEnter(LobbyEnter_t pCallback, bool bIOFailure)
    {
        Debug.Log("OnLobbyEnter");

        Debug.Log("[" + 504 + " - LobbyEnter] - " + pCallback.m_ulSteamIDLobby + " -- " + pCallback.m_rgfChatPermissions + " -- " + pCallback.m_bLocked + " -- " + (EChatRoomEnterResponse)pCallback.m_EChatRoomEnterResponse);

        // Stored in a field so the last response stays available after the callback returns.
        m_LobbyEnterResponse = (EChatRoomEnterResponse)pCallback.m_EChatRoomEnterResponse;

        if (m_LobbyEnterResponse == EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess) {
            Debug.Log("SteamManager Testing Lobby Data Retrieval ip: " + SteamMatchmaking.GetLobbyData(lobbyThatYouHaveJustJoined, "ipAddress"));
            Debug.Log("SteamManager Testing Lobby Data Retrieval port: " + SteamMatchmaking.GetLobbyData(lobbyThatYouHaveJustJoined, "port"));
            ipToUse = SteamMatchmaking.GetLobbyData(lobbyThatYouHaveJustJoined, "ipAddress");
            // int.Parse throws if the lobby's "port" value is empty or not a number, and the
            // branches below are then skipped.
            portToUse = int.Parse(SteamMatchmaking.GetLobbyData(lobbyThatYouHaveJustJoined, "port"));
            // The static flag records that an invite is pending, for the menu code to act on
            // later.
            MainMenuFindServerPopup.recievedSteamInvite = true;
            
            // The checks below are ordered and only the first match runs. An active online session
            // takes priority over every menu, then the results and upgrade menus, then the other
            // popups, and finally the current scene or game mode.
            if (OnlineMultiplayerController.onlineModeOn) {
                // Marking the disconnect as intentional happens before DisconnectFromServer is
                // called, so the disconnect handling can tell it apart from a dropped connection.
                OnlineMultiplayerController.playerWasDisconnectedIntentionally = true;
                Debug.Log("accepting steam invite");
                OnlineMultiplayerController.Instance.DisconnectFromServer();
            }else if (GUIManager.PlaythroughResultsMenu.isShowing||GUIManager.UpgradesMenu.isShowing)
            {
                
                // The confirmation's action is empty, so the invite is acted on later rather than
                // here.
                GUIManager.ConfirmationDialog.Show(4, "You will be brought to the online game after spending your XP.", null, null, () =>
                {
                });
            }else if (GUIManager.QuickRaceLevelSelectMenu.isShowing) {
                    Manager<RROverseer>.Instance.AbortPlaythrough();
            }
            else if (GUIManager.MissionDetailsMenu.isShowing) {
                GUIManager.MissionDetailsMenu.HideGUIPopup();
            }else if (GUIManager.StoreMenu.isShowing) {
                GUIManager.StoreMenu.HideGUIPopup();
            }else if (GUIManager.LoadingScreen.isShowing) {
                GUIManager.LoadingScreen.CallContinueClicked();
            }else if (RRSceneExtensions.IsCurrent(RRScene.MainMenu)) {
                // Only on the main menu does the invite get handled directly. The other branches
                // first leave their screen or mode.
                MainMenu.ActOnSteamInvite();
            }else if (RRSceneExtensions.IsCurrent(RRScene.Garage)) {
                GUIManager.BikeSelectionMenu.Quit();
            }else if (RRSceneExtensions.IsCurrent(RRScene.Empty)) {
                //Do nothing
            }else if (RRGameMode.Current != null) {
                // In any other scene with an active game mode, the player quits that mode.
                RRGameMode.Current.PlayerQuit();
            }
        }
    }
    //---------------------------------------------------------------------------------------------------------------------------------------------
    #region what happens on steam invite

    public string ipToUse;
    /// <summary>
    /// Filled from the lobby's "port" data in OnLobbyEnter. It stays at its previous value when
    /// parsing never happens.
    /// </summary>
    public int portToUse;
    #endregion
    //Update basically every frame
    void Update()
    {
        // Nothing Steam-related runs each frame unless initialization succeeded.
        if (!IsInitialized)
        {
            return;
        }
        //call updates? idk why I do this 
        SteamAPI.RunCallbacks();


        if (!areStatsRequested)
        {
            // The request is retried every frame until Steam accepts it. After that,
            // areStatsRequested stays true, and only OnEnable clears it.
            bool requestSuccess = SteamUserStats.RequestCurrentStats();
            areStatsRequested = requestSuccess;
        }
        if (areStatsValid)
        {
            // Time.deltaTime is added each frame. For example, at 60 frames per second this is
            // about 0.0167 per frame, so the save runs after roughly 3600 frames.
            timer += Time.deltaTime;
            if (timer > 60)
            {
                // The timer is reset to zero rather than reduced by 60, so the time past the
                // threshold in that frame is dropped.
                timer = 0;
                SaveStatsToSteam();
            }
        }
    }
    //called when the game closes
    void OnApplicationQuit()
    {
        if (IsInitialized)
        {
            // Shuts down Steam only if Init succeeded.
            SteamAPI.Shutdown();
        }
    }

    /// <summary>
    /// The current user's Steam id. It is set in OnUserStatsReceived once stats arrive and
    /// RROverseer exists.
    /// </summary>
    public static CSteamID UserID { get; private set; }

    /// <summary>
    /// Returns true if  the player owns the base game
    /// </summary>
    public static bool DoesUserOwnKF2()
    {
        // Asks Steam whether the user is subscribed to this fixed app id.
        return SteamApps.BIsSubscribedApp(new AppId_t(232090));
    }

    /// <summary>
    /// Returns true if the player owns the specified DLC
    /// </summary>
    public static bool DoesUserOwnDLC(DLCs dlc)
    {
        // Returns false before initialization has built the table, including when Steam is
        // unavailable.
        if (Manager<SteamManager>.Instance.DLCids == null)
        {
            return false;
        }

        if (Manager<SteamManager>.Instance.DLCids.ContainsKey(dlc))
        {
            uint appDLC = 0;
            Manager<SteamManager>.Instance.DLCids.TryGetValue(dlc, out appDLC);

            // The answer comes from Steam's installed-DLC check for the mapped app id.
            return SteamApps.BIsDlcInstalled(new AppId_t(appDLC));
        }
        else
        {
            // DLCs that are missing from the table, such as Max and DRMFree, end here and count as
            // not owned.
            PDLogger.LogError("DLC of type " + dlc + " does not exist in the DLC/AppID dictionary!");
            return false;
        }
    }

    /// <summary>
    /// Gets steams AppID for a particular dlc
    /// </summary>
    /// <param name="dlc"></param>
    /// <returns></returns>
    public AppId_t GetAppIdForDLC(DLCs dlc)
    {
        // Reads the table through the singleton instance rather than this object.
        if (Manager<SteamManager>.Instance.DLCids.ContainsKey(dlc))
        {
            uint appDLC = 0;
            Manager<SteamManager>.Instance.DLCids.TryGetValue(dlc, out appDLC);

            return new AppId_t(appDLC);
        }
        else
        {
            PDLogger.LogError("DLC of type " + dlc + " does not exist in the DLC/AppID dictionary!");
            // An unmapped DLC yields app id 0 after logging an error.
            return new AppId_t(0);
        }
    }
    #region Steam Achievements - not sure if we still need this

    //not sure if we use this anymore
    public bool AchievementCompleted(RRAchievement achievement)
    {
        //if steam manager exists
        if (IsInitialized)
        {//and if steam stats are valid
            // SetAchievement unlocks by the achievement's enum name and only changes Steam's local
            // copy. The change reaches the server when StoreStats runs in the next periodic save.
            if (SteamUserStats.SetAchievement(achievement.AchievementID.ToString()))
            {
                return true;
            }
        }
        // Also reached when Steam is not initialized or Steam rejects the achievement name.
        return false;
    }

    //not sure if we use this anymore
    public void AchievementProgressing(RRAchievement achievement, float progress)
    {

    }

	//makes the manager update the local variables
	private void GetStatsFromSteam () {
        //must be in the same order as RRStats.Stats enum

        GetStatFromSteam (RRStats.Stats.TotalGamesPlayed, "NumGames"); // get the varaible at the number in the enum
        // Each call reads one named Steam stat into one RRStats slot. These names match the ones
        // written in SaveStatsToSteam, which lets a value make the round trip.
        GetStatFromSteam (RRStats.Stats.TotalKillCount, "NumKills");
        GetStatFromSteam (RRStats.Stats.TotalNumWins, "NumWins");
        GetStatFromSteam (RRStats.Stats.TotalNumLosses, "NumLosses");
        GetStatFromSteam (RRStats.Stats.CashAmount, "NumMoneyAmount");
        GetStatFromSteam (RRStats.Stats.DeathCount, "NumDeaths");

        // Per-weapon kill and deflect counts.
        GetStatFromSteam (RRStats.Stats.SledgeKillCount, "NumSledgeKills");
        GetStatFromSteam (RRStats.Stats.KatanaKillCount, "NumKatanaKills");
        GetStatFromSteam (RRStats.Stats.C4KillCount, "NumC4KillCount");
        GetStatFromSteam(RRStats.Stats.DeflectEnemyCount, "NumEnemiesDeflected");
        GetStatFromSteam (RRStats.Stats.ShootingKillCount, "NumShootingKills");
        GetStatFromSteam(RRStats.Stats.BatKillCount, "NumBatKills");

        // Per-level counters, read under the same names SaveStatsToSteam writes.
        GetStatFromSteam (RRStats.Stats.RainbowRoadCount, "NumRainbowRoad");
        GetStatFromSteam (RRStats.Stats.RidgeRampage, "NumRidgeRampage");
        GetStatFromSteam (RRStats.Stats.ThunderSnow, "NumThunderSnow");
        GetStatFromSteam (RRStats.Stats.RoofTops, "NumRooftops");
        GetStatFromSteam (RRStats.Stats.DevilBridge, "NumDevilBridge");
        GetStatFromSteam(RRStats.Stats.RagingPlateaus, "NumRagingPlateau");
        GetStatFromSteam(RRStats.Stats.DevilsCave, "NumDevilsCave");
        GetStatFromSteam(RRStats.Stats.AmericasRuins, "NumAmericasRuins");

        // Quick race gold counts for each track.
        GetStatFromSteam(RRStats.Stats.RagingPlateausQuickRaceGold, "NumRagingPlateausQuickRace");
        GetStatFromSteam(RRStats.Stats.DesertDashQuickRaceGold, "NumDesertDashQuickRace");
        GetStatFromSteam(RRStats.Stats.BoomTrucksQuickRaceGold, "NumBoomTrucksQuickRace");
        GetStatFromSteam(RRStats.Stats.WinterSupportQuickRaceGold, "NumWinterSupportQuickRace");
        GetStatFromSteam(RRStats.Stats.RooftopsRunQuickRaceGold, "NumRooftopsRunQuickRace");
        GetStatFromSteam(RRStats.Stats.RidgeRampageQuickRaceGold, "NumRidgeRampageQuickRace");
        GetStatFromSteam(RRStats.Stats.DevilsBridgeDerbyQuickRaceGold, "NumDevilsBridgeDerbyQuickRace");
        GetStatFromSteam(RRStats.Stats.IceCopsQuickRaceGold, "NumIceCopsQuickRace");
        GetStatFromSteam(RRStats.Stats.DangerZoneQuickRaceGold, "NumDangerZoneQuickRace");
        GetStatFromSteam(RRStats.Stats.AmericasRuinsQuickRaceGold, "NumAmericasRuinsQuickRace");
        GetStatFromSteam(RRStats.Stats.PhantomWheelsQuickRaceGold, "NumPhantomWheelsQuickRace");
        GetStatFromSteam(RRStats.Stats.ImminentDeathQuickRaceGold, "NumImminentDeathQuickRace");
        GetStatFromSteam(RRStats.Stats.ApocalypseNowQuickRaceGold, "NumApocalypseNowQuickRace");
        GetStatFromSteam(RRStats.Stats.DesertAllianceQuickRaceGold, "NumDesertAllianceQuickRace");

        // Campaign-plus wins and the per-modifier campaign completion counters.
        GetStatFromSteam (RRStats.Stats.TotalCampaignPlusNumWins, "NumCampaignPlusWins");
        GetStatFromSteam (RRStats.Stats.TotalCampaignPlusPlusNumWins, "NumCampaignPlusPlusWins");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithVanilla0, "NumBeatCampaignVanilla0");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithVanilla1, "NumBeatCampaignVanilla1");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithVanilla2, "NumBeatCampaignVanilla2");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithVanilla3, "NumBeatCampaignVanilla3");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithNoGuns, "NumBeatCampaignNoGuns");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithOnlyGuns, "NumBeatCampaignOnlyGuns");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithInfiniteJumpAndNitro, "NumBeatCampaignInfiniteJumpAndNitro");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithNoSkillTree, "NumBeatCampaignNoSkillTree");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithStunMan, "NumBeatCampaignStunMan");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithNoHealthGain, "NumBeatCampaignNoHealthGain");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithZombie, "NumBeatCampaignZed");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithHANS, "NumBeatCampaignHANS");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithNoHealth, "NumBeatCampaignNoHealth");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithShovelKnight, "NumBeatCampaignShovelKnight");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithHalloween, "NumBeatCampaignHalloween");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithSanta, "NumBeatCampaignSanta");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithOneHealthGrowing, "NumBeatCampaignOneHealthGrowing");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithOneArm, "NumBeatCampaignOneArm");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithNoDrops, "NumBeatCampaignNoDrops");
        GetStatFromSteam (RRStats.Stats.BeatCampaignWithSpeedRacer, "NumBeatCampaignSpeedRacer");
    }

    //helper for the above
    private void GetStatFromSteam (RRStats.Stats id, string statName) {
        // Receives the value from GetStat.
        int tempNumbucket;
        // RRStats is only written when Steam returns the stat. An unknown or unconfigured name
        // leaves the local value as it was.
        if (SteamUserStats.GetStat (statName, out tempNumbucket)) {
            // The RRStats singleton must exist here, because it is dereferenced without a check.
            Manager<RRStats>.Instance.Set(id, tempNumbucket);
        }
    }

    //saves everything to steam
    public void SaveStatsToSteam () {
        //data we want to store
        if (IsInitialized == false) {
			// The warning is logged and nothing is sent.
			PDLogger.LogWarning ("Steam stuff not initialized.  Something's gone wrong somewhere, or you're running from the editor.");
            return;
        }

        //at all cost, don't mess this list up
        SteamUserStats.SetStat ("NumGames", Manager<RRStats>.Instance.TotalGamesPlayedValue);
        // Each SetStat updates Steam's local stat cache. Nothing reaches the server until
        // StoreStats at the end of this method.
        SteamUserStats.SetStat ("NumKills", Manager<RRStats>.Instance.TotalKillCountValue);
        SteamUserStats.SetStat ("NumWins", Manager<RRStats>.Instance.TotalNumWinsValue);
        SteamUserStats.SetStat ("NumLosses", Manager<RRStats>.Instance.TotalNumLossesValue);
        SteamUserStats.SetStat ("NumMoneyAmount", Manager<RRStats>.Instance.CashAmountValue);
        SteamUserStats.SetStat ("NumDeaths", Manager<RRStats>.Instance.DeathCountValue);

        // Per-weapon counters are written under the same names GetStatsFromSteam reads.
        SteamUserStats.SetStat ("NumSledgeKills", Manager<RRStats>.Instance.SledgeKillCountValue);
        SteamUserStats.SetStat ("NumKatanaKills", Manager<RRStats>.Instance.KatanaKillCountValue);
        SteamUserStats.SetStat ("NumC4KillCount", Manager<RRStats>.Instance.C4KillCountValue);
        SteamUserStats.SetStat ("NumEnemiesDeflected", Manager<RRStats>.Instance.DeflectEnemyCountValue);
        SteamUserStats.SetStat ("NumShootingKills", Manager<RRStats>.Instance.ShootingKillCountValue);
        SteamUserStats.SetStat ("NumBatKills", Manager<RRStats>.Instance.BatKillCountValue);

        // Per-level counters.
        SteamUserStats.SetStat ("NumRainbowRoad", Manager<RRStats>.Instance.RainbowRoadCountValue);
        SteamUserStats.SetStat ("NumRidgeRampage", Manager<RRStats>.Instance.RidgeRampageCountValue);
        SteamUserStats.SetStat ("NumThunderSnow", Manager<RRStats>.Instance.ThunderSnowCountValue);
        SteamUserStats.SetStat ("NumRooftops", Manager<RRStats>.Instance.ImminentDeathCountValue);
        SteamUserStats.SetStat ("NumDevilBridge", Manager<RRStats>.Instance.DevilBridgeCountValue);
        SteamUserStats.SetStat("NumRagingPlateau", Manager<RRStats>.Instance.RagingPlateauCountValue);
        SteamUserStats.SetStat("NumDevilsCave", Manager<RRStats>.Instance.DevilsCaveCountValue);
        SteamUserStats.SetStat("NumAmericasRuins", Manager<RRStats>.Instance.AmericasRuinsCountValue);

        // Quick race gold counts, written under the names GetStatsFromSteam reads.
        SteamUserStats.SetStat("NumRagingPlateausQuickRace", Manager<RRStats>.Instance.RagingPlateauQRGoldCountValue);
        SteamUserStats.SetStat("NumDesertDashQuickRace", Manager<RRStats>.Instance.DesertDashQRGoldCountValue);
        SteamUserStats.SetStat("NumBoomTrucksQuickRace", Manager<RRStats>.Instance.BoomTrucksQRGoldCountValue);
        SteamUserStats.SetStat("NumWinterSupportQuickRace", Manager<RRStats>.Instance.WinterSupportQRGoldCountValue);
        SteamUserStats.SetStat("NumRooftopsRunQuickRace", Manager<RRStats>.Instance.RooftopsRunQRGoldCountValue);
        SteamUserStats.SetStat("NumRidgeRampageQuickRace", Manager<RRStats>.Instance.RidgeRampageQRGoldCountValue);
        SteamUserStats.SetStat("NumDevilsBridgeDerbyQuickRace", Manager<RRStats>.Instance.DevilsBridgeDerbyQRGoldCountValue);
        SteamUserStats.SetStat("NumIceCopsQuickRace", Manager<RRStats>.Instance.IceCopsQRGoldCountValue);
        SteamUserStats.SetStat("NumDangerZoneQuickRace", Manager<RRStats>.Instance.DangerZoneQRGoldCountValue);
        SteamUserStats.SetStat("NumAmericasRuinsQuickRace", Manager<RRStats>.Instance.AmericasRuinsQRGoldCountValue);
        SteamUserStats.SetStat("NumPhantomWheelsQuickRace", Manager<RRStats>.Instance.PhantomWheelsQRGoldCountValue);
        SteamUserStats.SetStat("NumImminentDeathQuickRace", Manager<RRStats>.Instance.ImminentDeathQRGoldCountValue);
        SteamUserStats.SetStat("NumApocalypseNowQuickRace", Manager<RRStats>.Instance.ApocalypseNowQRGoldCountValue);
        SteamUserStats.SetStat("NumDesertAllianceQuickRace", Manager<RRStats>.Instance.DesertAllianceQRGoldCountValue);

        // Campaign completion counters. Their write order differs from the read order, which is
        // harmless because each value is matched by name.
        SteamUserStats.SetStat ("NumCampaignPlusWins", Manager<RRStats>.Instance.TotalCampaignPlusNumWinsValue);
        SteamUserStats.SetStat ("NumCampaignPlusPlusWins", Manager<RRStats>.Instance.TotalCampaignPlusPlusNumWinsValue);
        SteamUserStats.SetStat ("NumBeatCampaignVanilla0", Manager<RRStats>.Instance.BeatCampaignWithVanilla0CountValue);
        SteamUserStats.SetStat ("NumBeatCampaignVanilla1", Manager<RRStats>.Instance.BeatCampaignWithVanilla1CountValue);
        SteamUserStats.SetStat ("NumBeatCampaignVanilla2", Manager<RRStats>.Instance.BeatCampaignWithVanilla2CountValue);
        SteamUserStats.SetStat ("NumBeatCampaignVanilla3", Manager<RRStats>.Instance.BeatCampaignWithVanilla3CountValue);
        SteamUserStats.SetStat ("NumBeatCampaignNoGuns", Manager<RRStats>.Instance.BeatCampaignWithNoGunsCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignOnlyGuns", Manager<RRStats>.Instance.BeatCampaignWithOnlyGunsCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignInfiniteJumpAndNitro", Manager<RRStats>.Instance.BeatCampaignWithInfiniteJumpAndNitroCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignNoSkillTree", Manager<RRStats>.Instance.BeatCampaignWithNoSkillTreeCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignStunMan", Manager<RRStats>.Instance.BeatCampaignWithStunManCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignNoHealthGain", Manager<RRStats>.Instance.BeatCampaignWithNoHealthGainCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignNoHealth", Manager<RRStats>.Instance.BeatCampaignWithNoHealthCountValue);
        SteamUserStats.SetStat ("NumBeatCampaignOneHealthGrowing", Manager<RRStats>.Instance.BeatCampaignWithOneHealthGrowingValue);
        SteamUserStats.SetStat ("NumBeatCampaignShovelKnight", Manager<RRStats>.Instance.BeatCampaignWithShovelKnightValue);
        SteamUserStats.SetStat ("NumBeatCampaignZed", Manager<RRStats>.Instance.BeatCampaignWithZombie);
        SteamUserStats.SetStat ("NumBeatCampaignHANS", Manager<RRStats>.Instance.BeatCampaignWithHANS);
        SteamUserStats.SetStat ("NumBeatCampaignSanta", Manager<RRStats>.Instance.BeatCampaignWithSantaValue);
        SteamUserStats.SetStat ("NumBeatCampaignHalloween", Manager<RRStats>.Instance.BeatCampaignWithHalloweenValue);
        SteamUserStats.SetStat ("NumBeatCampaignOneArm", Manager<RRStats>.Instance.BeatCampaignWithOneArmValue);
        SteamUserStats.SetStat ("NumBeatCampaignSpeedRacer", Manager<RRStats>.Instance.BeatCampaignWithSpeedRacerValue);
        SteamUserStats.SetStat ("NumBeatCampaignNoDrops", Manager<RRStats>.Instance.BeatCampaignWithNoDropsValue);

        // Uploads every value set above in one request. The result is reported asynchronously to
        // OnUserStatsStored, which re-reads the stats when Steam rejected some of them.
        bool isSuccess = SteamUserStats.StoreStats ();
	}
    #endregion
}
