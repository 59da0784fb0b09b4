/*
 * Holds the tuning values that AI drivers and traffic cars read at run time: target speeds,
 * rubberbanding and magneting amounts, per-difficulty speed modifiers, gas pedal and braking
 * thresholds, lane-change timing, melee check intervals, an enemy layer mask and traffic car
 * physics settings. As a ScriptableObject, these values live in an asset and are edited in the
 * Unity inspector, where each private [SerializeField] field shows its Tooltip text. Runtime code
 * reads them through the read-only properties in the Properties region, and each property returns
 * its field unchanged, with no clamping or validation. Every reader that references the same asset
 * sees the same numbers, and a field left unset in the asset reads as zero, or as an empty mask
 * for the layer mask. ControlUpdateFrequencyInSeconds is a compile-time constant of 0.05 seconds,
 * which is twenty control updates per second.
 */
using BradaNo.Tools.Presentation;
using UnityEngine;

public partial class AIDataContainer : ScriptableObject
{
    #region Tooltips
    /// <summary>
    /// [SerializeField] makes a private field part of the saved asset and editable in the
    /// inspector. Renaming any serialized field in this class drops its stored value from existing
    /// assets unless the old name is kept with FormerlySerializedAs.
    /// </summary>
    [SerializeField][Tooltip("Base target speed with no modifiers")]            private float baseSpeed;
    /// <summary>
    /// Nothing here keeps this value below BaseSpeed or above zero. Whatever is entered in the
    /// inspector is what MinimumSpeed returns.
    /// </summary>
    [SerializeField][Tooltip("Overall minimum speed AI can go")]                private float minimumSpeed;
    /// <summary>
    /// This value is independent of the gas pedal limits further down. The class does not force it
    /// to lie between minimumGasPedalAmount and maximumGasPedalAmount.
    /// </summary>
    [SerializeField][Tooltip("Amount of gas pedal applied with no modifiers")]  private float baseGasPedal;

    /// <summary>
    /// The PDHeader attribute is attached to this field, so its heading comes after the three base
    /// fields above rather than before them. The field is an int, unlike the floats around it, so
    /// it counts whole road nodes.
    /// </summary>
    [SerializeField]
    [Tooltip("Stay In Front AI will try to stay in front the player by this many road nodes")]
    [PDHeader("General AI Variables")]
    private int numberOfRoadNodesAwayFromPlayerForStayInFrontAI;

    /// <summary>
    /// This is a plain float with no range check. The next field holds a separate advanced-car
    /// value, and callers choose between the two through their own properties.
    /// </summary>
    [SerializeField]
    [Tooltip("For stay in front of player AI, reduce magneting by this amount")]
    private float stayInFrontPlayerMagnetingModifier;

    /// <summary>
    /// This field shows the same tooltip as the field above, so in the inspector only the label
    /// Unity derives from the field name tells them apart.
    /// </summary>
    [SerializeField]
    [Tooltip("For stay in front of player AI, reduce magneting by this amount")]
    private float stayInFrontPlayerMagnetingModifierAdvancedCars;

    /// <summary>
    /// The order of attributes on a field has no effect in C# or Unity. PDHeader is listed before
    /// Tooltip here and after it elsewhere, and the result is the same.
    /// </summary>
    [SerializeField]
    [PDHeader("Stay-Near-Player AI Variables")]
    [Tooltip("The catch up speed when stay near player  AI is rubberbanding")]
    private float stayNearPlayerCatchUpSpeed;

    /// <summary>
    /// This is one of three catch-up speeds for the stay-near-player behaviour: general, rooftops
    /// and advanced cars. Which one applies is decided by the code reading the properties, not
    /// here.
    /// </summary>
    [SerializeField]
    [Tooltip("The catch up speed when stay near player  AI is rubberbanding, only for rooftops")]
    private float stayNearPlayerCatchUpSpeedRooftops;

    [SerializeField]
    [Tooltip("The catch up speed when stay near player  AI is rubberbanding")]
    private float stayNearPlayerCatchUpSpeedAdvancedCars;

    /// <summary>
    /// The slow-down side has a single value here, with no rooftops or advanced-car variant, unlike
    /// the three catch-up speeds above.
    /// </summary>
    [SerializeField]
    [Tooltip("The slow down speed when stay near player  AI is rubberbanding")]
    private float stayNearPlayerSlowDownSpeed;

    /// <summary>
    /// Together with stayNearPlayerSlowDownSpeedWhenPlayerUsingNitro below, this gives the nitro
    /// counterparts of the catch-up and slow-down speeds. Both are returned unchanged by their
    /// properties.
    /// </summary>
    [Tooltip("The max catch up speed when a stay-near-player AI is rubberbanding and behind the player AND the player is using nitro.")]
    [SerializeField]
    private float maxStayNearPlayerCatchupSpeedWhenPlayerUsingNitro;

    [SerializeField]
    [Tooltip("The slow down speed when stay near player AI is rubberbanding and in front of the player AND the player is using nitro")]
    private float stayNearPlayerSlowDownSpeedWhenPlayerUsingNitro;

    /// <summary>
    /// The duration and the speed change for separating racers are two independent values. Nothing
    /// in this class ties one to the other or checks that either is positive.
    /// </summary>
    [SerializeField]
    [Tooltip("Amount time the AI will keep racers (and takedown targets) separate in the beginning of a race in order to create some distance between them quickly despite the fact that they all start in a big group.")]
    [PDHeader("Racer & Takedown Target AI Variables")]
    private float amountOfTimeForSeparatingRacers;

    [SerializeField]
    [Tooltip("Amount of added speed for each racer (and takedown targets) to keep racers and takedown targets separate front one another in the beginning of a race")]
    private float amountOfSpeedChangeForSeparatingRacers;

    /// <summary>
    /// This field and baseSpeedModifierMaximum below form a range. The class does not check that
    /// the minimum is not larger than the maximum, so the asset has to keep that order itself.
    /// </summary>
    [SerializeField]
    [Tooltip("Minimum amount added to racer or takedown target speed (throughout the race, not just at the beginning) when giving them variable speeds (so that they spread out).")]
    private float baseSpeedModifierMinimum;
    
    [SerializeField]
    [Tooltip("Maximum amount added to racer or takedown target speed (throughout the race, not just at the beginning) when giving them variable speeds (so that they spread out).")]
    private float baseSpeedModifierMaximum;

    /// <summary>
    /// The three attribute lists stacked here all apply to distToPlayerToBehaveLikeStayNearPlayer.
    /// The PDHeader among them opens the takedown group of fields.
    /// </summary>
    [SerializeField]
    [PDHeader("Takedown AI Variables")]
    [Tooltip("Within this distance from the player, our takedown targets will modulate their gas pedal to stay near the player, regardless of whether they're 'fully' magneted to the player or not.")]
    private float distToPlayerToBehaveLikeStayNearPlayer;

    /// <summary>
    /// The general per-distance modifier and the rooftops one below are stored separately. Picking
    /// between them is left to the code that reads both properties.
    /// </summary>
    [SerializeField]
    [Tooltip("Amount of speed change for each distance player is away from furthest AI")]
    private float takedownParticipantRubberbandingSpeedModifier;

    [SerializeField]
    [Tooltip("ROOFTOPS ONLY: Amount of speed change for each distance player is away from furthest AI")]
    private float rooftopsTakedownParticipantRubberbandingSpeedModifier;

    /// <summary>
    /// This is the lower bound of the takedown rubberbanding range, paired with the maximum below.
    /// Neither bound is checked against the other here.
    /// </summary>
    [SerializeField]
    [Tooltip("Minimum rubberbanding speed for takedown participant AI")]
    private float minimumTakedownParticipantRubberbandingSpeed;
    
    [SerializeField]
    [Tooltip("Maximum rubberbanding speed for takedown participant AI")]
    private float maximumTakedownParticipantRubberbandingSpeed;

    /// <summary>
    /// This is a gas pedal adjustment rather than a speed, so it sits on the same scale as the gas
    /// pedal fields, not the speed fields around it.
    /// </summary>
    [Tooltip("Takedown targets will have this ADDED to their max gas pedal value when trying to catch up with the player.")]
    [SerializeField]
    private float takedownTargetCatchupGasPedalModifier;

    /// <summary>
    /// The race mission group has a single per-distance modifier, with no rooftops variant, unlike
    /// the takedown group above.
    /// </summary>
    [SerializeField]
    [PDHeader("Race Mission AI Variables")]
    [Tooltip("Amount of speed change for each distance player is away from furthest AI")]
    private float raceParticipantRubberbandingSpeedModifier;
    
    /// <summary>
    /// This is a lower bound paired with maximumRaceMissionParticipantRubberbandingSpeed below. The
    /// class does not enforce their order.
    /// </summary>
    [SerializeField]
    [Tooltip("Minimum rubberbanding speed for get to end of track AI")]
    private float minimumRaceMissionParticipantRubberbandingSpeed;
    
    [SerializeField]
    [Tooltip("Maximum rubberbanding speed for get to end of track AI")]
    private float maximumRaceMissionParticipantRubberbandingSpeed;

    /// <summary>
    /// The class does not combine this distance with stayNearPlayerMagnetingDistance below. Any
    /// choice between the two, such as taking the larger, happens in the code that reads both
    /// properties.
    /// </summary>
    [SerializeField]
    [PDHeader("Magneting Variables")]
    [Tooltip("Distance away from player where fully magneting begins for any AI type.  Full magneting means that our AI actually chose a player (or ally) to swerve into and match speeds with.  Within this distance, the AI will try to align with their magneting target, if magneting is enabled (for combat) by matching their speed in a smooth acceleration/deceleration.")]
    private float defaultFullyMagnetingDistance;

    [SerializeField]
    [Tooltip("Within this distance from the player, 'stay near player AI' (non mission participants) will magnet to the player, regardless of whether our AI is 'fully' magneting the player.  These types of AI will use this or the 'default Magneting Distance' variable: whichever is larger.")]
    private float stayNearPlayerMagnetingDistance;

    /// <summary>
    /// This is a speed cap kept apart from maximumMagnetingSpeed. Both are returned as entered, and
    /// applying one or the other is up to the reader.
    /// </summary>
    [SerializeField]
    [Tooltip("When our AI is trying to magnet to his player-controlled target, if the player is using nitro, he can't go any faster than this amount.  This is so that the player doesn't feel like nitro is totally useless.")]
    private float maxMagnetingSpeedWhenPlayerUsingNitro;

    [Tooltip("If our AI is magneting to a target (a player, ally, etc), he'll stop mangeting of the target's forward speed becomes larger than this value.")]
    [SerializeField]
    private float minimumSpeedOfTargetToMagnet;

    /// <summary>
    /// This is a per-distance modifier, unlike the bounds further down, which are absolute speeds.
    /// The class keeps the two kinds of value separate.
    /// </summary>
    [SerializeField]
    [Tooltip("Amount of speed to add for each distance unit when magneting")]
    private float magnetingSpeedModifier;

    /// <summary>
    /// The behind factor and the in-front factor each have an advanced-car variant. That gives four
    /// factors in total, each exposed through its own property.
    /// </summary>
    [Tooltip("Amount of speed modifier to add when magneting target is behind")]
    [SerializeField]
    private float magnetingBehindFactor;

    [SerializeField]
    [Tooltip("Amount of speed modifier to add when magneting target is behind")]
    private float magnetingBehindFactorAdvancedCars;

    [Tooltip("Amount of speed modifier to add when magneting target is in front")]
    [SerializeField]
    private float magnetingInFrontFactor;

    [Tooltip("Amount of speed modifier to add when magneting target is in front")]
    [SerializeField]
    private float magnetingInFrontFactorAdvanedCars;

    /// <summary>
    /// The minimum magneting speed is shared by all car types, while the maximum has a separate
    /// advanced-car value two fields below.
    /// </summary>
    [SerializeField]
    [Tooltip("Minimum magneting speed")]
    private float minimumMagnetingSpeed;

    /// <summary>
    /// The class does not check this against minimumMagnetingSpeed. A maximum entered below the
    /// minimum is returned as is.
    /// </summary>
    [SerializeField]
    [Tooltip("Maximum magneting speed")]
    private float maximumMagnetingSpeed;

    [SerializeField]
    [Tooltip("Maximum magneting speed")]
    private float maximumMagnetingSpeedAdvancedCars;

    /// <summary>
    /// Attributes can span several lines, so this PDHeader belongs to
    /// speedDifficultyModifierVeryEasy on the next line, not to a separate member.
    /// </summary>
    [PDHeader("Race Participant Driving Difficulty Speed")]
    [SerializeField][Tooltip("Amount added to target speed for very easy difficulty")]  private float speedDifficultyModifierVeryEasy;
    [Tooltip("Amount added to target speed for  easy difficulty")]  [SerializeField] private float speedDifficultyModifierEasy;
    [SerializeField] [Tooltip("Amount added to target speed for less easy difficulty")]  private float speedDifficultyModifierLessEasy;
    /// <summary>
    /// Code reaches this value only through SpeedDifficultyModifierNormal. The tooltip wording has
    /// no effect on which tier a caller reads.
    /// </summary>
    [SerializeField][Tooltip("Amount added to target speed for  Hard difficulty")]  private float speedDifficultyModifierNormal;
    [SerializeField][Tooltip("Amount added to target speed for more Hard difficulty")]  private float speedDifficultyModifierSuperNormal;
    [SerializeField][Tooltip("Amount added to target speed for  hard difficulty")]  private float speedDifficultyModifierHard;
    [SerializeField][Tooltip("Amount added to target speed for  very hard difficulty")]  private float speedDifficultyModifierVeryHard;
    /// <summary>
    /// Rooftops has only three tiers: Easy, Normal and Hard. A difficulty outside those three has
    /// no rooftops field of its own here.
    /// </summary>
    [SerializeField][Tooltip("ROOFTOPS ONLY: Amount added to target speed for rooftops easy difficulty")]  private float rooftopsSpeedDifficultyModifierEasy;
    [SerializeField][Tooltip("ROOFTOPS ONLY: Amount added to target speed for rooftops normal difficulty")]  private float rooftopsSpeedDifficultyModifierNormal;
    [SerializeField][Tooltip("ROOFTOPS ONLY: Amount added to target speed for rooftops hard difficulty")]  private float rooftopsSpeedDifficultyModifierHard;

    /// <summary>
    /// [SerializeField] and PDHeader on these lines, together with the Tooltip on the next
    /// declaration, all apply to takeDownSpeedDifficultyModifierVeryEasy.
    /// </summary>
    [SerializeField]
    [PDHeader("Takedown Participant Driving Difficulty Speed Modifiers")]
    [Tooltip("Amount added to target speed for very easy difficulty")]  private float takeDownSpeedDifficultyModifierVeryEasy;
    /// <summary>
    /// The takedown tiers mirror the seven race tiers and three rooftops tiers above, but they are
    /// stored as separate fields, so they can be tuned independently.
    /// </summary>
    [Tooltip("Amount added to target speed for  easy difficulty")]  [SerializeField] private float takeDownSpeedDifficultyModifierEasy;
    [SerializeField] [Tooltip("Amount added to target speed for less easy difficulty")]  private float takeDownSpeedDifficultyModifierLessEasy;
    [SerializeField][Tooltip("Amount added to target speed for  Hard difficulty")]  private float takeDownSpeedDifficultyModifierNormal;
    [SerializeField][Tooltip("Amount added to target speed for more Hard difficulty")]  private float takeDownSpeedDifficultyModifierSuperNormal;
    [SerializeField][Tooltip("Amount added to target speed for  hard difficulty")] private float takeDownSpeedDifficultyModifierHard;
    [Tooltip("Amount added to target speed for  very hard difficulty")][SerializeField] private float takeDownSpeedDifficultyModifierVeryHard;
    [SerializeField][Tooltip("ROOFTOPS ONLY: Amount added to target speed for rooftops easy difficulty")]  private float takeDownRooftopsSpeedDifficultyModifierEasy;
    [Tooltip("ROOFTOPS ONLY: Amount added to target speed for rooftops normal difficulty")][SerializeField] private float takeDownRooftopsSpeedDifficultyModifierNormal;
    [Tooltip("ROOFTOPS ONLY: Amount added to target speed for rooftops hard difficulty")][SerializeField] private float takeDownRooftopsSpeedDifficultyModifierHard;

    /// <summary>
    /// This PDHeader applies to meleeDifficultyEasyFrequency on the next line. The melee tiers
    /// differ from the driving tiers: Easy, Normal, Hard, VeryHard and OnlineSuperHard, with no
    /// VeryEasy, LessEasy or SuperNormal.
    /// </summary>
    [PDHeader("AI Melee Difficulty: Attack Check Frequency")]
    [Tooltip("How often our AI actor will check to see if there's someone next to him so that he should swing his weapon.")] [SerializeField] private float meleeDifficultyEasyFrequency;
    [Tooltip("How often our AI actor will check to see if there's someone next to him so that he should swing his weapon.")] [SerializeField] private float meleeDifficultyNormalFrequency;
    [Tooltip("How often our AI actor will check to see if there's someone next to him so that he should swing his weapon.")] [SerializeField] private float meleeDifficultyHardFrequency;
    [Tooltip("How often our AI actor will check to see if there's someone next to him so that he should swing his weapon.")] [SerializeField] private float meleeDifficultyVeryHardFrequency;
    [Tooltip("How often our AI actor will check to see if there's someone next to him so that he should swing his weapon.")] [SerializeField] private float meleeDifficultyOnlineSuperHardFrequency;

    /// <summary>
    /// This field and minimumGasPedalAmount below bound the gas pedal. This class does not clamp
    /// any other value, such as baseGasPedal or the takedown catch-up modifier, to these bounds.
    /// </summary>
    [SerializeField]
    [Tooltip("Maximum gas pedal amount")]
    [PDHeader("General Gas Pedal Limits")]
    private float maximumGasPedalAmount;
    
    [Tooltip("Minimum gas pedal amount")]
    [SerializeField]
    private float minimumGasPedalAmount;

    /// <summary>
    /// This is a speed margin, not a pedal amount. It is read through
    /// AdjustGasPedalWhenThisCloseToDesiredSpeed.
    /// </summary>
    [Tooltip("How soon the AI will begin to slow down to reach target speed")]
    [PDHeader("Speed Tuning Variables")]
    [SerializeField]
    private float adjustGasPedalWhenThisCloseToDesiredSpeed;

    /// <summary>
    /// Bikers and advanced cars each get their own braking threshold. The class holds no general
    /// threshold shared by both.
    /// </summary>
    [SerializeField]
    [Tooltip("How soon the AI will begin to brake to reach target speed")]
    private float breakWhenOverTargetSpeedByThisAmountBikers;
    /// <summary>
    /// Its property BreakWhenOverTargetSpeedByThisAmountAdvCars uses expression-bodied syntax,
    /// which behaves the same as the get blocks used by most other properties.
    /// </summary>
    [SerializeField]
    [Tooltip("How soon the AI will begin to brake to reach target speed")]
    private float breakWhenOverTargetSpeedByThisAmountAdvCars;
    
    /// <summary>
    /// This holds a pedal amount, while maintainGasPedalAtThisSpeed below holds a speed margin.
    /// They are different kinds of value despite their similar names.
    /// </summary>
    [SerializeField]
    [Tooltip("How much gas pedal is needed to maintain speed without accelerating")]
    private float minimumGasPedalForMaintainingSpeed;

    [SerializeField]
    [Tooltip("If we are within this many units of target speed, maintain gas pedal")]
    private float maintainGasPedalAtThisSpeed;
    
    /// <summary>
    /// The advanced-car race modifiers use the same seven tier names as the race speed modifiers.
    /// They are kept separate so advanced cars can be tuned on their own.
    /// </summary>
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants - very easy difficulty")]
    private float advancedCarParticiantSpeedModifierVeryEasy;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants - easy difficulty")]
    private float advancedCarParticiantSpeedModifierEasy;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants - less easy difficulty")]
    private float advancedCarParticiantSpeedModifierLessEasy;
    
    [Tooltip("Speed modifier applied to advanced car participants - normal difficulty")]
    [SerializeField]
    private float advancedCarParticiantSpeedModifierNormal;
    
    [Tooltip("Speed modifier applied to advanced car participants - super normal difficulty")]
    [SerializeField]
    private float advancedCarParticiantSpeedModifierSuperNormal;
    
    [Tooltip("Speed modifier applied to advanced car participants - hard difficulty")]
    [SerializeField]
    private float advancedCarParticiantSpeedModifierHard;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants - very hard difficulty")]
    private float advancedCarParticiantSpeedModifierVeryHard;
    
    /// <summary>
    /// The takedown advanced-car modifiers are a second set of seven tiers, separate from the race
    /// set above.
    /// </summary>
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants during takedown - very easy difficulty")]
    private float takedownAdvancedCarParticiantSpeedModifierVeryEasy;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants during takedown- easy difficulty")]
    private float takedownAdvancedCarParticiantSpeedModifierEasy;
    
    [Tooltip("Speed modifier applied to advanced car participants during takedown- less easy difficulty")]
    [SerializeField]
    private float takedownAdvancedCarParticiantSpeedModifierLessEasy;
    
    [Tooltip("Speed modifier applied to advanced car participants during takedown- normal difficulty")]
    [SerializeField]
    private float takedownAdvancedCarParticiantSpeedModifierNormal;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants during takedown- super normal difficulty")]
    private float takedownAdvancedCarParticiantSpeedModifierSuperNormal;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants during takedown- hard difficulty")]
    private float takedownAdvancedCarParticiantSpeedModifierHard;
    
    [SerializeField]
    [Tooltip("Speed modifier applied to advanced car participants during takedown- very hard difficulty")]
    private float takedownAdvancedCarParticiantSpeedModifierVeryHard;
    
    /// <summary>
    /// This is the lower end of the lane-switch interval. The class does not check it against
    /// maximumTimeBetweenLaneSwitches.
    /// </summary>
    [SerializeField]
    [Tooltip("AI will choose a new lane to drive in at least this often - in seconds")]
    [PDHeader("Lane Changing Variables")]
    private float minimumTimeBetweenLaneSwitches;

    /// <summary>
    /// A maximum entered below the minimum is still returned unchanged. Any random pick between the
    /// two depends on the reader handling that case.
    /// </summary>
    [SerializeField]
    [Tooltip("AI will choose a new lane to drive in at most this often - in seconds")]
    private float maximumTimeBetweenLaneSwitches;

    /// <summary>
    /// A LayerMask holds one bit per Unity layer and appears in the inspector as a multi-select
    /// layer list. Left unset, it selects no layers.
    /// </summary>
    [SerializeField]
    [Tooltip("Layers to identify enemies")]
    [PDHeader("Layers")]
    private LayerMask enemyLayerMask;

    /// <summary>
    /// PDHeader, Tooltip and [SerializeField] on these lines all apply to
    /// advancedCarAttackSteeringAmount.
    /// </summary>
    [PDHeader("Advanced Cars")]
    [Tooltip("Amount of steering applied when attacking")]
    [SerializeField] private float advancedCarAttackSteeringAmount;
    #endregion



    //Misc constants
    public const float ControlUpdateFrequencyInSeconds = 0.05f;








    // Variables for Traffic Cars:
    [SerializeField]
    [Tooltip("Standard motor torque for all traffic cars")]
    private float trafficCarMaxMotorTorque;

    /// <summary>
    /// This value and trafficCarMaxMotorTorque above apply to traffic cars and are read through
    /// TrafficCarSteeringMultiplier and TrafficCarMaxMotorTorque.
    /// </summary>
    [Tooltip("Standard steering multiplier for all traffic cars")]
    [SerializeField]
    private float trafficCarSteeringMultiplier;

    #region Properties
    /// <summary>
    /// Each property below has only a getter, so readers cannot change the asset's values through
    /// this class. Get blocks and expression bodies return the field in the same way.
    /// </summary>
    public float BaseSpeed { get { return baseSpeed; } }
    public float MinimumSpeed { get { return minimumSpeed; } }
    public float BaseGasPedal { get { return baseGasPedal; } }
    /// <summary>
    /// This is the only int property in the region. It returns a whole number of road nodes.
    /// </summary>
    public int NumberOfRoadNodesAwayFromPlayerForStayInFrontAI { get { return numberOfRoadNodesAwayFromPlayerForStayInFrontAI; } }
    public float StayInFrontPlayerMagnetingModifier { get { return stayInFrontPlayerMagnetingModifier; } }
    public float StayInFrontPlayerMagnetingModifierAdvancedCars { get { return stayInFrontPlayerMagnetingModifierAdvancedCars; } }
    public float StayNearPlayerCatchUpSpeed { get { return stayNearPlayerCatchUpSpeed; } }
    public float StayNearPlayerCatchUpSpeedRooftops { get { return stayNearPlayerCatchUpSpeedRooftops; } }
    public float StayNearPlayerCatchUpSpeedAdvancedCars { get { return stayNearPlayerCatchUpSpeedAdvancedCars; } }
    public float StayNearPlayerSlowDownSpeed { get { return stayNearPlayerSlowDownSpeed; } }
    public float MaxStayNearPlayerCatchupSpeedWhenPlayerUsingNitro { get { return maxStayNearPlayerCatchupSpeedWhenPlayerUsingNitro; } }
    public float StayNearPlayerSlowDownSpeedWhenPlayerUsingNitro { get { return stayNearPlayerSlowDownSpeedWhenPlayerUsingNitro; } }
    public float AmountOfTimeForSeparatingRacers {  get { return amountOfTimeForSeparatingRacers; } }
    public float AmountOfSpeedChangeForSeparatingRacers { get { return amountOfSpeedChangeForSeparatingRacers; } }
    public float BaseSpeedModifierMinimum { get { return baseSpeedModifierMinimum; } }
    public float BaseSpeedModifierMaximum { get { return baseSpeedModifierMaximum; } }
    public float DistToPlayerToBehaveLikeStayNearPlayer { get { return distToPlayerToBehaveLikeStayNearPlayer; } }
    public float TakedownParticipantRubberbandingSpeedModifier { get { return takedownParticipantRubberbandingSpeedModifier; } }
    public float RooftopsTakedownParticipantRubberbandingSpeedModifier { get { return rooftopsTakedownParticipantRubberbandingSpeedModifier; } }
    public float MinimumTakedownParticipantRubberbandingSpeed { get { return minimumTakedownParticipantRubberbandingSpeed; } }
    public float MaximumTakedownParticipantRubberbandingSpeed { get { return maximumTakedownParticipantRubberbandingSpeed; } }
    public float TakedownTargetCatchupGasPedalModifier { get { return takedownTargetCatchupGasPedalModifier; } }
    public float RaceParticipantRubberbandingSpeedModifier { get { return raceParticipantRubberbandingSpeedModifier; } }
    public float MinimumRaceMissionParticipantRubberbandingSpeed { get { return minimumRaceMissionParticipantRubberbandingSpeed; } }
    public float MaximumRaceMissionParticipantRubberbandingSpeed { get { return maximumRaceMissionParticipantRubberbandingSpeed; } }
    /// <summary>
    /// The two magneting distances are exposed separately. Callers that need one effective distance
    /// must combine them themselves.
    /// </summary>
    public float DefaultFullyMagnetingDistance { get { return defaultFullyMagnetingDistance; } }
    public float StayNearPlayerMagnetingDistance { get { return stayNearPlayerMagnetingDistance; } }
    public float MaxMagnetingSpeedWhenPlayerUsingNitro { get { return maxMagnetingSpeedWhenPlayerUsingNitro; } }
    public float MinimumSpeedOfTargetToMagnet { get { return minimumSpeedOfTargetToMagnet; } }
    public float MagnetingSpeedModifier { get { return magnetingSpeedModifier; } }
    public float MagnetingBehindFactor { get { return magnetingBehindFactor; } }
    public float MagnetingBehindFactorAdvancedCars { get { return magnetingBehindFactorAdvancedCars; } }

    public float MagnetingInFrontFactor { get { return magnetingInFrontFactor; } }

    public float MagnetingInFrontFactorAdvanedCars { get { return magnetingInFrontFactorAdvanedCars; } }
    public float MinimumMagnetingSpeed { get { return minimumMagnetingSpeed; } }
    public float MaximumMagnetingSpeed { get { return maximumMagnetingSpeed; } }
    public float MaximumMagnetingSpeedAdvancedCars { get { return maximumMagnetingSpeedAdvancedCars; } }
    public float SpeedDifficultyModifierVeryEasy { get { return speedDifficultyModifierVeryEasy; } }
    public float SpeedDifficultyModifierEasy { get { return speedDifficultyModifierEasy; } }
    public float SpeedDifficultyModifierLessEasy { get { return speedDifficultyModifierLessEasy; } }
    public float SpeedDifficultyModifierNormal { get { return speedDifficultyModifierNormal; } }
    public float SpeedDifficultyModifierSuperNormal { get { return speedDifficultyModifierSuperNormal; } }
    public float SpeedDifficultyModifierHard { get { return speedDifficultyModifierHard; } }
    public float SpeedDifficultyModifierVeryHard { get { return speedDifficultyModifierVeryHard; } }
    public float RooftopsSpeedDifficultyModifierEasy { get { return rooftopsSpeedDifficultyModifierEasy; } }
    public float RooftopsSpeedDifficultyModifierNormal { get { return rooftopsSpeedDifficultyModifierNormal; } }
    public float RooftopsSpeedDifficultyModifierHard { get { return rooftopsSpeedDifficultyModifierHard; } }
    public float TakeDownSpeedDifficultyModifierVeryEasy { get { return takeDownSpeedDifficultyModifierVeryEasy; } }
    public float TakeDownSpeedDifficultyModifierEasy { get { return takeDownSpeedDifficultyModifierEasy; } }
    public float TakeDownSpeedDifficultyModifierLessEasy { get { return takeDownSpeedDifficultyModifierLessEasy; } }
    public float TakeDownSpeedDifficultyModifierNormal { get { return takeDownSpeedDifficultyModifierNormal; } }
    public float TakeDownSpeedDifficultyModifierSuperNormal { get { return takeDownSpeedDifficultyModifierSuperNormal; } }
    public float TakeDownSpeedDifficultyModifierHard { get { return takeDownSpeedDifficultyModifierHard; } }
    public float TakeDownSpeedDifficultyModifierVeryHard { get { return takeDownSpeedDifficultyModifierVeryHard; } }
    public float TakeDownRooftopsSpeedDifficultyModifierEasy { get { return takeDownRooftopsSpeedDifficultyModifierEasy; } }
    public float TakeDownRooftopsSpeedDifficultyModifierNormal { get { return takeDownRooftopsSpeedDifficultyModifierNormal; } }
    public float TakeDownRooftopsSpeedDifficultyModifierHard { get { return takeDownRooftopsSpeedDifficultyModifierHard; } }
    public float MeleeDifficultyEasyFrequency { get { return meleeDifficultyEasyFrequency; } }
    public float MeleeDifficultyNormalFrequency { get { return meleeDifficultyNormalFrequency; } }
    public float MeleeDifficultyHardFrequency { get { return meleeDifficultyHardFrequency; } }
    public float MeleeDifficultyVeryHardFrequency { get { return meleeDifficultyVeryHardFrequency; } }
    public float MeleeDifficultyOnlineSuperHardFrequency { get { return meleeDifficultyOnlineSuperHardFrequency; } }
    public float MaximumGasPedalAmount { get { return maximumGasPedalAmount; } }
    public float MinimumGasPedalAmount { get { return minimumGasPedalAmount; } }
    public float AdjustGasPedalWhenThisCloseToDesiredSpeed { get { return adjustGasPedalWhenThisCloseToDesiredSpeed; } }
    public float BreakWhenOverTargetSpeedByThisAmountBikers { get { return breakWhenOverTargetSpeedByThisAmountBikers; } }
    /// <summary>
    /// This expression-bodied form is equivalent to the get { return ...; } form on the
    /// neighbouring lines.
    /// </summary>
    public float BreakWhenOverTargetSpeedByThisAmountAdvCars => breakWhenOverTargetSpeedByThisAmountAdvCars;
    public float MinimumGasPedalForMaintainingSpeed { get { return minimumGasPedalForMaintainingSpeed; } }
    public float MaintainGasPedalAtThisSpeed { get { return maintainGasPedalAtThisSpeed; } }
    public float AdvancedCarParticiantSpeedModifierVeryEasy { get { return advancedCarParticiantSpeedModifierVeryEasy; } }
    public float AdvancedCarParticiantSpeedModifierEasy { get { return advancedCarParticiantSpeedModifierEasy; } }
    public float AdvancedCarParticiantSpeedModifierLessEasy => advancedCarParticiantSpeedModifierLessEasy;
    public float AdvancedCarParticiantSpeedModifierNormal { get { return advancedCarParticiantSpeedModifierNormal; } }
    public float AdvancedCarParticiantSpeedModifierSuperNormal => advancedCarParticiantSpeedModifierSuperNormal;
    public float AdvancedCarParticiantSpeedModifierHard { get { return advancedCarParticiantSpeedModifierHard; } }
    public float AdvancedCarParticiantSpeedModifierVeryHard { get { return advancedCarParticiantSpeedModifierVeryHard; } }
    public float TakedownAdvancedCarParticiantSpeedModifierVeryEasy { get { return takedownAdvancedCarParticiantSpeedModifierVeryEasy; } }
    public float TakedownAdvancedCarParticiantSpeedModifierEasy { get { return takedownAdvancedCarParticiantSpeedModifierEasy; } }
    public float TakedownAdvancedCarParticiantSpeedModifierLessEasy => takedownAdvancedCarParticiantSpeedModifierLessEasy;
    public float TakedownAdvancedCarParticiantSpeedModifierNormal { get { return takedownAdvancedCarParticiantSpeedModifierNormal; } }
    public float TakedownAdvancedCarParticiantSpeedModifierSuperNormal => takedownAdvancedCarParticiantSpeedModifierSuperNormal;
    public float TakedownAdvancedCarParticiantSpeedModifierHard { get { return takedownAdvancedCarParticiantSpeedModifierHard; } }
    public float TakedownAdvancedCarParticiantSpeedModifierVeryHard { get { return takedownAdvancedCarParticiantSpeedModifierVeryHard; } }
    public float MinimumTimeBetweenLaneSwitches { get { return minimumTimeBetweenLaneSwitches; } }
    public float MaximumTimeBetweenLaneSwitches { get { return maximumTimeBetweenLaneSwitches; } }
    /// <summary>
    /// LayerMask is a struct, so each read returns a copy. Changing that copy does not alter the
    /// mask stored in the asset.
    /// </summary>
    public LayerMask EnemyLayerMask { get { return enemyLayerMask; } }
    public float AdvancedCarAttackSteeringAmount => advancedCarAttackSteeringAmount;


    
    /// <summary>
    /// Vector3 is a struct, so callers receive a copy. Editing that copy does not write back to
    /// this asset.
    /// </summary>
    public Vector3 TrafficCarCenterOfMass => trafficCarCenterOfMass;
    public Vector3 TrafficCarInertiaTensor => trafficCarInertiaTensor;
    /// <summary>
    /// Quaternion is also a struct and is returned by value, just like the Vector3 properties above
    /// it.
    /// </summary>
    public Quaternion TrafficCarInertiaTensorRotation => trafficCarInertiaTensorRotation;
    /// <summary>
    /// This returns the serialized trafficCarMaxMotorTorque field declared above the Properties
    /// region.
    /// </summary>
    public float TrafficCarMaxMotorTorque => trafficCarMaxMotorTorque;
    public float TrafficCarSteeringMultiplier => trafficCarSteeringMultiplier;
    #endregion
}
