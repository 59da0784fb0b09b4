/*
 * Persists game settings and player profiles as XML: one game settings file, plus one settings
 * file per profile and one file per profile and save slot in a saves folder. Each load or save is
 * a coroutine that starts an asynchronous file-handler call and yields every frame until its
 * callback sets a flag. LoadSettings and LoadPlayerData fill Settings and PlayerProfiles, and both
 * re-apply the last loaded profile through CurrentProfileIndex, which falls back to an existing
 * profile and records its choice in Settings. Collections the XML serializer skips travel through
 * proxy arrays filled before writing and rebuilt after reading.
 */
using I2.Loc;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// This static utility helps keep track of saved data and manages object serialization.
/// Every private const string is the name of a saved file.
/// </summary>
public static partial class SavedDataManager
{
  #region Inner Classes

  /// <summary>
  /// Settings used by the game that aren't specific to the player.
  /// </summary>
  [Serializable]
  public class GameSettings : IPlaintextSerializable, ISerializationCallbackReceiver
  {
    /// <summary>
    /// Keeps its default value when Screen.resolutions is empty, since the constructor assigns it
    /// only when at least one resolution is reported.
    /// </summary>
    public Resolution resolution;
    public bool fullscreen = true;

    /// <summary>
    /// Support for multiple monitors.
    /// </summary>
    public bool multipleMonitors = true;
    public int antialiasing;
    public bool vsync;
    public int textureQuality;
    public int shadowDetail;
    public int qualityLevelMacro = 4;
    public float fieldOfView = 60;
    public int shadowDistance = 190;
    public bool rearView = true;
    public float masterVolume = 1.0f;
    public float musicVolume = 1.0f;
    public float sfxVolume = 1.0f;
    public float voiceOverVolume = 1.0f;
    /// <summary>
    /// Index of the profile chosen last, or -1 for none; the CurrentProfileIndex setter keeps it
    /// equal to the validated current index, and both loaders read it back to pick the profile.
    /// </summary>
    public int lastLoadedProfile = -1;
    public bool resetBindings3 = true;
    public bool useSecondaryLinuxGamepadMapping;

    /// <summary>
    /// Initializes a new instance of the persistent data.
    /// Resolutions will be set to the maximum resolution allowed by the current platform.
    /// </summary>
    public GameSettings()
    {
      // With no reported resolutions neither branch runs and resolution keeps its default.
      if (Screen.resolutions.Length > 0)
      {
        // Casting to a nullable Resolution lets FirstOrDefault return null when no 1920x1080 entry
        // exists, instead of a zeroed Resolution that could not be told apart from a match; the
        // else branch then takes the last entry of Screen.resolutions.
        Resolution? nullableResolution = Screen.resolutions.Cast<Resolution?>().FirstOrDefault(r => r.Value.height == 1080 && r.Value.width == 1920);
        if (nullableResolution.HasValue)
        {
          PDLogger.LogAlways("Setting Default Resolution to 1080p");
          resolution = nullableResolution.Value;
        }
        else
        {
          PDLogger.LogAlways("1080p not found, setting to max resolution");
          resolution = Screen.resolutions[Screen.resolutions.Length - 1];
        }
      }
      // The XML serializer calls this constructor before it assigns stored fields, so the flag
      // here still holds its default; SetInitValues pushes the loaded value once LoadSettings has
      // finished reading.
      InputUtility.UseSecondaryLinuxMapping = useSecondaryLinuxGamepadMapping;
    }

    /// <summary>
    /// Called by LoadSettings after deserialization to apply the stored Linux gamepad mapping
    /// choice to InputUtility.
    /// </summary>
    public void SetInitValues()
    {
      InputUtility.UseSecondaryLinuxMapping = useSecondaryLinuxGamepadMapping;
    }

    /// <summary>
    /// GameSettings has no proxy fields, so there is nothing to prepare before writing or to
    /// rebuild after reading.
    /// </summary>
    void ISerializationCallbackReceiver.OnBeforeSerialize() { }
    void ISerializationCallbackReceiver.OnAfterDeserialize() { }
  }

  /// <summary>
  /// Class containing all the player data saved to and loaded from file.
  /// </summary>
  public class PlayerData
  {
    /// <summary>
    /// Set at construction and never replaced; the parameterless constructor gives a fresh
    /// PlayerSettings whose profileIndex stays -1 until the caller assigns one.
    /// </summary>
    public readonly PlayerSettings settings;
    /// <summary>
    /// Position in the saves list, not a PlayerSave.saveIndex; LoadPlayerData sorts saves by
    /// saveIndex and then points this at the last element.
    /// </summary>
    private int currentSaveIndex;
    public readonly List<PlayerSave> saves = new List<PlayerSave>();

    public PlayerData()
    {
      settings = new PlayerSettings();
    }

    public PlayerData(PlayerSettings settings)
    {
      this.settings = settings;
    }

    public int CurrentSaveIndex
    {
      get { return currentSaveIndex; }
      set
      {
        // Out-of-range values are ignored rather than clamped: with three saves, assigning 3 or -1
        // leaves the index unchanged, and with no saves every assignment is ignored.
        if (value >= 0 && value < saves.Count)
          currentSaveIndex = value;
      }
    }

    /// <summary>
    /// Indexes the list directly, so it requires at least one save; LoadPlayerData, DeleteProfile
    /// and ResetProfileSaves each add a save 0 where a profile would otherwise be left without one.
    /// </summary>
    public PlayerSave CurrentSave { get { return saves[currentSaveIndex]; } }
  }

  /// <summary>
  /// The player settings that are saved to file in plain text.
  /// </summary>
  [Serializable]
  public class PlayerSettings : IPlaintextSerializable, ISerializationCallbackReceiver
  {
    /// <summary>
    /// -1 marks settings with no profile; LoadPlayerData rejects settings files that still hold -1,
    /// which includes files that failed to deserialize and came back as defaults.
    /// </summary>
    public int profileIndex = -1;
    /// <summary>
    /// Empty until InitializeLocalization fills it with LocalizationManager's current language.
    /// </summary>
    public string language;
    public float mouseXSensitivity = 5;
    public float mouseYSensitivity = 5;
    public bool mouseInvertYAxis;
    public bool mouseAutoCenterCamera;
    public float controllerXSensitivity = 5;
    public float controllerYSensitivity = 5;
    public bool controllerInvertYAxis;
    public bool controllerAutoCenterCamera = true;
    public bool controllerRumble = true;

    /// <summary>
    /// Stores the online experience that the play should have when searching for similar games.
    /// </summary>
    public int onlinePlayerExperience;
    /// <summary>
    /// Stores the online level shown to the player
    /// </summary>

    public int onlinePlayerLevel = 1;
    /// <summary>
    /// Public backing fields so the XML serializer writes and reads the bindings, while the
    /// properties below are XmlIgnore. Loaded values sit here unprocessed until InitializeBindings
    /// routes them through the property setters.
    /// </summary>
    [Obsolete("This should not be used in code. Use the properties instead.")]
    public InputBinding[] guiKeybindings_Keyboard;

    [Obsolete("This should not be used in code. Use the properties instead.")]
    public InputBinding[] gameplayKeybindings_Keyboard;

    /// <summary>
    /// Initializes a new instance of the persistent game data.
    /// </summary>
    public PlayerSettings()
    {
      Initialize();
    }

    /// <summary>
    /// A collection of the InputBindings the player has changed via the Keybindings settings menu.
    /// </summary>
    [XmlIgnore]
    public InputBinding[] GUIKeybindings_Keyboard
    {
      get { return guiKeybindings_Keyboard; }
      set
      {
        // Null or empty input falls back to the default keyboard bindings, so a profile file
        // without this section still gets a full set.
        if (value == null || value.Length == 0)
          value = RRInput.GUIInputActions.DefaultKeyboardBindings();

        // SanitizeBindings returns the same array when every entry has an action, so in that case
        // the doubleTap reset below writes into the array the caller passed in.
        guiKeybindings_Keyboard = SanitizeBindings(value);

        for (int i = 0; i < guiKeybindings_Keyboard.Length; i++)
        {
          guiKeybindings_Keyboard[i].doubleTap = false;
        }

        // Raised on every assignment, even when nothing changed, so subscribers receive the
        // stored, sanitized array each time.
        if (GUIKeybindings_KeyboardChanged != null)
          GUIKeybindings_KeyboardChanged(guiKeybindings_Keyboard);
      }
    }

    /// <summary>
    /// Static, so one subscription hears assignments made on any profile's settings, including
    /// InitializeBindings calls on profiles other than the current one.
    /// </summary>
    public static event Action<InputBinding[]> GUIKeybindings_KeyboardChanged;

    [XmlIgnore]
    public InputBinding[] GameplayKeybindings_Keyboard
    {
      get { return gameplayKeybindings_Keyboard; }
      set
      {
        if (value == null || value.Length == 0)
          value = RRInput.GameplayInputActions.DefaultKeyboardBindings();

        gameplayKeybindings_Keyboard = SanitizeBindings(value);

        // Looks up the kick-vote and group-select actions so the checks below can tell whether
        // each has a usable input.
        InputBinding kickNoBinding = gameplayKeybindings_Keyboard.FirstOrDefault(binding => binding.action == RRInput.GameplayInputActions.KickPlayerVoteNoKey);
        InputBinding kickYesBinding = gameplayKeybindings_Keyboard.FirstOrDefault(binding => binding.action == RRInput.GameplayInputActions.KickPlayerVoteYesKey);
        InputBinding groupSelectBinding = gameplayKeybindings_Keyboard.FirstOrDefault(binding => binding.action == RRInput.GameplayInputActions.SelectWeaponInGroupKey);

        List<InputBinding> tempList = gameplayKeybindings_Keyboard.ToList();
        // When the group-select binding found has an empty input, its default binding is appended;
        // entries already in the list are kept as they are.
        if (string.IsNullOrEmpty(groupSelectBinding.input))
        {
          groupSelectBinding = RRInput.GameplayInputActions.DefaultKeyboardBindings().First(binding => binding.action == RRInput.GameplayInputActions.SelectWeaponInGroupKey);
          tempList.Add(groupSelectBinding);
        }

        // Kick defaults are added only when both kick bindings lack input; with just one of them
        // empty, nothing is appended and the list is stored as sanitized.
        if (string.IsNullOrEmpty(kickNoBinding.input) && string.IsNullOrEmpty(kickYesBinding.input))
        {
          kickNoBinding = RRInput.GameplayInputActions.DefaultKeyboardBindings().First(binding => binding.action == RRInput.GameplayInputActions.KickPlayerVoteNoKey);
          kickYesBinding = RRInput.GameplayInputActions.DefaultKeyboardBindings().First(binding => binding.action == RRInput.GameplayInputActions.KickPlayerVoteYesKey);
          tempList.Add(kickNoBinding);
          tempList.Add(kickYesBinding);
        }

        // The array raised below includes any appended defaults; for example a sanitized list of
        // 20 bindings lacking input for all three actions becomes 23 entries.
        gameplayKeybindings_Keyboard = tempList.ToArray();

        if (GameplayKeybindings_KeyboardChanged != null)
          GameplayKeybindings_KeyboardChanged(gameplayKeybindings_Keyboard);
      }
    }

    public static event Action<InputBinding[]> GameplayKeybindings_KeyboardChanged;

    /// <summary>
    /// Drops entries whose action is null or empty. The TrueForAll pass lets the case where nothing
    /// needs removing return the input array itself without a copy; otherwise Array.FindAll returns
    /// a new, shorter array.
    /// </summary>
    private InputBinding[] SanitizeBindings(InputBinding[] bindings)
    {
      Predicate<InputBinding> notEmpty = b => !string.IsNullOrEmpty(b.action);
      if (!Array.TrueForAll(bindings, notEmpty))
      {
        bindings = Array.FindAll(bindings, notEmpty);
      }
      
      return bindings;
    }
      

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Initialize()
    {

    }

    /// <summary>
    /// Re-assigns both fields through their own setters so that loaded or null arrays get defaults,
    /// sanitizing, the appended actions and the change events. LoadPlayerData calls it for profiles
    /// it creates, and InitializeLocalization calls it for every profile.
    /// </summary>
    public void InitializeBindings()
    {
      GUIKeybindings_Keyboard = guiKeybindings_Keyboard;
      GameplayKeybindings_Keyboard = gameplayKeybindings_Keyboard;
    }

    void ISerializationCallbackReceiver.OnBeforeSerialize() { }

    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
      Initialize();
    }
  }

  /// <summary>
  /// The player save that is saved to file in plain text.
  /// </summary>
  [Serializable]
  public class PlayerSave : IPlaintextSerializable, ISerializationCallbackReceiver
  {
    /// <summary>
    /// SavePlayerSave stamps this into version on every write, and LoadPlayerData discards any save
    /// whose version differs from it.
    /// </summary>
    public const int CurrentVersionNumber = 1;
    /// <summary>
    /// -1 in profileIndex or saveIndex marks a save that LoadPlayerData will not attach to a
    /// profile.
    /// </summary>
    public int profileIndex = -1;
    public int saveIndex = -1;
    /// <summary>
    /// Stays -1 for saves built in memory until SavePlayerSave writes them, and for defaults
    /// returned after a failed read, which LoadPlayerData therefore treats as outdated.
    /// </summary>
    public int version = -1;

    public bool hasBeatenCampaign;
    public bool hasBeatenCampaignPlus;

    public bool hasSeenStory;
    public bool hasSeenToBeContinued;

    /// <summary>
    /// Each XmlIgnore collection is persisted through its matching proxy array below, which
    /// OnBeforeSerialize fills and OnAfterDeserialize reads back into these fields.
    /// </summary>
    [XmlIgnore]
    public HashSet<string> storySegmentsEncountered;

    [Obsolete("This should not be used in code. It only exists to aid in serialization.")]
    public string[] storySegmentsEncounteredProxy;

    public int missionsSinceLastPlayerChoice;
    public float totalMaxHealthReduction;

    [XmlIgnore]
    public HashSet<int> missionsPlayed;

    [Obsolete("This should not be used in code. It only exists to aid in serialization.")]
    public int[] missionsPlayedProxy;

    [XmlIgnore]
    public Dictionary<RRMission.TypeOfMission, int> missionsPlayedSinceType;

    [Obsolete("This should not be used in code. It only exists to aid in serialization.")]
    public KeyValuePair<RRMission.TypeOfMission, int>[] missionsPlayedSinceTypeProxy;

    [XmlIgnore]
    public Dictionary<int, RaceResult> quickRaceResults;

    /// <summary>
    /// Stores each RaceResult as a RaceResultProxy that holds only its finish position and time.
    /// </summary>
    [Obsolete("This should not be used in code. It only exists to aid in serialization.")]
    public KeyValuePair<int, RaceResultProxy>[] quickRaceResultsProxy;

    /// <summary>
    /// A key and its value as the XML serializer writes them: the framework's KeyValuePair has read-only Key and
    /// Value, which it leaves out.
    /// </summary>
    public struct KeyValuePair<TKey, TValue>
    {
      public TKey Key;
      public TValue Value;

      public KeyValuePair(TKey key, TValue value)
      {
        Key = key;
        Value = value;
      }
    }

    /// <summary>
    /// On load the first RaceResult constructor argument is passed as null, since this proxy
    /// carries nothing for it.
    /// </summary>
    public struct RaceResultProxy
    {
      public int finishPosition;
      public float finishTime;

      public RaceResultProxy(int finishPosition, float finishTime)
      {
        this.finishPosition = finishPosition;
        this.finishTime = finishTime;
      }
    }

    /// <summary>
    /// Derived on each read by counting the three skip flags, giving 0 to 3: with skipLevelOne and
    /// skipLevelThree set and skipLevelTwo clear, it returns 2.
    /// </summary>
    public int levelSkipRank
    {
      get
      {
        int ranks = 0;
        if (skipLevelOne)
        {
          ranks++;
        }

        if (skipLevelTwo)
        {
          ranks++;
        }

        if (skipLevelThree)
        {
          ranks++;
        }

        return ranks;
      }
    }

    //Tech upgrades
    public int maxHealthUpRank;
    public int baseArmorUpRank;
    public int baseDamageUpRank;
    public int maxNitroUpRank;

    public int bikeOneUpgradeRank;
    public int bikeTwoUpgradeRank;
    public int bikeThreeUpgradeRank;
    public int bikeFourUpgradeRank;
    public int bikeFiveUpgradeRank;

    public int startWithMeleeWeaponRank;
    public int startwithC4Rank;
    public bool startWithSword;
    public bool startWithBasicWeapon;
    public bool startWithGun;

    public int nitroGainUpRank;
    public int chanceOfDisarmingUpRank;
    public int critChanceUpRank;
    public int critDamageUpRank;
    public int critChargeRateRank;
    public int hitStunDownRank;
    public int healthGainUpRank;

    public bool hasDefyDeath;
    public bool has2xHealthMultiplier;
    public bool convertsNitroToHealth;

    public int increasedWeaponDurabilityRank;
    public int increasedAmmoRank;

    public bool skipLevelOne;
    public bool skipLevelTwo;
    public bool skipLevelThree;

    public int xpGainUpRank;
    public int keepXPWhenRestartingRank;

    public int moneyGainUpRank;
    public int superMoneyGainUpRank;
    public int storeCostDownRank;
    public int hasAdditionalStoreItems;
    public int mrMoneyMultiplierRank;
    public int mrNitroMultiplierRank;
    public int mrHealthMultiplierRank;

    public bool hasTwoShotItem;
    public int bluntWeaponArmor;
    public int swordWeaponArmor;
    public int bulletWeaponArmor;
    public int crashArmor;
    public int combatArmor;

    public int alliesHaveIncreasedHealth;
    public int missionCompletedMoneyGainUpRank;
    public int amountOfXPAtDeath;

    public int allyAttackUpRank;
    public int startWithJumpJetRank;
    public bool storeFoodHealsMore;
    public bool unlockTwoStarGuns;
    public bool fullNitroAtStart;

    public List<List<string>> riderHighscoreInEndlessMode;

    public CampaignState crashRestoreState;

    public int farthestCampaignLevelEverReached;
    public bool unlockAllRidersAndBikes;

    public bool hasGottenToRooftops;
    public bool hasDied;
    public bool hasGottenToRuinedCity;

    // stats
    public int MeleeKills;
    public int MoneyAcquired;
    public int NumberOfWins;
    public int NumberOfCampaignPlusWins;
    public int NumberOfCampaignPlusPlusWins;

    public List<string> ridersUsedToBeatCampaign;
    public List<string> ridersUsedToBeatCampaignPlus;
    public List<string> ridersUsedToBeatCampaignPlusPlus;

    public bool tutorialDeflectViewed;
    public bool tutorialNitroViewed;
    public bool tutorialWeaponSelectViewed;
    public bool tutorialDropWeaponViewed;
    public bool tutorialHandbrakeViewed;
    public bool tutorialAimAndFireGunViewed;
    public bool tutorialGrabViewed;
    public bool tutorialSwordOnHelmetViewed;
    public bool tutorialBluntOnPowershieldViewed;
    public bool tutorialGrapplingHookViewed;
    public bool tutorialCaptainAmericaViewed;
    public bool tutorialLuckSystemViewed;
    public bool tutorialJumpJetsViewed;
    public bool tutorialLogTrucksViewed;
    public bool tutorialCritalStrikeViewed;
    public bool tutorialShootGunViewed;

    public bool hasTattieBogleWarningBeenDisplayed;

    public bool has32bitOSWarningBeenDisplayed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerSave"/> class.
    /// </summary>
    public PlayerSave()
    {
      Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerSave"/> class.
    /// </summary>
    /// <param name="profileIndex">Index of the profile.</param>
    /// <param name="saveIndex">Index of the save.</param>
    public PlayerSave(int profileIndex, int saveIndex)
    {
      this.profileIndex = profileIndex;
      this.saveIndex = saveIndex;
      Initialize();
    }

    /// <summary>
    /// Reset to 0 by Initialize, which also runs at the end of OnAfterDeserialize, so a value read
    /// from file never survives loading.
    /// </summary>
    public int levelSkipTargetMission;

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void Initialize()
    {
      // Each collection is created only when null, so rerunning this after deserialization keeps
      // the collections rebuilt from the proxies.
      if (storySegmentsEncountered == null)
        storySegmentsEncountered = new HashSet<string>();

      if (missionsPlayed == null)
        missionsPlayed = new HashSet<int>();

      if (missionsPlayedSinceType == null)
        missionsPlayedSinceType = new Dictionary<RRMission.TypeOfMission, int>();

      // Gives each TypeOfMission value a counter: existing counts are kept and missing ones start
      // at 0, so a lookup by any mission type finds an entry even when the file listed fewer
      // types.
      foreach (var type in Enum.GetValues(typeof(RRMission.TypeOfMission)))
      {
        if (!missionsPlayedSinceType.ContainsKey((RRMission.TypeOfMission)type))
          missionsPlayedSinceType[(RRMission.TypeOfMission)type] = 0;
      }

      if (quickRaceResults == null)
        quickRaceResults = new Dictionary<int, RaceResult>();

      if (ridersUsedToBeatCampaign == null)
      {
        ridersUsedToBeatCampaign = new List<string>();
      }

      if (ridersUsedToBeatCampaignPlus == null)
      {
        ridersUsedToBeatCampaignPlus = new List<string>();
      }

      if (riderHighscoreInEndlessMode == null)
      {
        riderHighscoreInEndlessMode = new List<List<string>>();
      }

      levelSkipTargetMission = 0;
    }

    /// <summary>
    /// Copies each XmlIgnore collection into its proxy array just before writing; it relies on
    /// Initialize having created all four collections. SerializeObject_Plaintext calls it before
    /// the serializer runs.
    /// </summary>
    void ISerializationCallbackReceiver.OnBeforeSerialize()
    {
      storySegmentsEncounteredProxy = storySegmentsEncountered.ToArray();

      missionsPlayedProxy = missionsPlayed.ToArray();

      missionsPlayedSinceTypeProxy = missionsPlayedSinceType.Select(pair => new KeyValuePair<RRMission.TypeOfMission, int>(pair.Key, pair.Value)).ToArray();

      // Sized to the dictionary count and filled through a running index, since a dictionary
      // cannot be indexed by position; each entry keeps its key plus only the finish position and
      // time.
      quickRaceResultsProxy = new KeyValuePair<int, RaceResultProxy>[quickRaceResults.Count];
      int index = 0;
      foreach (var race in quickRaceResults)
      {
        quickRaceResultsProxy[index++] =
            new KeyValuePair<int, RaceResultProxy>(race.Key, new RaceResultProxy(race.Value.finishPosition, race.Value.finishTime));
      }
    }

    /// <summary>
    /// A null proxy means the element was absent from the file, so the collection made by the
    /// constructor is kept; a non-null proxy replaces it entirely.
    /// </summary>
    void ISerializationCallbackReceiver.OnAfterDeserialize()
    {
      if (storySegmentsEncounteredProxy != null)
        storySegmentsEncountered = new HashSet<string>(storySegmentsEncounteredProxy);

      if (missionsPlayedProxy != null)
        missionsPlayed = new HashSet<int>(missionsPlayedProxy);

      if (missionsPlayedSinceTypeProxy != null)
      {
        missionsPlayedSinceType = new Dictionary<RRMission.TypeOfMission, int>(missionsPlayedSinceTypeProxy.Length);
        for (int i = 0; i < missionsPlayedSinceTypeProxy.Length; i++)
        {
          // Indexer assignment means a key repeated in the proxy keeps its last value instead of
          // throwing.
          missionsPlayedSinceType[missionsPlayedSinceTypeProxy[i].Key] = missionsPlayedSinceTypeProxy[i].Value;
        }
      }

      if (quickRaceResultsProxy != null)
      {
        quickRaceResults = new Dictionary<int, RaceResult>(quickRaceResultsProxy.Length);
        for (int i = 0; i < quickRaceResultsProxy.Length; i++)
        {
          // Rebuilds each RaceResult from the proxy's position and time, with a null first
          // argument.
          quickRaceResults[quickRaceResultsProxy[i].Key] = new RaceResult(null, quickRaceResultsProxy[i].Value.finishPosition,
            quickRaceResultsProxy[i].Value.finishTime);
        }
      }

      // Runs last so any collection still null gets created and every mission type gains a
      // counter; it also zeroes levelSkipTargetMission.
      Initialize();
    }
  }
  #endregion // Inner Classes


  /// <summary>
  /// Name templates: the game settings file is GameSettings.xml, a profile's settings file is its
  /// index plus .settings (profile 2 gives 2.settings), and a save is the profile and save index
  /// joined by an underscore plus .save (profile 2, save 3 gives 2_3.save).
  /// </summary>
  private const string gameSettingsName = "GameSettings";
  private const string saveName = "{0}_{1}";
  private const string playerSettingsName = "{0}";
  private const string gameSettingsExtension = ".xml";
  private const string saveExtension = ".save";
  private const string playerSettingsExtension = ".settings";

  private const string gameSettingsFileName = gameSettingsName + gameSettingsExtension;
  private const string saveFileName = saveName + saveExtension;
  private const string playerSettingsFileName = playerSettingsName + playerSettingsExtension;


  /// <summary>
  /// Folder, relative to the file handler's root, that holds both profile settings and save files;
  /// GetFiles filters it by extension.
  /// </summary>
  private static readonly string savesfolderRelPath = "Saves/";
  private static FileHandler fileHandler;
  private static int currentProfileIndex = -1;

  /// <summary>
  /// Initializes static members of the <see cref="SavedDataManager"/> class.
  /// </summary>
  static SavedDataManager()
  {
    // Runs before the first use of any static member, so every coroutine below has an initialized
    // file handler.
    fileHandler = FileHandler.GetFileHandler();
    fileHandler.Initialize();
  }

  /// <summary>Gets a value indicating whether verbose logging should be used by this class.</summary>
  /// <value><c>true</c> if [verbose logging]; otherwise, <c>false</c>.</value>
  public static bool VerboseLogging { get { return RRDebug.IsEditorOrDebugBuild; } }

  /// <summary>The general game settings that are not tied to the player account.</summary>
  public static GameSettings Settings { get; private set; }

  /// <summary>Gets a value indicating whether the settings have been loaded.</summary>
  /// <value><c>true</c> if [are settings loaded]; otherwise, <c>false</c>.</value>
  public static bool AreSettingsLoaded { get; private set; }

  /// <summary>A collections of the players profiles.</summary>
  public static Dictionary<int, PlayerData> PlayerProfiles { get; private set; }

  /// <summary>Gets a value indicating whether the player profiles have been loaded.</summary>
  /// <value><c>true</c> if [are player profiles loaded]; otherwise, <c>false</c>.</value>
  public static bool ArePlayerProfilesLoaded { get; private set; }

  /// <summary>The settings for the profile currently in use by the player.</summary>
  public static PlayerData CurrentProfile { get { return PlayerProfiles.ContainsKey(CurrentProfileIndex) ? PlayerProfiles[CurrentProfileIndex] : null; } }

  /// <summary>Gets the current profile settings.</summary>
  /// <value>The current profile settings.</value>
  public static PlayerSettings CurrentProfileSettings { get { return PlayerProfiles != null && PlayerProfiles.ContainsKey(CurrentProfileIndex) ? PlayerProfiles[CurrentProfileIndex].settings : null; } }

  /// <summary>Gets the current profile save.</summary>
  /// <value>The current profile save.</value>
  public static PlayerSave CurrentProfileSave { get { return PlayerProfiles != null && PlayerProfiles.ContainsKey(CurrentProfileIndex) ? PlayerProfiles[CurrentProfileIndex].CurrentSave : null; } }

  /// <summary>Gets or sets the index of the current profile. This will validate the value being set, and select the first valid index if the given index is invalid.</summary>
  /// <value>The index of the current profile.</value>
  public static int CurrentProfileIndex
  {
    get { return currentProfileIndex; }
    set
    {
      // Validation happens only once profiles exist; before LoadPlayerData the raw value is
      // stored. An unknown index falls back to the first key in dictionary order, or -1 with no
      // profiles: with profiles 0 and 2, assigning 5 yields whichever enumerates first.
      if (PlayerProfiles != null && !PlayerProfiles.ContainsKey(value))
      {
        if (PlayerProfiles.Count > 0)
          value = PlayerProfiles.First().Key;
        else
          value = -1;
      }
      currentProfileIndex = value;
      // Mirrors the result into Settings so the next SaveSettings records the profile in use.
      if (Settings != null && Settings.lastLoadedProfile != currentProfileIndex)
        Settings.lastLoadedProfile = currentProfileIndex;
    }
  }

  #region Save and Load Methods
  /// <summary>
  /// Loads the settings.
  /// </summary>
  public static IEnumerator LoadSettings()
  {
    if (VerboseLogging)
      Debug.Log("Loading persistent settings from file: " + gameSettingsFileName);

    // The read callback flips this flag; the loop below yields one frame at a time until it does.
    bool isOperationComplete = false;

    MemoryStream memoryStream = null;
    fileHandler.ReadFileToStream(gameSettingsFileName, (MemoryStream ms) =>
      {
        isOperationComplete = true;
        memoryStream = ms;
      });

    while (!isOperationComplete)
      yield return null;

    // A null stream means the file was not found; the using statement accepts null, and
    // DeserializeObject_Plaintext then returns default settings.
    using (memoryStream)
    {
      bool fileExists = memoryStream != null;

      if (!fileExists)
        PDLogger.LogAlways("Persistent settings not found.");

      Settings = DeserializeObject_Plaintext<GameSettings>(memoryStream);

      // If profiles are already loaded this validates the stored index; otherwise it is stored as
      // is and LoadPlayerData validates it later.
      CurrentProfileIndex = Settings.lastLoadedProfile;

      if (VerboseLogging)
        PDLogger.Log("Loaded persistent settings.");

      // When no file existed, the defaults are written at once and loading waits for that write.
      if (!fileExists)
        yield return MonoBehaviourProxy.Execute(SaveSettings());
    }

    // Applied after reading so the Linux mapping flag comes from the file rather than the
    // constructor's default; AreSettingsLoaded becomes true only after this.
    Settings.SetInitValues();
    AreSettingsLoaded = true;
  }

  /// <summary>
  /// Saves the settings.
  /// </summary>
  public static IEnumerator SaveSettings()
  {
    if (VerboseLogging)
      PDLogger.LogAlways("Saving persistent settings file to: " + fileHandler.GetFullPath(gameSettingsFileName));

    // Without loaded settings nothing is written and the coroutine ends at once.
    if (Settings == null)
    {
      PDLogger.LogWarning("Attempting to save null settings to the persistent settings file. Request ignored.");
      yield break;
    }

    // The stream is disposed only after the write callback has fired, because the loop that waits
    // for it sits inside the using block.
    using (MemoryStream memoryStream = new MemoryStream())
    {
      SerializeObject_Plaintext(Settings, memoryStream);

      bool isOperationComplete = false;
      fileHandler.WriteStreamToFile(memoryStream, gameSettingsFileName, success =>
        {
          isOperationComplete = true;
          if (success && VerboseLogging)
            PDLogger.LogAlways("Saved persistent settings file.");
        });

      while (!isOperationComplete)
        yield return null;
    }
  }

  /// <summary>
  /// Starts SaveSettings without waiting, so callers cannot tell when the write finishes.
  /// </summary>
  public static void SaveSettingsAsync()
  {
    MonoBehaviourProxy.Execute(SaveSettings());
  }

  /// <summary>
  /// Loads the player data.
  /// </summary>
  public static IEnumerator LoadPlayerData()
  {
    // Loads in two passes, profile settings files first and then save files, so saves can be
    // attached to profiles already read; afterwards it guarantees at least one profile, at least
    // one save per profile, and a chosen current profile.
    bool isOperationComplete = false;

    string[] playerSettingsFiles = null;
    fileHandler.GetFiles(savesfolderRelPath, "*" + playerSettingsExtension, (files) =>
      {
        isOperationComplete = true;
        playerSettingsFiles = files;
      });

    while (!isOperationComplete)
      yield return null;

    // An empty result only logs; a default profile is created further down.
    if (playerSettingsFiles.Length == 0)
      PDLogger.LogAlways("No player settings found.");

    PlayerProfiles = new Dictionary<int, PlayerData>(playerSettingsFiles.Length);

    for (int i = 0; i < playerSettingsFiles.Length; i++)
    {
      if (VerboseLogging)
        Debug.Log("Loading player settings from file:" + savesfolderRelPath + playerSettingsFiles[i]);

      MemoryStream memoryStream = null;
      isOperationComplete = false;
      fileHandler.ReadFileToStream(savesfolderRelPath, playerSettingsFiles[i], (ms) =>
        {
          isOperationComplete = true;
          memoryStream = ms;
        });

      while (!isOperationComplete)
        yield return null;

      PlayerSettings playerSettings = null;
      using (memoryStream)
      {
        playerSettings = DeserializeObject_Plaintext<PlayerSettings>(memoryStream);
      }

      if (VerboseLogging)
        PDLogger.Log("Loaded player settings.");

      // A file that failed to parse comes back as default settings with profileIndex -1 and is
      // skipped; two files with the same index leave the later one in the dictionary.
      if (playerSettings.profileIndex != -1)
        PlayerProfiles[playerSettings.profileIndex] = new PlayerData(playerSettings);
      else
        PDLogger.LogWarning("Bad player profile file found: " + playerSettingsFiles[i]);
    }

    {
      isOperationComplete = false;
      string[] saveFiles = null;
      fileHandler.GetFiles(savesfolderRelPath, "*" + saveExtension, (files) =>
        {
          isOperationComplete = true;
          saveFiles = files;
        });

      while (!isOperationComplete)
        yield return null;

      if (saveFiles.Length == 0)
        PDLogger.LogAlways("No player saves found.");

      for (int i = 0; i < saveFiles.Length; i++)
      {
        if (VerboseLogging)
          Debug.Log("Loading player save from file: " + savesfolderRelPath + saveFiles[i]);

        MemoryStream memoryStream = null;
        isOperationComplete = false;
        fileHandler.ReadFileToStream(savesfolderRelPath, saveFiles[i], (ms) =>
          {
            isOperationComplete = true;
            memoryStream = ms;
          });

        while (!isOperationComplete)
          yield return null;

        PlayerSave playerSave = null;
        using (memoryStream)
        {
          // Reads from the start regardless of where the file handler left the stream position.
          memoryStream.Position = 0;
          playerSave = DeserializeObject_Plaintext<PlayerSave>(memoryStream);
        }

        if (VerboseLogging)
          PDLogger.Log("Loaded player save.");

        // Version is checked before indices, so a file that failed to parse, whose default version
        // is -1, is reported as outdated; the replacement created here is not attached to any
        // profile.
        if (playerSave.version != PlayerSave.CurrentVersionNumber)
        {
          PDLogger.LogWarning("Resetting player save because it's old. Version: " + playerSave.version);
          playerSave = new PlayerSave();
        }
        else if (playerSave.profileIndex != -1 && playerSave.saveIndex != -1)
        {
          // A save whose profile had no settings file gets a new profile with that index and
          // default bindings, so the save is still loaded.
          if (!PlayerProfiles.ContainsKey(playerSave.profileIndex))
          {
            PDLogger.LogWarning("Player save found for a profile that doesn't exist: " + saveFiles[i] + ". Adding new profile.");
            PlayerData playerData = new PlayerData();
            playerData.settings.profileIndex = playerSave.profileIndex;
            playerData.settings.InitializeBindings();
            PlayerProfiles[playerSave.profileIndex] = playerData;
          }

          // The first save loaded for a given profile and save index is kept; later files with the
          // same pair are skipped.
          if (!PlayerProfiles[playerSave.profileIndex].saves.Exists(s => s.saveIndex == playerSave.saveIndex))
          {
            PlayerProfiles[playerSave.profileIndex].saves.Add(playerSave);
          }
          else
          {
            PDLogger.LogWarning("Multiple player saves found with the same profile and save indices. One will be ignored.");
          }
        }
        else
        {
          PDLogger.LogWarning("Bad player save file found: " + saveFiles[i]);
        }
      }
    }

    bool fileCreated = false;

    // fileCreated records that profile 0 was made here; its bindings are initialized only after
    // the current profile is chosen below.
    if (PlayerProfiles.Count == 0)
    {
      if (VerboseLogging)
        PDLogger.LogAlways("Creating new player settings.");

      PlayerData playerData = new PlayerData();
      playerData.settings.profileIndex = 0;
      PlayerProfiles[0] = playerData;

      fileCreated = true;
    }

    foreach (PlayerData playerData in PlayerProfiles.Values)
    {
      // Every profile ends with at least one save: an empty profile gets save 0; otherwise saves
      // are sorted by saveIndex and the last becomes current, so indices 2, 0, 1 become 0, 1, 2
      // with CurrentSaveIndex 2.
      if (playerData.saves.Count == 0)
      {
        if (VerboseLogging)
          PDLogger.LogAlways("Creating new player save for profile: " + playerData.settings.profileIndex);

        playerData.saves.Add(new PlayerSave(playerData.settings.profileIndex, 0));
        playerData.CurrentSaveIndex = 0;
      }
      else
      {
        playerData.saves.Sort((s1, s2) => s1.saveIndex.CompareTo(s2.saveIndex));
        playerData.CurrentSaveIndex = playerData.saves.Count - 1;
      }
    }

    // Re-applied now that PlayerProfiles exists, so a lastLoadedProfile read earlier by
    // LoadSettings is validated against the loaded profiles.
    if (Settings != null)
      CurrentProfileIndex = Settings.lastLoadedProfile;

    if (fileCreated)
      PlayerProfiles[0].settings.InitializeBindings();

    ArePlayerProfilesLoaded = true;

    // Needs a current profile, which the steps above provide, with a non-null gameplay binding
    // array. When the score-menu action has no input, its default is appended and the array
    // reassigned through the property, which reruns sanitizing and raises the change event.
    if (string.IsNullOrEmpty(CurrentProfileSettings.GameplayKeybindings_Keyboard.FirstOrDefault(binding => binding.action ==
                                                                                            RRInput.GameplayInputActions.OpenScoreMenuKey).input))
    {
      List<InputBinding> bindings = CurrentProfileSettings.GameplayKeybindings_Keyboard.ToList();
      bindings.Add(RRInput.GameplayInputActions.DefaultKeyboardBindings().First(binding => binding.action ==
                                                                                RRInput.GameplayInputActions.OpenScoreMenuKey));
      CurrentProfileSettings.GameplayKeybindings_Keyboard = bindings.ToArray();
    }
  }

  /// <summary>
  /// Sets the Current Localization Language from the loaded player settings.
  /// </summary>
  public static void InitializeLocalization()
  {
    // The RROverseer.hasInitializedLanguage flag is set before any work, so every later call
    // returns early; the PlayerPrefs entry under the I2 Language key is then deleted before the
    // profile's language is applied.
    if (RROverseer.hasInitializedLanguage)
    {
      PDLogger.Log("Attempting to initialize localization twice in RROverseer.  " +
                   "This is normal when creating a new player save, but could be an error in other situations.");
      return;
    }

    RROverseer.hasInitializedLanguage = true;

    PlayerPrefs.DeleteKey("I2 Language");

    string currLanguage = CurrentProfileSettings.language;

    // A profile with no language adopts LocalizationManager's current one; a stored language is
    // applied only if UpdateSources finds it among the available languages, and otherwise the
    // current language stays.
    if (string.IsNullOrEmpty(currLanguage))
    {
      CurrentProfileSettings.language = LocalizationManager.CurrentLanguage;
    }
    else
    {
      LocalizationManager.UpdateSources();
      if (LocalizationManager.HasLanguage(currLanguage, true, false))
      {
        LocalizationManager.CurrentLanguage = currLanguage;
      }
      else
      {
        PDLogger.LogWarningFormat("Localization-Could not find saved language '{0}'", currLanguage);
        currLanguage = LocalizationManager.CurrentLanguage;
      }
    }

    // Fills an empty language on every profile with the language now current and initializes each
    // profile's bindings, so this must run after LoadPlayerData.
    foreach (KeyValuePair<int, PlayerData> profilePair in PlayerProfiles)
    {
      PlayerSettings settings = profilePair.Value.settings;

      if (string.IsNullOrEmpty(settings.language))
        settings.language = LocalizationManager.CurrentLanguage;

      settings.InitializeBindings();
    }
  }

  /// <summary>
  /// Saves the player data.
  /// </summary>
  public static IEnumerator SavePlayerData()
  {
    // Writes each profile's settings file and then each of its saves, yielding on every nested
    // write.
    if (PlayerProfiles == null)
    {
      PDLogger.LogWarning("Attempting to save null player data. Request ignored.");
      yield break;
    }

    foreach (PlayerData playerData in PlayerProfiles.Values)
    {
      yield return MonoBehaviourProxy.Execute(SavePlayerSettings(playerData.settings));

      for (int j = 0; j < playerData.saves.Count; j++)
      {
        yield return MonoBehaviourProxy.Execute(SavePlayerSave(playerData.saves[j]));
      }
    }
  }

  /// <summary>
  /// Starts SavePlayerData without waiting for it.
  /// </summary>
  public static void SavePlayerDataAsync()
  {
    MonoBehaviourProxy.Execute(SavePlayerData());
  }

  /// <summary>
  /// Does nothing when there is no current profile; SaveCurrentProfileSave below follows the same
  /// rule.
  /// </summary>
  public static IEnumerator SaveCurrentProfileSettings()
  {
    if (CurrentProfileSettings != null)
      yield return MonoBehaviourProxy.Execute(SavePlayerSettings(CurrentProfileSettings));
  }

  public static void SaveCurrentProfileSettingsAsync()
  {
    MonoBehaviourProxy.Execute(SaveCurrentProfileSettings());
  }

  public static IEnumerator SaveCurrentProfileSave()
  {
    if (CurrentProfileSave != null)
      yield return MonoBehaviourProxy.Execute(SavePlayerSave(CurrentProfileSave));
  }

  public static void SaveCurrentProfileSaveAsync()
  {
    MonoBehaviourProxy.Execute(SaveCurrentProfileSave());
  }

  /// <summary>
  /// Deletes the profile settings and saves associated with the specified profileIndex.
  /// </summary>
  /// <param name="profileIndex">Index of the profile.</param>
  public static IEnumerator DeleteProfile(int profileIndex)
  {
    // The in-memory change comes first: removing the last profile recreates profile 0 with save 0,
    // and removing the current profile moves CurrentProfileIndex to the first remaining key.
    if (PlayerProfiles != null)
    {
      PlayerProfiles.Remove(profileIndex);

      if (PlayerProfiles.Count == 0)
      {
        PlayerData playerData = new PlayerData();
        playerData.settings.profileIndex = 0;
        playerData.settings.InitializeBindings();
        playerData.saves.Add(new PlayerSave(0, 0));

        PlayerProfiles[0] = playerData;
      }

      if (currentProfileIndex == profileIndex)
        CurrentProfileIndex = PlayerProfiles.First().Key;
    }

    string[] playerSettingsFiles = null;

    bool isOperationComplete = false;
    fileHandler.GetFiles(savesfolderRelPath, "*" + playerSettingsExtension, (files) =>
      {
        isOperationComplete = true;
        playerSettingsFiles = files;
      });

    while (!isOperationComplete)
      yield return null;

    // Settings files are matched by the profileIndex stored inside them, not by file name, so
    // every settings file is read; each matching delete is waited on.
    for (int i = 0; i < playerSettingsFiles.Length; i++)
    {
      MemoryStream memoryStream = null;
      isOperationComplete = false;
      fileHandler.ReadFileToStream(savesfolderRelPath, playerSettingsFiles[i], (ms) =>
        {
          isOperationComplete = true;
          memoryStream = ms;
        });

      while (!isOperationComplete)
        yield return null;

      PlayerSettings playerSettings = null;
      using (memoryStream)
      {
        playerSettings = DeserializeObject_Plaintext<PlayerSettings>(memoryStream);
      }

      if (playerSettings.profileIndex == profileIndex)
      {
        isOperationComplete = false;
        fileHandler.DeleteFile(savesfolderRelPath, playerSettingsFiles[i], (success) => isOperationComplete = true);

        while (!isOperationComplete)
          yield return null;
      }
    }

    // Also clears the in-memory saves for profileIndex when that profile exists.
    yield return MonoBehaviourProxy.Execute(DeleteProfileSaves(profileIndex));

    // True only when the deleted index was recreated above, as when profile 0 was the last
    // profile: its fresh save 0 was cleared by DeleteProfileSaves, so a new save 0 is added.
    // Nothing here writes the new profile to disk.
    if (PlayerProfiles != null && PlayerProfiles.ContainsKey(profileIndex) && PlayerProfiles[profileIndex].saves.Count == 0)
      PlayerProfiles[profileIndex].saves.Add(new PlayerSave(profileIndex, 0));
  }

  public static void DeleteProfileAsync(int profileIndex)
  {
    MonoBehaviourProxy.Execute(DeleteProfile(profileIndex));
  }

  /// <summary>
  /// Resets the profile save by deleting all the saves associated with the specified profileIndex and creating a new save file for that profile.
  /// </summary>
  /// <param name="profileIndex">Index of the profile.</param>
  public static IEnumerator ResetProfileSaves(int profileIndex)
  {
    // Deletion finishes before the replacement save 0 is added; an index with no loaded profile
    // still has its files deleted but gets no new save.
    yield return MonoBehaviourProxy.Execute(DeleteProfileSaves(profileIndex));

    if (PlayerProfiles != null && PlayerProfiles.ContainsKey(profileIndex))
    {
      PlayerSave playerSave = new PlayerSave(profileIndex, 0);

      PlayerProfiles[profileIndex].saves.Add(playerSave);
    }

    // Only on PS4 are settings and all player data written immediately; on other platforms the new
    // save stays in memory until a save call.
    if (Application.platform == RuntimePlatform.PS4)
    {
      yield return MonoBehaviourProxy.Execute(SaveSettings());
      yield return MonoBehaviourProxy.Execute(SavePlayerData());
    }
  }

  /// <summary>
  /// Resets the profile save by deleting all the saves associated with the specified profileIndex and creating a new save file for that profile.
  /// </summary>
  /// <param name="profileIndex">Index of the profile.</param>
  public static void ResetProfileSavesAsync(int profileIndex)
  {
    MonoBehaviourProxy.Execute(ResetProfileSaves(profileIndex));
  }

  /// <summary>
  /// Saves the player settings to an XML file.
  /// File name is based on the profile index.
  /// </summary>
  /// <param name="playerSettings">The player settings.</param>
  private static IEnumerator SavePlayerSettings(PlayerSettings playerSettings)
  {
    // Profile 1 is written to Saves/1.settings; a profileIndex of -1 would produce -1.settings,
    // which LoadPlayerData rejects as a bad profile.
    int profileIndex = playerSettings.profileIndex;
    string fileName = string.Format(playerSettingsFileName, profileIndex);

    if (VerboseLogging)
      PDLogger.Trace("Saving player settings file to: " + savesfolderRelPath + fileName);

    using (MemoryStream memoryStream = new MemoryStream())
    {
      SerializeObject_Plaintext(playerSettings, memoryStream);

      bool isOperationComplete = false;
      fileHandler.WriteStreamToFile(memoryStream, savesfolderRelPath, fileName, success =>
        {
          isOperationComplete = true;
          if (success && VerboseLogging)
            PDLogger.Trace("Saved player settings file.");
        });

      while (!isOperationComplete)
        yield return null;
    }
  }

  /// <summary>
  /// Saves the player save to an XML file.
  /// File name is based on the profile index.
  /// </summary>
  /// <param name="playerSave">The player save.</param>
  private static IEnumerator SavePlayerSave(PlayerSave playerSave)
  {
    int profileIdx = playerSave.profileIndex;
    int saveIdx = playerSave.saveIndex;
    // Stamping the version before serializing is what lets LoadPlayerData accept this file on the
    // next load.
    playerSave.version = PlayerSave.CurrentVersionNumber;

    // Profile 0, save 2 gives 0_2.save inside the saves folder.
    string fileName = string.Format(saveFileName, profileIdx, saveIdx);

    if (VerboseLogging)
      PDLogger.LogAlways("Saving player save file to: " + fileHandler.GetFullPath(savesfolderRelPath, fileName));

    using (MemoryStream memoryStream = new MemoryStream())
    {
      SerializeObject_Plaintext(playerSave, memoryStream);

      bool isOperationComplete = false;
      fileHandler.WriteStreamToFile(memoryStream, savesfolderRelPath, fileName, success =>
        {
          isOperationComplete = true;
          if (success && VerboseLogging)
            PDLogger.Log("Saved player save file.");
        });

      while (!isOperationComplete)
        yield return null;
    }
  }

  /// <summary>
  /// Deletes all the player save files saved for the given profile index.
  /// </summary>
  /// <param name="profileIndex">Index of the profile.</param>
  private static IEnumerator DeleteProfileSaves(int profileIndex)
  {
    bool isOperationComplete = false;

    string[] saveFiles = null;
    fileHandler.GetFiles(savesfolderRelPath, "*" + saveExtension, (files) =>
      {
        isOperationComplete = true;
        saveFiles = files;
      });

    while (!isOperationComplete)
      yield return null;

    // Each save file is read just to learn its profileIndex; file names are not parsed. Deletes
    // are started with no callback and not waited on, and a file that fails to parse comes back
    // with profileIndex -1, matching only a request for -1.
    for (int i = 0; i < saveFiles.Length; i++)
    {
      MemoryStream memoryStream = null;
      isOperationComplete = false;
      fileHandler.ReadFileToStream(savesfolderRelPath, saveFiles[i], (ms) =>
      {
        isOperationComplete = true;
        memoryStream = ms;
      });

      while (!isOperationComplete)
        yield return null;

      PlayerSave playerSave = null;
      using (memoryStream)
      {
        playerSave = DeserializeObject_Plaintext<PlayerSave>(memoryStream);
      }

      if (playerSave.profileIndex == profileIndex)
        fileHandler.DeleteFile(savesfolderRelPath, saveFiles[i], null);
    }

    // Clears the in-memory list too, so callers must add a save before CurrentSave is used.
    if (PlayerProfiles != null && PlayerProfiles.ContainsKey(profileIndex))
      PlayerProfiles[profileIndex].saves.Clear();
  }
  #endregion

  #region Helper Methods
  /// <summary>
  /// Serializes a Plaintext object to a stream.
  /// </summary>
  /// <typeparam name="T">The type to serialize.</typeparam>
  /// <param name="objectToSerialize">The Plaintext object to serialize.</param>
  /// <param name="stream">The stream used to receive the serialized object.</param>
  private static void SerializeObject_Plaintext<T>(T objectToSerialize, Stream stream) where T : class, IPlaintextSerializable, new()
  {
    // With a null stream the object is not touched, including its OnBeforeSerialize callback.
    if (stream == null)
    {
      PDLogger.LogWarning("Cannot serialize a null stream.");
      return;
    }

    try
    {
      // Fills proxy arrays before the serializer reads the fields.
      objectToSerialize.OnBeforeSerialize();

      XmlWriterSettings settings = new XmlWriterSettings();
      settings.Encoding = System.Text.Encoding.UTF8;
      settings.Indent = true;

      // Disposing the writer flushes the XML into the stream before the caller hands the stream to
      // the file handler.
      using (XmlWriter writer = XmlWriter.Create(stream, settings))
      {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        serializer.Serialize(writer, objectToSerialize);
      }
    }
    catch (Exception ex)
    {
      // Any failure is caught and logged, except on Xbox One where it stays silent, and the caller
      // still writes whatever the stream holds.
      if (Application.platform != RuntimePlatform.XboxOne)
        PDLogger.LogError("Failed to plaintext serialize object of type: " + typeof(T) + "\n\n" + ex);
    }
  }

  /// <summary>
  /// Deserializes a plain text object from a stream.
  /// </summary>
  /// <typeparam name="T">The type of the plain text object to deserialize.</typeparam>
  /// <param name="stream">The stream containing the serialized object.</param>
  /// <returns>Returns a new instance of type T if the deserailized object is null, deserialization failed, or there's no stream found.
  /// Else, the deserialized object is returned.</returns>
  private static T DeserializeObject_Plaintext<T>(Stream stream) where T : class, IPlaintextSerializable, new()
  {
    // Never returns null: a null stream, a read failure or a null result each yield new T(). For
    // PlayerSettings and PlayerSave that default has profileIndex -1, which the loaders treat as a
    // bad file.
    T deserializedObject = null;

    if (stream != null)
    {
      try
      {
        using (XmlReader reader = XmlReader.Create(stream))
        {
          XmlSerializer serializer = new XmlSerializer(typeof(T));
          deserializedObject = serializer.Deserialize(reader) as T;

          // Rebuilds XmlIgnore collections from their proxies on the object just read.
          deserializedObject.OnAfterDeserialize();
        }
      }
      catch (Exception ex)
      {
        PDLogger.LogWarning("Unable to deserialize a plain text stream of type: " + typeof(T) + ". A new one will be created.\n\n" + ex);
      }
    }

    if (deserializedObject == null)
      deserializedObject = new T();

    return deserializedObject;
  }
  #endregion
}
