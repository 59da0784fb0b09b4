using UnityEngine;
using BradaNo.Tools;

/// <summary>
/// The actor class works hand-in-hand with the gamemode to store all the properties that we may want to tweak externally, as well as
/// scripts, objects, and prefabs that we want to instance for every actor.
///
/// As long as an instance of this actor's prefab exists, he'll remain in the game and visible.
/// </summary>
[SelectionBase]
public class RRActorUnchangingElements : MonoBehaviour
{
    #region Public Typed Fields

    #region setup fields relevant to game objects
    /// <summary>
    /// The main script the controls our bike.
    /// </summary>
    public RRBike myBikeScript;

    /// <summary>
    /// The RRActor that this actor contains.
    /// </summary>
    [System.NonSerialized]
    public RRActor actor;

    /// <summary>
    /// Unity GUI canvas that we use for the HUD. We'll assign this canvas to the camera for this actor.
    /// </summary>
    [Tooltip("Unity GUI canvas that we use for the HUD. We'll assign this canvas to the camera for this actor.")]
    public Canvas HUDcanvasPrefab;

    /// <summary>
    /// Unity GUI canvas that we use for supplementing the post-misison NGUI elements
    /// </summary>
    [Tooltip("Unity GUI canvas that we use for supplementing the post-misison NGUI elements")]
    public Canvas supplementalPostMissionHUDcanvasPrefab;

    /// <summary>
    /// When our motorcycle prefab is instantiated, it will instiate here.
    /// </summary>
    [Tooltip("When our motorcycle prefab is instantiated, it will instiate here.")]
    public Transform motorcyclePrefabInstantiationPoint;

    /// <summary>
    /// The main script for controlling this bike's AI. Does nothing if this bike is player-controlled.
    /// </summary>
    [Tooltip("The main script for controlling this bike's AI. Does nothing if this bike is player-controlled.")]
    public AIBikeController myAIBikeController;

    /// <summary>
    /// The main script for controlling this bike's AI. Does nothing if this bike is player-controlled.
    /// </summary>
    [Tooltip("The main script for controlling this bike's AI. Does nothing if this bike is player-controlled.")]
    public OnlineAiBikeController myOnlineAIBikeController;

    /// <summary>
    /// Where we'll want our camera, which we generate from the camera prefab, to be located
    /// (different characters have different camera heights)
    /// </summary>
    [Tooltip("Where we'll want our camera, which we generate from the camera prefab, to be located")]
    public Transform cameraLocation;

    /// <summary>
    /// The location and rotation of the particle system that appears, near the bike's tires, when the bike drives offroad
    /// </summary>
    [Tooltip("The location and rotation of the particle system that appears, near the bike's tires, when the bike drives offroad")]
    public Transform offRoadParticleTransform;

    /// <summary>
    /// The camera pivot controls the rotation of the camera associated with this player.
    /// </summary>
    [Tooltip("The camera pivot controls the rotation of the camera associated with this player.")]
    public PlayerCameraPivot myCameraPivot;

    /// <summary>
    /// The main object that handles combat-related things. 
    /// </summary>
    [Tooltip("The main object that handles combat-related things. ")]
    public GameObject myCombatObject;

    /// <summary>
    /// The script that kindof manages our onscreen weapon inventory.
    /// </summary>
    [Tooltip("The script that kindof manages our onscreen weapon inventory.")]
    public WeaponSelector myWeaponSelectScript;

    /// <summary>
    /// Script that does the general functions, which are used by both the meleecombat script and the gun combat script
    /// </summary>
    [Tooltip("Script that does the general functions, which are used by both the meleecombat script and the gun combat script")]
    public GeneralCombatController myGeneralCombatScript;

    /// <summary>
    /// The script that manages all of our melee combat
    /// </summary>
    [Tooltip("The script that manages all of our melee combat")]
    public MeleeCombatScript myMeleeCombatScript;

    /// <summary>
    /// The script that keep track of what body parts and stuff belong to this actor so we don't end up hurting ourselves
    /// </summary>
    [Tooltip("The script that keep track of what body parts and stuff belong to this actor so we don't end up hurting ourselves")]
    public DontHurtYourselfScript myDontHurtSelfScript;

    /// <summary>
    /// The triggerbox that we utilize to decide how far back to zoom the camera when enemies come near
    /// </summary>
    [Tooltip("The triggerbox that we utilize to decide how far back to zoom the camera when enemies come near")]
    public DynamicCameraZone myDynamicCameraZone;

    /// <summary>
    /// This object gives us the Y location for where sparks will appear when one of our (really tall) bike colliders collides with something,
    /// </summary>
    [Tooltip("This object gives us the Y location for where sparks will appear when one of our (really tall) bike colliders collides with something")]
    public Transform impactEffectLocationForBikeCollisions;

    /// <summary>
    /// The camera that displays the view behind our player's bike
    /// </summary>
    [Tooltip("The camera that displays the view behind our player's bike")]
    public Camera rearViewMirrorCamera;

    /// <summary>
    /// The script that manages collisions with other bikes
    /// </summary>
    [Tooltip("The script that manages collisions with other bikes")]
    public BikeOnBikeColliderScript bikeOnBikeCollideScript;

    /// <summary>
    /// The prefab that will be copied and placed on our bike if this is a night level / one where bikes should have headlights.
    /// </summary>
    [Tooltip("The prefab that will be copied and placed on our bike if this is a night level / one where bikes should have headlights.")]
    public GameObject headlightsPrefab;

    /// <summary>
    /// The audio source that taunts play from.
    /// </summary>
    [Tooltip("The audio source that taunts play from.")]
    public AudioSource TauntSystemAudioSource;

    /// <summary>
    /// When an AI actor crashes offscreen, as a result of the player's actions, we'll activate this explosion lightsource so the player will be aware of the crash.
    /// </summary>
    [Tooltip("When an AI actor crashes offscreen, as a result of the player's actions, we'll activate this explosion lightsource so the player will be aware of the crash.")]
    public Light offScreenCrashLightSource;

    /// <summary>
    /// The location where the pickup particles will display on the player when they run into a pickup.
    /// </summary>
    [Tooltip("The location where the pickup particles will display on the player when they run into a pickup.")]
    public Transform pickupParticlesLocation;

    #endregion

    #endregion

    #region Unity Callbacks

    //Sanity check ourselves to make sure we aren't in the scene as a parentless object
    private void Start()
    {
        if (transform.parent == null)
        {
            PDLogger.LogWarning("Setup-Your unchangingElements object called " + name + " is free standing in the scene. It's only meant to be used as a prefab. Destroying now!");
            Destroy(gameObject);
        }
    }
    #endregion

};
