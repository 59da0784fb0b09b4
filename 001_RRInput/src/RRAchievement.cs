using UnityEngine;
using BradaNo.Tools;

[System.Serializable]
public class RRAchievement {

    // W2: Each enumeration in this list must match the corresponding database record in AchievementsList.CSV

    public enum AchievementIDs {
        ACH_FINISH_GAME_1,				//"Finish a multiplayer race"
        ACH_FINISH_GAME_5,				//"Do 5!"
        ACH_FINISH_GAME_10,			//"10 finishes"
        ACH_FINISH_GAME_20,			//"20!!"
        ACH_KILL_1000_ENEMIES,				//"Kill 1000 enemies total in multiplayer!"
        ACH_OBTAIN_1000000,			//"Get 1000000 gold separate from bank (earnings)"
        ACH_DIE_30_TIMES,				//"Die 30 times in online multiplayer"
        ACH_20_WARHAMMER_KILLS,			//"Kill 20 enemies with lead in the TIS gun"
        ACH_ROAD_NINJA,				//"Reach level 50 with Road Ninja"
        ACH_BLOWUP_20_ENEMIES,			//"Blowup 20 enemies with missiles"
        ACH_DEFLECT_40_ENEMIES,				//"Hit 40 enemies with the Khopesh"
        ACH_100_SHOOTING_KILLS,			//"100 shotgun kills"
        ACH_50_BAT_KILLS,				//"50 baseball bat kills"
        ACH_RAINBOW_ROAD,				//"Win RR RACE"
        ACH_RIDGE_RAMPAGE,				//"Win RIDGE RAMPAGE"
        ACH_THUNDER_SNOW,				//"Win THUNDER SNOW"
        ACH_ROOFTOP,				//"Win RR ROOFTOP"
        ACH_DEVILS_BRIDGE,				//"Win RR MTNIA"
        ACH_RAGING_PLATEAUS,			//"Win RAGING PLATEAUS"
        ACH_DEVILS_CAVE,				//"Win RR MTNIIA"
        ACH_AMERICAS_RUINS,				//"Win RR MTNIII"
        ACH_GOLD_RAGING_PLATEAUS,			//"Gold MINERS REVENGE"
        ACH_GOLD_DESERT_DASH,			//"Gold RR DESERT"
        ACH_GOLD_BOOM_TRUCKS,			//"Gold RR CIRCLE"
        ACH_GOLD_WINTER_SUPPORT,				//"Gold RR HICLONE2"
        ACH_GOLD_ROOFTOPS_RUN,			//"Gold RR ROOFTOP"
        ACH_GOLD_RIDGE_RAMPAGE,			//"Gold RR GRASSY"
        ACH_GOLD_DEVILSB_DERBY,			//"Gold RR MTNIA"
        ACH_GOLD_ICE_COPS,				//"Gold RR HICLONE3"
        ACH_GOLD_DANGER_ZONE,			//"Gold RR SWAMP"
        ACH_GOLD_AMERICAS_RUIN,			//"Gold RR MTNIII"
        ACH_GOLD_PHANTOM_WHEELS,		//"Gold RR MTNII"
        ACH_GOLD_IMMINENT_DEATH,		//"Gold RR TWILIGHT"
        ACH_GOLD_APOCALYPSE_NOW,		//"Gold RR WASTELAND"
        ACH_GOLD_DESERT_ALLIANCE,		//"Gold RR DESERT2"
        ACH_GOLD_EXPLOSIVE_HEAT,		//"Gold RR REACTOR"
        ACH_CAMPAIGN_PLUS_1,			//"Complete Campaign with first character"
        ACH_CAMPAIGN_PLUS_5,			//"Complete Campaign with 5 characters"
        ACH_CAMPAIGN_PLUS_10,			//"Complete Campaign with 10 characters"
        ACH_WIN_DUTCH,					//"Win as 10,000 volts!!!"
        ACH_WIN_MOTO,			//"Win as  MOTOR"
        ACH_WIN_SHOVELKNIGHT,			//"Win as SHOVELKNIGHT"
        ACH_WIN_NITRO,			//"Win as NITRO"
        ACH_WIN_ALGREN,			//"Win as ALGREN "
        ACH_WIN_SPARTAN,			//"Win as SPARTAN"
        ACH_WIN_TRAVEN,			//"Win as TRAVEN"
        ACH_WIN_SHELBY,			//"Win as SHELBY"
        ACH_WIN_FELICIA,			//"Win as FELICIA"
        ACH_WIN_DUNN,			//"Win as DUNN"
        ACH_WIN_PRICE,			//"Win as PRICE"
        ACH_WIN_GORDON,			//"Win as GORDON"
        ACH_WIN_SANTA,			//"Win as SANTA"
        ACH_WIN_HALLOWEEN,		//"Win as HALLOWEEN"
        ACH_WIN_CRY_BABY_ONE_ARM,		//"Win as CRY BABY"
        ACH_WIN_NO_DROPS				//"Win without getting any money from hit opponents"
    }

    [SerializeField]
    AchievementIDs achievementID;

    [SerializeField]

    RRStats.Stats statToWatch;

    [SerializeField]
    int statThreshold;

    [SerializeField]
    string displayName;

    [SerializeField]
    string description;


    public bool IsAchieved { get; private set; }

    public RRAchievement.AchievementIDs AchievementID {
        get {
            return achievementID;
        }
    }

    public RRStats.Stats StatToWatch {
        get {
            return statToWatch;
        }
    }

    public int StatThreshold {
        get {
            return statThreshold;
        }
    }

    public string DisplayName {
        get {
            return displayName;
        }
    }

    public string Description {
        get {
            return description;
        }
    }


    public void SetStatusFromGameService(string displayName, string description, bool isAchieved) {
        this.displayName = displayName;
        this.description = description;

        if (IsAchieved && !isAchieved) {
            Initialize();
        } else if (!IsAchieved && isAchieved) {
            Deinitialize();
        }

        IsAchieved = isAchieved;
    }

    public void SetStatusFromGameService(bool isAchieved) {
        SetStatusFromGameService(displayName, description, isAchieved);
    }

    public void SetSteamAchievementAsCompleted() {
        if (!IsAchieved) {
            PDLogger.Log("Completed Achievement " + displayName);
            IsAchieved = true;
            Manager<SteamManager>.Instance.SaveStatsToSteam();
            Deinitialize();
        }
    }

    public void Initialize() {
        Manager<RRStats>.Instance.RegisterCallbackForStatChanged(statToWatch, StatToWatchChanged);   
    }

    public void Deinitialize() {
        if (Manager<RRStats>.Instance != null) {
            PDLogger.Log ("Achievements de-initialized");
        }
        PDLogger.Log (statToWatch);

        if (Manager<RRStats>.Instance != null) {
            Manager<RRStats>.Instance.UnregisterCallback(statToWatch, StatToWatchChanged);
        }
    }

    void StatToWatchChanged(int currentValue) {
        if (!IsAchieved && currentValue >= statThreshold) {
            PDLogger.Log("Achievement completed");
            if (Manager<RRStats>.Instance.AchievementCompleted(this)) {
                SetSteamAchievementAsCompleted();
                Manager<SteamManager>.Instance.SaveStatsToSteam();
            }
        } else if (!IsAchieved && statThreshold > 0) {
            float achievementPercentage = 100f * Mathf.Clamp((float)currentValue / statThreshold, 0, 1);
            Manager<RRStats>.Instance.AchievementProgressing(this, achievementPercentage);
        }
    }
}
