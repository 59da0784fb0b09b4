using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CodeStage.AntiCheat.ObscuredTypes;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// A singleton scriptable object that holds data that will apply to general game systems not associated with a specific mission.
/// </summary>
public class GeneralDataContainer : ScriptableObject
{
    #region Fields
    [SerializeField] private VersionNumber gameVersion;

#pragma warning disable 169, 414 // Disables Compiler warning for field defined but never assigned a value, or returns a value of it.
    [SerializeField, HideInInspector] private int nextMissionID;
#pragma warning restore 169, 414

    [SerializeField]
    private List<MissionReference> quickRaceMissions;

    /// <summary>
    /// General purpose sphere that we can use to debug shit.
    /// </summary>
    [SerializeField]
    [Tooltip("A general purpose sphere to use however we want.")]
    private MeshRenderer dEBUGballGeneralPurpose;

    /// <summary>
    /// All of the high level stuff that all actors (rider + bike) hold, go here.
    /// </summary>
    [SerializeField]
    [Tooltip("The main guts of our actors.  All of the stuff that doesn't change from actor to actor")]
    private RRActorUnchangingElements actorUnchangingElementsPrefab;

    /// <summary>
    /// Will be applied to our rider's head, if it's decapitated.
    /// </summary>
    [Tooltip("We'll add this material to our decapitatedHead.")]
    [SerializeField]
    private PhysicMaterial decapitedHeadPhysMaterial;

    ///<summary>
    ///Material when the power shield is on
    ///</summary>
    [SerializeField]
    [Tooltip("We'll add this material to our rider if 'unblockableAttack' on our actor is true.")]
    private Material powerShieldMaterial;

    ///<summary>
    ///Material for the power shield when it's a phantom
    ///</summary>
    [SerializeField]
    [Tooltip("We'll add this material to our rider if 'unblockableAttack' on our actor is true and it's a phantom.")]
    private Material phantomPowerShieldMaterial;

    ///<summary>
    ///Some mesh with Material we will swap with the current head material, when  player has power shield on
    ///</summary>
    [Tooltip("This mesh will cover the heads of riders who are not wearing helmets, to show that they have powershields on.")]
    [SerializeField]
    private MeshRenderer powerShieldHeadMesh;

    ///<summary>
    ///The effect that plays when the powershield goes down
    ///</summary>
    [SerializeField]
    [Tooltip("This system will play when a rider's powershield comes down.")]
    private ParticleSystem powerShieldDestroyEffect;

    ///<summary>
    ///The effect that plays when the phantom powershield goes down
    ///</summary>
    [SerializeField]
    [Tooltip("This system will play when a rider's phantom powershield comes down.")]
    private ParticleSystem phantomPowerShieldDestroyEffect;

    ///<summary>
    ///The sound that plays when the powershield goes down
    ///</summary>
    [Tooltip("This sound will play when a rider's powershield comes down.")]
    [SerializeField]
    private AudioSource powerShieldDestroySound;

    ///<summary>
    ///The sound that loops while the power shield is on
    ///</summary>
    [SerializeField]
    [Tooltip("This sound will play when a rider's powershield is on.")]
    private AudioSource powerShieldLoopingSound;

    /// <summary>
    /// The particle system that will play when a powershielded bike crashes into a car.
    /// </summary>
    [Tooltip("This system will play when a powershielded bike crashes into a car.")]
    [SerializeField]
    private ParticleSystem powerShieldBikeCarCrashEffect;

    /// <summary>
    /// The Boss Icon
    /// </summary>
    [SerializeField]
    [Tooltip("This texture will appear over the heads of all boss enemies (gang leader, assassin)")]
    private Texture2D bossIcon;

    /// <summary>
    /// The particle system that will play when our rider performs a critical kick.
    /// </summary>
    [SerializeField]
    [Tooltip("The particle system that will play when our rider performs a critical kick.")]
    private ParticleSystem critKickPartSystem;

    [SerializeField]
    private RagdollController ragdollPrefab;

    /// <summary>
    /// The prefab we instantiate to make our player actors.
    /// </summary>
    [Tooltip("The actor prefab that all 1-4 players in the game will be generated from. This prefab will be used to generate actors that are presistent from scene to scene.")]
    [SerializeField]
    private RRActor playerActorPrefab;

    [Tooltip("The actor prefab that all 1-4 players in the game will be generated from IN HALLOWEEN MODE. This prefab will be used to generate actors that are presistent from scene to scene.")]
    [SerializeField]
    private RRActor playerActorHalloweenPrefab;

    [Tooltip ("The basic blunt weapon enhancement from the store")]
    public WeaponGroupUpEnhancement BasicBluntWeaponEnhancement;
    [Tooltip ("The slow blunt weapon enhancement from the store")]
    public WeaponGroupUpEnhancement SlowBluntWeaponEnhancement;
    [Tooltip ("The long blunt weapon enhancement from the store")]
    public WeaponGroupUpEnhancement LongBluntWeaponEnhancement;

    [Tooltip ("The short sword weapon group")]
    public WeaponGroup shortSwordWeaponGroup;
    [Tooltip ("The pistol weapon group")]
    public WeaponGroup pistolWeaponGroup;
    [Tooltip ("The blunt melee weapon group")]
    public WeaponGroup bluntWeaponGroup;
    [Tooltip ("The long blunt melee weapon group")]
    public WeaponGroup longBluntWeaponGroup;
    [Tooltip ("The heavy blunt weapon group")]
    public WeaponGroup heavyBluntWeaponGroup;
    [Tooltip ("The sharp melee weapon group")]
    public WeaponGroup sharpWeaponGroup;
    [Tooltip ("The long sharp melee weapon group")]
    public WeaponGroup longSharpWeaponGroup;
    [Tooltip ("The axe weapon group")]
    public WeaponGroup axeWeaponGroup;
    [Tooltip ("The long axe weapon group")]
    public WeaponGroup longAxeWeaponGroup;
    [Tooltip ("The shotgun weapon group")]
    public WeaponGroup shotgunWeaponGroup;
    [Tooltip ("The rifle weapon group")]
    public WeaponGroup rifleWeaponGroup;

    /// <summary>
    /// This weapon will be given to the player every time they don't have a weapon.
    /// </summary>
    [SerializeField]
    [Tooltip("When the player loses all of his weapons, he'll automatically acquire one of these.")]
    private WeaponBase defaultPlayerWeapon;

    public List<WeaponBase> EnergyAndStunAndPipebombWeapons;

    /// <summary>
    /// The prefab we'll dynamically instantiate if a mission grants the player jump jets.
    /// </summary>
    [Tooltip("For missions that give the player jump jets, it will instantiate the prefab from here.")]
    [SerializeField]
    private JumpJetsScript jumpJetsPrefab;

    /// <summary>
    /// The prefab we'll dynamically instantiate if a mission grants the player a grappling hook.
    /// </summary>
    [SerializeField]
    [Tooltip("For missions that give the player the grappling hook it will instantiate the prefab from here.")]
    private PlayerGrapplingHookCombatController grapplingHookPrefab;

    /// <summary>
    /// Prefab that appears above everybody's heads when they take (or give) damage.
    /// </summary>
    [Tooltip("The prefab that will appear above actors' heads when they take damage, receive HP, etc.")]
    [SerializeField]
    private PopupNumberCanvas popupNumberPrefab;

    /// <summary>
    /// When an awesome car goes way under health, it will activate particle systems to give the appearance of fire.
    /// </summary>
    [SerializeField]
    [Tooltip("When advanced cars take a significant amount of damage, they will sprout these prefabs.")]
    private ParticleSystem advancedCarFirePrefab;

    /// <summary>
    /// The layers that will be applied to player cameras to ensure that one player doesn't see another on-screen.
    /// </summary>
    [SerializeField, LayerField]
    private int[] playerCameraLayers;


    /// <summary>
    /// This layer contains the road and all things that are on it.
    /// </summary>
    [SerializeField, LayerField]
    private int roadLayer;

    /// <summary>
    /// The GUI layer.
    /// </summary>
    [SerializeField, LayerField]
    private int guiLayer;

    /// <summary>
    /// Basically everything that we can drive on that isn't a non-drivable area.  Points are shot down at this to determine where the ground is.
    /// </summary>
    [SerializeField]
    private LayerMask drivableLayerMask;

    [SerializeField]
    private LayerMask vehicleOnPlayerLayerMask;

    [Tooltip("Summoned objects will be blocked by other objects on these layers.")]
    [SerializeField]
    private LayerMask spawnBlockingLayerMask;

    /// <summary>
    /// A collection of various hints that will appear on the loading screen before a mission.
    /// </summary>
    [SerializeField]
    private List<LoadingScreen.HintData> loadingScreenHints;

    [SerializeField]
    private List<LoadingScreen.HintData> multiplayerLoadingScreenHints;

    /// <summary>
    /// The tip that will appear on the loading screen shown when pressing Campaign or Campaign+ on the main menu
    /// </summary>
    [Tooltip ("This loading screen appears when pressing Campaign or Campaign+ on the main menu")]
    [SerializeField]
    private LoadingScreen.HintData campaignLoadingScreenHint;

    /// <summary>
    /// A collection of all weapons that are in the game.
    /// </summary>
    [SerializeField]
    private List<WeaponBase> allWeapons;
    [SerializeField]
    private List<WeaponGroup> weaponGroupsTwoLevels;
    [SerializeField]
    private List<WeaponGroup> weaponGroups;
    [Tooltip ("Put weapons here to force give it to whatever rider you're using in editor")]
    [SerializeField]
    private List<WeaponBase> weaponsToForceToGiveToPlayer;


    private ObscuredFloat onlineNitroAwardForClosePassZone = 8f;

    /// <summary>
    /// The amount of Nitro that the driver receives when performing a close pass.
    /// </summary>
    [SerializeField]
    [Range(1, 40)]
    private float nitroAwardForClosePassZone;

    /// <summary>
    /// How much faster we'll go if we are drafting.
    /// </summary>
    [SerializeField]
    [Range(1, 3)]
    private float draftingMotorMultiplier;

    [SerializeField]
    [Range(1, 3)]
    private float onlineDraftingMotorMultiplier;

    /// <summary>
    /// How much faster our increased top speed is when drafting.
    /// </summary>
    [SerializeField]
    [Range(1, 3)]
    private float maxSpeedDraftingMultiplier;

    [SerializeField]
    [Range(1, 3)]
    private float maxSpeedDraftingMultiplierOnline;

    /// <summary>
    /// How much we'll multiply the bonus damage we get for decapitating enemies by.
    /// </summary>
    [SerializeField]
    [Range(1, 4)]
    private float decapMultiplier;

    /// <summary>
    /// Re isn't it, AI players have position numbers over their heads.  These are the actual textures that will become visible.
    /// </summary>
    [SerializeField]
    [Tooltip("The images that will display over the heads of AI racers. These textures do NOT display on the HUD.")]
    private Texture2D[] racePositionTextures;

    /// <summary>
    /// The Audio Mixer Group used by voice over
    /// </summary>
    [SerializeField]
    [Tooltip("The audio mixer group used by voice over")]
    private AudioMixerGroup voiceOverAudioMixerGroup;

    /// <summary>
    /// The Audio Mixer Group used by sound fx
    /// </summary>
    [SerializeField]
    [Tooltip("The audio mixer group used by sound fx")]
    private AudioMixerGroup soundFXAudioMixerGroup;

    /// <summary>
    /// The Audio Mixer Group used by music 
    /// </summary>
    [SerializeField]
    [Tooltip("The audio mixer group used by music")]
    private AudioMixerGroup musicAudioMixerGroup;

    [SerializeField]
    private StoryAudioData storyAudio;

    /// <summary>
    /// To make the numbers zoom in and out for a second or two to help bring attention to them.
    /// </summary>
    [SerializeField]
    [Range(1, 20)]
    private float defaultPopUpSize;

    [SerializeField]
    [Range(1, 20)]
    private float critHitPopUpSize;

    [SerializeField]
    [Range(1, 20)]
    private float reducedDmgPopUpSize;

    /// <summary>
    /// The particle system that disperses an actor into pixels.
    /// </summary>
    [SerializeField]
    [Tooltip("The audio mixer group used by voice over")]
    private ParticleSystem thanosDispersePixelsParticlePrefab;

    /// <summary>
    /// The shock wave of the thrown shield.
    /// </summary>
    [SerializeField]
    [Tooltip("Shock wave for captain america's shield")]
    private ParticleSystem shockwave;

    /// <summary>
    /// The sparks that go off when the thrown shield hits a player.
    /// </summary>
    [SerializeField]
    [Tooltip("Big sparks that go off when the shield hits a player")]
    private ParticleSystem captainUgandaShieldHitSparks;

    [SerializeField]
    [Tooltip("Shock wave for captain america's shield")]
    private ParticleSystem thanosSnockwave;

    /// <summary>
    /// Sounds that play when something hits metal.
    /// </summary>
    [SerializeField]
    [Tooltip("The audio mixer group used by music")]
    private AudioClip[] metalImpactSoundEffects;
    #endregion //Fields

    #region Properties

    [Serializable]
    public struct StoryAudioData
    {
        [Tooltip ("Sound that plays when a dialoague segment begins")]
        public AudioClip dialogueBeginAudio;
        [Tooltip ("Sound that plays when a dialoague segment ends")]
        public AudioClip dialogueEndAudio;
    }

    /// <summary>
    /// The version number associated per the SCHA. Must be incremented before build.
    /// </summary>
    public VersionNumber GameVersion
    {
        get 
        {
            return gameVersion;
        }
    }

    /// <summary>
    /// Don't change a mission's ID number after it's been set.  Ever.  Add an extension where needed instead.
    /// </summary>
    /// <returns></returns>
    public int GetNextMissionID()
    {
        var nextMissionToUse = nextMissionID++;
        return nextMissionToUse;
    }

    /// <summary>
    /// The missions in the quick race menu.
    /// </summary>
    public ReadOnlyCollection<MissionReference> QuickRaceMissions { get; private set; }

    /// <summary>
    /// The name of the field for all quick race missions. Used for debug purposes.
    /// </summary>
    public string QuickRaceMissionsName
    {
        get
        {
            return PDUtility.GetMemberName(() => quickRaceMissions);
        }
    }

    /// <summary>
    /// General purpose sphere that we can use to debug shit.
    /// </summary>
    public MeshRenderer DEBUGballGeneralPurpose
    {
        get { return dEBUGballGeneralPurpose; }
    }

    /// <summary>
    /// All of the high level stuff that all actors (rider + bike) hold, go here.
    /// </summary>
    public RRActorUnchangingElements ActorUnchangingElementsPrefab
    {
        get { return actorUnchangingElementsPrefab; }
    }

    /// <summary>
    /// Will be applied to our rider's head, if it's decapitated.
    /// </summary>
    public PhysicMaterial DecapitedHeadPhysMaterial
    {
        get { return decapitedHeadPhysMaterial; }
    }

    /// <summary>
    /// For power shielded enemies / those who have unblockableAttacks
    /// </summary>
    public Material PowerShieldMaterial
    {
        get 
        {
            return powerShieldMaterial;
        }
    }

    public Material PhantomPowerShieldMaterial
    {
        get
        {
            return phantomPowerShieldMaterial;
        }
    }

    /// <summary>
    /// Used to make faux-heads appear for powershielded players, who have their heads removed due to not wearing helmets.
    /// </summary>
    public MeshRenderer PowerShieldHeadMesh
    {
        get
        {
            return powerShieldHeadMesh;
        }
    }

    public ParticleSystem PowerShieldDestroyEffect
    {
        get
        {
            return powerShieldDestroyEffect;
        }
    }

    public ParticleSystem PhantomPowerShieldDestroyEffect
    {
        get
        {
            return phantomPowerShieldDestroyEffect;
        }
    }

    public AudioSource PowerShieldDestroySound
    {
        get
        {
            return powerShieldDestroySound;
        }
    }

    public AudioSource PowerShieldLoopingSound
    {
        get
        {
            return powerShieldLoopingSound;
        }
    }

    public ParticleSystem PowerShieldBikeCarCrashEffect
    {
        get
        {
            return powerShieldBikeCarCrashEffect;
        }
    }

    public Texture2D BossIcon
    {
        get
        {
            return bossIcon;
        }
    }

    /// <summary>
    /// The particle system that will play when our rider performs a critical kick.
    /// </summary>
    public ParticleSystem CritKickPartSystem
    {
        get { return critKickPartSystem; }
    }

    public RagdollController RagdollPrefab
    {
        get
        {
            return ragdollPrefab;
        }
    }

    /// <summary>
    /// The prefab we instantiate to make our player actors.
    /// </summary>
    public RRActor PlayerActorPrefab
    {
        get { return playerActorPrefab; }
    }

    public RRActor PlayerActorHalloweenPrefab
    {
        get { return playerActorHalloweenPrefab; }
    }

    /// <summary>
    /// This weapon will be given to the player every time they don't have a weapon.
    /// </summary>
    public WeaponBase DefaultPlayerWeapon
    {
        get { return defaultPlayerWeapon; }
    }

    /// <summary>
    /// The prefab we'll dynamically instantiate if a mission grants the player jump jets.
    /// </summary>
    public JumpJetsScript JumpJetsPrefab
    {
       get { return jumpJetsPrefab; }
    }

    /// <summary>
    /// The prefab we'll dynamically instantiate if a mission grants the player a grappling hook.
    /// </summary>
    public PlayerGrapplingHookCombatController GrapplingHookPrefab
    {
       get { return grapplingHookPrefab; }
    }

    /// <summary>
    /// The prefab that will appear above actors' heads when they take damage, receive HP, etc.
    /// </summary>
    public PopupNumberCanvas PopupNumberPrefab
    {
        get { return popupNumberPrefab; }
    }

    /// <summary>
    /// When advanced cars take a significant amount of damage, they will sprout these prefabs.
    /// </summary>
    public ParticleSystem AdvancedCarFirePrefab
    {
        get { return advancedCarFirePrefab; }
    }

    /// <summary>
    /// The layers that will be applied to player cameras to ensure that one player doesn't see another on-screen.
    /// </summary>
    public ReadOnlyCollection<int> PlayerCameraLayers { get; private set; }

    /// <summary>
    /// The layer that will be applied to things on the road
    /// </summary>
    public int RoadLayer
    {
        get
        {
            return roadLayer;
        }
    }
    
    /// <summary>
    /// The GUI layer.
    /// </summary>
    public int GUILayer
    {
        get
        {
            return guiLayer;
        }
    }

    /// <summary>
    /// Basically everything that we can drive on that isn't a non-drivable area.  Points are shot down at this to determine where the ground is.
    /// </summary>
    public LayerMask DrivableLayerMask
    {
        get { return drivableLayerMask; }
    }


    public LayerMask VehicleOnPlayerLayerMask
    {
        get { return vehicleOnPlayerLayerMask; }
    }

    /// <summary>
    /// Summoned objects will be blocked by other objects on these layers.
    /// </summary>
    public LayerMask SpawnBlockingLayerMask { get { return spawnBlockingLayerMask; } }

    /// <summary>
    /// A collection of various hints that will appear on the loading screen before a mission.
    /// </summary>
    public ReadOnlyCollection<LoadingScreen.HintData> LoadingScreenHints { get; private set; }

    public ReadOnlyCollection<LoadingScreen.HintData> MultiplayerLoadingScreenHints { get; private set; }

    /// <summary>
    /// The tip that will appear on the loading screen shown when pressing Campaign or Campaign+ on the main menu
    /// </summary>
    public LoadingScreen.HintData CampaignLoadingScreenHint
    {
        get { return campaignLoadingScreenHint; }
    }

    /// <summary>
    /// A collection of all weapons that are in the game.
    /// </summary>
    public ReadOnlyCollection<WeaponBase> AllWeapons { get; private set; }
    public ReadOnlyCollection<WeaponGroup> WeaponGroupsTwoLevels { get; private set; }
    public ReadOnlyCollection<WeaponGroup> WeaponGroups { get; private set; }
    public List<WeaponBase> WeaponsToForceToGiveToPlayer { get { return weaponsToForceToGiveToPlayer; } }

    /// <summary>
    /// The amount of Nitro that the driver receives when performing a close pass.
    /// </summary>
    public float NitroAwardForClosePassZone
    {
        get
        {
            return nitroAwardForClosePassZone;
        }
    }

    public ObscuredFloat OnlineNitroAwardForClosePassZone
    {
        get
        {
            return onlineNitroAwardForClosePassZone;
        }
    }


    public float DraftingMotorMultiplier
    {
        get
        {
            return draftingMotorMultiplier;
        }
    }

    /// <summary>
    /// How much faster we'll go if we are drafting in Online mode.
    /// </summary>
    public float OnlineDraftingMotorMultiplier
    {
        get
        {
            return onlineDraftingMotorMultiplier;
        }
    }

    /// <summary>
    /// How much faster our increased top speed is when drafting.
    /// </summary>
    public float MaxSpeedDraftingMultiplier
    {
        get
        {
            return maxSpeedDraftingMultiplier;
        }
    }

    /// <summary>
    /// How much faster our increased top speed is when drafting for Online mode.
    /// </summary>
    public float MaxSpeedDraftingMultiplierOnline
    {
        get
        {
            return maxSpeedDraftingMultiplierOnline;
        }
    }

    /// <summary>
    /// How much we'll multiply the bonus damage we get for decapitating enemies by.
    /// </summary>
    public float DecapMultiplier
    {
        get
        {
            return decapMultiplier;
        }
    }

    /// <summary>
    /// Re isn't it, AI players have position numbers over their heads.  These are the actual textures that will become visible.
    /// </summary>
    public Texture2D[] RacePositionTextures
    {
        get
        {
            return racePositionTextures;
        }
    }

    /// <summary>
    /// The Audio Mixer Group used by voice over
    /// </summary>
    public AudioMixerGroup VoiceOverAudioMixerGroup
    {
        get
        {
            return voiceOverAudioMixerGroup;
        }
    }

    /// <summary>
    /// The Audio Mixer Group used by sound fx
    /// </summary>
    public AudioMixerGroup SoundFXAudioMixerGroup
    {
        get
        {
            return soundFXAudioMixerGroup;
        }
    }

    /// <summary>
    /// The Audio Mixer Group used by music 
    /// </summary>
    public AudioMixerGroup MusicAudioMixerGroup
    {
        get
        {
            return musicAudioMixerGroup;
        }
    }

    public StoryAudioData StoryAudio
    {
        get
        {
            return storyAudio;
        }
    }

    public float DefaultPopUpSize
    {
        get
        {
            return defaultPopUpSize;
        }
    }

    public float CritHitPopUpSize
    {
        get
        {
            return critHitPopUpSize;
        }
    }

    public float ReducedDmgPopUpSize
    {
        get
        {
            return reducedDmgPopUpSize;
        }
    }

    public ParticleSystem ThanosDispersePixelsParticlePrefab
    {
        get
        {
            return thanosDispersePixelsParticlePrefab;
        }
    }

    public ParticleSystem CaptainUgandaShockwave
    {
        get
        {
            return shockwave;
        }
    }

    public ParticleSystem CaptainUgandaShieldHitSparks
    {
        get
        {
            return captainUgandaShieldHitSparks;
        }
    }

    public ParticleSystem ThanosSnockwave
    {
        get
        {
            return thanosSnockwave;
        }
    }

    public AudioClip[] MetalImpactSoundEffects
    {
        get
        {
            return metalImpactSoundEffects;
        }
    }
    #endregion //Properties

    #region Private Methods
    private void OnEnable()
    {
        if (playerCameraLayers == null)
        {
            playerCameraLayers = new int[4];
        }
        PlayerCameraLayers = Array.AsReadOnly(playerCameraLayers);

        if (quickRaceMissions == null)
            quickRaceMissions = new List<MissionReference>();

        QuickRaceMissions = quickRaceMissions.AsReadOnly();

        if (loadingScreenHints == null)
            loadingScreenHints = new List<LoadingScreen.HintData>();
        LoadingScreenHints = loadingScreenHints.AsReadOnly();

        if (multiplayerLoadingScreenHints == null)
            multiplayerLoadingScreenHints = new List<LoadingScreen.HintData>();
        MultiplayerLoadingScreenHints = multiplayerLoadingScreenHints.AsReadOnly();

        if (allWeapons == null)
            allWeapons = new List<WeaponBase>();
        allWeapons.RemoveAll(w => w == null);
        AllWeapons = allWeapons.AsReadOnly();

        if (weaponGroupsTwoLevels == null)
            weaponGroupsTwoLevels = new List<WeaponGroup>();
        weaponGroupsTwoLevels.RemoveAll(w => w == null);
        WeaponGroupsTwoLevels = weaponGroupsTwoLevels.AsReadOnly();

        if (weaponGroups == null)
            weaponGroups = new List<WeaponGroup>();
        weaponGroups.RemoveAll(w => w == null);
        WeaponGroups = weaponGroups.AsReadOnly();
    }
    #endregion //Private Methods
}
