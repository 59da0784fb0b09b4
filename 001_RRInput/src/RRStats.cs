/*
 * Keeps an in-memory integer counter for each member of the Stats enum, lets other code read, set,
 * increment and watch those counters, and updates them from game events. Awake builds one wrapper
 * per enum member and subscribes to the mission-start, mission-end, game-mode-won and
 * game-mode-failed events, and OnDestroy unsubscribes them again. Start then picks the achievement
 * handler for the current platform and initializes the achievement manager. The event handlers
 * change counters through the typed properties, so each change fires any callbacks registered for
 * that stat. Some handlers also update the saved profile and save it asynchronously, or push
 * achievements and stats to Steam.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using BradaNo.Tools;
using Steamworks;

/// <summary>
/// Singleton-style manager built on Manager&lt;RRStats&gt;. Its Awake returns a bool, and the stats
/// array exists only when that setup succeeds.
/// </summary>
public class RRStats : Manager<RRStats>
{
    /// <summary>
    /// Only takes effect when Application.isEditor is true, and it is read once in Start. Changing
    /// it after Start does not swap the handler.
    /// </summary>
    [Tooltip("Set this to true in order to not use steam in editor, but use a debugging achievement handler instead.")]
    public bool debugAchievementUXHandling;

    /// <summary>
    /// Members have no explicit values, so they number 0, 1, 2 and so on in declaration order, and
    /// that number is the index into the stats array. Giving a member an explicit or repeated value
    /// would make Get, Set and the callback methods index the wrong slot or run past the array.
    /// </summary>
    public enum Stats
    {
        TotalGamesPlayed,
        TotalNumWins,
        TotalCampaignPlusNumWins,
        TotalCampaignPlusPlusNumWins,
        TotalNumLosses,
        SwingCount,
        GameKillCount,
        TotalKillCount,
        CashAmount,
        DeathCount,
        SledgeKillCount,
        KatanaKillCount,
        C4KillCount,
        DeflectEnemyCount,
        ShootingKillCount,//SHOOT GUN
        BatKillCount,
        /// <summary>
        /// Per-scene visit counters, incremented in OnMissionStarting for modes other than
        /// QuickRace. RainbowRoadCount is bumped by the FullSpectrumHighway case, and RoofTops by
        /// the ImminentDeath case.
        /// </summary>
        RainbowRoadCount,
        RidgeRampage,
        ThunderSnow,
        RoofTops,
        DevilBridge,
        RagingPlateaus,
        DevilsCave,
        AmericasRuins,

        /// <summary>
        /// Gold counters, incremented in OnMissionEnding only for QuickRace race missions where the
        /// player finishes first.
        /// </summary>
        RagingPlateausQuickRaceGold,
        DesertDashQuickRaceGold,
        BoomTrucksQuickRaceGold,
        WinterSupportQuickRaceGold,
        RooftopsRunQuickRaceGold,
        RidgeRampageQuickRaceGold,
        DevilsBridgeDerbyQuickRaceGold,
        IceCopsQuickRaceGold,
        DangerZoneQuickRaceGold,
        AmericasRuinsQuickRaceGold,
        PhantomWheelsQuickRaceGold,
        ImminentDeathQuickRaceGold,
        ApocalypseNowQuickRaceGold,
        DesertAllianceQuickRaceGold,
        ExplosiveHeatQuickRaceGold,

        /// <summary>
        /// Incremented in GameModeWonHandler according to the winning player's rider profile.
        /// </summary>
        BeatCampaignWithVanilla0,
        BeatCampaignWithVanilla1,
        BeatCampaignWithVanilla2,
        BeatCampaignWithVanilla3,
        BeatCampaignWithNoGuns,
        BeatCampaignWithOnlyGuns,
        BeatCampaignWithInfiniteJumpAndNitro,
        BeatCampaignWithNoSkillTree,
        BeatCampaignWithStunMan,
        BeatCampaignWithOneHealthGrowing,
        BeatCampaignWithNoHealthGain,
        BeatCampaignWithZombie,
        BeatCampaignWithHANS,
        BeatCampaignWithHalloween,
        BeatCampaignWithSanta,
        BeatCampaignWithOneArm,
        BeatCampaignWithNoDrops,
        BeatCampaignWithShovelKnight,
        BeatCampaignWithNoHealth,
        XPAmount,

		/// <summary>
		/// Per-mission counters that OnMissionStarting sets back to zero at the start of every
		/// mission, whatever the game type.
		/// </summary>
		NumberOfTrafficCrashesInCurrentMission,
		NumberOfEnvironmentCrashesInCurrentMission,
		NumberOfEnemyHitsInCurrentMission,
		BeatCampaignWithSpeedRacer
    }

    /// <summary>
    /// Holds one stat's value and the callbacks to run when that value is assigned.
    /// </summary>
    private class StatWrapper
    {
        private Stats id;
        public Stats ID { get { return id; } }

        /// <summary>
        /// A multicast delegate, so every registered callback runs in registration order with the
        /// new value.
        /// </summary>
        private event System.Action<int> changedCallback;

        private int currentValue;
        /// <summary>
        /// The setter invokes the callbacks on every assignment, even when the new value equals the
        /// old one. For example, resetting an already-zero counter to 0 still notifies listeners
        /// with 0.
        /// </summary>
        public int CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                currentValue = value;
                if(changedCallback != null)
                {
                    changedCallback(currentValue);
                }
            }
        }

        public StatWrapper(Stats id)
        {
            this.id = id;
            // Every stat starts at zero. Nothing in this class loads earlier values into the
            // wrappers.
            this.currentValue = 0;
        }

        /// <summary>
        /// Adding the same delegate twice makes it run twice per change, and it then needs two
        /// unregister calls to be fully removed.
        /// </summary>
        public void RegisterCallbackForStatValueChange(System.Action<int> changedCallback)
        {
            this.changedCallback += changedCallback;
        }

        /// <summary>
        /// Removes one occurrence of the delegate. Removing a delegate that was never added leaves
        /// the callbacks unchanged.
        /// </summary>
        public void UnregisterCallbackForStatValueChange(System.Action<int> changedCallback)
        {
            this.changedCallback -= changedCallback;
        }
    }

    /// <summary>
    /// One wrapper per Stats member, indexed by the member's int value. It is null until Awake
    /// succeeds, so Get, Set, Increment and the callback methods throw NullReferenceException if
    /// called earlier.
    /// </summary>
    private StatWrapper[] stats;

    /// <summary>
    /// Assigned in Start. It stays null before Start, and also when the Steam branch finds no
    /// SteamManager instance. The achievement methods below then do nothing or return false.
    /// </summary>
    private IAchievementUXHandler currentPlatformInterface;

    /// <summary>
    /// Returns the value stored in the wrapper. No listeners are called.
    /// </summary>
    public int Get(Stats stat)
    {
        return stats[(int)stat].CurrentValue;
    }

    /// <summary>
    /// Goes through the wrapper's setter, so registered callbacks for this stat fire with val.
    /// </summary>
    public void Set(Stats stat, int val)
    {
        stats[(int)stat].CurrentValue = val;
    }

    /// <summary>
    /// Reads and then writes the wrapper value, so callbacks fire once with the sum. For example, 3
    /// incremented by 2 notifies listeners with 5. Negative val decreases the value, and there is
    /// no overflow check.
    /// </summary>
    public void Increment(Stats stat, int val)
    {
        stats[(int)stat].CurrentValue += val;
    }

    /// <summary>
    /// Typed shortcuts over Get and Set. Compound assignments such as "+= 1" on them read once and
    /// write once, so each one fires that stat's callbacks exactly once.
    /// </summary>
    public int TotalGamesPlayedValue { get { return Get(Stats.TotalGamesPlayed); } set { Set(Stats.TotalGamesPlayed,value); } }
    public int TotalNumWinsValue { get { return Get(Stats.TotalNumWins); } set { Set(Stats.TotalNumWins,value); } }
    public int TotalCampaignPlusNumWinsValue { get { return Get(Stats.TotalCampaignPlusNumWins); } set { Set(Stats.TotalCampaignPlusNumWins,value); } }
    public int TotalCampaignPlusPlusNumWinsValue { get { return Get(Stats.TotalCampaignPlusPlusNumWins); } set { Set(Stats.TotalCampaignPlusPlusNumWins,value); } }
	
    public int TotalNumLossesValue { get { return Get(Stats.TotalNumLosses); } set { Set(Stats.TotalNumLosses,value); } }
    
    public int SwingCount { get { return Get(Stats.SwingCount); } set { Set(Stats.SwingCount,value); } }
    public int GameKillCount { get { return Get(Stats.GameKillCount); } set { Set(Stats.GameKillCount,value); } }
    public int TotalKillCountValue { get { return Get(Stats.TotalKillCount); } set { Set(Stats.TotalKillCount,value); } }
    public int CashAmountValue { get { return Get(Stats.CashAmount); } set { Set(Stats.CashAmount,value); } }
    public int DeathCountValue { get { return Get(Stats.DeathCount); } set { Set(Stats.DeathCount,value); } }
    public int SledgeKillCountValue { get { return Get(Stats.SledgeKillCount); } set { Set(Stats.SledgeKillCount,value); } }
    public int KatanaKillCountValue { get { return Get(Stats.KatanaKillCount); } set { Set(Stats.KatanaKillCount,value); } }
    public int C4KillCountValue { get { return Get(Stats.C4KillCount); } set { Set(Stats.C4KillCount,value); } }
    public int DeflectEnemyCountValue { get { return Get(Stats.DeflectEnemyCount); } set { Set(Stats.DeflectEnemyCount,value); } }
    public int ShootingKillCountValue { get { return Get(Stats.ShootingKillCount); } set { Set(Stats.ShootingKillCount,value); } }
    public int BatKillCountValue { get { return Get(Stats.BatKillCount); } set { Set(Stats.BatKillCount,value); } }
    
    public int RainbowRoadCountValue { get { return Get(Stats.RainbowRoadCount); } set { Set(Stats.RainbowRoadCount,value); } }
    public int RidgeRampageCountValue { get { return Get(Stats.RidgeRampage); } set { Set(Stats.RidgeRampage,value); } }
    public int ThunderSnowCountValue { get { return Get(Stats.ThunderSnow); } set { Set(Stats.ThunderSnow,value); } }
    /// <summary>
    /// Reads and writes the RoofTops slot, not a slot named ImminentDeath. OnMissionStarting's
    /// ImminentDeath scene case increments it.
    /// </summary>
    public int ImminentDeathCountValue { get { return Get(Stats.RoofTops); } set { Set(Stats.RoofTops,value); } }
    public int DevilBridgeCountValue { get { return Get(Stats.DevilBridge); } set { Set(Stats.DevilBridge,value); } }
    public int RagingPlateauCountValue { get { return Get(Stats.RagingPlateaus); } set { Set(Stats.RagingPlateaus,value); } }
    public int DevilsCaveCountValue { get { return Get(Stats.DevilsCave); } set { Set(Stats.DevilsCave,value); } }
    public int AmericasRuinsCountValue { get { return Get(Stats.AmericasRuins); } set { Set(Stats.AmericasRuins,value); } }
    public int RagingPlateauQRGoldCountValue { get { return Get(Stats.RagingPlateausQuickRaceGold); } set { Set(Stats.RagingPlateausQuickRaceGold,value); } }
    public int DesertDashQRGoldCountValue { get { return Get(Stats.DesertDashQuickRaceGold); } set { Set(Stats.DesertDashQuickRaceGold,value); } }
    public int BoomTrucksQRGoldCountValue { get { return Get(Stats.BoomTrucksQuickRaceGold); } set { Set(Stats.BoomTrucksQuickRaceGold,value); } }
    public int WinterSupportQRGoldCountValue { get { return Get(Stats.WinterSupportQuickRaceGold); } set { Set(Stats.WinterSupportQuickRaceGold,value); } }
    public int RooftopsRunQRGoldCountValue { get { return Get(Stats.RooftopsRunQuickRaceGold); } set { Set(Stats.RooftopsRunQuickRaceGold,value); } }
    public int RidgeRampageQRGoldCountValue { get { return Get(Stats.RidgeRampageQuickRaceGold); } set { Set(Stats.RidgeRampageQuickRaceGold,value); } }
    public int DevilsBridgeDerbyQRGoldCountValue { get { return Get(Stats.DevilsBridgeDerbyQuickRaceGold); } set { Set(Stats.DevilsBridgeDerbyQuickRaceGold,value); } }
    public int IceCopsQRGoldCountValue { get { return Get(Stats.IceCopsQuickRaceGold); } set { Set(Stats.IceCopsQuickRaceGold,value); } }
    public int DangerZoneQRGoldCountValue { get { return Get(Stats.DangerZoneQuickRaceGold); } set { Set(Stats.DangerZoneQuickRaceGold,value); } }
    public int AmericasRuinsQRGoldCountValue { get { return Get(Stats.AmericasRuinsQuickRaceGold); } set { Set(Stats.AmericasRuinsQuickRaceGold,value); } }
    public int PhantomWheelsQRGoldCountValue { get { return Get(Stats.PhantomWheelsQuickRaceGold); } set { Set(Stats.PhantomWheelsQuickRaceGold,value); } }
    public int ImminentDeathQRGoldCountValue { get { return Get(Stats.ImminentDeathQuickRaceGold); } set { Set(Stats.ImminentDeathQuickRaceGold,value); } }
    public int ApocalypseNowQRGoldCountValue { get { return Get(Stats.ApocalypseNowQuickRaceGold); } set { Set(Stats.ApocalypseNowQuickRaceGold,value); } }
    public int DesertAllianceQRGoldCountValue { get { return Get(Stats.DesertAllianceQuickRaceGold); } set { Set(Stats.DesertAllianceQuickRaceGold,value); } }
    public int ExplosiveHeatQRGoldCount { get { return Get(Stats.ExplosiveHeatQuickRaceGold); } set { Set(Stats.ExplosiveHeatQuickRaceGold,value); } }

    public int BeatCampaignWithVanilla0CountValue { get { return Get(Stats.BeatCampaignWithVanilla0); } set { Set(Stats.BeatCampaignWithVanilla0,value); } }
    public int BeatCampaignWithVanilla1CountValue { get { return Get(Stats.BeatCampaignWithVanilla1); } set { Set(Stats.BeatCampaignWithVanilla1,value); } }
    public int BeatCampaignWithVanilla2CountValue { get { return Get(Stats.BeatCampaignWithVanilla2); } set { Set(Stats.BeatCampaignWithVanilla2,value); } }
    public int BeatCampaignWithVanilla3CountValue { get { return Get(Stats.BeatCampaignWithVanilla3); } set { Set(Stats.BeatCampaignWithVanilla3,value); } }
    public int BeatCampaignWithNoGunsCountValue { get { return Get(Stats.BeatCampaignWithNoGuns); } set { Set(Stats.BeatCampaignWithNoGuns,value); } }
    public int BeatCampaignWithOnlyGunsCountValue { get { return Get(Stats.BeatCampaignWithOnlyGuns); } set { Set(Stats.BeatCampaignWithOnlyGuns,value); } }
    public int BeatCampaignWithInfiniteJumpAndNitroCountValue { get { return Get(Stats.BeatCampaignWithInfiniteJumpAndNitro); } set { Set(Stats.BeatCampaignWithInfiniteJumpAndNitro,value); } }
    public int BeatCampaignWithNoSkillTreeCountValue { get { return Get(Stats.BeatCampaignWithNoSkillTree); } set { Set(Stats.BeatCampaignWithNoSkillTree,value); } }
    public int BeatCampaignWithStunManCountValue { get { return Get(Stats.BeatCampaignWithStunMan); } set { Set(Stats.BeatCampaignWithStunMan,value); } }
    public int BeatCampaignWithOneHealthGrowingValue { get { return Get(Stats.BeatCampaignWithOneHealthGrowing); } set { Set(Stats.BeatCampaignWithOneHealthGrowing,value); } }
    public int BeatCampaignWithNoHealthGainCountValue { get { return Get(Stats.BeatCampaignWithNoHealthGain); } set { Set(Stats.BeatCampaignWithNoHealthGain,value); } }
    public int BeatCampaignWithZombie { get { return Get(Stats.BeatCampaignWithZombie); } set { Set(Stats.BeatCampaignWithZombie,value); } }
    public int BeatCampaignWithHANS { get { return Get(Stats.BeatCampaignWithHANS); } set { Set(Stats.BeatCampaignWithHANS,value); } }
    public int BeatCampaignWithShovelKnightValue { get { return Get(Stats.BeatCampaignWithShovelKnight); } set { Set(Stats.BeatCampaignWithShovelKnight,value); } }
    public int BeatCampaignWithOneArmValue { get { return Get(Stats.BeatCampaignWithOneArm); } set { Set(Stats.BeatCampaignWithOneArm,value); } }
    public int BeatCampaignWithSpeedRacerValue { get { return Get(Stats.BeatCampaignWithSpeedRacer); } set { Set(Stats.BeatCampaignWithSpeedRacer,value); } }
    public int BeatCampaignWithNoDropsValue { get { return Get(Stats.BeatCampaignWithNoDrops); } set { Set(Stats.BeatCampaignWithNoDrops,value); } }
    public int BeatCampaignWithSantaValue { get { return Get(Stats.BeatCampaignWithSanta); } set { Set(Stats.BeatCampaignWithSanta,value); } }
    public int BeatCampaignWithHalloweenValue { get { return Get(Stats.BeatCampaignWithHalloween); } set { Set(Stats.BeatCampaignWithHalloween,value); } }
    public int BeatCampaignWithNoHealthCountValue { get { return Get(Stats.BeatCampaignWithNoHealth); } set { Set(Stats.BeatCampaignWithNoHealth,value); } }

    public int XPAmount { get { return Get(Stats.XPAmount); } set { Set(Stats.XPAmount, value); } }
    
	public int NumberOfTrafficCrashesInCurrentMission { get { return Get(Stats.NumberOfTrafficCrashesInCurrentMission); } set { Set(Stats.NumberOfTrafficCrashesInCurrentMission,value); } }
	public int NumberOfEnvironmentCrashesInCurrentMission { get { return Get(Stats.NumberOfEnvironmentCrashesInCurrentMission); } set { Set(Stats.NumberOfEnvironmentCrashesInCurrentMission,value); } }
	public int NumberOfEnemyHitsInCurrentMission { get { return Get(Stats.NumberOfEnemyHitsInCurrentMission); } set { Set(Stats.NumberOfEnemyHitsInCurrentMission,value); } }

    /// <returns>returns true if instance successfully sets up.</returns>
    protected override bool Awake()
    {
        // If the base setup reports failure, return before building the array or subscribing.
        // OnDestroy still unsubscribes, which has no effect on handlers that were never added.
        bool startupSuccess = base.Awake();

        if(!startupSuccess)
        {
            return false;
        }

        // GetValues returns the members sorted by value, so with the default numbering entry i has
        // value i. That is why the wrapper at index i matches (int)stat.
        Stats[] enumValues = (Stats[])System.Enum.GetValues(typeof(Stats));

        stats = new StatWrapper[enumValues.Length];

        for(int i = 0; i < enumValues.Length; i++)
        {
            stats[i] = new StatWrapper(enumValues[i]);
        }

        // Subscribes to static events. These must be removed in OnDestroy, or the static events
        // would keep calling a destroyed instance.
        RRMission.MissionStartingAction += OnMissionStarting;
        RRMission.MissionEndingAction += OnMissionEnding;
        RRGameMode.GameModeWonAction += GameModeWonHandler;
        RRGameMode.GameModeFailedAction += GameModeFailedHandler;

        return true;
    }

    protected override void OnDestroy()
    {
        // Unsubscribes the same four handlers added in Awake. Removing a handler that is not
        // subscribed is harmless.
        base.OnDestroy();

        RRMission.MissionStartingAction -= OnMissionStarting;
        RRMission.MissionEndingAction -= OnMissionEnding;
        RRGameMode.GameModeWonAction -= GameModeWonHandler;
        RRGameMode.GameModeFailedAction -= GameModeFailedHandler;
    }

    /// <summary>
    /// Listeners receive the stat's new value each time it is assigned. Pair each call with
    /// UnregisterCallback using the same delegate instance to stop notifications.
    /// </summary>
    public void RegisterCallbackForStatChanged(Stats statEnumValue, System.Action<int> changedCallback)
    {
        stats[(int)statEnumValue].RegisterCallbackForStatValueChange(changedCallback);
    }

    public void UnregisterCallback(Stats stat, System.Action<int> changedCallback)
    {
        stats[(int)stat].UnregisterCallbackForStatValueChange(changedCallback);
    }

    /// <summary>
    /// Picks one achievement handler in priority order: the editor debug handler, then SteamManager
    /// when the platform supports Steam, then the Xbox One handler, then RRAchievementManager
    /// itself.
    /// </summary>
    void Start()
    {
        //Instantiate our platform ux handler depending on the platform, etc
        if(Application.isEditor && debugAchievementUXHandling)
        {
            currentPlatformInterface = new EditorTestingAchievementUXHandler();
        }
        else if(Application.platform.SupportsSteam())
        {
            currentPlatformInterface = SteamManager.Instance;

            // The error is only logged. The field stays null, so later achievement calls silently
            // do nothing.
            if(currentPlatformInterface == null)
            {
                PDLogger.LogError("Unable to find " + typeof(SteamManager));
            }
        }
        else if (Application.platform == RuntimePlatform.XboxOne)
        {
            currentPlatformInterface = new XboneAchievementHandler();
        }
        else
        {
            currentPlatformInterface = RRAchievementManager.Instance;
        }

        //after we get our UX interface, we can start our achievement tracking.

        RRAchievementManager.Instance.RRInitialize();
    }

    /// <summary>
    /// Forwards to the chosen platform handler and returns its answer. Returns false when no
    /// handler was set.
    /// </summary>
    public bool AchievementCompleted(RRAchievement achievement)
    {
        if(currentPlatformInterface != null)
        {
            return currentPlatformInterface.AchievementCompleted(achievement);
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Forwards progress to the platform handler. Does nothing when none is set.
    /// </summary>
    public void AchievementProgressing(RRAchievement achievement, float progress)
    {
        if (currentPlatformInterface != null)
        {
            currentPlatformInterface.AchievementProgressing(achievement,progress);
        }
    }

    #region Statistical Logic

    /// <summary>
    /// Runs at the start of each mission. Campaign-type modes update scene counters and profile
    /// progress, and the per-mission counters are reset for every mode.
    /// </summary>
    void OnMissionStarting()
    {
        // QuickRace skips all scene and profile tracking. Only the per-mission reset at the end
        // runs.
        if(RRGameMode.Current.GameType != RRGameMode.Type.QuickRace)
        {
            //Do the campaign game mode stats:
            bool needsSave = false;
            //campaign statistics
            switch (RRGameMode.Current.TargetScene)
            {
                case RRScene.RidgeRampage:
                    {
                        RidgeRampageCountValue += 1;
                    }
                    break;
                
                case RRScene.ImminentDeath:
                    {
                        ImminentDeathCountValue += 1;
                        // The flag is set and saved only the first time this scene is reached.
                        // Later visits only bump the counter.
                        if (!SavedDataManager.CurrentProfileSave.hasGottenToRooftops)
                        {
                            SavedDataManager.CurrentProfileSave.hasGottenToRooftops = true;
                            needsSave = true;
                        }
                    }
                    break;
                
                case RRScene.Thundersnow:
                    ThunderSnowCountValue += 1;
                    break;
                
                // Win totals are counted here when a mission in this scene starts. Which counters
                // change depends on the game type, and any other non-QuickRace type only
                // increments RainbowRoadCount.
                case RRScene.FullSpectrumHighway:
                    {
                        if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign)
                        {                        
                            TotalNumWinsValue+=1;
                            TotalGamesPlayedValue += 1;

                            SavedDataManager.CurrentProfileSave.NumberOfWins++;

                            needsSave = true;

                            Debug.Log(string.Format("User has beaten the game {0} times",SavedDataManager.CurrentProfileSave.NumberOfWins));
                        }
                        else if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus)
                        {
                            TotalCampaignPlusNumWinsValue+=1;
                            TotalNumWinsValue += 1;

                            TotalGamesPlayedValue += 1;

                            SavedDataManager.CurrentProfileSave.NumberOfWins++;
							
                            SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusWins++;
							
                            needsSave = true;

                            Debug.Log(string.Format("User has beaten the campaign plus {0} times",SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusWins));

                            // Only the highest reached threshold is requested on each call. For
                            // example, with 6 wins, ">= 10" fails and ">= 5" matches, so only
                            // ACH_CAMPAIGN_PLUS_5 is set in that call.
                            if(SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusWins >= 10)
                            {
                                // Calls Steamworks directly rather than going through
                                // currentPlatformInterface, so it runs whichever handler Start
                                // chose.
                                SteamUserStats.SetAchievement("ACH_CAMPAIGN_PLUS_10");
                            }
                            else if(SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusWins >= 5)
                            {
                                SteamUserStats.SetAchievement("ACH_CAMPAIGN_PLUS_5");
                            }
                            else if(SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusWins >= 1)
                            {
                                SteamUserStats.SetAchievement("ACH_CAMPAIGN_PLUS_1");
                            }

                            // Pushes the Steam stats right away, separate from the profile save
                            // started below.
                            SteamManager.Instance.SaveStatsToSteam();
                        }
                        else if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
                        {
                            TotalCampaignPlusPlusNumWinsValue+=1;
                            TotalNumWinsValue += 1;

                            TotalGamesPlayedValue += 1;

                            SavedDataManager.CurrentProfileSave.NumberOfWins++;
							
                            SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusPlusWins++;
							
                            needsSave = true;

                            Debug.Log(string.Format("User has beaten the campaign plus {0} times",SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusPlusWins));

                            // Same threshold ladder as the plus branch, applied to the plus-plus
                            // win count. For example, 12 wins sets only the 10-win achievement.
                            if(SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusPlusWins >= 10)
                            {
                                SteamUserStats.SetAchievement("ACH_CAMPAIGN_PLUS_PLUS_10");
                            }
                            else if(SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusPlusWins >= 5)
                            {
                                SteamUserStats.SetAchievement("ACH_CAMPAIGN_PLUS_PLUS_5");
                            }
                            else if(SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusPlusWins >= 1)
                            {
                                SteamUserStats.SetAchievement("ACH_CAMPAIGN_PLUS_PLUS_1");
                            }

                            SteamManager.Instance.SaveStatsToSteam();
                        }

                        // Counts the scene visit for every non-QuickRace type, including types not
                        // matched by the three branches above.
                        RainbowRoadCountValue += 1;
                    }
                    break;
                
                case RRScene.DevilsBridge:
                    DevilBridgeCountValue += 1;
                    break;
                
                case RRScene.RagingPlateaus:
                    RagingPlateauCountValue += 1;
                    break;
                
                case RRScene.DevilsCave:
                    DevilsCaveCountValue += 1;
                    break;
                
                case RRScene.AmericasRuins:
                    {
                        AmericasRuinsCountValue += 1;
                        // Same first-visit pattern as the rooftops flag: saved once, counted on
                        // every visit.
                        if(!SavedDataManager.CurrentProfileSave.hasGottenToRuinedCity)
                        {
                            SavedDataManager.CurrentProfileSave.hasGottenToRuinedCity = true;
                            needsSave = true;
                        }
                    }
                    break;

                default:
                    { }
                    break;
            }
            // Only raises the stored farthest level and never lowers it. Starting an earlier level
            // leaves the saved value unchanged.
            if (RRGameMode.Current.CurrentLevelIndex > SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached)
            {
                SavedDataManager.CurrentProfileSave.farthestCampaignLevelEverReached = RRGameMode.Current.CurrentLevelIndex;
                needsSave = true;
            }
            if(needsSave)
            {
                // Starts one asynchronous profile save when any flag, win count or farthest level
                // changed above.
                SavedDataManager.SaveCurrentProfileSaveAsync();
            }
        }
        
		// These reset through the setters, so per-mission listeners are notified with 0 at every
		// mission start, including QuickRace.
		NumberOfEnvironmentCrashesInCurrentMission = 0;
		NumberOfTrafficCrashesInCurrentMission = 0;
		NumberOfEnemyHitsInCurrentMission = 0;
    }

    /// <summary>
    /// Only QuickRace race missions count here. Any other mode or mission type returns at once,
    /// whether or not the player won.
    /// </summary>
    void OnMissionEnding(bool didWin)
    {
        if(RRGameMode.Current.GameType != RRGameMode.Type.QuickRace)
        {
            return;
        }

        if(!(RRGameMode.Current.CurrentMission is RaceMission))
        {
            return;
        }
        PDLogger.LogAlways("on mission ending in rrstats called");
        RaceMission racemission = (RaceMission)RRGameMode.Current.CurrentMission;

        // Stays -1 when no result belongs to the player. In that case it can never equal 1, so no
        // gold counter changes.
        int playerPosition = -1;
        for (int i = 0; i < racemission.Results.Count; i++)
        {
            if (racemission.Results[i].participant.IsPlayer)
            {
                // Adds one to finishPosition, so a finishPosition of 0 becomes position 1, which
                // is treated as gold below. Only the first player result found is used.
                playerPosition = racemission.Results[i].finishPosition + 1;
                break;
            }
        }

        PDLogger.LogAlways(racemission.Name.Value);
        PDLogger.LogAlways(racemission.ID);
        PDLogger.LogAlways(playerPosition);
        // Only first place counts, regardless of didWin. Mission IDs not listed in the switch
        // below change nothing.
        if (playerPosition == 1)
        {
            // Maps each listed race mission ID to its own gold counter. Each listed ID appears
            // exactly once.
            switch (racemission.ID)
            {
                case 245:
                    {
                        RagingPlateauQRGoldCountValue += 1;
                    }
                    break;
                case 7:
                    {
                        DesertDashQRGoldCountValue += 1;
                    }
                    break;
                case 217:
                    {
                        BoomTrucksQRGoldCountValue += 1;
                    }
                    break;
                case 266:
                    {
                        WinterSupportQRGoldCountValue += 1;
                    }
                    break;
                case 215:
                    {
                        RooftopsRunQRGoldCountValue += 1;
                    }
                    break;
                case 62:
                    {
                        RidgeRampageQRGoldCountValue += 1;
                    }
                    break;
                case 5:
                    {
                        DevilsBridgeDerbyQRGoldCountValue += 1;
                    }
                    break;
                case 223:
                    {
                        IceCopsQRGoldCountValue += 1;
                    }
                    break;
                case 221:
                    {
                        DangerZoneQRGoldCountValue += 1;
                    }
                    break;
                case 231:
                    {
                        AmericasRuinsQRGoldCountValue += 1;
                    }
                    break;
                case 249:
                    {
                        PhantomWheelsQRGoldCountValue += 1;
                    }
                    break;
                case 229:
                    {
                        ImminentDeathQRGoldCountValue += 1;
                    }
                    break;
                case 240:
                    {
                        ApocalypseNowQRGoldCountValue += 1;
                    }
                    break;
                case 60:
                    {
                        DesertAllianceQRGoldCountValue += 1;
                    }
                    break;
                case 234:
                    {
                        ExplosiveHeatQRGoldCount += 1;
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs when a game mode is won. It logs the stored win count for campaign types, then credits
    /// the rider profile, then pushes Steam stats.
    /// </summary>
    void GameModeWonHandler()
    {
        if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign)
        {
            // Only logs. The win counts themselves are incremented in OnMissionStarting, not here.
            Debug.Log(string.Format("User has beaten the game {0} times",SavedDataManager.CurrentProfileSave.NumberOfWins));
        }
        else if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus)
        {
            Debug.Log(string.Format("User has beaten the campaign plus {0} times",SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusWins));
        }
        else if (RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
        {
            Debug.Log(string.Format("User has beaten the campaign plus {0} times",SavedDataManager.CurrentProfileSave.NumberOfCampaignPlusPlusWins));
        }
        

        // Profile counters are skipped for QuickRace but apply to every other game type, not just
        // the three campaign types.
        if(RRGameMode.Current.GameType != RRGameMode.Type.QuickRace)
        {
            // Every player-controlled actor in the list is credited. Two player actors using the
            // same profile add 2 to that counter.
            for(int i = 0; i < RRGameMode.Current.Players.Count; i++)
            {
                RRActor actor = RRGameMode.Current.Players[i].actor;
                if(actor.IsPlayer)
                {
                    //For Beaten with a certain config achievements:
                    switch(actor.AssociatedPlayer.riderPrefab.playerProfile)
                    {
                        case RRRiderAttributes.PlayerProfile.VANILLA_0:
                        {
                            BeatCampaignWithVanilla0CountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.VANILLA_1:
                        {
                            BeatCampaignWithVanilla1CountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.VANILLA_2:
                        {
                            BeatCampaignWithVanilla2CountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.VANILLA_3:
                        {
                            BeatCampaignWithVanilla3CountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.NO_GUNS:
                        {
                            BeatCampaignWithNoGunsCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.ONLY_GUNS:
                        {
                            BeatCampaignWithOnlyGunsCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.INFINITE_NITRO_AND_JUMP:
                        {
                            BeatCampaignWithInfiniteJumpAndNitroCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.NO_SKILL_TREE:
                        {
                            BeatCampaignWithNoSkillTreeCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.STUN_MAN:
                        {
                            BeatCampaignWithStunManCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.ONE_HEALTH_GROWING:
                        {
                            BeatCampaignWithOneHealthGrowingValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.NO_HEALTH_GAIN:
                        {
                            BeatCampaignWithNoHealthGainCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.NO_HEALTH:
                        {
                            BeatCampaignWithNoHealthCountValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.SHOVEL_KNIGHT:
                        {
                            BeatCampaignWithShovelKnightValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.HANS:
                        {
                            BeatCampaignWithHANS++;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.ZOMBIE:
                        {
                            BeatCampaignWithZombie++;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.HALLOWEEN:
                        {
                            BeatCampaignWithHalloweenValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.SANTA:
                        {
                            BeatCampaignWithSantaValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.CRY_BABY_ONE_ARM:
                        {
                            BeatCampaignWithOneArmValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.NO_DROPS_MAN:
                        {
                            BeatCampaignWithNoDropsValue+=1;
                        }
                        break;
                        case RRRiderAttributes.PlayerProfile.SPEEDRACER:
                        {
                            BeatCampaignWithSpeedRacerValue+=1;
                        }
                        break;
                        default:
                        {
                        }
                        break;
                    }
                }
            }
        }
        // Called for every game type, QuickRace included. It calls SteamManager directly, so a
        // missing instance would throw NullReferenceException here.
        SteamManager.Instance.SaveStatsToSteam();
    }

    /// <summary>
    /// Runs when a game mode is failed. Only the three campaign types count a loss, a game played
    /// and the died flag.
    /// </summary>
    void GameModeFailedHandler()
    {
        if(RRGameMode.Current.GameType == RRGameMode.Type.Campaign || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_Plus || RRGameMode.Current.GameType == RRGameMode.Type.Campaign_PlusPlus)
        {
            TotalNumLossesValue += 1;

            TotalGamesPlayedValue += 1;
            // Sets the profile flag in memory only. This handler starts no profile save.
            SavedDataManager.CurrentProfileSave.hasDied = true;
        }

        // Pushes Steam stats for every game type, even when no counter changed above.
        SteamManager.Instance.SaveStatsToSteam();
    }

    /// <summary>
    /// Records a weapon kill. Every type except C4Explosive adds to the profile's MeleeKills, and
    /// only four types have their own counter.
    /// </summary>
    public void AddMeleeWeaponKill(WeaponBase.WeaponType type)
    {
        // C4 kills are kept out of the profile melee total but still get their own counter below.
        // For example, a Bat kill adds to both MeleeKills and BatKillCount, while a C4 kill adds
        // only to C4KillCount.
        if(type != WeaponBase.WeaponType.C4Explosive)
        {
            SavedDataManager.CurrentProfileSave.MeleeKills ++;
        } 
        // Types without a case here, other than C4, only raise MeleeKills. There is no default
        // branch, and nothing in this method saves the profile.
        switch(type)
        {
            case WeaponBase.WeaponType.Bat:
            {
                BatKillCountValue += 1;
            }
            break;
            
            case WeaponBase.WeaponType.C4Explosive:
            {
                C4KillCountValue += 1;
            }
            break;
            
            case WeaponBase.WeaponType.Katana:
            {
                KatanaKillCountValue += 1;
            }
            break;
            
            case WeaponBase.WeaponType.Sledge:
            {
                SledgeKillCountValue += 1;
            }
            break;
        }
    }
    #endregion
}
