using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BradaNo.Tools;
using BradaNo.Tools.Input;
using BradaNo.Tools.Presentation;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Sony.PS4.SavedGame;
using System;

/// <summary>
/// This class controls all elements of the game's Heads-Up Display.
/// </summary>
public class RRHUD : MonoBehaviour
{
    public static readonly Vector2 StandardHUDReferenceResolution = new Vector2( 1280, 720 );
    #region Variables


    [Serializable]
    public class FontGroup
    {
        public Font Header;
        public Font Paragraph;
        public Font Title;
        public Font Misc1;
        public Font Subtitle;
    }

    private RRPlayer player;

    /// <summary>
    /// This will be used by our HUD camera so it only draws our UI elements and nothing else
    /// </summary>
    [Tooltip( "This will be used by our HUD camera so it only draws our UI elements and nothing else" )]
    public LayerMask UI_Layers;

    #region Standard HUD Elements

    #region HUD canvas related
    [PDHeader("Standard HUD Elements")]
    public Canvas HudCanvas;
    /// <summary>
    /// The canvas group of all of our HUD elements with the exception of the story dialogue popups.  This way we can make everything fade out except the popups, if we want.
    /// </summary>
    [Tooltip("The canvas group of all of our HUD elements with the exception of the story dialogue popups.  This way we can make everything fade out except the popups, if we want.")]
    public CanvasGroup mainCanvasGroup;

    public CanvasScaler hudScaler;
    #endregion

    #region Health and nitro related elements
    /// <summary>
    /// The red color that fills up our health bar on the HUD.
    /// </summary>
    [Tooltip("The red color that fills up our health bar on the HUD.")]
    public Image UI_healthBarFill;

    /// <summary>
    /// The text that represents our current HP on the HUD.
    /// </summary>
    [Tooltip("The text that represents our current HP on the HUD.")]
    public Text UI_currentHPText;

    /// <summary>
    /// The blue color that fills up our nitro bar on the HUD.
    /// </summary>
    [Tooltip("The blue color that fills up our nitro bar on the HUD.")]
    public Image UI_nitroBarFill;

    /// <summary>
    /// The text that represents our current nitro, on the HUD.
    /// </summary>
    [Tooltip("The text that represents our current nitro, on the HUD.")]
    public Text UI_currentNitroText;

    /// <summary>
    /// The text that represents our current money, on the HUD.
    /// </summary>
    [Tooltip("The text that represents our current money, on the HUD.")]
    public Text UI_currentMoneyText;
    #endregion
    #region Critical Attack Meter 
    /// <summary>
    /// The empty container for our critical attack points
    /// </summary>
    [Tooltip("The empty container for our critical attack points")]
    public Image UI_criticalAttackMeterEmpty;

    /// <summary>
    /// The fillup of our critical attack points.
    /// </summary>
    [Tooltip("The fillup of our critical attack points.")]
    public Image UI_criticalAttackMeterFill;

    /// <summary>
    /// Our critical attack meter looks like this when our player is at 100% critical.
    /// </summary>
    [Tooltip("Our critical attack meter looks like this when our player is at 100% critical.")]
    public Image UI_criticalAttackMeterFull;

    /// <summary>
    /// Our little tutorial image that pops up to let the player know how to use critical attacks.
    /// </summary>
    [Tooltip("Our little tutorial image that pops up to let the player know how to use critical attacks.")]
    public Image UI_criticalAttackMeterTutorial;

    /// <summary>
    /// Our nitro meter  attack meter looks like this when our player is at 100% critical.
    /// </summary>
    [Tooltip("Our nitro meter  attack meter looks like this when our player is at 100% critical.")]
    public Text UI_nitroMeterTutorial;
    #endregion
    #region Crosshair-related
    /// <summary>
    /// The UI element that represents our on-screen crosshair (note: it will change out its sprite based on the particular crosshair sprites setup in the current weapon.)
    /// </summary>
    [Tooltip("The UI element that represents our on-screen crosshair (note: it will change out its sprite based on the particular crosshair sprites setup in the current weapon.)")]
    public Image UI_crosshair;
    #endregion
    #region MasterRace-related
    public Text pcMasterRace_framerate;
    public Text pcMasterRace_quality;
    public Text pcMasterRace_resolution;

    public Text pcMasterRace_framerate_title;
    public Text pcMasterRace_quality_title;
    public Text pcMasterRace_resolution_title;
    #endregion
    #region Normal weapon ammo-related
    public Image UI_ammo_Icon;
    public Text UI_ammo_Amount;
    #endregion
    #region Jump Jet-related elements
    /// <summary>
    /// This represents how much jetpack fuel we have currently.
    /// </summary>
    [Tooltip("This represents how much jetpack fuel we have currently.")]
    public Image UI_jumpJetFuelFill;

    /// <summary>
    /// The empty jetpack fuel bar. The fuel meter will be superimposed on top.
    /// </summary>
    [Tooltip("The empty jetpack fuel bar. The fuel meter will be superimposed on top.")]
    public Image UI_jumpJetFuelEmpty;
    #endregion
    #region Rearview Mirror-related
    /// <summary>
    /// The HUD element that represents our rearview mirror's mask transform.  We'll use this to shrink and raise our rearview mirror when in splitscreen mode.
    /// </summary>
    [Tooltip("The HUD element that represents our rearview mirror's mask transform.  We'll use this to shrink and raise our rearview mirror when in splitscreen mode.")]
    public RectTransform rearviewMirrorMaskTransform;

    /// <summary>
    /// The HUD element that represents our rearview mirror's outline.  We'll use this to shrink and raise our rearview mirror when in splitscreen mode.
    /// </summary>
    [Tooltip("The HUD element that represents our rearview mirror's outline.  We'll use this to shrink and raise our rearview mirror when in splitscreen mode.")]
    public RectTransform rearviewMirrorOutlineTransform;

    /// <summary>
    /// The HUD element that represents our rearview mirror that pops up automatically when we use weapons such as pipe bombs.
    /// </summary>
    [Tooltip("The HUD element that represents our rearview mirror that pops up automatically when we use weapons such as pipe bombs.")]
    public RawImage UI_rearviewMirror;
    #endregion

    public GameObject moneyBase;

    public Image screenFlashImage;

    /// <summary>
    /// Certain scenes will be set to fade the screen to black on a crash.  This is particularly useful on the rooftops where the bottoms of the buildings are visible when you fall off the track.
    /// </summary>
    [Tooltip("Certain scenes will be set to fade the screen to black on a crash.  This is particularly useful on the rooftops where the bottoms of the buildings are visible when you fall off the track.")]
    public RawImage fadeToBlackOnCrash;

    public RawImage fadeToBlackOnLastMission;

    // Popup controls
    public KickPlayerVotePopup kickPlayerVotePopup;

    /// <summary>
    /// Text for our speedrun timer that will display near the bottom of the screen.
    /// </summary>
    [Tooltip("Text for our speedrun timer that will display near the bottom of the screen.")]
    public Text speedRunTimer;

    #endregion

    #region Story Character Name & Portrait-related Elements

    [PDHeader("Story Dialogue HUD Elements")]
    /// <summary>
    /// Character portait animation.
    /// </summary>
    [Tooltip("Character portait animation.")]
    public Animator UI_storyCharacterPortraitAnimator;

    /// <summary>
    /// Character portait GUI element that will accompany our subtitles.
    /// </summary>
    [Tooltip("Character portait GUI element that will accompany our subtitles.")]
    public Image UI_storyCharacterPortraitImage;

    /// <summary>
    /// This element will hold character name text for any story segment.
    /// </summary>
    [Tooltip("This element will hold character name text for any story segment.")]
    public Text UI_storyCharacterName;

    /// <summary>
    /// This element will hold any subtitle text we want to display on the screen, for any story segment.
    /// </summary>
    [Tooltip("This element will hold any subtitle text we want to display on the screen, for any story segment.")]
    public Text UI_storySubtitle;

    #endregion 

    #region Enemy Health Bar-related elements

    [PDHeader("Health Meter HUD Elements")]
    /// <summary>
    /// The HUD element that represents the background (empty container) of the health bar for the enemy that the player is fighting.
    /// </summary>
    [Tooltip("The HUD element that represents the background (empty container) of the health bar for the enemy that the player is fighting.")]
    public Image UI_bossHealthBarEmpty;

    /// <summary>
    /// The HUD element that represents the amount of health of the enemy that the player is currently fighting.
    /// </summary>
    [Tooltip("The HUD element that represents the amount of health of the enemy that the player is currently fighting.")]
    public Image UI_bossHealthBarFill;

    /// <summary>
    /// The HUD element that represents the amount of shield power of the enemy that the player is currently fighting.
    /// </summary>
    [Tooltip("The HUD element that represents the amount of shield power of the enemy that the player is currently fighting.")]
    public Image UI_shieldBarFill;

    /// <summary>
    /// The HUD element that represents the name of the enemy that the player is currently fighting, to be displayed over the enemy's health bar.
    /// </summary>
    [Tooltip("The HUD element that represents the name of the enemy that the player is currently fighting, to be displayed over the enemy's health bar.")]
    public Text UI_bossHealthBarName;

    /// <summary>
    /// The HUD element that represents the icon of the non-gang leader actor that the player is currently fighting, to be displayed over the enemy's health bar.
    /// </summary>
    [Tooltip("The HUD element that represents the icon of the non-gang leader actor that the player is currently fighting, to be displayed over the enemy's health bar.")]
    public Image UI_actorHealthBarIcon;

    /// <summary>
    /// The HUD element that appears when we kill an enemy. The little crossout that appears above his name.
    /// </summary>
    [Tooltip("The HUD element that appears when we kill an enemy. The little crossout that appears above his name.")]
    public Image UI_healthBarCrossOut;

    [SerializeField]
    /// <summary>
    /// Health bar icon for members of the Reaper gang
    /// </summary>
    [Tooltip("Health bar icon for members of the Reaper gang")]
    private Sprite healthIconReaper;

    /// <summary>
    /// Health bar icon for members of the SIGMA gang
    /// </summary>
    [Tooltip("Health bar icon for members of the SIGMA gang")]
    [SerializeField]
    private Sprite healthIconSigma;

    /// <summary>
    /// Health bar icon for members of the Phantom gang
    /// </summary>
    [Tooltip("Health bar icon for members of the Phantom gang")]
    [SerializeField]
    private Sprite healthIconPhantom;

    [SerializeField]
    /// <summary>
    /// Health bar icon for members of the Jackal gang
    /// </summary>
    [Tooltip("Health bar icon for members of the Jackal gang")]
    private Sprite healthIconJackal;

    /// <summary>
    /// Health bar icon for all gang leaders and bosses
    /// </summary>
    [Tooltip("Health bar icon for all gang leaders and bosses")]
    [SerializeField]
    private Sprite healthIconLeader;
    #endregion

    #region Weapon Selection-related elements   
    [PDHeader("Weapon Selection HUD elements ")]
    [Tooltip("Whenever a new weapon slot UI element is instantiated, we copy this one")]
    public Image UI_weaponSlotToCopy;

    [Tooltip("Whenever a new weapon level (number of stars) UI element is instantiated, we copy this one")]
    public Image UI_weaponLevelImageToCopy;

    [Tooltip("The set of sprites we use to indicate a weapon's level within its weapon group.  Index in the array corresponds to level (minus 1)")]
    public Sprite[] weaponLevelSprites;

    [Tooltip("The number that represents the 'level' of the weapon in this slot.  Higher level means more powerful.")]
    public Image UI_weaponLvlOverflow;

    [Tooltip("This weapon will appear above our inventory when our player acquires a new weapon, but his weapon inventory is currently full. It gives him the option to replace one of his current weapons.")]
    public Image UI_overflowWeapon;

    [Tooltip("The text that indicates to the player that he has an overflow weapon")]
    public Text UI_overflowWeapontext;

    #region GamePad versions
    /// <summary>
    /// The image that represents the onscreen places for our weapons if our player is using a gamepad.
    /// </summary>
    [Tooltip("The image that represents the onscreen places for our weapons if our player is using a gamepad.")]
    public Image UI_weaponInventoryGamepad;

    Image UI_weaponZeroSlotLvl;
    Image UI_weaponOneSlotLvl;
    Image UI_weaponTwoSlotLvl;
    Image UI_weaponThreeSlotLvl;
    #endregion

    #region Keyboard versions
    /// <summary>
    /// The image that represents the onscreen places for our weapons if our player is using a keyboard.
    /// </summary>
    [Tooltip("The image that represents the onscreen places for our weapons if our player is using a keyboard.")]
    public Image UI_weaponInventoryKeyboard;

    /// <summary>
    /// The image that overlays on top of the onscreen places for our weapons to be, that indicates which number buttons to press on the keyboard, when the player DOES have the grappling hook.
    /// </summary>
    [Tooltip("The image that overlays on top of the onscreen places for our weapons to be, that indicates which number buttons to press on the keyboard, when the player DOES have the grappling hook.")]
    public Image UI_weaponInventoryNumbersOverlayKeyboard;
    #endregion

    private const int MaxWeaponsPerInventorySlot = 5;

    // Slot zero refers to our primary slot.Slot one refers to our secondary slot.  If we have the grappling hook, slot two
    // refers to that, and slot three refers to our third slot.  Our missions and power-ups are stored in the global lists PowerupList and MissionWeaponsList.
    Image[] UI_weaponSlotZeroWeaponImages;
    Image[] UI_weaponSlotOneWeaponImages;
    Image[] UI_weaponSlotTwoWeaponImages;
    Image[] UI_weaponSlotThreeWeaponImages;

    private Transform transformWithHeirarchyPositionBelowWeaponsInventory;
    private Transform transformWithHeirarchyPositionAboveWeaponsIcons;

    /// <summary>
    /// The UI element that appears when our player gets a kill.
    /// </summary>
    [Tooltip("The UI element that appears when our player gets a kill.")]
    [PDHeader("Popup Message Elements")]
    public Text UI_gotAKillMessage;

    /// <summary>
    /// The extra UI element that appears when our player gets a kill in a special fashion.
    /// </summary>
    [Tooltip("The extra UI element that appears when our player gets a kill in a special fashion.")]
    public Text UI_gotAKillBonusMessage;

    /// <summary>
    /// The word 'acquired' that appears when we acquire a new weapon.
    /// </summary>
    [Tooltip("The word 'acquired' that appears when we acquire a new weapon.")]
    public Text UI_weaponAcquiredMessage;

    /// <summary>
    /// The image weapon icon that appears next to the word 'acquired' when we acquire a new weapon.
    /// </summary>
    [Tooltip("The image weapon icon that appears next to the word 'acquired' when we acquire a new weapon.")]
    public Image UI_weaponAcquired;

    /// <summary>
    /// The mission objective HUD element that appears after we start a mission.
    /// </summary>
    [Tooltip("The mission objective HUD element that appears after we start a mission.")]
    public Text UI_missionObjective;

    /// <summary>
    /// The too far from track HUD element that appears when entering a too far from track zone.
    /// </summary>
    [Tooltip("The too far from track HUD element that appears when entering a too far from track zone.")]
    public Text UI_tooFarFromTrack;


    /// <summary>
    /// The text displayed when a player gets too far from the track.
    /// </summary>
    [Tooltip("The text displayed when a player gets too far from the track.")]
    [SerializeField]
    private LocalizedString tooFarFromTrackText;
    /// <summary>
    /// The text displayed when the player should click 'put me back on the track'.
    /// </summary>
    [SerializeField]
    [Tooltip("The text displayed when the player should click 'put me back on the track'.")]
    private LocalizedString putBackOnTrackText;

    /// <summary>
    /// The HUD element for displaying the random blinking HUD elements that we see during missions.
    /// </summary>
    [Tooltip("The HUD element for displaying the random blinking HUD elements that we see during missions.")]
    public Text UI_generalMissionBlinkingLabel;

    /// <summary>
    /// The HUD element for displaying our tutorial popups that are sprite-based (instead of text-based)
    /// </summary>
    [Tooltip("The HUD element for displaying our tutorial popups that are sprite-based (instead of text-based)")]
    public Image UI_tutorialBlinkingPopupImage;
    /// <summary>
    /// The HUD element for displaying our tutorial popups that are text-based (instead of sprite-based)
    /// </summary>
    [Tooltip("The HUD element for displaying our tutorial popups that are text-based (instead of sprite-based)")]
    public Text UI_tutorialBlinkingPopupText;

    /// <summary>
    /// The HUD element that pops up and blinks when an enemy reaches the escape zone in a takedown mission.
    /// </summary>
    [Tooltip("The HUD element that pops up and blinks when an enemy reaches the escape zone in a takedown mission.")]
    public Text UI_takedown_escapezoneBlinkingPopupText;

    /// <summary>
    /// The HUD element that pops up and blinks when a takedown target is killed.
    /// </summary>
    [Tooltip("The HUD element that pops up and blinks when a takedown target is killed.")]
    public Text UI_takedown_targetKilledBlinkingPopupText;

    /// <summary>
    /// The image that represents this player's place in a race mission.
    /// </summary>
    [Tooltip("The image that represents this player's place in a race mission.")]
    [PDHeader("Mission-Specific HUD Elements")]
    public Image UI_racePlace;

    /// <summary>
    /// These sprites will be assigned to UI_racePlace based on this player's place in the race.
    /// These are NOT the same images used to display above AI-actors heads.
    /// </summary>
    [Tooltip("These sprites will be assigned to UI_racePlace based on this player's place in the race. These are NOT the same images used to display above AI-actors heads.")]
    public Sprite[] racePlaceImages;

    /// <summary>
    /// This will show up on race missions when the player is sufficiently close to the finish line.
    /// </summary>
    [Tooltip("This will show up on race missions when the player is sufficiently close to the finish line.")]
    public Image UI_FinishLineFlag;

    /// <summary>
    /// Meters to finish line.  This will show up on race missions when the player is sufficiently close to the finish line.
    /// </summary>
    [Tooltip("Meters to finish line.  This will show up on race missions when the player is sufficiently close to the finish line.")]
    public Text UI_Meters_To_Finish;

    /// <summary>
    /// The progress bar that gives the user an idea of how far along the current track he is.
    /// </summary>
    [Tooltip("The progress bar that gives the user an idea of how far along the current track he is.")]
    public Image UI_MissionProgressBar;

    /// <summary>
    /// The icon that represents this player on the progress bar.
    /// </summary>
    [Tooltip("The icon that represents this player on the progress bar.")]
    public Image UI_PlayerIconOnMissionProgressBar;

    /// <summary>
    /// The prefab that represents boss enemies on our progress bar. When a new enemy is created, a copy of this will be made and stored a list.
    /// </summary>
    [Tooltip("The prefab that represents boss enemies on our progress bar. When a new enemy is created, a copy of this will be made and stored a list.")]
    public Image UI_EnemyIconOnMissionProgressBarPrefab;

    /// <summary>
    /// The timer used for missions that are timed.
    /// </summary>
    [Tooltip("The timer used for missions that are timed.")]
    public Text UI_MissionTimer;

    /// <summary>
    /// The timer used for missions that are timed once time is almost up.
    /// </summary>
    [Tooltip("The timer used for missions that are timed once time is almost up.")]
    public Text UI_MissionTimer_AlmostOut;

    /// <summary>
    /// The 'Kills To Win' word displayed for takedown missions.
    /// </summary>
    [Tooltip("The 'Kills To Win' word displayed for takedown missions.")]
    public Text UI_Takedown_KillsToWinText;

    /// <summary>
    /// The 'Escaped XX__' text element for takedown missions.
    /// </summary>
    [Tooltip("The 'Escaped XX__' text element for takedown missions.")]
    public Text UI_Takedown_EscapedText;

    /// <summary>
    /// The image that signifies how many enemies are left to kill for takedown missions.
    /// </summary>
    [Tooltip("The image that signifies how many enemies are left to kill for takedown missions.")]
    public Image UI_KillsToWinNumber;

    /// <summary>
    /// These sprites will be assigned to UI_RemainingNumber based on the number of enemies remaining in our takedown mission.
    /// </summary>
    [Tooltip("These sprites will be assigned to UI_RemainingNumber based on the number of enemies remaining in our takedown mission.")]
    public Sprite[] enemiesRemainingImages;

    public Image UI_policeStarsContainer;
    public Image UI_policeStarsEarned;

    public Sprite[] progressBarPlayerIcons;

    /// <summary>
    /// The main game over message that will popup when the game is over
    /// </summary>
    [Tooltip("The main game over message that will popup when the game is over")]
    [PDHeader("Game Over HUD Elements")]
    public Text UI_GameOverMainText;

    /// <summary>
    /// The secondary game over message that will popup when the game is over.
    /// </summary>
    [Tooltip("The secondary game over message that will popup when the game is over.")]
    public Text UI_GameOverSecondaryText;

    /// <summary>
    /// One of the strings in this array will be randomly chosen as the text of the UI_GameOverSecondaryText.
    /// </summary>
    [Tooltip("One of the strings in this array will be randomly chosen as the text of the UI_GameOverSecondaryText.")]
    public string[] gameOverSecondaryMessageVariants;
    #endregion

    #region Quick Race Splitscreen HUD elements


    /// <summary>
    /// The finishing place of the player.
    /// </summary>
    [PDHeader("Quick Race Splitscreen HUD elements")]
    [Tooltip("The finishing place of the player.")]
    public Text UI_QRSplitPlaceText;

    /// <summary>
    /// The message for the player.
    /// </summary>
    [Tooltip("The message for the player.")]
    public Text UI_QRSplitFinishText;

    /// <summary>
    /// The image that displays behind the place.
    /// </summary>
    [Tooltip("The image that displays behind the place.")]
    public Image UI_QRSplitBannerImage;


    #endregion

    #region Online HUD Setup
    [PDHeader("Online HUD Elements")]
    public Text blueTeamPointsText;
    public Text redTeamPointsText;

    public Text blueTeamRoundsWonText; // only for teams
    public Text redTeamRoundsWonText; // only for teams

    public Image redTeamPointsBar;
    public Image blueTeamPointsBar;

    public Image redTeamPotentialPointsBar;
    public Image blueTeamPotentialPointsBar;


    public Text[] finishedRacers;
    public Text[] finishedRacersNumbers;

    public Text timeLeftText;


    public Image redTeamAllyPrefab;
    public Image redTeamEnemyPrefab;
    public Image blueTeamAllyPrefab;
    public Image blueTeamEnemyPrefab;

    public Image[] BlueTeamDots;
    public Image[] RedTeamDots;

    public Image[] BlueTeamDotOutlines;
    public Image[] RedTeamDotOutlines;

    public GameObject onlineDots;

    public Text matchPointText;

    public Text raceWonOrLostText;
    public Text victoryOrDefeatText;
    #endregion
    #region Speedrun Timer Stuff
    public static bool speedrunTimerUpdating = false;

    float timeOnClockForCurrentSpeedrun = 0;

    float timeOnClockWhenLastUpdatedDisplay = 0;

    const float SpeedRunTimerDisplayUpdateInterval = .13f;
    #endregion 

    #region Debug HUD Elements
    /// <summary>
    /// The background layer that we put behind our debug text so that the text stands out more.
    /// </summary>
    [Tooltip("The background layer that we put behind our debug text so that the text stands out more.")]
    [PDHeader("Debug HUD Elements")]
    public Image UI_Debug_Background;

    /// <summary>
    /// The background layer that we put behind our m/s debug text so that the text stands out more.
    /// </summary>
    [Tooltip("The background layer that we put behind our m/s debug text so that the text stands out more.")]
    public Image UI_Debug_Background_speed;

    /// <summary>
    /// Used to let the developer know what scene and mission are currently in play
    /// </summary>
    [Tooltip("Used to let the developer know what scene and mission are currently in play")]
    public Text UI_Debug_MissionInfo;

    /// <summary>
    /// Used to let the developer know the current coordinates of player 1's bike
    /// </summary>
    [Tooltip("Used to let the developer know the current coordinates of player 1's bike")]
    public Text UI_Debug_PlayerCoordinates;

    /// <summary>
    /// Used to let the developer know the current number of living advancedcars and the max number of living RRActors in the mission so far
    /// </summary>
    [Tooltip("Used to let the developer know the current number of living advancedcars and the max number of living RRActors in the mission so far")]
    public Text UI_Debug_LivingAdvCars;

    /// <summary>
    /// Used to let the developer know the current number of living RRActors and the max number of living RRActors in the mission so far
    /// </summary>
    [Tooltip("Used to let the developer know the current number of living RRActors and the max number of living RRActors in the mission so far")]
    public Text UI_Debug_LivingActors;

    /// <summary>
    /// Used to let the developer know the current speed of player 1's bike
    /// </summary>
    [Tooltip("Used to let the developer know the current speed of player 1's bike")]
    public Text UI_Debug_PlayerSpeed;
    #endregion


    #endregion

    #region Fonts


    [PDHeader("Fonts")]
    public FontGroup EnglishFonts;
    public FontGroup SpanishFonts;
    public FontGroup RussianFonts;
    public FontGroup ChineseFonts;
    public Font DefaultFinisherFont;
    List<Text> textObjs;
    public void ChangeTextObjectFonts()
    {
        if (textObjs == null)
        {
            textObjs = new List<Text>();
            GetComponentsInChildren(true, textObjs);
        }
        FontGroup g = EnglishFonts;

        if (I2.Loc.LocalizationManager.CurrentLanguageCode == "en")
        {
            g = EnglishFonts;
        }
        else if (I2.Loc.LocalizationManager.CurrentLanguageCode == "es")
        {
            g = SpanishFonts;
        }
        else if (I2.Loc.LocalizationManager.CurrentLanguageCode == "ru")
        {
            g = RussianFonts;
        }
        else if (I2.Loc.LocalizationManager.CurrentLanguageCode == "zh-CN" || I2.Loc.LocalizationManager.CurrentLanguageCode == "ja")
        {
            g = ChineseFonts;
        }

        for (int i = 0; i < textObjs.Count; i++)
        {
            if (textObjs[i].font.name.Contains("Header"))
            { textObjs[i].font = g.Header; }
            if (textObjs[i].font.name.Contains("Paragraph"))
            { textObjs[i].font = g.Paragraph; }
            if (textObjs[i].font.name.Contains("Title"))
            { textObjs[i].font = g.Title; }
            if (textObjs[i].font.name.Contains("DCCAsh"))
            { textObjs[i].font = g.Misc1; }
            if (textObjs[i].font.name.Contains("MyriadPro"))
            { textObjs[i].font = g.Subtitle; }
        }
    }


    #endregion
    #region Default MonoBehaviour methods
    private void Awake()
    {
        SetupCritAttackMeterDisplay();
        ActivateAndDisableRearviewMirror();
        ActivateAndDisableJetpackFuelDisplay();
        ActivateAndDisableAllPopupMessages();
        ActivateAndDisableDialogueSubtitleAndPortrait();
        ActivateAllMissionSpecificHUDelements();
        ActivateAndDisableGameOverMessages();
        DisableAllMissionSpecificHUDelements();
        ConfigureDebugHUDElements();

        ToggleRearviewMirror(true);

        RegisterEvents();

        ChangeTextObjectFonts();
        I2.Loc.Localize[] locals = GetComponentsInChildren<I2.Loc.Localize>(true);
        for (int i = 0; i < locals.Length; i++)
        {
            locals[i].OnLocalize(true); // sets them to English at first (because it takes a frame to enumerate all possible menus)
        }

        if ( RRDebug.DisableHUDElements )
        {
            HudCanvas.enabled = false;
        }
    }

    private void Update()
    {
        CheckForHideEnemyHealthMeter();

        UpdateBlinkingPopupMessages();

        UpdateFadeInOutPopupMessages();

        if (critAttackMeterCurrentBlinkState != UIElementBlinkStates.NOT_BLINKING)
        {
            UpdateFullCritAttackMeterBlink();
        }

        // Debug element
        if (RRDebug.IsEditorOrDebugBuild)
        {
            DEBUG_UpdatePlayerCoordinates();
            DEBUG_UpdatePlayerSpeed();
            // The DEBUG_UpdateSceneAndMissionInfo() method will only be called when the mission is loaded  
        }

        if (speedrunTimerUpdating)
        {
            UpdateSpeedRunTimer();
        }

    }

    private void OnDisable()
    {
        UpdateCashDisplay( true );
        UpdateNitroDisplay( true );
        UpdateHPDisplay( true );
        if ( HudCanvas != null && fadeToBlackOnCrash.canvasRenderer != null )
        {
            fadeToBlackOnCrash.CrossFadeAlpha( 0, 0, true );
            fadeToBlackOnCrash.enabled = false;
        }
    }

    private void OnDestroy()
    {
        UnregisterEvents();
    }
    #endregion

    private void RegisterEvents()
    {
        RRActor.Initializing_Event += DEBUG_ActorCountChangedHandler;
        RRActor.TearingDown_Event += DEBUG_ActorCountChangedHandler;

        RRActor.Actuating_Event += DEBUG_ActorCountChangedHandler;
        RRActor.Deactuating_Event += DEBUG_ActorCountChangedHandler;
        ActorHealthTracker.ActorDied_Event += DEBUG_ActorCountChangedHandler;

        RRAdvancedCar.AdvancedCarInitializing_Event += DEBUG_AdvancedCarCountChangedHandler;
        RRAdvancedCar.AdvancedCarTearingDown_Event += DEBUG_AdvancedCarCountChangedHandler;

        RRAdvancedCar.AdvancedCarActuating_Event += DEBUG_AdvancedCarCountChangedHandler;
        RRAdvancedCar.AdvancedCarDeactuating_Event += DEBUG_AdvancedCarCountChangedHandler;
        AdvancedCarHealthTracker.AdvancedCarDied_Event += DEBUG_AdvancedCarCountChangedHandler;

        RRGameMode.GameModeFailedAction += DisplayGameOverMessage;
    }

    private void UnregisterEvents()
    {
        RRActor.Initializing_Event -= DEBUG_ActorCountChangedHandler;
        RRActor.TearingDown_Event -= DEBUG_ActorCountChangedHandler;

        RRActor.Actuating_Event -= DEBUG_ActorCountChangedHandler;
        RRActor.Deactuating_Event -= DEBUG_ActorCountChangedHandler;
        ActorHealthTracker.ActorDied_Event -= DEBUG_ActorCountChangedHandler;

        RRAdvancedCar.AdvancedCarInitializing_Event -= DEBUG_AdvancedCarCountChangedHandler;
        RRAdvancedCar.AdvancedCarTearingDown_Event -= DEBUG_AdvancedCarCountChangedHandler;
        RRAdvancedCar.AdvancedCarActuating_Event -= DEBUG_AdvancedCarCountChangedHandler;
        RRAdvancedCar.AdvancedCarDeactuating_Event -= DEBUG_AdvancedCarCountChangedHandler;
        AdvancedCarHealthTracker.AdvancedCarDied_Event -= DEBUG_AdvancedCarCountChangedHandler;

        RRGameMode.GameModeFailedAction -= DisplayGameOverMessage;
    }

    private void DisplayGameOverMessage()
    {
        // Pick one of the random messages
        if ( gameOverSecondaryMessageVariants != null )
        {
            string mess = gameOverSecondaryMessageVariants.Random();
            UI_GameOverSecondaryText.text = I2.Loc.ScriptLocalization.Get( mess );
        }

        UI_GameOverMainText.enabled = true;
        UI_GameOverSecondaryText.enabled = true;
        UI_GameOverMainText.CrossFadeAlpha(1, 1.5f, true);
        UI_GameOverSecondaryText.CrossFadeAlpha(1, 4, true);
    }

    public bool IsHUDRRInitialized { get; private set; }
    public bool RRInitializeHUD(RRPlayer player)
    {
		if(IsHUDRRInitialized)
			return true;

        this.player = player;

        FadeInOrOutMainCanvasGroup( false );

        // If we have a rearview mirror enabled, disable it until our player has it
        ToggleRearviewMirror(SavedDataManager.Settings.rearView);

        float widthScaleBy1920 = Screen.currentResolution.width / 1920f;
        float heightScaleBy1080 = Screen.currentResolution.height / 1080f;

        int textureWidth = Mathf.RoundToInt(640 * widthScaleBy1920);
        int textureHeight = Mathf.RoundToInt(135 * heightScaleBy1080);

        if (!OnlineMultiplayerController.onlineModeOn)
        {
            if (RRGameMode.Current.Players.Count > 2)
            {
                textureWidth = Mathf.RoundToInt(.5f * textureWidth);
                textureHeight = Mathf.RoundToInt(.5f * textureHeight);
            }
        }

        var rearViewMirrorTexture = new RenderTexture(textureWidth, textureHeight, 1);

        // Link the rearview mirror texture to the RawImage on our HUD canvas
        UI_rearviewMirror.texture = rearViewMirrorTexture;

        // Also we need to link the rearview mirror texture to the render texture of the weapon inventory camera (so it knows where to draw its view)
        player.actor.UnchangingElements.rearViewMirrorCamera.targetTexture = rearViewMirrorTexture;

        InstantiateOurWeaponInventoryUIImages();
        initScaleOfWeaponSlotIconImages = UI_weaponSlotToCopy.rectTransform.localScale;
        RefreshPositionsAndScaleOfOurWeaponInventoryUIImages();

        ToggleSpeedRunTimerDisplayActivation(false);

        if (player.riderPrefab.playerProfile == RRRiderAttributes.PlayerProfile.PC_MASTER_RACE)
        {
            pcMasterRace_framerate.enabled = true;
            pcMasterRace_framerate_title.enabled = true;
            pcMasterRace_quality.enabled = true;
            pcMasterRace_quality_title.enabled = true;
            pcMasterRace_resolution.enabled = true;
            pcMasterRace_resolution_title.enabled = true;

            player.actor.ApplyNewSettingsToPCMasterRaceRider(SavedDataManager.Settings.resolution, SavedDataManager.Settings.qualityLevelMacro);
        }
        else
        {
            pcMasterRace_framerate.enabled = false;
            pcMasterRace_framerate_title.enabled = false;
            pcMasterRace_quality.enabled = false;
            pcMasterRace_quality_title.enabled = false;
            pcMasterRace_resolution.enabled = false;
            pcMasterRace_resolution_title.enabled = false;
        }

        IsHUDRRInitialized = true;

        return true;
    }

    public bool RRTeardownHUD()
    {
        if(!IsHUDRRInitialized)
			return true;

        hudAlpha.IsAnimating = false;


        IsHUDRRInitialized = false;
		
        return true;
    }

    public bool IsHUDRRInitializedForScene { get; private set; }
    public bool RRInitializeHUDForScene()
    {
        if ( IsHUDRRInitializedForScene )
        {
            return true;
        }

        DebugMaxActorsAliveAtOnceInScene = 0;
        DebugMaxAdvanceCarsAliveAtOnceInScene = 0;
        Camera cam = player.rrCamera.Camera;
        hudScaler.referenceResolution = new Vector2(StandardHUDReferenceResolution.x / cam.rect.width, StandardHUDReferenceResolution.y / cam.rect.height ); 

        MakeSplitscreenHUDNonStoryAdjustments();

        AdjustHUDCanvasScalerIfThisPlayerIsOnSecondOrThirdMonitor();

        fadeToBlackOnCrash.CrossFadeAlpha( 0, 0, true );
        fadeToBlackOnCrash.enabled = false;

        IsHUDRRInitializedForScene = true;

        return true;
    }

    bool splitScrnrWideAspectRatioAdjustmentsMade;

    private void MakeSplitscreenHUDNonStoryAdjustments()
    {
        if ( splitScrnrWideAspectRatioAdjustmentsMade ) // Only permit this adjustment to the HUD once per scene load, or else we will keep shifting it each time the player is subsequently teleported
        {
            return;
        }

        Camera cam = player.rrCamera.Camera;
        float ratio = cam.pixelWidth / ( float )cam.pixelHeight;

        if ( ratio > 2.5f ) // Only modify the HUD canvas when the resolution is sufficiently splitscreen wide (i.e. the current aspect ratio does not represent a horizontal dimenstion that is less than twice the vertical dimension)
        {
            splitScrnrWideAspectRatioAdjustmentsMade = true;
            // Resize and reposition our rear view mirror to fit higher
            // This is only called when the rrcamera calls RRInitializeHUDForScene() (once per scene)
            rearviewMirrorMaskTransform.localScale = new Vector3( rearviewMirrorMaskTransform.localScale.x, rearviewMirrorMaskTransform.localScale.y * .77f, rearviewMirrorMaskTransform.localScale.z );
            rearviewMirrorOutlineTransform.localScale = new Vector3( rearviewMirrorOutlineTransform.localScale.x, rearviewMirrorOutlineTransform.localScale.y * .77f, rearviewMirrorOutlineTransform.localScale.z );
            rearviewMirrorMaskTransform.localPosition = new Vector3( rearviewMirrorMaskTransform.localPosition.x, rearviewMirrorMaskTransform.localPosition.y + 33, rearviewMirrorMaskTransform.localPosition.z );
            rearviewMirrorOutlineTransform.localPosition = new Vector3( rearviewMirrorOutlineTransform.localPosition.x, rearviewMirrorOutlineTransform.localPosition.y + 33, rearviewMirrorOutlineTransform.localPosition.z );

            // Resize and reposition our HP/Nitro meter etc to fit higher
            RectTransform emptyHpTransform = UI_bossHealthBarEmpty.rectTransform;
            emptyHpTransform.localPosition = new Vector3( emptyHpTransform.localPosition.x, emptyHpTransform.localPosition.y - 30, emptyHpTransform.localPosition.z );

            RectTransform fillHpTransform = UI_bossHealthBarFill.rectTransform;
            fillHpTransform.localPosition = new Vector3( fillHpTransform.localPosition.x, fillHpTransform.localPosition.y - 30, fillHpTransform.localPosition.z );

            RectTransform shieldTransform = UI_shieldBarFill.rectTransform;
            shieldTransform.localPosition = new Vector3( shieldTransform.localPosition.x, shieldTransform.localPosition.y - 30, shieldTransform.localPosition.z );

            RectTransform actorHealthBarNameTransform = UI_bossHealthBarName.rectTransform;
            actorHealthBarNameTransform.localPosition = new Vector3( actorHealthBarNameTransform.localPosition.x, actorHealthBarNameTransform.localPosition.y - 30, actorHealthBarNameTransform.localPosition.z );

            RectTransform actorHealthBarIconTransform = UI_actorHealthBarIcon.rectTransform;
            actorHealthBarIconTransform.localPosition = new Vector3( actorHealthBarIconTransform.localPosition.x, actorHealthBarIconTransform.localPosition.y - 30, actorHealthBarIconTransform.localPosition.z );

            RectTransform healthBarCrossoutTransform = UI_healthBarCrossOut.rectTransform;
            healthBarCrossoutTransform.localPosition = new Vector3( healthBarCrossoutTransform.localPosition.x, healthBarCrossoutTransform.localPosition.y - 30, healthBarCrossoutTransform.localPosition.z );
        }
    }

    public void AdjustHUDCanvasScalerIfThisPlayerIsOnSecondOrThirdMonitor()
    {
        if ( !SavedDataManager.Settings.multipleMonitors )
        {
            return;
        }

        if ( Display.displays.Length < 2 )
        {
            return;
        }

        if ( player.hudCamera.targetDisplay == 0 ) // only want to adjust reference resolution of hud scaler for second and third monitors
        {
            return;
        }

        Display mainMonitor = Display.displays[0]; // The display index is 0-based, so this is actually the first monitor in the game's heirarchy
        Display secondMonitor = Display.displays[1];

        // Necessary to invoke target display method in project demo mode
        MultiMonitorUtility.SetFocusOnWindowForStreaming();

        if ( mainMonitor.renderingHeight == secondMonitor.renderingHeight && mainMonitor.renderingWidth == secondMonitor.renderingWidth )
        {
            Debug.LogWarning( "No need to mess with the HUD scaler of our extra monitor player, since both first and second monitors are rendering at set to same resolution" );
            return;
        }

        float widthMultiplier = Screen.currentResolution.width / ( float )secondMonitor.renderingWidth;
        float heightMultiplier = Screen.currentResolution.height / ( float )secondMonitor.renderingHeight;
        hudScaler.referenceResolution =  new Vector2( Mathf.RoundToInt( StandardHUDReferenceResolution.x * widthMultiplier ), Mathf.RoundToInt( StandardHUDReferenceResolution.y * heightMultiplier ) );

        Debug.LogWarning( "Hud scaler's reference resolution for player " + player.playerIndex + " changed to " + hudScaler.referenceResolution + " in order to properly scale HUD elements on the second monitor" );
    }

    public bool RRTeardownHUDForScene()
    {
        if ( !IsHUDRRInitializedForScene )
		{
			return true;
		} // If this is set, then we have presumably called "DeactuateHUD".  Otherwise, this method wouldn't be called...
        
        IsHUDRRInitializedForScene = false;
		
        return true;
    }

    bool storyHudElementsShiftedDownTheScreen;
    float StoryHudElementVerticalShift = 78;

    void MoveSplitscreenHUDStoryDownOrUpTheScreen( bool moveStoryElementsDownTheScreen )
    {
        if ( moveStoryElementsDownTheScreen == storyHudElementsShiftedDownTheScreen )
        {
            return;
        }
        storyHudElementsShiftedDownTheScreen = moveStoryElementsDownTheScreen;

        Camera cam = player.rrCamera.Camera;
        float ratio = cam.pixelWidth / ( float )cam.pixelHeight;
        if ( ratio > 2.5f ) // Only modify the HUD canvas when the resolution is sufficiently splitscreen wide (i.e. the current aspect ratio does not represent a horizontal dimenstion that is less than twice the vertical dimension)
        {
            // Bring the portrait, subtitle, and name elements down a little bit on the screen, during StoryType_MissionEndingWin/Fail dialogue display (i.e. while the DDS panel is also up), so that the two don't interfere on splitscreen
            float adjustAmount = 0;
            if ( moveStoryElementsDownTheScreen )
            {
                adjustAmount = -StoryHudElementVerticalShift;
            }
            else
            {
                adjustAmount = StoryHudElementVerticalShift;
            }

            RectTransform trans = UI_storySubtitle.rectTransform;
            trans.localPosition = new Vector3( trans.localPosition.x, trans.localPosition.y + adjustAmount, trans.localPosition.z );

            trans = UI_storyCharacterPortraitImage.rectTransform;
            trans.localPosition = new Vector3( trans.localPosition.x, trans.localPosition.y + adjustAmount, trans.localPosition.z );

            trans = UI_storyCharacterName.rectTransform;
            trans.localPosition = new Vector3( trans.localPosition.x, trans.localPosition.y + adjustAmount, trans.localPosition.z );
        }
    }
    public bool IsHUDRRActuated { get; private set; }
    public void RRActuateHUD()
    {
        // Has already been called.
        if ( IsHUDRRActuated )
        {
            return;
        }

        UpdateCashDisplay( true );
        UpdateNitroDisplay( true );
        UpdateHPDisplay( true );

        IsHUDRRActuated = true;
        FadeInOrOutMainCanvasGroup( true, .2f );
    }

    public void RRDeactuateHUD()
    {
        // If this has already been called, then don't do it again off the bat
        if ( !IsHUDRRActuated )
        { 
            return;
        } 

        IsHUDRRActuated = false;

        FadeInOrOutMainCanvasGroup( false, .2f ); // so they are not shown on the main menu

        // Halt any active overflow weapon display coroutine
        if ( currentDisplayOverflowWeaponCoroutine != null )
        {
            MonoBehaviourProxy.HaltCoroutine( currentDisplayOverflowWeaponCoroutine );
            currentDisplayOverflowWeaponCoroutine = null;
        }

        StopAllFadeInOutPopupMessages();
        StopAllBlinkingPopupMessages();
        DisableEnemyHealthBar();
    }

    AnimatedFloat hudAlpha;

    public void FadeInOrOutMainCanvasGroup( bool visible, float duration = 0 )
    {
        visible &= IsHUDRRActuated;

        // Always make this active when it is called (so it's never "inactive in the hierarchy"), otherwise, checking the alpha will never be accurate
        gameObject.SetActive( true );

        if ( hudAlpha == null && mainCanvasGroup != null )
        {
            hudAlpha = new AnimatedFloat( mainCanvasGroup.alpha, alpha =>
            {
                if ( mainCanvasGroup != null )
                {
                    mainCanvasGroup.alpha = alpha;
                }
            } );
        }

        hudAlpha.Duration = duration;
        hudAlpha.Target = visible ? 1 : 0;
    }

    void SetupCritAttackMeterDisplay()
    {
		if(OnlineMultiplayerController.onlineModeOn) return;
        // Make all our crit attack meter elements active so we don't have to enable/disable the game objects themselves, just the UI elements within.
        UI_criticalAttackMeterEmpty.gameObject.SetActive( true );
        UI_criticalAttackMeterFill.gameObject.SetActive( true );
        UI_criticalAttackMeterFull.gameObject.SetActive( true );
        UI_criticalAttackMeterTutorial.gameObject.SetActive( true );

        UI_criticalAttackMeterEmpty.enabled = true;
        UI_criticalAttackMeterFill.enabled = false;
        UI_criticalAttackMeterFull.enabled = false;
        UI_criticalAttackMeterTutorial.enabled = false;
    }

    void ActivateAndDisableJetpackFuelDisplay()
    {
        UI_jumpJetFuelEmpty.gameObject.SetActive( true );
        UI_jumpJetFuelFill.gameObject.SetActive( true );

        UI_jumpJetFuelEmpty.enabled = false;
        UI_jumpJetFuelFill.enabled = false;
    }

    public void UpdateHPDisplay(bool immediate = false)
    {
		immediate |= !gameObject.activeInHierarchy;

        if( immediate )
        {
            if( updateHPDisplayCoroutine != null)
            {
                StopCoroutine(updateHPDisplayCoroutine);
                updateHPDisplayCoroutine = null;
            }

            hpDisplayValue = player.health.CurrentHealth;

            if (OnlineMultiplayerController.onlineModeOn)
            {
                float mult = player.stats.onlineStartingHealth * player.actor.RiderAttributes.onlineClassBonuses.health;
                UI_healthBarFill.fillAmount = hpDisplayValue / mult;
                UI_currentHPText.text = Mathf.CeilToInt(hpDisplayValue).ToString();
            }
            else
            {
                UI_healthBarFill.fillAmount = hpDisplayValue / player.stats.currentMaxHealth;
                UI_currentHPText.text = Mathf.CeilToInt(hpDisplayValue).ToString();
            }
        }
        else if( updateHPDisplayCoroutine == null)
        {
            updateHPDisplayCoroutine = StartCoroutine(UpdateHPDisplayCoroutine());
        }
    }

    float hpDisplayValue;
    Coroutine updateHPDisplayCoroutine;
    const float HealthBarScaleDownTime = .25f;
	
	IEnumerator UpdateHPDisplayCoroutine()
    {
        float startValue = hpDisplayValue;
        float lerpValue = 0;

        do
        {
            yield return null;

            lerpValue += Time.deltaTime / HealthBarScaleDownTime;
            hpDisplayValue = Mathf.Lerp(startValue, player.health.CurrentHealth, lerpValue);

            if (OnlineMultiplayerController.onlineModeOn)
            {
                float mult = player.stats.onlineStartingHealth * player.actor.RiderAttributes.onlineClassBonuses.health;
                UI_healthBarFill.fillAmount = hpDisplayValue / mult;
                UI_currentHPText.text = Mathf.CeilToInt(hpDisplayValue).ToString();
            }
            else
            {
                UI_healthBarFill.fillAmount = hpDisplayValue / player.stats.currentMaxHealth;
                UI_currentHPText.text = Mathf.CeilToInt(hpDisplayValue).ToString();
            }
        }
        while (hpDisplayValue != player.health.CurrentHealth);

        updateHPDisplayCoroutine = null;
    }

    public void UpdateNitroDisplay(bool immediate = false)
    {
        immediate |= !gameObject.activeInHierarchy;
        if (immediate)
        {
            if (updateNitroDisplayCoroutine != null)
            {
                StopCoroutine(updateNitroDisplayCoroutine);
                updateNitroDisplayCoroutine = null;
            }

            nitroDisplayValue = player.stats.CurrentNitro;

            if (OnlineMultiplayerController.onlineModeOn)
            {
                float mult = player.stats.onlineMaxNitro * player.actor.RiderAttributes.onlineClassBonuses.maxNitro;
                UI_nitroBarFill.fillAmount = nitroDisplayValue / mult;
                UI_currentNitroText.text = Mathf.Round(nitroDisplayValue).ToString();
            }
            else
            {
                UI_nitroBarFill.fillAmount = nitroDisplayValue / player.stats.actualMaxNitro;
                UI_currentNitroText.text = Mathf.Round(nitroDisplayValue).ToString();
            }
        }
        else if (updateNitroDisplayCoroutine == null)
        {
            updateNitroDisplayCoroutine = StartCoroutine(UpdateNitroDisplayCoroutine());
        }
    }

    float nitroDisplayValue;
    Coroutine updateNitroDisplayCoroutine;
    const float NitroBarScaleDownTime = 1f;

    IEnumerator UpdateNitroDisplayCoroutine()
    {
        float startValue = nitroDisplayValue;

        float lerpFactor = 0;
        do
        {
            yield return null;
            lerpFactor += Time.deltaTime / NitroBarScaleDownTime;

            if (player.stats.CurrentNitro < nitroDisplayValue)
            {
                UpdateNitroDisplay(true);
                yield break;
            }
            nitroDisplayValue = Mathf.Lerp(startValue, player.stats.CurrentNitro, lerpFactor);

            if (OnlineMultiplayerController.onlineModeOn)
            {
                float mult = player.stats.onlineMaxNitro * player.actor.RiderAttributes.onlineClassBonuses.maxNitro;
                UI_nitroBarFill.fillAmount = nitroDisplayValue / mult;
                UI_currentNitroText.text = Mathf.Round(nitroDisplayValue).ToString();
            }
            else
            {
                UI_nitroBarFill.fillAmount = nitroDisplayValue / player.stats.actualMaxNitro;
                UI_currentNitroText.text = Mathf.Round(nitroDisplayValue).ToString();
            }
        }
        while (nitroDisplayValue != player.stats.CurrentNitro);

        if ( UI_nitroBarFill.fillAmount >= 1 )
        {
            NewBlinkingPopup(UI_nitroMeterTutorial, 7, true );
        }


        updateNitroDisplayCoroutine = null;
    }

    const float FadeToBlackOnCrashDuration = 1.25f;

    public void ToggleFadeToBlackOnCrash( bool toggle )
    {
        if( toggle )
        {
            fadeToBlackOnCrash.enabled = true;
            fadeToBlackOnCrash.CrossFadeAlpha( 1, FadeToBlackOnCrashDuration, false );
        }
        else
        {
            fadeToBlackOnCrash.CrossFadeAlpha( 0, FadeToBlackOnCrashDuration, false );
        }
    }

    public void ToggleFadeToBlackOnLastMission(bool toggle)
    {
        if (toggle)
        {
            fadeToBlackOnLastMission.enabled = true;
            fadeToBlackOnLastMission.CrossFadeAlpha(1, .5f, false);
        }
        else
        {
            fadeToBlackOnLastMission.CrossFadeAlpha(0, .5f, false);
        }
    }

    public void FlashScreen()
    {
        StartCoroutine(FlashScreenCoroutine());
    }

    IEnumerator FlashScreenCoroutine()
    {
        Color flashColor = screenFlashImage.color;
        float startingOpacity = .5f;
        flashColor.a = startingOpacity;
        screenFlashImage.color = flashColor;
        float timeFlashStarted = Time.unscaledTime;
        float flashDuration = .6f;
        while((Time.unscaledTime - timeFlashStarted) < flashDuration)
        {
            flashColor = screenFlashImage.color;
            float newAlpha = startingOpacity - ((Time.unscaledTime - timeFlashStarted) * startingOpacity) / flashDuration;
            flashColor.a = newAlpha;
            screenFlashImage.color = flashColor;
            yield return new WaitForEndOfFrame();
        }

        flashColor = screenFlashImage.color;
        flashColor.a = 0;
        screenFlashImage.color = flashColor;
    }


    public void SetFadeToBlackOnLastMission()
    {
        fadeToBlackOnLastMission.enabled = false;
        fadeToBlackOnLastMission.CrossFadeAlpha(0, 0, false);
    }

    public void UpdateCashDisplay( bool immediate = false )
    {
        immediate |= !gameObject.activeInHierarchy;

        if ( immediate )
        {
            if ( updateCashDisplayCoroutine != null )
            {
                StopCoroutine( updateCashDisplayCoroutine );
                updateCashDisplayCoroutine = null;
            }

            // Must verify that our main HUD canvas is active, because we don't want to do this for our minimap render manager
            if ( HudCanvas != null )
            {
                cashDisplayValue = player.stats.currentMoney;
                UI_currentMoneyText.text = cashDisplayValue.ToString();
            }
        }
        else if ( updateCashDisplayCoroutine == null )
        {
            updateCashDisplayCoroutine = StartCoroutine( UpdateCashDisplayCoroutine() );
        }
    }

    int cashDisplayValue;
    Coroutine updateCashDisplayCoroutine;
    const float CashScaleDownTime = 1.5f;

    IEnumerator UpdateCashDisplayCoroutine()
    {
        int startValue = cashDisplayValue;

        float lerpFactor = 0;
        do
        {
            yield return null;
            lerpFactor += Time.deltaTime / CashScaleDownTime;

            // Must verify that our main HUD canvas is active, because we don't want to do this for our minimap render manager
            if ( HudCanvas != null )
            {
                cashDisplayValue = Mathf.RoundToInt( Mathf.Lerp( startValue, player.stats.currentMoney, lerpFactor ) );
                UI_currentMoneyText.text = cashDisplayValue.ToString();
            }
        } while ( cashDisplayValue != player.stats.currentMoney );

        updateCashDisplayCoroutine = null;
    }

    int critTutorialOccurencesInCurrentPlaythrough = 0;
    const int MaxCritTutorialDisplaysPerPlaythrough = 25;
    public void UpdateCriticalAttackPercentDisplay( float criticalAttackPercent )
    {
        if ( criticalAttackPercent <= 0 )
        {
            UI_criticalAttackMeterFill.enabled = false;
            UI_criticalAttackMeterFull.enabled = false;
            UpdateCritTutorialDisplay();
            critAttackMeterCurrentBlinkState = UIElementBlinkStates.NOT_BLINKING;
        }
        else if ( criticalAttackPercent < 1 )
        {
            UI_criticalAttackMeterFill.enabled = true;
            UI_criticalAttackMeterFill.fillAmount = criticalAttackPercent;
            UI_criticalAttackMeterFull.enabled = false;
            UpdateCritTutorialDisplay();
            critAttackMeterCurrentBlinkState = UIElementBlinkStates.NOT_BLINKING;
        }
        else
        {
            UI_criticalAttackMeterFill.enabled = true;
            UI_criticalAttackMeterFull.enabled = true;
            UI_criticalAttackMeterFill.fillAmount = criticalAttackPercent;
            UpdateCritTutorialDisplay();
            critAttackMeterCurrentBlinkState = UIElementBlinkStates.FADING_IN;
        }
    }

    void UpdateCritTutorialDisplay()
    {
        if ( (player.actor.UnchangingElements.myGeneralCombatScript.CurrentCriticalAttackPoints >= 100 ) && ( player.actor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected is SwingableMeleeWeapon) )
        {
            if ( critTutorialOccurencesInCurrentPlaythrough < MaxCritTutorialDisplaysPerPlaythrough && !UI_criticalAttackMeterTutorial.enabled ) // once they reach 25 displays, stop displaying it altogether for the rest of the playthrough
            {
                critTutorialOccurencesInCurrentPlaythrough++;
                UI_criticalAttackMeterTutorial.enabled = true;
            }
        }
        else
        {
            UI_criticalAttackMeterTutorial.enabled = false;
        }
    }

    enum UIElementBlinkStates
    {
        NOT_BLINKING,
        FADING_IN,
        FADING_OUT
    }

    UIElementBlinkStates critAttackMeterCurrentBlinkState;

    const float CritMeterFullBlinkDuration = .33f;

    float momentOfMostRecentCritAttackMeterBlinkChange = float.MinValue;

    void UpdateFullCritAttackMeterBlink()
    {
        if ( Time.time > momentOfMostRecentCritAttackMeterBlinkChange + CritMeterFullBlinkDuration )
        {
            momentOfMostRecentCritAttackMeterBlinkChange = Time.time;

            if ( critAttackMeterCurrentBlinkState == UIElementBlinkStates.FADING_IN )
            {
                critAttackMeterCurrentBlinkState = UIElementBlinkStates.FADING_OUT;
                UI_criticalAttackMeterFull.CrossFadeAlpha( .1f, CritMeterFullBlinkDuration, true );

                if ( UI_criticalAttackMeterTutorial.enabled )
                {
                    UI_criticalAttackMeterTutorial.CrossFadeAlpha( .3f, CritMeterFullBlinkDuration, true );
                }
            }
            else
            {
                critAttackMeterCurrentBlinkState = UIElementBlinkStates.FADING_IN;
                UI_criticalAttackMeterFull.CrossFadeAlpha( 1, CritMeterFullBlinkDuration, true );

                if ( UI_criticalAttackMeterTutorial.enabled )
                {
                    UI_criticalAttackMeterTutorial.CrossFadeAlpha( 1, CritMeterFullBlinkDuration, true );
                }
            }

        }
    }

    public void DisableWeaponCrossHair()
    {
        UI_crosshair.enabled = false;
    }

    public void ToggleWeaponCrosshair( WeaponBase selectedWeapon )
    {
        if ( selectedWeapon != null )
        {
            PlayerProjectileWeaponCombatController gunScript = selectedWeapon.GetComponent<PlayerProjectileWeaponCombatController>();
            if ( gunScript != null && gunScript.GUICrosshairNormal )
            {
                UI_crosshair.enabled = true;
                UI_crosshair.sprite = gunScript.GUICrosshairNormal;
            }
            else
            {
                UI_crosshair.enabled = false;
            }
        }
    }

    public void ToggleWeaponCrosshairManually( bool turnOn )
    {
        UI_crosshair.enabled = turnOn;
    }

    public void ChangeExistingWeaponCrosshair( Sprite crossHairSprite )
    {
        UI_crosshair.sprite = crossHairSprite;
    }

    public void ToggleJumpJetDisplay( bool toggle )
    {
        UI_jumpJetFuelEmpty.enabled = toggle;
        UI_jumpJetFuelFill.enabled = toggle;
        UI_jumpJetFuelFill.fillAmount = 100;
    }

    public void UpdateJumpJetFuelDisplay( float fillPercentage )
    {
        UI_jumpJetFuelFill.fillAmount = fillPercentage;
    }

    public void ShowKickPlayerVote()
    {
        kickPlayerVotePopup.gameObject.SetActive(true);
        kickPlayerVotePopup.Show();
    }

    public void HideKickPlayerVote()
    {
        kickPlayerVotePopup.Hide();
        kickPlayerVotePopup.gameObject.SetActive(false);
    }

    public void UpdateFinishedRacersNames()
    {
        int counter = 0;
        foreach (KeyValuePair<NetworkInstanceId, RRActor> actorKevPair in OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs)
        {
            MultiplayerActorController actor = actorKevPair.Value.myMultiplayerActorControllerScript;
            if (actor == null) continue;
            if (actor.syncFinishedRace)
            {
                finishedRacers[actor.syncRacePosition].font = DefaultFinisherFont;
                int d = DetermineFontFromString(actor.syncSteamUsername);
                if (d == 1) {
                    finishedRacers[actor.syncRacePosition].font = RussianFonts.Subtitle;
                } else if (d == 2) {
                    finishedRacers[actor.syncRacePosition].font = ChineseFonts.Subtitle;
                } else {
                    finishedRacers[actor.syncRacePosition].font = EnglishFonts.Subtitle;
                }
                finishedRacers[actor.syncRacePosition].enabled = true;
                finishedRacers[actor.syncRacePosition].text = actor.syncSteamUsername;
                finishedRacersNumbers[actor.syncRacePosition].enabled = true;
                

                if(actor.myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
                {
                    finishedRacers[actor.syncRacePosition].color = OnlineMultiplayerController.Instance.blueTeamColor;
                }
                else
                {
                    finishedRacers[actor.syncRacePosition].color = OnlineMultiplayerController.Instance.redTeamColor;
                }
                counter++;
            }
        }

        for (int i = counter; i < finishedRacers.Length; i++)
        {
            finishedRacers[i].enabled = false;
            finishedRacersNumbers[i].enabled = false;
        }
    }

    public int DetermineFontFromString(string target)
    {
        // English = 0
        // Russian = 1
        // Chinese = 2
        // Japanese = 3

        int engCount = 0;
        int japCount = 0;
        int cjkCount = 0;
        int rusCount = 0;
        for (int i = 0; i < target.Length;i++)
        {
            Int32 unicode = (Int32)target[i];
            if ((unicode >= 0x400 && unicode <= 0x4FF) || // rus1
                (unicode >= 0x500 && unicode <= 0x52F) || // rus2
                (unicode >= 0x2DE0 && unicode <= 0x2DFF) || // rus3
                (unicode >= 0xA640 && unicode <= 0xA69F) || // rus4
                (unicode >= 0x1C80 && unicode <= 0x1C8F)) // rus5
            {
                rusCount++;
            }
            else if ((unicode >= 0x4E00 && unicode <= 0x9FFF) || // ch/jap1
                (unicode >= 0x3400 && unicode <= 0x4DBF) || // ch/jap2
                (unicode >= 0x20000 && unicode <= 0x2EBE0) || // ch/jap3
                (unicode >= 0xF900 && unicode <= 0xF921) || // ch/jap4
                (unicode >= 0x2E80 && unicode <= 0x2FDF)) // ch/jap5
            {
                cjkCount++;
            }
            else if ((unicode >= 0x3040 && unicode <= 0x309F) || // jap1
                (unicode >= 0x30A0 && unicode <= 0x30FF) || // jap2
                (unicode >= 0x31F0 && unicode <= 0x31FF) || // jap3
                (unicode >= 0x1B000 && unicode <= 0x1B12F) || // jap4
                (unicode >= 0xFF6F && unicode <= 0xFF9F)) // jap5
            {
                japCount++;
            }
            else
            {
                engCount++;
            }
        }

        int winner = 0;
        int bigest=0;
        bigest = engCount;
        if (rusCount >= bigest)
        {
            bigest = rusCount;
            winner = 1;
        }
        if (cjkCount >= bigest)
        {
            bigest = cjkCount;
            winner = 2;
        }
        if (japCount >= bigest)
        {
            bigest = japCount;
            winner = 3;
        }
        
        return winner;
    }

    public void ModifyEnemyHealthBar( string enemyName, RRGang enemyGang, float enemyCurrentHealthPercentage, float enemyCurrentShieldPercentage, bool isBoss )
    {
		if(OnlineMultiplayerController.onlineModeOn) return;
        momentOfLastEnemyHealthBarModification = Time.time;
        UI_actorHealthBarIcon.enabled = true;

        if ( isBoss )
        {
            UI_actorHealthBarIcon.sprite = healthIconLeader;
        }
        else
        {

            switch ( enemyGang )
            {
                case RRGang.None:
                    UI_actorHealthBarIcon.sprite = null;
                    UI_actorHealthBarIcon.enabled = false;
                    break;
                case RRGang.REAPER:
                    UI_actorHealthBarIcon.sprite = healthIconReaper;
                    break;
                case RRGang.SIGMA:
                    UI_actorHealthBarIcon.sprite = healthIconSigma;
                    break;
                case RRGang.PHANTOM:
                    UI_actorHealthBarIcon.sprite = healthIconPhantom;
                    break;
                case RRGang.JACKAL:
                    UI_actorHealthBarIcon.sprite = healthIconJackal;
                    break;
                default:
                    break;
            }
        }
        
        
        UI_bossHealthBarEmpty.enabled = true;
        UI_bossHealthBarFill.enabled = true;
        UI_bossHealthBarName.enabled = true;

        UI_bossHealthBarFill.fillAmount = enemyCurrentHealthPercentage;
        UI_bossHealthBarName.text = enemyName;
        UI_bossHealthBarFill.CrossFadeAlpha( 1.0f, .5f, false );

        if ( enemyCurrentShieldPercentage > 0 )
        {
            UI_shieldBarFill.enabled = true;
            UI_shieldBarFill.fillAmount = enemyCurrentShieldPercentage;
            UI_shieldBarFill.CrossFadeAlpha( .8f, .5f, false );
        }
        else
        {
            UI_shieldBarFill.enabled = false;
        }

        if ( enemyCurrentHealthPercentage > 0 )
        {
            RemoveBlinkingPopupFromList( UI_bossHealthBarEmpty );
            RemoveBlinkingPopupFromList( UI_bossHealthBarName );
            RemoveBlinkingPopupFromList( UI_actorHealthBarIcon );
            UI_bossHealthBarEmpty.CrossFadeAlpha( 1, .5f, false );
            UI_bossHealthBarName.CrossFadeAlpha( 1, .5f, false );
            UI_actorHealthBarIcon.CrossFadeAlpha( 1, .5f, false );
            UI_healthBarCrossOut.enabled = false;
        }
        else
        {
            NewBlinkingPopup( UI_bossHealthBarEmpty, EnemyHealthBarPersistDuration + 0.1f, true );
            NewBlinkingPopup( UI_bossHealthBarName, EnemyHealthBarPersistDuration + 0.1f, true );
            UI_healthBarCrossOut.CrossFadeAlpha( 1, .5f, false );
            UI_healthBarCrossOut.enabled = true;
            UI_healthBarCrossOut.fillAmount = 0;
            StartCoroutine( FillInHealthBarCrossout() );

            if ( isBoss || enemyGang != RRGang.None )
            {
                NewBlinkingPopup( UI_actorHealthBarIcon, EnemyHealthBarPersistDuration + 0.1f, true );
            }
        }
    }

    IEnumerator FillInHealthBarCrossout()
    {
        while ( UI_healthBarCrossOut.fillAmount < 1 )
        {
            UI_healthBarCrossOut.fillAmount += HealthBarCrossoutFillSpeed * Time.deltaTime;
            yield return null;
        }
    }

    const float EnemyHealthBarPersistDuration = 4f;
    float momentOfLastEnemyHealthBarModification = 0;
    const float HealthBarCrossoutFillSpeed = 4;
    void CheckForHideEnemyHealthMeter()
    {
        if ( UI_bossHealthBarEmpty.enabled )
        {
            if ( Time.time > momentOfLastEnemyHealthBarModification + EnemyHealthBarPersistDuration )
            {
                if ( UI_bossHealthBarEmpty.color.a > 0 )
                {
                    UI_bossHealthBarEmpty.CrossFadeAlpha( 0, .1f, false );
                    UI_bossHealthBarFill.CrossFadeAlpha( 0, .1f, false );
                    UI_bossHealthBarName.CrossFadeAlpha( 0, .1f, false );
                    UI_actorHealthBarIcon.CrossFadeAlpha( 0, .1f, false );
                    UI_healthBarCrossOut.CrossFadeAlpha( 0, .1f, false );

                    if ( UI_shieldBarFill.enabled )
                    {
                        UI_shieldBarFill.CrossFadeAlpha( 0, .1f, false );
                    }
                }
                else
                {
                    UI_bossHealthBarEmpty.enabled = false;
                    UI_bossHealthBarFill.enabled = false;
                    UI_bossHealthBarName.enabled = false;
                    UI_shieldBarFill.enabled = false;
                    UI_actorHealthBarIcon.enabled = false;
                    UI_healthBarCrossOut.enabled = false;
                }
            }
        }
    }

    void DisableEnemyHealthBar()
    {
        momentOfLastEnemyHealthBarModification = 0;
        UI_healthBarCrossOut.enabled = false;
    }

    void InstantiateOurWeaponInventoryUIImages()
    {
        transformWithHeirarchyPositionAboveWeaponsIcons = UI_weaponLevelImageToCopy.transform;
        if (player.inputSource == InputSource.MouseAndKeyboard)
        {
            transformWithHeirarchyPositionBelowWeaponsInventory = UI_weaponInventoryKeyboard.transform;
        }
        else
        {
            transformWithHeirarchyPositionBelowWeaponsInventory = UI_weaponInventoryGamepad.transform;
        }

        UI_weaponSlotZeroWeaponImages = new Image[MaxWeaponsPerInventorySlot];
        UI_weaponSlotOneWeaponImages = new Image[MaxWeaponsPerInventorySlot];
        UI_weaponSlotTwoWeaponImages = new Image[MaxWeaponsPerInventorySlot];
        UI_weaponSlotThreeWeaponImages = new Image[MaxWeaponsPerInventorySlot];

        for ( int i = 0; i < UI_weaponSlotZeroWeaponImages.Length; i++ )
        {
            UI_weaponSlotZeroWeaponImages[i] = InstantiateNewWeaponSlotImage( i );
        }
        for ( int i = 0; i < UI_weaponSlotOneWeaponImages.Length; i++ )
        {
            UI_weaponSlotOneWeaponImages[i] = InstantiateNewWeaponSlotImage( i );
        }
        for ( int i = 0; i < UI_weaponSlotTwoWeaponImages.Length; i++ )
        {
            UI_weaponSlotTwoWeaponImages[i] = InstantiateNewWeaponSlotImage( i );
        }
        for ( int i = 0; i < UI_weaponSlotThreeWeaponImages.Length; i++ )
        {
            UI_weaponSlotThreeWeaponImages[i] = InstantiateNewWeaponSlotImage( i );
        }
        UI_weaponZeroSlotLvl = InstantiateNewWeaponLevelImage();
        UI_weaponOneSlotLvl = InstantiateNewWeaponLevelImage();
        UI_weaponTwoSlotLvl = InstantiateNewWeaponLevelImage();
        UI_weaponThreeSlotLvl = InstantiateNewWeaponLevelImage();
    }

    void RefreshPositionsAndScaleOfOurWeaponInventoryUIImages()
    {
        if ( player.inputSource == InputSource.MouseAndKeyboard )
        {
            for ( int i = 0; i < UI_weaponSlotZeroWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotZeroWeaponImages[i], WeaponPosition_Keyboard_Slot0 + new Vector3( .0f, -20 * i, .0f ), 1 );
            }
            for ( int i = 0; i < UI_weaponSlotOneWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotOneWeaponImages[i], WeaponPosition_Keyboard_Slot1 + new Vector3( .0f, -20 * i, .0f ), 1 );
            }
            for ( int i = 0; i < UI_weaponSlotTwoWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotTwoWeaponImages[i], WeaponPosition_Keyboard_Slot2 + new Vector3( .0f, -20 * i, .0f ), 1 );
            }
            for ( int i = 0; i < UI_weaponSlotThreeWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotThreeWeaponImages[i], WeaponPosition_Keyboard_Slot3 + new Vector3( .0f, -20 * i, .0f ), 1 );
            }
            UI_weaponZeroSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_Keyboard_Slot0 + weaponLevelImageOffset;
            UI_weaponOneSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_Keyboard_Slot1 + weaponLevelImageOffset;
            UI_weaponTwoSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_Keyboard_Slot2 + weaponLevelImageOffset;
            UI_weaponThreeSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_Keyboard_Slot3 + weaponLevelImageOffset;
        }
        else // if we're using a gamepad (DPad)
        {
            for ( int i = 0; i < UI_weaponSlotZeroWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotZeroWeaponImages[i], WeaponPosition_GamePad_Slot0 + new Vector3( -20 * i, .0f, .0f ), 1 - i * .1f );
            }
            for ( int i = 0; i < UI_weaponSlotOneWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotOneWeaponImages[i], WeaponPosition_GamePad_Slot1 + new Vector3( .0f, 20 * i, .0f ), 1 - i * .1f );
            }
            for ( int i = 0; i < UI_weaponSlotTwoWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotTwoWeaponImages[i], WeaponPosition_GamePad_Slot2 + new Vector3( 24 * i, .0f, .0f ), 1 - i * .1f );
            }
            for ( int i = 0; i < UI_weaponSlotThreeWeaponImages.Length; i++ )
            {
                PositionAndScaleWeaponSlotImage( UI_weaponSlotThreeWeaponImages[i], WeaponPosition_GamePad_Slot3 + new Vector3( .0f, -20 * i, .0f ), 1 - i * .1f );
            }
            UI_weaponZeroSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_GamePad_Slot0 + weaponLevelImageOffset;
            UI_weaponOneSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_GamePad_Slot1 + weaponLevelImageOffset;
            UI_weaponTwoSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_GamePad_Slot2 + weaponLevelImageOffset;
            UI_weaponThreeSlotLvl.rectTransform.anchoredPosition3D = WeaponPosition_GamePad_Slot3 + weaponLevelImageOffset;
        }
    }

    void PositionWeaponLevelImage( Image weaponLevelImage, Vector3 weaponLevelAnchoredPosition )
    {
        weaponLevelImage.rectTransform.anchoredPosition3D = weaponLevelAnchoredPosition;
    }

    Image InstantiateNewWeaponSlotImage( int indexInWeaponList )
    {
        Image newWpnImage = Instantiate<Image>( UI_weaponSlotToCopy );
        newWpnImage.gameObject.SetActive( true );
        newWpnImage.enabled = true;
        newWpnImage.rectTransform.SetParent( HudCanvas.transform );
        if ( indexInWeaponList == 0 ) // if this is the lesser weapon in an inventory slot (i.e. the current, selected slot) it should be below the weapon images slots and above the transforms that will represent the actual weapon, such as for UI_weaponZeroSlotLvl, etc
        {
            newWpnImage.transform.SetSiblingIndex( Mathf.Max( UI_weaponInventoryGamepad.transform.GetSiblingIndex(), UI_weaponInventoryKeyboard.transform.GetSiblingIndex() ) + 1 );
        }
        else // they should be below the current weapon image in heirarchy
        {
            newWpnImage.transform.SetSiblingIndex( Mathf.Min( UI_weaponInventoryGamepad.transform.GetSiblingIndex(), UI_weaponInventoryKeyboard.transform.GetSiblingIndex() ) - MaxWeaponsPerInventorySlot - indexInWeaponList );
        }
        return newWpnImage;
    }

    void PositionAndScaleWeaponSlotImage( Image imageToPosition, Vector3 slotAnchoredPosition, float scaleMultiplier )
    {
        imageToPosition.rectTransform.anchoredPosition3D = slotAnchoredPosition;
        imageToPosition.rectTransform.localScale = initScaleOfWeaponSlotIconImages * scaleMultiplier;
    }

    Image InstantiateNewWeaponLevelImage()
    {
        Image numberImage = Instantiate<Image>( UI_weaponLevelImageToCopy );
        numberImage.gameObject.SetActive( true );
        numberImage.enabled = true;
        numberImage.rectTransform.SetParent( HudCanvas.transform );

        numberImage.transform.SetSiblingIndex( transformWithHeirarchyPositionAboveWeaponsIcons.GetSiblingIndex() );


        return numberImage;
    }

    void ActivateAndDisableRearviewMirror()
    {
        UI_rearviewMirror.gameObject.SetActive( true );
        UI_rearviewMirror.enabled = false;
    }

    #region DYNAMIC POSITIONS OF WEAPON LEVEL STARS AND ICONS relative to the screen

    // "default" gamepad position
    readonly Vector3 WeaponPosition_GamePad_Slot0 = new Vector3( -212.9f, 75.1f, .0f );    // primary weapon
    readonly Vector3 WeaponPosition_GamePad_Slot1 = new Vector3( -156.2f, 119.89f, .0f ); // melee weapon
    readonly Vector3 WeaponPosition_GamePad_Slot2 = new Vector3( -97.299f, 82.39f, .0f ); //grappling hook
    readonly Vector3 WeaponPosition_GamePad_Slot3 = new Vector3( -155.5f, 61.60002f, .0f ); //mission weapon

    // "default" keyboard positions
    readonly Vector3 WeaponPosition_Keyboard_Slot0 = new Vector3( -235.3f, 88.104f, .0f );    // primary weapon
    readonly Vector3 WeaponPosition_Keyboard_Slot1 = new Vector3( -179.9f, 88.105f, .0f ); // melee weapon
    readonly Vector3 WeaponPosition_Keyboard_Slot2 = new Vector3( -123.78f, 87.02f, .0f );    // grappling hook
    readonly Vector3 WeaponPosition_Keyboard_Slot3 = new Vector3( -72.8f, 89.1f, .0f );      // mission weapon

    Vector3 initScaleOfWeaponSlotIconImages;

    readonly Vector3 weaponLevelImageOffset = new Vector3( 29.1f, 11.812f, .0f );

    #endregion

    #region Switching primary and secondary weapons
    /// <summary>
    /// Refreshes the weapon inventory display for the currently selected weapon list.
    /// </summary>
    public void UpdateWeaponsInventoryDisplay( int weaponListSelected )
    {
        currentWeaponListSelected = weaponListSelected;

        WeaponSelector wpnSelector = player.actor.UnchangingElements.myWeaponSelectScript;

        if ( player.inputSource == InputSource.MouseAndKeyboard )
        {
            UI_weaponInventoryKeyboard.enabled = true;
            UI_weaponInventoryNumbersOverlayKeyboard.enabled = true;
            UI_weaponInventoryGamepad.enabled = false;
        }
        else
        {
            UI_weaponInventoryKeyboard.enabled = false;
            UI_weaponInventoryNumbersOverlayKeyboard.enabled = false;
            UI_weaponInventoryGamepad.enabled = true;
        }

        UpdateSpritesForWeaponInventoryIcons( UI_weaponSlotZeroWeaponImages, wpnSelector.slotZeroWeaponsList, UI_weaponZeroSlotLvl, 0 );
        UpdateSpritesForWeaponInventoryIcons( UI_weaponSlotOneWeaponImages, wpnSelector.slotOneWeaponsList, UI_weaponOneSlotLvl, 1 );
        UpdateSpritesForWeaponInventoryIcons( UI_weaponSlotTwoWeaponImages, wpnSelector.slotTwoWeaponsList, UI_weaponTwoSlotLvl, 2 );
        UpdateSpritesForWeaponInventoryIcons( UI_weaponSlotThreeWeaponImages, wpnSelector.slotThreeWeaponsList, UI_weaponThreeSlotLvl, 3 );

        UpdateCritTutorialDisplay();


        RefreshPositionsAndScaleOfOurWeaponInventoryUIImages(); // if the currently selected weapon changed, we need to move our images around
    }

    public void MakeWeaponIconBlink( WeaponBase weaponToMakeBlink )
    {
        int index = ( int )weaponToMakeBlink.hudInventoryLocation;

        Image[] iconImagesForOurWeaponList = null;
        switch ( index )
        {
            case 0:
                iconImagesForOurWeaponList = UI_weaponSlotZeroWeaponImages;
                break;
            case 1:
                iconImagesForOurWeaponList = UI_weaponSlotOneWeaponImages;
                break;
            case 2:
                iconImagesForOurWeaponList = UI_weaponSlotTwoWeaponImages;
                break;
            case 3:
                iconImagesForOurWeaponList = UI_weaponSlotThreeWeaponImages;
                break;
            default:
                break;
        }

        for ( int i = 0; i < iconImagesForOurWeaponList.Length; i++ )
        {
            if ( iconImagesForOurWeaponList[i].sprite == weaponToMakeBlink.HUDIconUnselected || iconImagesForOurWeaponList[i].sprite == weaponToMakeBlink.HUDIconSelected )
            {
                NewBlinkingPopup( iconImagesForOurWeaponList[i], 7, false );
            }
        }

    }

    void UpdateSpritesForWeaponInventoryIcons( Image[] iconImagesForOurWeaponList, List<WeaponBase> weaponsForThisList, Image weaponLevelImageForFirstWeaponInSlot, int weaponListIndex )
    {
        for ( int i = 0; i < iconImagesForOurWeaponList.Length; i++ )
        {
            if ( weaponsForThisList.Count < 1 )
            {
                weaponLevelImageForFirstWeaponInSlot.enabled = false;
            }

            if ( i > weaponsForThisList.Count - 1 )
            {
                iconImagesForOurWeaponList[i].enabled = false;
            }
            else
            {
                iconImagesForOurWeaponList[i].enabled = true;
                if ( i == 0 )
                {
                    // This makes it so that only the currently selected primary weapon will have an associated stars 
                    weaponLevelImageForFirstWeaponInSlot.enabled = true;
                    weaponLevelImageForFirstWeaponInSlot.sprite = WeaponLevelSprite( weaponsForThisList[0] );

                    // And we select the corresponding SELECTED icon sprite for the first weapon in the inventory slot IF the slot is currently being viewed by the user
                    if ( weaponListIndex == currentWeaponListSelected )
                    {
                        iconImagesForOurWeaponList[0].sprite = weaponsForThisList[0].HUDIconSelected;
                    }
                    else
                    {
                        iconImagesForOurWeaponList[i].sprite = weaponsForThisList[i].HUDIconUnselected;
                    }
                }
                else
                {
                    // OTHERWISE we just select the NON corresponding UNSELECTED icon sprite for the weapon (since, obviously, the rest of the weapons in the slot are not being highlighted on the HUD)
                    iconImagesForOurWeaponList[i].sprite = weaponsForThisList[i].HUDIconUnselected;
                }
            }
        }
    }

    /// <summary>
    /// Displays our new overflow weapon on our HUD until the new weapon becomes our primary, it's removed, or our overflow weapon is chosen to be replaced.
    /// </summary>
    public void DisplayNewOverflowWeaponMessage( WeaponBase replacementWeapon )
    {
        if ( currentDisplayOverflowWeaponCoroutine != null )
        {
            MonoBehaviourProxy.HaltCoroutine( currentDisplayOverflowWeaponCoroutine );
        }
        currentDisplayOverflowWeaponCoroutine = MonoBehaviourProxy.Execute( DisplayNewOverflowWpnMessageCoroutine( replacementWeapon ) );
    }
    public IEnumerator DisplayNewOverflowWpnMessageCoroutine( WeaponBase replacementWeapon )
    {
        UI_overflowWeapon.enabled = true;
        UI_overflowWeapontext.enabled = true;
        UI_weaponLvlOverflow.enabled = true;
        if ( player.inputSource == InputSource.MouseAndKeyboard )
        {
            UI_overflowWeapontext.text = I2.Loc.ScriptLocalization.HUD.ReplaceWeaponPromptM_K;
        }
        else
        {
            UI_overflowWeapontext.text = I2.Loc.ScriptLocalization.HUD.ReplaceWeaponPromptCtlr;
        }
        UI_overflowWeapon.sprite = replacementWeapon.HUDIconSelected;
        UI_weaponLvlOverflow.sprite = WeaponLevelSprite( replacementWeapon );
        if ( OnlineMultiplayerController.onlineModeOn )
            UI_weaponLvlOverflow.enabled = false;

        while ( true )
        {
            UI_overflowWeapon.CrossFadeAlpha( 1, .2925f, true );
            UI_overflowWeapontext.CrossFadeAlpha( 1, .2925f, true );
            UI_weaponLvlOverflow.CrossFadeAlpha( 1, .2925f, true );
            yield return new WaitForSeconds( TimeBetweenOverflowWeaponBlinks );
            UI_overflowWeapon.CrossFadeAlpha( .25f, TimeBetweenOverflowWeaponBlinks, true );
            UI_overflowWeapontext.CrossFadeAlpha( .25f, TimeBetweenOverflowWeaponBlinks, true );
            UI_weaponLvlOverflow.CrossFadeAlpha( .25f, TimeBetweenOverflowWeaponBlinks, true );
            yield return new WaitForSeconds( TimeBetweenOverflowWeaponBlinks );
        }
    }

    public void StopDisplayingOverflowWeapon()
    {
        UI_overflowWeapon.enabled = false;
        UI_overflowWeapontext.enabled = false;
        UI_weaponLvlOverflow.enabled = false;
        if ( currentDisplayOverflowWeaponCoroutine != null )
        {
            MonoBehaviourProxy.HaltCoroutine( currentDisplayOverflowWeaponCoroutine );
            currentDisplayOverflowWeaponCoroutine = null;
        }
    }
    const float TimeBetweenOverflowWeaponBlinks = .45f;

    Coroutine currentDisplayOverflowWeaponCoroutine;

    int currentWeaponListSelected = -1;
    #endregion
    #region Normal weapons ammo

    /// <summary>
    /// Hides the ammo display for the weapon
    /// </summary>
    public void HideAmmoDisplay()
    {
        UI_ammo_Icon.enabled = false;
        UI_ammo_Amount.enabled = false;
    }

    /// <summary>
    /// Shows the ammo icon for the current weapon
    /// </summary>
    public void ChangeAmmoIcon( Sprite ammoIconForCurrentWeapon )
    {
        UI_ammo_Icon.enabled = true;

        UI_ammo_Icon.sprite = ammoIconForCurrentWeapon;
    }

    public void UpdateAmmoAmount( string ammoAmount )
    {
        UI_ammo_Amount.enabled = true;
        UI_ammo_Amount.text = ammoAmount;
    }
    #endregion
    #region Rearview mirror-related

    public void ToggleRearviewMirror( bool toggle )
    {
        if ( player != null )
        {
            player.actor.UnchangingElements.rearViewMirrorCamera.gameObject.SetActive( toggle );
        }
        UI_rearviewMirror.enabled = toggle;
        rearviewMirrorOutlineTransform.gameObject.SetActive( toggle );
    }
    #endregion
    Sprite WeaponLevelSprite( WeaponBase weapon )
    {
        if ( weapon.weaponLevelInGroup < weaponLevelSprites.Length )
        {
            return weaponLevelSprites[weapon.weaponLevelInGroup];
        }

        return weaponLevelSprites[2];
    }

    void ActivateAndDisableDialogueSubtitleAndPortrait()
    {
        UI_storySubtitle.gameObject.SetActive( true );
        UI_storyCharacterPortraitAnimator.gameObject.SetActive( true );
        UI_storyCharacterName.gameObject.SetActive( true );
        UI_storyCharacterPortraitImage.gameObject.SetActive( true );

        UI_storyCharacterPortraitImage.enabled = false;
        UI_storySubtitle.enabled = false;
        UI_storyCharacterPortraitAnimator.enabled = false;
        UI_storyCharacterName.enabled = false;
    }

    public void ShowDialogueSubtitle( string subtitleText, StorySegment.DialogueSetType dialogueType )
    {
        if ( RRDebug.DisableHUDElements )
        {
            return;
        }

        // For StoryType_MissionEnding Win/Fail types, only allow player 1 to have his HUD subtitle element activated.
        if ( dialogueType == StorySegment.DialogueSetType.MissionEndingFail || dialogueType == StorySegment.DialogueSetType.MissionEndingWin )
        {
            if ( player.playerIndex != 0 )
            {
                return;
            }
        }

        UI_storySubtitle.enabled = true;
        UI_storySubtitle.text = subtitleText;
    }

    public void ShowCharacterPortrait( AnimatorOverrideController hudPortraitAnimatorOverrideController, string characterNameText, StorySegment.DialogueSetType dialogueType )
    { 
        if ( RRDebug.DisableHUDElements )
        {
            return;
        }

        if ( dialogueType == StorySegment.DialogueSetType.MissionEndingFail || dialogueType == StorySegment.DialogueSetType.MissionEndingWin )
        {
            if ( player.playerIndex != 0 )
            {
                return;
            }

            MoveSplitscreenHUDStoryDownOrUpTheScreen( false ); // Moves the story elements back up the screen, if they haven't already been moved back up
        }
        else
        {
            MoveSplitscreenHUDStoryDownOrUpTheScreen( true ); // Moves the story elements back down the screen, if they haven't already been moved back down
        }

        UI_storyCharacterPortraitAnimator.ResetTrigger( "ReverseGlitch" );
        UI_storyCharacterPortraitAnimator.ResetTrigger( "Glitch" );
        UI_storyCharacterPortraitAnimator.SetTrigger( "Glitch" );
        UI_storyCharacterPortraitAnimator.runtimeAnimatorController = hudPortraitAnimatorOverrideController;
        UI_storyCharacterPortraitImage.enabled = true;
        UI_storyCharacterPortraitAnimator.enabled = true;
        UI_storyCharacterName.enabled = true;
        UI_storyCharacterName.text = characterNameText;
    }

    public void HideDialogueSubtitleAndPortrait(bool instantHide = false)
    {
        if(UI_storySubtitle.enabled)
        {
            UI_storySubtitle.enabled = false;
            UI_storyCharacterPortraitAnimator.ResetTrigger("Glitch");
            UI_storyCharacterPortraitAnimator.SetTrigger("ReverseGlitch");
            AnimatorStateInfo animatorStateInfo = UI_storyCharacterPortraitAnimator.GetCurrentAnimatorStateInfo(0);
            float playBackTime;
            if (instantHide)
            {
                playBackTime = 0;
            }
            else
            {
                playBackTime = animatorStateInfo.normalizedTime % 1;
            }
            StartCoroutine(HideDialogueSubtitleAndPortraitCoroutine(playBackTime));
        }
    }

    public IEnumerator HideDialogueSubtitleAndPortraitCoroutine(float playbackTime)
    {
        Debug.Log("Disabling subtitles and portrait!");
        yield return RRUtility.WaitForRealSeconds(playbackTime);
        UI_storyCharacterPortraitAnimator.enabled = false;
        UI_storyCharacterName.enabled = false;
        UI_storyCharacterPortraitImage.enabled = false;

        UI_storyCharacterPortraitAnimator.ResetTrigger("ReverseGlitch");
        UI_storyCharacterPortraitAnimator.ResetTrigger("Glitch");
        yield break;
    }


    #region Blinking popup messages during missions
    List<BlinkingPopup> currentBlinkingPopups;
    List<FadeInOutPopup> currentFadeInOutPopups;

    void ActivateAndDisableAllPopupMessages()
    {
        // Whenever a new popup message wants to show up, it will be added to this list and set to show up,
        // then at the end time set for that message to show, it will be disabled and removed from this list.
        currentBlinkingPopups = new List<BlinkingPopup>();
        currentFadeInOutPopups = new List<FadeInOutPopup>();

        // Make all our blinking popup message game objects active first, so I don't have to enable/disable the gameobjects, just the message/images
        // on them to make them "active"/"inactive".
        UI_gotAKillMessage.gameObject.SetActive( true );
        UI_gotAKillBonusMessage.gameObject.SetActive( true );
        UI_weaponAcquiredMessage.gameObject.SetActive( true );
        UI_weaponAcquired.gameObject.SetActive( true );
        UI_tutorialBlinkingPopupImage.gameObject.SetActive( true );
        UI_tutorialBlinkingPopupText.gameObject.SetActive( true );
        UI_takedown_escapezoneBlinkingPopupText.gameObject.SetActive( true );
        UI_takedown_targetKilledBlinkingPopupText.gameObject.SetActive( true );

        UI_bossHealthBarEmpty.gameObject.SetActive( true );
        UI_bossHealthBarFill.gameObject.SetActive( true );
        UI_bossHealthBarName.gameObject.SetActive( true );
        UI_actorHealthBarIcon.gameObject.SetActive( true );
        UI_shieldBarFill.gameObject.SetActive( true );

        UI_QRSplitBannerImage.gameObject.SetActive( true );
        UI_QRSplitFinishText.gameObject.SetActive( true );
        UI_QRSplitPlaceText.gameObject.SetActive( true );

        // Next, disable all our blinking popup messages initially.
        UI_gotAKillMessage.enabled = false;
        UI_gotAKillBonusMessage.enabled = false;
        UI_weaponAcquiredMessage.enabled = false;
        UI_weaponAcquired.enabled = false;
        UI_tutorialBlinkingPopupImage.enabled = false;
        UI_tutorialBlinkingPopupText.enabled = false;
        UI_takedown_targetKilledBlinkingPopupText.enabled = false;
        UI_takedown_escapezoneBlinkingPopupText.enabled = false;

        UI_bossHealthBarEmpty.enabled = false;
        UI_bossHealthBarFill.enabled = false;
        UI_bossHealthBarName.enabled = false;
        UI_healthBarCrossOut.enabled = false;
        UI_actorHealthBarIcon.enabled = false;
        UI_shieldBarFill.enabled = false;

        UI_QRSplitBannerImage.enabled = false;
        UI_QRSplitFinishText.enabled = false;
        UI_QRSplitPlaceText.enabled = false;
    }

    /// <summary>
    /// Turns on one of our blinking popup messages.
    /// </summary>
    public void NewBlinkingPopup( Graphic UIelement, float totalDuration, bool disablePopupAtEndOfDuration = true )
    {
        RemoveBlinkingPopupFromList( UIelement );
        UIelement.enabled = true;
        UIelement.CrossFadeAlpha( 1f, 0, true );

        BlinkingPopup newPopup = new BlinkingPopup();
        newPopup.uiElement = UIelement;
        newPopup.popupDuration = totalDuration;
        newPopup.startMoment = Time.time;
        newPopup.blinkingPopupState = BlinkingPopupStates.BLINKED_ON;
        newPopup.disableAtEndOfDuration = disablePopupAtEndOfDuration;

        currentBlinkingPopups.Add( newPopup );
    }

    void RemoveBlinkingPopupFromList( Graphic UIelement )
    {
        // Verify that this UI element isn't in there already...
        for ( int i = 0; i < currentBlinkingPopups.Count; i++ )
        {
            if ( currentBlinkingPopups[i].uiElement == UIelement )
            {
                currentBlinkingPopups.RemoveAt( i );
                break;
            }
        }

    }

    void NewFadeInOutPopup( Graphic UIelement, float totalDuration )
    {
        // Verify that this UI element isn't in there already...
        for ( int i = 0; i < currentFadeInOutPopups.Count; i++ )
        {
            if ( currentFadeInOutPopups[i].uiElement == UIelement )
            {
                currentFadeInOutPopups.RemoveAt( i );
                break;
            }
        }
        UIelement.enabled = true;
        UIelement.CrossFadeAlpha( 0f, 0, true );
        UIelement.CrossFadeAlpha( 1f, .5f, true );

        FadeInOutPopup newPopup = new FadeInOutPopup();
        newPopup.uiElement = UIelement;
        newPopup.popupDuration = totalDuration;
        newPopup.startMoment = Time.time;
        newPopup.fadeInOutPopupState = FadeInOutPopupStates.FADING_IN;

        currentFadeInOutPopups.Add( newPopup );
    }


    public void DisplayNewTutorialBlinkingPopup( Sprite tutorialPopupImage )
    {
        UI_tutorialBlinkingPopupImage.sprite = tutorialPopupImage;
        NewBlinkingPopup( UI_tutorialBlinkingPopupImage, 3.5f, true );
    }

    public void DisplayNewTutorialBlinkingPopup( string tutorialPopupText )
    {
        UI_tutorialBlinkingPopupText.text = tutorialPopupText;
        NewBlinkingPopup( UI_tutorialBlinkingPopupText, 3.5f, true );
    }

    public void DisplayNewCarRainHallucinogenicMessage( string missionPopupText )
    {
        UI_generalMissionBlinkingLabel.text = missionPopupText;
        NewBlinkingPopup( UI_generalMissionBlinkingLabel, 4, true );
    }

    public void DisplayNewTakedownEnemyEscapedPopup()
    {
        NewBlinkingPopup( UI_takedown_escapezoneBlinkingPopupText, 2 );
    }

    public void DisplayNewTakedownEnemyKilledPopup()
    {
        NewBlinkingPopup( UI_takedown_targetKilledBlinkingPopupText, 2 );
    }

    public void DisplayMissionObjective( string missionObjective )
    {
        UI_missionObjective.text = missionObjective;
        NewFadeInOutPopup( UI_missionObjective, 3 );
    }

    public void DisplayTooFarFromTrackMessage()
    {
        UI_tooFarFromTrack.text = tooFarFromTrackText.Value;
        NewFadeInOutPopup(UI_tooFarFromTrack, 3);
    }

    public void DisplayPressButtonToGetBackOnTrackMesssage()
    {
        UI_tooFarFromTrack.text = putBackOnTrackText.Value;
        NewFadeInOutPopup( UI_tooFarFromTrack, 3 );
    }

    public void DisplayQRSplitFinishBanner( int finishPosition )
    {
        UI_QRSplitPlaceText.text = LocalizationUtility.GetOrdinal( finishPosition + 1 );
        NewFadeInOutPopup( UI_QRSplitPlaceText, 3 );
        NewFadeInOutPopup( UI_QRSplitBannerImage, 3 );
        NewFadeInOutPopup( UI_QRSplitFinishText, 3 );
    }

    public void DisplayNewGotAKillBonusMessage( string message )
    {
        UI_gotAKillBonusMessage.text = message;
        NewBlinkingPopup( UI_gotAKillBonusMessage, 2.25f, true );
    }

    public void DisplayNewGotWeaponAcquiredMessage( Sprite weaponIcon )
    {
        UI_weaponAcquired.sprite = weaponIcon;
        NewBlinkingPopup( UI_weaponAcquired, 10, true );
        NewBlinkingPopup( UI_weaponAcquiredMessage, 10, true );
    }

    const float BlinkingPopupBlinkTime = .35f;
    const float PopupFadeInTime = .5f; // the time for the 'fadeInOutPopup' to fade in
    const float PopupFadeOutTime = .5f; // the time for the 'fadeInOutPopup' to fade out
    void UpdateBlinkingPopupMessages()
    {
        for ( int i = 0; i < currentBlinkingPopups.Count; i++ )
        {
            BlinkingPopup currentPopup = currentBlinkingPopups[i];
            float timePassed = Time.time - currentPopup.startMoment;

            switch ( currentPopup.blinkingPopupState )
            {
                case BlinkingPopupStates.BLINKED_ON:
                {
                    if ( ( Mathf.Round( timePassed / BlinkingPopupBlinkTime ) % 2 ) != 0 )
                    {
                        currentPopup.blinkingPopupState = BlinkingPopupStates.BLINKED_OFF;
                        currentPopup.uiElement.CrossFadeAlpha( 1, 0, true );
                    }
                    break;
                }
                case BlinkingPopupStates.BLINKED_OFF:
                {
                    if ( ( Mathf.Round( timePassed / BlinkingPopupBlinkTime ) % 2 ) == 0 )
                    {
                        currentPopup.blinkingPopupState = BlinkingPopupStates.BLINKED_ON;
                        currentPopup.uiElement.CrossFadeAlpha( .30f, 0, true );
                    }
                    break;
                }
            }

            // If enough time has passed, disable this message, set it to DISABLED, then remove it from the list of blinking popup messages.
            if ( timePassed >= currentPopup.popupDuration )
            {
                currentPopup.blinkingPopupState = BlinkingPopupStates.DISABLED;
                if ( currentPopup.disableAtEndOfDuration )
                {
                    currentPopup.uiElement.enabled = false;
                }
                else
                {
                    currentPopup.uiElement.CrossFadeAlpha( 1, 0, true );
                }
                currentBlinkingPopups.RemoveAt( i );
                i--; // Because we just removed right here, decrement i or we will keep going and skip an element
            }
        }
    }

    void UpdateFadeInOutPopupMessages()
    {
        for ( int i = 0; i < currentFadeInOutPopups.Count; i++ )
        {
            FadeInOutPopup currentPopup = currentFadeInOutPopups[i];
            switch ( currentPopup.fadeInOutPopupState )
            {
                case FadeInOutPopupStates.FADING_IN:
                {
                    if ( Time.time > currentPopup.startMoment + PopupFadeInTime )
                    {
                        currentPopup.fadeInOutPopupState = FadeInOutPopupStates.DISPLAYING;
                    }
                    break;
                }
                case FadeInOutPopupStates.DISPLAYING:
                {
                    // Once it's time to fade out...
                    if ( Time.time > currentPopup.startMoment + ( currentPopup.popupDuration - PopupFadeOutTime ) )
                    {
                        currentPopup.fadeInOutPopupState = FadeInOutPopupStates.FADING_OUT;
                        currentPopup.uiElement.CrossFadeAlpha( 0, PopupFadeOutTime, true );
                    }
                    break;
                }
                case FadeInOutPopupStates.FADING_OUT:
                {
                    if ( Time.time > currentPopup.startMoment + currentPopup.popupDuration )
                    {
                        currentPopup.uiElement.enabled = false;
                        currentPopup.fadeInOutPopupState = FadeInOutPopupStates.DISABLED;
                        currentFadeInOutPopups.RemoveAt( i );
                        i--; // Because we just removed right here, decrement i or we will keep going and skip an element
                    }
                    break;
                }
            }
        }
    }

    void StopAllFadeInOutPopupMessages()
    {
        for ( int i = 0; i < currentFadeInOutPopups.Count; i--, i++ )
        {
            currentFadeInOutPopups[i].uiElement.enabled = false;
            currentFadeInOutPopups[i].fadeInOutPopupState = FadeInOutPopupStates.DISABLED;
            currentFadeInOutPopups.RemoveAt( i );
        }
    }

    void StopAllBlinkingPopupMessages()
    {
        for ( int i = 0; i < currentBlinkingPopups.Count; i--, i++ )
        {
            currentBlinkingPopups[i].uiElement.enabled = false;
            currentBlinkingPopups[i].blinkingPopupState = BlinkingPopupStates.DISABLED;
            currentBlinkingPopups.RemoveAt( i );
        }
    }
    #endregion
    #region Mission Progress Bar-related methods

    List<Image> UI_EnemyIconsForProgressBar = new List<Image>();

    public void DestroyExistingEnemyIconsOnProgressBarAndClearList()
    {
        for ( int i = 0; i < UI_EnemyIconsForProgressBar.Count; i++ )
        {
            Destroy( UI_EnemyIconsForProgressBar[i].gameObject );
        }
        UI_EnemyIconsForProgressBar.Clear();
    }

    public void DisplayMissionProgressBar()
    {
        UI_MissionProgressBar.enabled = true;
    }

    public void DisplayPlayerMarkerOnProgressBar()
    {
        UI_PlayerIconOnMissionProgressBar.enabled = true;
    }

    public void CreateNewEnemyIconForProgressBar( RRParticipant participantToAdd )
    {
        Image newEnemyIcon = Instantiate<Image>( UI_EnemyIconOnMissionProgressBarPrefab );
        newEnemyIcon.gameObject.SetActive( true );
        newEnemyIcon.enabled = true;
        Transform newEnemyIconTransform = newEnemyIcon.transform;
        newEnemyIconTransform.SetParent( HudCanvas.transform );
        newEnemyIconTransform.localScale = UI_EnemyIconOnMissionProgressBarPrefab.transform.localScale;
        newEnemyIconTransform.localPosition = UI_EnemyIconOnMissionProgressBarPrefab.transform.localPosition;
        newEnemyIconTransform.localRotation = Quaternion.identity;
        newEnemyIcon.rectTransform.anchoredPosition = UI_EnemyIconOnMissionProgressBarPrefab.rectTransform.anchoredPosition;
        newEnemyIcon.sprite = participantToAdd.progressBarIconAlive;
        if ( this.player.actor == participantToAdd as RRActor )
        {
            newEnemyIcon.color = Color.clear;
        }


        UI_EnemyIconsForProgressBar.Add( newEnemyIcon );

        MakePlayerProgressIconToppmostInHUDHeirarchy();

        fadeToBlackOnLastMission.transform.parent.transform.SetAsLastSibling();

        newEnemyIcon.GetComponent<DEBUGHudEnemyIconActorReference>().associatedRRParticipant = participantToAdd;
    }

    public void CreateNewMultiplayerEnemyIconForProgressBar( RRParticipant participantToAdd )
    {
        Image newEnemyIcon;
        if( OnlineMultiplayerController.Instance.teamsAreOn)
        {
            if (participantToAdd.AssociatedPlayer.actor.myMultiplayerActorControllerScript.myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
            {
                if(OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
                {
                    newEnemyIcon = Instantiate<Image>(blueTeamAllyPrefab);
                }
                else
                {
                    newEnemyIcon = Instantiate<Image>(blueTeamEnemyPrefab);
                }
            }
            else
            {
                if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam == OnlineMultiplayerController.MultiplayerTeam.RED_TEAM)
                {
                    newEnemyIcon = Instantiate<Image>(redTeamAllyPrefab);
                }
                else
                {
                    newEnemyIcon = Instantiate<Image>(redTeamEnemyPrefab);
                }
            }
        }
        else
        {
           newEnemyIcon = Instantiate<Image>( UI_EnemyIconOnMissionProgressBarPrefab );
        }

        newEnemyIcon.gameObject.SetActive( true );
        newEnemyIcon.enabled = true;
        Transform newEnemyIconTransform = newEnemyIcon.transform;
        newEnemyIconTransform.SetParent( HudCanvas.transform );
        if (OnlineMultiplayerController.Instance.teamsAreOn)
        {
            if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam == participantToAdd.AssociatedPlayer.actor.myMultiplayerActorControllerScript.myTeam)
            {
                newEnemyIconTransform.localScale = redTeamAllyPrefab.transform.localScale;
                newEnemyIconTransform.localPosition = redTeamAllyPrefab.transform.localPosition;
            }
            else
            {
                newEnemyIconTransform.localScale = redTeamEnemyPrefab.transform.localScale;
                newEnemyIconTransform.localPosition = redTeamEnemyPrefab.transform.localPosition;
            }
        }
        else
        {
            newEnemyIconTransform.localScale = UI_EnemyIconOnMissionProgressBarPrefab.transform.localScale;
            newEnemyIconTransform.localPosition = UI_EnemyIconOnMissionProgressBarPrefab.transform.localPosition;
        }
        

        int indexOfCurrentClosestRoadNode = 0;

        indexOfCurrentClosestRoadNode = participantToAdd.AssociatedPlayer.actor.myMultiplayerActorControllerScript.syncCurrentNode;


        float anchoredXPositionOfProgressBarIcon = (indexOfCurrentClosestRoadNode - OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar) / (float)OnlineMultiplayerController.Instance.numberOfRoadNodesInProgressBar;
        float newNormalizedAnchoredXPosition = OnlineMultiplayerController.Instance.progressBarLeftEdge + (OnlineMultiplayerController.Instance.progressBarWidth * Mathf.Clamp01(anchoredXPositionOfProgressBarIcon));
        newEnemyIcon.rectTransform.anchoredPosition = new Vector2(newNormalizedAnchoredXPosition, newEnemyIcon.rectTransform.anchoredPosition.y);
        if (player.actor == participantToAdd as RRActor)
        {
            newEnemyIcon.color = Color.clear;
        }


        UI_EnemyIconsForProgressBar.Add(newEnemyIcon);

        MakePlayerProgressIconToppmostInHUDHeirarchy();

        newEnemyIcon.GetComponent<DEBUGHudEnemyIconActorReference>().associatedRRParticipant = participantToAdd;
    }

    void MakePlayerProgressIconToppmostInHUDHeirarchy()
    {
        UI_PlayerIconOnMissionProgressBar.transform.SetAsLastSibling();
    }

    public void UpdateEnemyIconForProgressBar( int enemyIndex, Sprite enemySprite, float newXAnchoredPosition, RRActor enemy )
    {
        if ( UI_EnemyIconsForProgressBar.Count > enemyIndex && UI_EnemyIconsForProgressBar[enemyIndex] )
        {
            Vector2 iconCurrentAnchoredPos = UI_EnemyIconsForProgressBar[enemyIndex].rectTransform.anchoredPosition;
            float lerpedXPos = Mathf.Lerp( iconCurrentAnchoredPos.x, newXAnchoredPosition, MissionProgressBarMovementLerp * Time.deltaTime );

            UI_EnemyIconsForProgressBar[enemyIndex].rectTransform.anchoredPosition = new Vector2( lerpedXPos, iconCurrentAnchoredPos.y );
        if ( !OnlineMultiplayerController.onlineModeOn )
            UI_EnemyIconsForProgressBar[enemyIndex].sprite = enemySprite;
        }
        else
        {
            PDLogger.LogWarning( enemy, "Attempting to update an enemy icon for our progress bar but there's no icon that corresponds with that enemy's index" );
        }
    }

    public void UpdatePlayerMarkerOnProgressBar( float newXAnchoredPosition )
    {
        if(UI_PlayerIconOnMissionProgressBar == null)
        {
            return;
        }
        Vector2 iconCurrentAnchoredPos = UI_PlayerIconOnMissionProgressBar.rectTransform.anchoredPosition;
        float lerpedXPos = Mathf.Lerp( iconCurrentAnchoredPos.x, newXAnchoredPosition, MissionProgressBarMovementLerp * Time.deltaTime );
        UI_PlayerIconOnMissionProgressBar.rectTransform.anchoredPosition = new Vector2( lerpedXPos, iconCurrentAnchoredPos.y );
    }

    public void ForceSetPlayerMarkerOnProgressBar( float newXAnchoredPosition )
    {
        if ( UI_PlayerIconOnMissionProgressBar == null )
        {
            return;
        }
        Vector2 iconCurrentAnchoredPos = UI_PlayerIconOnMissionProgressBar.rectTransform.anchoredPosition;
        UI_PlayerIconOnMissionProgressBar.rectTransform.anchoredPosition = new Vector2( newXAnchoredPosition, iconCurrentAnchoredPos.y );
    }

    public void RemoveRaceParticipantFromProgressBarOnClientDisconnect(int indexOfDroppedClient)
    {

        if (UI_EnemyIconsForProgressBar.Count > indexOfDroppedClient && UI_EnemyIconsForProgressBar[indexOfDroppedClient] != null)
        {
            Destroy(UI_EnemyIconsForProgressBar[indexOfDroppedClient].gameObject);
            UI_EnemyIconsForProgressBar.RemoveAt(indexOfDroppedClient);
        
        }
    }

    const float MissionProgressBarMovementLerp = 2;

    #endregion
    #region Mission-specific HUD elements

    void ActivateAllMissionSpecificHUDelements()
    {
        // Make all our mission specific HUD game objects active first, so I don't have to enable/disable the game objects, just the UI parts
        UI_racePlace.gameObject.SetActive( true );
        UI_MissionTimer.gameObject.SetActive( true );
        UI_MissionTimer_AlmostOut.gameObject.SetActive( true );
        UI_Takedown_KillsToWinText.gameObject.SetActive( true );
        UI_KillsToWinNumber.gameObject.SetActive( true );
        UI_Takedown_EscapedText.gameObject.SetActive( true );
        UI_MissionProgressBar.gameObject.SetActive( true );
        UI_PlayerIconOnMissionProgressBar.gameObject.SetActive( true );
        UI_EnemyIconOnMissionProgressBarPrefab.gameObject.SetActive( true );
        UI_missionObjective.gameObject.SetActive( true );
        UI_tooFarFromTrack.gameObject.SetActive( true );
        UI_generalMissionBlinkingLabel.gameObject.SetActive( true );
    }

    public void DisableAllMissionSpecificHUDelements()
    {
        // Disable all our race and takedown mission specific HUD elements (race position image, mission timer, takedown kills to win/remaining enemies).
        UI_racePlace.enabled = false;
        UI_MissionTimer.enabled = false;
        UI_MissionTimer_AlmostOut.enabled = false;
        UI_Takedown_KillsToWinText.enabled = false;
        UI_Takedown_EscapedText.enabled = false;
        UI_KillsToWinNumber.enabled = false;
        UI_MissionProgressBar.enabled = false;
        UI_PlayerIconOnMissionProgressBar.enabled = false;
        UI_EnemyIconOnMissionProgressBarPrefab.enabled = false;
        UI_missionObjective.enabled = false;
        UI_tooFarFromTrack.enabled = false;
        UI_generalMissionBlinkingLabel.enabled = false;
        UI_Meters_To_Finish.enabled = false;
        UI_FinishLineFlag.enabled = false;
    }

    public void UpdateRacePositionDisplay( int racePosition )
    {
        UI_racePlace.enabled = true;

        if ( racePosition < racePlaceImages.Length )
        {
            UI_racePlace.sprite = racePlaceImages[racePosition];
        }
        else
        {
            PDLogger.LogError( this, "HUD does not have enough race position textures. Why isn't this being done with text? Position (zero-based): " + racePosition );
            UI_racePlace.sprite = null;
        }
    }

    public void UpdateMetersToFinishLine( int metersToFinishLine )
    {
        UI_FinishLineFlag.enabled = true;
        UI_Meters_To_Finish.enabled = true;
        UI_Meters_To_Finish.text = metersToFinishLine.ToString() + "m";
    }

    public void UpdateTakeDownKillsToWinDisplay( int killsToWin )
    {
        UI_Takedown_KillsToWinText.enabled = true;
        UI_KillsToWinNumber.enabled = true;

        if ( killsToWin >= 0 && killsToWin < enemiesRemainingImages.Length )
        {
            UI_KillsToWinNumber.sprite = enemiesRemainingImages[killsToWin];
        }
    }

    public void UpdateTakeDownEnemiesEscapedDisplay( int enemiesEscapedSoFar, int escapesToFail )
    {
        UI_Takedown_EscapedText.enabled = true;

        string escaped = string.Empty;
        string remaining = string.Empty;
        for ( int i = 0; i < enemiesEscapedSoFar; i++ )
        {
            escaped += "X ";
        }
        for ( int i = 0; i < escapesToFail - enemiesEscapedSoFar; i++ )
        {
            remaining += "_ ";
        }

        UI_Takedown_EscapedText.text = I2.Loc.ScriptLocalization.HUD.Escaped + escaped + remaining;
    }

    public void UpdateMissionTimerDisplay( string timeToDisplay, bool almostOutOfTime )
    {
        if ( almostOutOfTime )
        {
            UI_MissionTimer.enabled = false;
            if ( !UI_MissionTimer_AlmostOut.enabled )
            {
                UI_MissionTimer_AlmostOut.enabled = true;
            }

            UI_MissionTimer_AlmostOut.text = timeToDisplay;
        }
        else
        {
            if ( !UI_MissionTimer.enabled )
            {
                UI_MissionTimer.enabled = true;
            }

            UI_MissionTimer.text = timeToDisplay;
        }
    }

    public void DisplayPoliceMissionStarsContainer(float imagePercentage)
    {
        UI_policeStarsContainer.enabled = true;
        UI_policeStarsContainer.fillAmount = imagePercentage;
    }

    public void DisplayPoliceMissionEarnedStars(float imagePercentage)
    {
        UI_policeStarsEarned.enabled = true;
        UI_policeStarsEarned.fillAmount = imagePercentage;
    }
    #endregion

    void ActivateAndDisableGameOverMessages()
    {
        UI_GameOverMainText.gameObject.SetActive( true );
        UI_GameOverSecondaryText.gameObject.SetActive( true );
        UI_GameOverMainText.CrossFadeAlpha( 0, 0, true );
        UI_GameOverSecondaryText.CrossFadeAlpha( 0, 0, true );
        UI_GameOverMainText.enabled = false;
        UI_GameOverSecondaryText.enabled = false;

    }

    public void ToggleSpeedRunTimerDisplayActivation( bool toggle )
    {
        if ( speedRunTimer != null )
        {
            speedRunTimer.gameObject.SetActive( toggle );
        }
    }

    void UpdateSpeedRunTimer()
    {
        timeOnClockForCurrentSpeedrun += Time.deltaTime;

        if ( timeOnClockForCurrentSpeedrun > timeOnClockWhenLastUpdatedDisplay + SpeedRunTimerDisplayUpdateInterval )
        {
            timeOnClockWhenLastUpdatedDisplay = timeOnClockForCurrentSpeedrun;

            TimeSpan t = TimeSpan.FromSeconds( timeOnClockForCurrentSpeedrun );

            string answer;

            if ( timeOnClockForCurrentSpeedrun > 3600 ) // 1 hr
            {
                answer = string.Format( "{0:D2}:{1:D2}:{2:D2}:{3:D2}",
                    t.Hours,
                    t.Minutes,
                    t.Seconds,
                    t.Milliseconds );
            }
            else
            {
                answer = string.Format( "{0:D2}:{1:D2}:{2:D2}",
                    t.Minutes,
                    t.Seconds,
                    t.Milliseconds );
            }

            speedRunTimer.text = "SpeedRun Timer: " + answer;
        }
    }
    #region Debug HUD-related methods
    void ConfigureDebugHUDElements()
    {
        if ( RRDebug.IsEditorOrDebugBuild && !RRDebug.DisableDebugHUD )
        {
            UI_Debug_Background.gameObject.SetActive( true );
            UI_Debug_Background.enabled = true;
            UI_Debug_Background_speed.gameObject.SetActive( true );
            UI_Debug_Background_speed.enabled = true;

            UI_Debug_PlayerCoordinates.gameObject.SetActive( true );
            UI_Debug_PlayerCoordinates.enabled = true;
            UI_Debug_PlayerCoordinates.text = "Player coordinates not yet determined";

            UI_Debug_PlayerSpeed.gameObject.SetActive( true );
            UI_Debug_PlayerSpeed.enabled = true;
            UI_Debug_PlayerSpeed.text = "0m/s";

            UI_Debug_MissionInfo.gameObject.SetActive( true );
            UI_Debug_MissionInfo.enabled = true;
            UI_Debug_MissionInfo.text = "Scene and Mission not yet determined";

            DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay();
        }
        else
        {
            UI_Debug_Background.gameObject.SetActive( false );
            UI_Debug_Background_speed.gameObject.SetActive( false );
            UI_Debug_PlayerCoordinates.gameObject.SetActive( false );
            UI_Debug_PlayerSpeed.gameObject.SetActive( false );
            UI_Debug_MissionInfo.gameObject.SetActive( false );
            UI_Debug_LivingActors.gameObject.SetActive( false );
            UI_Debug_LivingAdvCars.gameObject.SetActive( false );
        }
    }

    private void DEBUG_UpdatePlayerCoordinates()
    {
        if ( Time.time > momentOfLastPlayerCoordinatesUpdate + TimeBetweenUpdatingPlayerCoordinatesOnHUD )
        {
            momentOfLastPlayerCoordinatesUpdate = Time.time;

            Vector3 playerPosition = player.actor.VehicleTransform.position;

            playerPosition = new Vector3( Mathf.Round( playerPosition.x ), Mathf.Round( playerPosition.y ), Mathf.Round( playerPosition.z ) );

            UI_Debug_PlayerCoordinates.text = string.Format( "({0} {1} {2})", playerPosition.x, playerPosition.y, playerPosition.z );
        }
    }
    const float TimeBetweenUpdatingPlayerCoordinatesOnHUD = 1;
    float momentOfLastPlayerCoordinatesUpdate = float.MinValue;

    private void DEBUG_UpdatePlayerSpeed()
    {
        if ( Time.time > momentOfLastPlayerSpeedUpdate + TimeBetweenUpdatingPlayerSpeedOnHUD )
        {
            momentOfLastPlayerSpeedUpdate = Time.time;

            if (OnlineMultiplayerController.onlineModeOn)
            {
                if (OnlineMultiplayerController.Instance.localActorOnThisComputer != null)
                    UI_Debug_PlayerSpeed.text = Mathf.Round(OnlineMultiplayerController.Instance.localActorOnThisComputer.Bike.ForwardSpeed).ToString() + "m/s";
            }
            else
            {
                UI_Debug_PlayerSpeed.text = Mathf.Round( RRGameMode.Current.Players[0].actor.Bike.ForwardSpeed ).ToString() + "m/s";
            }
        }
    }
    const float TimeBetweenUpdatingPlayerSpeedOnHUD = .33f;
    float momentOfLastPlayerSpeedUpdate = float.MinValue;

    /// <summary>
    /// Updates our on-screen text telling the scene and game mode information
    /// </summary>
    /// <param name="sceneAndMissionInfo"></param>
    public void DEBUG_UpdateSceneAndMissionInfo( string sceneAndMissionInfo )
    {
        UI_Debug_MissionInfo.text = sceneAndMissionInfo;
    }

    /// <summary>
    /// This method is here, on top of DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay being called whenever an advancedCar is Initializing/TearingDown/Actuating/Deactuating, JUST so 
    /// the variable gets passd to it, so it won't get clunked by the garbage collector.  As a matter of fact, none of these methods even use their associated
    /// RRAdvancedCar var...
    /// </summary>
    private void DEBUG_AdvancedCarCountChangedHandler( RRAdvancedCar advancedCar )
    {
        DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay();
    }

    /// <summary>
    /// This method is here, on top of DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay being call whenever an advancedCar dies, JUST so 
    /// the variable gets passd to it, so it won't get clunked by the garbage collector.  As a matter of fact, none of these methods even use their associated
    /// RRAdvancedCar var...
    /// </summary>
    private void DEBUG_AdvancedCarCountChangedHandler( RRAdvancedCar advancedCar, RRActor actorWhoKilledThem )
    {
        DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay();
    }

    /// <summary>
    /// This method is here, on top of DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay being call whenever an actor dies, JUST so 
    /// the variable gets passd to it, so it won't get clunked by the garbage collector.  As a matter of fact, none of these methods even use their associated
    /// RRActor var...
    /// </summary>
    private void DEBUG_ActorCountChangedHandler( RRActor actorWhoDied, RRActor actorWhoKilledThem )
    {
        DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay();
    }

    /// <summary>
    /// This method is here, on top of DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay being called whenever an actor is Initializing/TearingDown/Actuating/Deactuating, JUST so 
    /// the variable gets passd to it, so it won't get clunked by the garbage collector.  As a matter of fact, none of these methods even use their associated
    /// RRActor var...
    /// </summary>
    private void DEBUG_ActorCountChangedHandler( RRActor actorWhoDied )
    {
        DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay();
    }
    public int DebugNumAdvCarsAlive, DebugNumActorsAlive;
    int DebugMaxActorsAliveAtOnceInScene;
    int DebugMaxAdvanceCarsAliveAtOnceInScene;


    /// <summary>
    /// Updates our on-screen text telling our living enemy actors and their living advanced cars.
    /// </summary>
    void DEBUG_UpdateLivingActorsAndLivingAdvanceCarDisplay()
    {
        DebugNumAdvCarsAlive = DEBUG_DetermineLivingAdvancedCarCount();
        if ( DebugNumAdvCarsAlive > DebugMaxAdvanceCarsAliveAtOnceInScene )
        {
            DebugMaxAdvanceCarsAliveAtOnceInScene = DebugNumAdvCarsAlive;
        }
        UI_Debug_LivingAdvCars.text = string.Format( "AdvCars: {0}\tMax: {1}", DebugNumAdvCarsAlive, DebugMaxAdvanceCarsAliveAtOnceInScene );

        DebugNumActorsAlive = DEBUG_DetermineLivingActorCount();
        if ( DebugNumActorsAlive > DebugMaxActorsAliveAtOnceInScene )
        {
            DebugMaxActorsAliveAtOnceInScene = DebugNumActorsAlive;
        }
        UI_Debug_LivingActors.text = string.Format( "Actors: {0}\tMax: {1}", DebugNumActorsAlive, DebugMaxActorsAliveAtOnceInScene );
    }

    int DEBUG_DetermineLivingActorCount()
    {
        int result = 0;
        for ( int i = 0; i < RRActor.AllActuated.Count; i++ )
        {
            if ( RRActor.AllActuated[i].HealthTracker.isAlive )
            {
                result++;
            }
        }

        return result;
    }

    int DEBUG_DetermineLivingAdvancedCarCount()
    {
        int result = 0;
        for ( int i = 0; i < RRAdvancedCar.AllActive.Count; i++ )
        {
            if ( RRAdvancedCar.AllActive[i].HealthTracker.isAlive )
            {
                result++;
            }
        }

        return result;
    }
    #endregion

    class FadeInOutPopup
    {
        public Graphic uiElement;
        public FadeInOutPopupStates fadeInOutPopupState;
        public float startMoment;
        public float popupDuration;
    }

    class BlinkingPopup
    {
        public Graphic uiElement;
        public BlinkingPopupStates blinkingPopupState;
        public float startMoment;
        public float popupDuration;
        public bool disableAtEndOfDuration;
    }

    public enum BlinkingPopupStates
    {
        BLINKED_ON,
        BLINKED_OFF,
        DISABLED
    }

    public enum FadeInOutPopupStates
    {
        FADING_IN,
        DISPLAYING,
        FADING_OUT,
        DISABLED
    }
}
