using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;
using XInputDotNetPure;
using TonemappingColorGrading = UnityStandardAssets.CinematicEffects.TonemappingColorGrading;

[RequireComponent(typeof(RRCameraSettings))]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public partial class RRCamera : MonoBehaviour
{
    private static bool runOnce = false;

    /// <summary>
    /// How a camera refers to itself (by group). A null group is meaningless, and
    /// is equivalent to never showing up in a list by group.  The 'A' group corresponds
    /// to the only camera used when in single player mode.
    /// </summary>
    [Flags]
    public enum Group
    {
        A = 1,
        B = 2,
        C = 4,
        D = 8
    }

    public const Group NoGroup = (Group)0,
                       AllGroups = ~NoGroup;

    #region _____Public_Tooltip_Fields______________________
    [Tooltip("The environmental effect (snow, sand, etc) that will follow our players around in the scene that uses this camera.")]
    public PlayerEnvironmentFX PlayerEnvironEffectPrefab;

    [Tooltip("The driving off road effect that will appear under players' tires when they drive on terrain.")]
    public ParticleSystem PlayerOffRoadEffectPrefab;
    #endregion

    #region _____Private_Tooltip_UserSet_____________________
    [SerializeField]
    [Tooltip("The triggerboxes that assist with autoaim, activate car part colliders so they can be shot, etc.")]
    private AimAddonsScript gunAimAddonsPrefab;

    [SerializeField]
    [Tooltip("How far the camera should be knocked backward (based on its forward transform) when nitro is engaged, when the camera is tilted 100% behind the player." +
              "If the player happens to be pointing the camera in a different direction when he engages nitro, the pushback effect will be reduced.")]
    private float MaxCameraNitroPushBackDistance = 5f;

    [Tooltip("How fast the camera moves backward when we engage nitro. Remember that this is multiplied by Time.deltaTime")]
    [SerializeField]
    private float CameraNitroPushBackLerpSpeed = 10f;

    [Tooltip("How fast the camera returns to its default position when nitro is turned off. Remember that this is multiplied by Time.deltaTime")]
    [SerializeField]
    private float CameraNitroOffReturnSpeed = 5f;

    [Tooltip("How many seconds we'll wait between checking to see who's in our dynamic camera trigger zone")]
    [SerializeField]
    private float TimeBetweenNearbyEnemyChecks = 0.5f;

    [SerializeField]
    [Tooltip("The rain effect attached to the camera.")]
    private GameObject RainParticleSystem;

    [SerializeField]
    private Transform baseCameraLocation;

    [SerializeField]
    [PDHeader("Debugging")]
    private LineRenderer autoAimDebugLineRenderer;
    #endregion

    private Transform cachedTransform;

    //Core Dependencies: We should NOT use the sub-cameras to modify our camera behavior. It should remain, for the most part, hands-off. The only time it should be one of our main points
    //is when we need to reference it for temporary effects, when it should only be used to grab the reference.
    private RRPlayer player = null;

    #region camera_personalized_effects_e.g._nitro_or_KickedAnEnemy
    private const float CameraDynamicZoomMaxDist_nearbyEnemies = 12f, CameraDynamicZoomMaxDist_kickedAnEnemy = 8f, CameraDynamicZoomLerpSpeed = 1.5f, CameraDynamicZoomEndLerpSpeed = 0.25f,
                        CameraZoomLerpSpeed_enemyKicked = 25f, CameraDynamicCancelKickEnemyZoomLerpSpeed = 1.5f;

    //Shift the camera backwards when we engage nitro.
    private bool doNitroCameraReposition = false;

    //Increase the blur for nitro. It's hardly noticeable, unfortunately.
    private float defaultMotionBlurScale = 0f;
    private const float NitroMotionBlurScaleMultiplier = 4f,
                        RespawnCameraMotionBlurScaleMultiplier = 8f;

    //This was to be for intensifying the noise field of view when nitro was on, and reverting when the player slows down again.
    private bool nitroEngaged = false;
    #endregion

    #region dynamic_camera_zoom_for_nearby_enemies
    private float currentCameraPushbackZPos = 0f;

    //Our camera should be pulled back when we kick an enemy, too.
    private Transform enemyThatWeRecentlyKicked = null;

    /// <summary>
    /// This is our zoom zone. If bikers are within its range, we dynamically zoom our camera.
    /// </summary>
    private DynamicCameraZone dynamicZoomTriggerZone;
    #endregion

    //The Player Environmental FX, brought down from BG2.
    private PlayerEnvironmentFX environmentEffects;

    //The off-road tire / water FX, brought down from BG2.
    private ParticleSystem offRoadParticles;

    private float nearClipPlaneDistance = 0f;
    private bool nearClipPlaneDistTemporarilyReduced = false;

    //Our reference to the camera responsible for rendering our rear view mirror.
    private Camera rearViewCamera = null;

    //Our local settings, passed in from the RRCameraSettings.
    private RRCameraSettings settings = null;

    //Our lone rain particle system. A prefab, to be dragged in the editor.
    private GameObject rainParticleSys = null;

    /// <summary>
    /// The Camera script associated with our actual camera.
    /// </summary>
    private Camera cachedCamera = null;

    /// <summary>
    /// The CameraMotionBlur script associated with our actual camera.
    /// </summary>
    private CameraMotionBlur motionBlur = null;

    /// <summary>
    /// The BleedBehavior script associated with our actual camera.
    /// </summary>
    private BleedBehavior bleedBehavior = null;

    /// <summary>
    /// The DepthOfField script associated with our actual camera.
    /// </summary>
    private DepthOfField depthOfField = null;

    /// <summary>
    /// The ColorCorrection script associated with our actual camera.
    /// </summary>
    private ColorCorrectionCurves colorCorrection = null;

    /// <summary>
    /// The CameraShake script associated with our actual camera.
    /// </summary>
    private CameraShakeScriptNoCoroutines cameraShake = null;

    //The original field of view we set the camera to depending on our screen's resolution aspect ratio.
    //This is the one we reset to when nitro is turned off.
    private float nonNitroFieldOfView = 0f;
    private const float NitroFieldOfViewMultiplier = 1.2f, NitroFieldOfViewChangeSpeed = 3f;

    //We pull the camera back a bit if there are enemies nearby, scaled by the distance to the farthest one.
    private const float NearbyActorZoomMultiplier = 0.55f;

    //This is to check every TimeBetweenNearbyEnemyChecks seconds to see who's in our zoom zone. This is a relatively expensive operation so we don't want it done every frame.
    private float momentOfLastNearbyEnemyCheck = 0f;
    private Transform currentFarthestBikeInDynamicZone = null;
    private RRBike bikeScriptOfCurrentFarthestActorInDynamicZone = null;

    //If there are enemies nearby, we pull the camera back.
    private bool enemiesInVicinityToGetOnCamera;

    //This signals that we have found our dynamic camera zone we're activating every X seconds.
    private bool dynamicZoneFound = false;

    //The current distance we're zoomed due to a nitro boost. Will lerp from its current value to the max in MaxCameraNitroPushBackDistance when nitro is first engaged,
    //will lerp back to 0 when it's ended.
    private float currentNitroCameraOffsetZ = 0f;

    //How far we are from our enemies if they're nearby. Again, will lerp back to this once there are no enemies nearby.
    private float currentDynamicZoomDistanceDueToNearbyEnemies = 0f;

    private bool lastNitroEffectsToggle = false;

    //When we kick an enemy, we zoom out the camera for a brief period, then bring it back.
    private float momentOfMostRecentEnemyKick = 0f;
    private const float TimeAfterEnemyKickToZoomout = 1f;
    private float currentKickedEnemyZoomDistance = 0f;

    #region ____BUILT-IN_UNITY_EVENTS_(Monobehaviours)___________

    private void Awake()
    {
        if (!Application.isPlaying)
        {
            if (RRCameraManager.Instance != null)
            {
                RRCameraManager.RegisterCamera(this);
            }
            else
            {
                PDLogger.LogError("There is no RRCameraManager in this scene. This is required for cameras and lighting to work properly.");
            }
        }

        else
        {
            DEBUG_ModifiedTrailerCameraPosition = Vector3.zero;
        }
    }

    // Use this for initialization
    private void Start()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        momentOfLastNearbyEnemyCheck = UnityEngine.Random.value;
    }

    private void OnDestroy()
    {
        if (!Application.isPlaying)
        {
            if (RRCameraManager.Instance != null)
            {
                if (Settings != null && Settings.SceneLighting != null && Settings.SceneLighting != RRCameraManager.CurrentCamera.Settings.SceneLighting)
                {
                    Settings.SceneLighting.SetLightingState(false);
                }

                RRCameraManager.UnregisterCamera(this);
            }
        }
    }

    #endregion

    #region ______RR_MCP_INTERFACE_FOR_CAMERA_______________________

    public bool IsCameraRRInitialized { get; private set; }

    public bool RRInitializeCamera(RRPlayer player, int playerIndex, int playerCount)
    {
        if (IsCameraRRInitialized)
        {
            return true;
        }

        this.player = player;

        dynamicZoomTriggerZone = player.actor.UnchangingElements.myDynamicCameraZone;
        rearViewCamera = player.actor.UnchangingElements.rearViewMirrorCamera;
        baseCameraLocation = player.actor.UnchangingElements.cameraLocation;

        // Position our camera
        cachedTransform = transform;
        cachedTransform.parent = player.cameraPivot.transform;
        cachedTransform.position = baseCameraLocation.position;
        cachedTransform.rotation = baseCameraLocation.rotation;

        if (MotionBlur != null)
        {
            defaultMotionBlurScale = motionBlur.velocityScale;
        }

        // Hide other player cameras from this camera
        var playerCameraLayers = BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.PlayerCameraLayers;

        for (int i = 0; i < playerCameraLayers.Count; i++)
        {
            Camera.cullingMask &= ~(1 << playerCameraLayers[i]);
            rearViewCamera.cullingMask &= ~(1 << playerCameraLayers[i]);
        }

        // Make sure this camera can see objects on its layer
        Camera.cullingMask |= (1 << playerCameraLayers[playerIndex]);
        rearViewCamera.cullingMask |= (1 << playerCameraLayers[playerIndex]);

        // Assign our starting near clip plane distance
        nearClipPlaneDistance = Camera.nearClipPlane;

        ///////////////////////////////////////
        //
        // SET RECTANGLE AND DISPLAY
        //
        ///////////////////////////////////////

        if (!OnlineMultiplayerController.onlineModeOn)
        {
            if (!SavedDataManager.Settings.multipleMonitors || RRGameMode.Current.Players.Count == 1)
            {
                Camera.targetDisplay = 0;
            }

            else if (SavedDataManager.Settings.multipleMonitors)
            {
                bool isEditor = Application.isEditor;

                if ((!isEditor && Display.displays.Length == 2) || (isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate == 2))
                {
                    if (!Application.isEditor)
                    {
                        if (RRGameMode.Current.Players.Count > 1 && !Display.displays[1].active)
                        {
                            Debug.LogWarning("Activating monitor / display 2 since it's not active!");
                            Display.displays[1].Activate();

                            MultiMonitorUtility.SetFocusOnWindowForStreaming();
                        }
                    }

                    switch (playerCount)
                    {
                        case 1:
                            Camera.targetDisplay = 0;
                            break;

                        case 2:

                            if (playerIndex == 0)
                            {
                                Camera.targetDisplay = 0;
                            }

                            else if (playerIndex == 1)
                            {
                                Camera.targetDisplay = 1;
                            }
                            break;

                        case 3:

                            if (playerIndex == 0)
                            {
                                Camera.targetDisplay = 0;
                            }

                            else
                            {
                                Camera.targetDisplay = 1;
                            }
                            break;

                        case 4:

                            if (playerIndex == 0 || playerIndex == 1)
                            {
                                Camera.targetDisplay = 0;
                            }

                            else
                            {
                                Camera.targetDisplay = 1;
                            }
                            break;
                    }
                }

                else if ((!isEditor && Display.displays.Length >= 3) || (isEditor && RROverseer.DEBUG_editor_MonitorsToSimulate >= 3))
                {
                    if (!Application.isEditor)
                    {
                        if (RRGameMode.Current.Players.Count > 1 && !Display.displays[1].active)
                        {
                            Debug.LogWarning("Activating monitor / display 2 since it's not active!");
                            Display.displays[1].Activate();

                            MultiMonitorUtility.SetFocusOnWindowForStreaming();
                        }

                        if (RRGameMode.Current.Players.Count > 2 && !Display.displays[2].active)
                        {
                            Debug.LogWarning("Activating monitor / display 3 since it's not active!");
                            Display.displays[2].Activate();

                            MultiMonitorUtility.SetFocusOnWindowForStreaming();
                        }
                    }

                    switch (playerCount)
                    {
                        case 1:
                            Camera.targetDisplay = 0;
                            break;

                        case 2:

                            if (playerIndex == 0)
                            {
                                Camera.targetDisplay = 0;
                            }

                            else if (playerIndex == 1)
                            {
                                Camera.targetDisplay = 1;
                            }
                            break;

                        case 3:

                            if (playerIndex == 0)
                            {
                                Camera.targetDisplay = 0;
                            }

                            else if (playerIndex == 1)
                            {
                                Camera.targetDisplay = 1;
                            }

                            else if (playerIndex == 2)
                            {
                                Camera.targetDisplay = 2;
                            }
                            break;

                        case 4:

                            if (playerIndex == 0)
                            {
                                Camera.targetDisplay = 0;
                            }

                            else if (playerIndex == 1)
                            {
                                Camera.targetDisplay = 1;
                            }

                            else if (playerIndex == 2 || playerIndex == 3)
                            {
                                Camera.targetDisplay = 2;
                            }
                            break;
                    }
                }
            }

            Rect[] playerViewports = DisplayUtility.GetPlayerViewportRectsForAllPlayers(playerCount);
            Camera.rect = playerViewports[playerIndex];
        }

        else
        {
            Camera.rect = new Rect(0, 0, 1, 1);
        }

        // Set our field of view depending on our aspect ratio, and set our camera's position based on it. Higher aspect ratio = stripped display. This means
        // less stuff can be seen up or down, and our camera will need to be further back to see what it needs to see.
        SetAppropriateCameraZoomAndFieldOfViewForAspectRatio();

        // Setup up back references
        player.actor.Bike.nitroCamera = this;

        // Initialize our aim helper objects
        AimAddonsScript newAimAddons = Instantiate(gunAimAddonsPrefab);
        newAimAddons.transform.parent = transform;
        newAimAddons.transform.localPosition = Vector3.zero;
        newAimAddons.transform.localRotation = Quaternion.identity;
        newAimAddons.myAutoAimTargetManager.cameraPivot = player.cameraPivot;
        newAimAddons.myAutoAimTargetManager.dontHurtYourself = player.actor.UnchangingElements.myDontHurtSelfScript;

        ///////////////////////////////////////
        //
        // INSTANTIATE OUR ENVIRONMENTAL FX
        //
        ///////////////////////////////////////

        Transform vehicleTransform = player.actor.UnchangingElements.transform;

        if (PlayerEnvironEffectPrefab != null)
        {
            environmentEffects = Instantiate(PlayerEnvironEffectPrefab, vehicleTransform.position, vehicleTransform.rotation);
            environmentEffects.transform.parent = vehicleTransform;

            environmentEffects.Bike = player.actor.UnchangingElements.myBikeScript;
        }

        if (PlayerOffRoadEffectPrefab != null)
        {
            offRoadParticles = Instantiate(PlayerOffRoadEffectPrefab, player.actor.UnchangingElements.offRoadParticleTransform.position, player.actor.UnchangingElements.offRoadParticleTransform.rotation);
            offRoadParticles.transform.parent = vehicleTransform;
            offRoadParticles.Stop();
            player.actor.Bike.SetOffRoadParticleSystem(offRoadParticles);
        }

        //Set our quality settings. If we disable all stuff on less powerful machines in our CameraScripts module, we need to adjust the settings
        //when the camera is instantiated at the start of the level (even though RRCameraManager has a list with all the available cameras).
        QualitySettingsManager.ApplyCameraQualitySettings(gameObject.GetComponent<RRCamera>());

        // There may be other post processing effects we deleted on our main camera that we don't want on our rear-view camera. The prime example so far is the color grading on the trailer camera.
        // We're going to delete it, but store the values in the main camera script instance since we attached this to the sub one in our prefab .psd. Ease of access to us, easy removal for those that want to.
        TonemappingColorGrading colorGraderOnRearViewCamera = rearViewCamera.GetComponent<TonemappingColorGrading>();
        if (colorGraderOnRearViewCamera != null)
        {
            Destroy(colorGraderOnRearViewCamera);
        }

        // This line is why we did that before. We need to add our color grading back onto our rearview camera.
        TonemappingColorGrading colorGraderOnMainCamera = GetComponent<TonemappingColorGrading>();
        if (colorGraderOnMainCamera != null)
        {
            TonemappingColorGrading newColorGradingOnRearViewCam = rearViewCamera.gameObject.AddComponent<TonemappingColorGrading>();
            newColorGradingOnRearViewCam.eyeAdaptation = colorGraderOnMainCamera.eyeAdaptation;
            newColorGradingOnRearViewCam.tonemapping = colorGraderOnMainCamera.tonemapping;
            newColorGradingOnRearViewCam.colorGrading = colorGraderOnMainCamera.colorGrading;
            newColorGradingOnRearViewCam.lut = colorGraderOnMainCamera.lut;
        }

        SetCameraState(true);

        gameObject.SetActive(true);

        IsCameraRRInitialized = true;

        return true;
    }

    public bool RRTeardown()
    {
        if (!IsCameraRRInitialized)
        {
            return true;
        }

        var temp = new GameObject();
        temp.name = "TEMP CAMERA GAMEOBJECT";

        transform.parent = temp.transform;
        enabled = false;

        if (environmentEffects != null)
        {
            Destroy(environmentEffects.gameObject);
        }

        player.actor.Bike.SetOffRoadParticleSystem(null);
        if (offRoadParticles != null)
        {
            Destroy(offRoadParticles.gameObject);
        }

        IsCameraRRInitialized = false;

        return true;
    }

    private bool Validate()
    {
        if (PlayerEnvironEffectPrefab == null)
        {
            PDLogger.LogWarningFormat("Camera '{0}' does not have a player environmental effects prefab assigned.", name);
        }

        if (PlayerOffRoadEffectPrefab == null)
        {
            PDLogger.LogWarningFormat("Camera '{0}' does not have a player environmental effects prefab assigned.", name);
        }

        if (gunAimAddonsPrefab == null)
        {
            PDLogger.LogWarning(this, "Asset-No AimAddons prefab found on your camera. You need those.");
            RRUtility.ErrorPause();
            return false;
        }

        return true;
    }

    #endregion ____RR_MCP_INTERFACE_FOR_CAMERA_______________________

    #region ___PROPERTIES__________________________

    public RRCameraSettings Settings
    {
        get
        {
            if (settings == null)
            {
                settings = GetComponent<RRCameraSettings>();
            }

            return settings;
        }
    }

    public GameObject RainParticleSys
    {
        get
        {
            if (rainParticleSys == null)
            {
                rainParticleSys = RainParticleSystem;
            }

            return rainParticleSys;
        }
    }

    public Camera Camera
    {
        get
        {
            if (cachedCamera == null)
            {
                cachedCamera = GetComponent<Camera>();
            }

            return cachedCamera;
        }
    }

    public CameraMotionBlur MotionBlur
    {
        get
        {
            if (motionBlur == null)
            {
                motionBlur = GetComponent<CameraMotionBlur>();
            }

            return motionBlur;
        }
    }

    public BleedBehavior BleedBehavior
    {
        get
        {
            if (bleedBehavior == null)
            {
                bleedBehavior = GetComponent<BleedBehavior>();
            }

            return bleedBehavior;
        }
    }

    public DepthOfField DepthOfField
    {
        get
        {
            if (depthOfField == null)
            {
                depthOfField = GetComponent<DepthOfField>();
            }

            return depthOfField;
        }
    }

    public ColorCorrectionCurves ColorCorrection
    {
        get
        {
            if (colorCorrection == null)
            {
                colorCorrection = GetComponent<ColorCorrectionCurves>();
            }

            return colorCorrection;
        }
    }

    public CameraShakeScriptNoCoroutines CameraShake
    {
        get
        {
            if (cameraShake == null)
            {
                cameraShake = GetComponent<CameraShakeScriptNoCoroutines>();
            }

            return cameraShake;
        }
    }

    #endregion ___PROPERTIES__________________________

    public void SetCameraState(bool isActive)
    {
        gameObject.SetActive(isActive);

        if (Settings.SceneLighting != null)
        {
            Settings.SceneLighting.SetLightingState(isActive);
        }

        else if (isActive)
        {
            PDLogger.LogWarning(this, "Setup-No scene lights are associated with camera. You need to drag and drop a lighting object from your scene" + name);
            RRUtility.ErrorPause();
        }

        if (isActive)
        {
            Settings.ApplyRenderSettings();
            Settings.ApplyLightmap();
            Settings.ApplyReflectionCubemap();
            
            //Apply our camera quality settings again / first AS they're enabled.
            Settings.ApplyCameraQualitySettings(this);
        }

        else
        {
            Settings.UnloadLightmaps();
        }
    }

    #region CAMERA_ZOOM_FOV_TRANSLATE_ROTATION_____

    public void SetDefaultLocalPosition(float cameraMoveForwardAmount)
    {
        defaultLocalPosForAspectRatio = player.cameraPivot.transform.InverseTransformDirection(transform.forward) * cameraMoveForwardAmount;
        transform.localPosition = baseCameraLocation.localPosition + defaultLocalPosForAspectRatio;
    }

    public void StartCameraDynamicZoomoutBecauseWeKickedSomeone(Transform enemyWeKicked)
    {
        enemyThatWeRecentlyKicked = enemyWeKicked;
        momentOfMostRecentEnemyKick = Time.time;
    }
    #endregion

    #region ______GAMEPLAY______UPDATE____________________

    //This update method is for things that should be done in order for our camera to maintain correct focus, position, rotation, zoom, etc. Other cosmetic effects
    //Such as head bobbing or movement from slane merges should be handled by the RearView / Camera scripts. This is for the "logically internal" aspect of the camera.
    public void UpdateCamera()
    {
        if (!dynamicZoneFound)
        {
            if (dynamicZoomTriggerZone == null)
            {
                if (!RRSceneExtensions.IsMenu(RRSceneExtensions.GetCurrent()))
                {
                    Debug.LogWarning("Setup-Our camera doesn't have a reference to its dynamic zoom zone. This probably means the camera is freestanding in the scene. Disabling this script now!", gameObject);
                }

                enabled = false;
                return;
            }

            dynamicZoneFound = true;
        }

        //First, we do our expensive update method. Every so often we are going to see if we have foes in our DynamicCameraTriggerZone. This is our camera zoom zone.
        //We only want to do this if our camera is capable of having a dynamic zone (not in conflict with weapon autoaim or interfering with it).
        if (player.cameraPivot.currentWeaponAllowsForDynamicZoom && Time.time > momentOfLastNearbyEnemyCheck + TimeBetweenNearbyEnemyChecks)
        {
            momentOfLastNearbyEnemyCheck = Time.time;

            //Extremely important: If we have fallen off our bikes, lost a life, and returned, our dynamic camera zone won't match the new bike object.
            //We run a method to check for this and correct it if necessary.
            dynamicZoomTriggerZone.CheckForFallenAndDeadBikersInZone();

            if (dynamicZoomTriggerZone.GetFarthestBikeInTriggerZone() != null)
            {
                currentFarthestBikeInDynamicZone = dynamicZoomTriggerZone.GetFarthestBikeInTriggerZone();
                bikeScriptOfCurrentFarthestActorInDynamicZone = currentFarthestBikeInDynamicZone.GetComponent<RRBike>();
                enemiesInVicinityToGetOnCamera = true;
            }
            else
            {
                enemiesInVicinityToGetOnCamera = false;
            }
        }

        DetermineCameraPullBackDueToKickedAnEnemy();
        DetermineCurrentDynamicZoomDueToNearbyEnemies();

        if (!player.actor.Bike.IsKnockedOffBike)
        {
            Vector3 dynamicZoomoutCameraOffsetNoKick = player.cameraPivot.transform.InverseTransformDirection(transform.forward) * (currentDynamicZoomDistanceDueToNearbyEnemies + currentKickedEnemyZoomDistance);
            Vector3 desiredLocalPosition = baseCameraLocation.localPosition + defaultLocalPosForAspectRatio + currentNitroCameraOffset - dynamicZoomoutCameraOffsetNoKick + DEBUG_ModifiedTrailerCameraPosition;
            
            //Run this method that makes sure our camera clips nothing.
            AdjustLocalPositionForCollisionWithGeometry(desiredLocalPosition);
        }

        else
        {
            if (nearClipPlaneDistTemporarilyReduced)
            {
                cachedCamera.nearClipPlane = nearClipPlaneDistance;
                nearClipPlaneDistTemporarilyReduced = false;
            }
        }

        ///////////////////////////////////////
        //
        // FIELD OF VIEW
        //
        ///////////////////////////////////////

        if (nitroEngaged)
        {
            Camera.fieldOfView = Mathf.Lerp(Camera.fieldOfView, nonNitroFieldOfView * NitroFieldOfViewMultiplier, NitroFieldOfViewChangeSpeed * Time.deltaTime);
        }

        else if (Camera.fieldOfView != nonNitroFieldOfView)
        {
            if (RRUtility.ValuesCloseTogether(Camera.fieldOfView, nonNitroFieldOfView, 0.1f))
            {
                Camera.fieldOfView = nonNitroFieldOfView;
            }

            else
            {
                Camera.fieldOfView = Mathf.Lerp(Camera.fieldOfView, nonNitroFieldOfView, CameraDynamicCancelKickEnemyZoomLerpSpeed * Time.deltaTime);
            }
        }
    }

    #endregion

    #region CAMERA_POSITION_ZOOM_ADJUSTMENTS

    /// <summary>
    /// Method: SetAppropriateCameraZoomAndFieldOfViewForAspectRatio
    /// 
    /// This method determines appropriate zoom and default field of view based on our resolution and aspect ratio.
    /// This can, obviously, be tweaked any way you like - the whole point is to make sure you can see all of the headlight
    /// for every resolution, and get the correct field of view to avoid barrel distortion. You can always just use the same
    /// values for all (unlikely but possible, if only one screen resolution is supported for the game) or tweak some/all of them
    /// as is relevant here for your specific game.
    /// </summary>
    private void SetAppropriateCameraZoomAndFieldOfViewForAspectRatio()
    {
        #region _____IF_SHOWING_A_WIDE_OR_SQUARE_ASPECT_RATIO_________________

        float refrenceResolutionAsPerson = (float)Camera.pixelWidth / (float)Camera.pixelHeight;
        float adjustmentDistance = 0f;

        //4:3 ASPECT RATIO - ARCADE TATE
        if (refrenceResolutionAsPerson <= 1.4f)
        {
            adjustmentDistance = 20f;
            Camera.fieldOfView = 80f;
            nonNitroFieldOfView = 80f;
        }

        else if (refrenceResolutionAsPerson <= 1.61f)
        {
            adjustmentDistance = 17.5f;
            Camera.fieldOfView = 61f;
            nonNitroFieldOfView = 61f;
        }

        else if (refrenceResolutionAsPerson <= 1.8f)
        {
            adjustmentDistance = 16.2f;
            Camera.fieldOfView = 55f;
            nonNitroFieldOfView = 55f;
        }

        else if (refrenceResolutionAsPerson <= 2.5f)
        {
            adjustmentDistance = 10f;

            Camera.fieldOfView = 39f;
            nonNitroFieldOfView = 39f;
        }
        #endregion _____IF_SHOWING_A_WIDE_OR_SQUARE_ASPECT_RATIO_________________

        else if (refrenceResolutionAsPerson <= 2.7f)
        {
            adjustmentDistance = 7f;

            Camera.fieldOfView = 31f;
            nonNitroFieldOfView = 31f;
        }

        else if (refrenceResolutionAsPerson <= 3.3f)
        {
            adjustmentDistance = 5f;
            Camera.fieldOfView = 28f;
            nonNitroFieldOfView = 28f;
        }

        else if (refrenceResolutionAsPerson <= 3.6f)
        {
            adjustmentDistance = 3f;
            Camera.fieldOfView = 27.5f;
            nonNitroFieldOfView = 27.5f;
        }

        else
        {
            adjustmentDistance = 1f;
            Camera.fieldOfView = 27.5f;
            nonNitroFieldOfView = 27.5f;
        }

        SetDefaultLocalPosition(adjustmentDistance);
    }

    private void DetermineCameraZoomDueToNitro()
    {
        if (doNitroCameraReposition)
        {
            currentNitroCameraOffsetZ = Mathf.Lerp(currentNitroCameraOffsetZ, MaxCameraNitroPushBackDistance, Time.deltaTime * CameraNitroPushBackLerpSpeed);

            currentNitroCameraOffset = -transform.InverseTransformDirection(player.actor.VehicleTransform.forward * currentNitroCameraOffsetZ);
        }

        else if (currentNitroCameraOffsetZ > 0.05f)
        {
            currentNitroCameraOffsetZ = Mathf.Lerp(currentNitroCameraOffsetZ, 0f, Time.deltaTime * CameraNitroOffReturnSpeed);

            currentNitroCameraOffset = -transform.InverseTransformDirection(player.actor.VehicleTransform.forward * currentNitroCameraOffsetZ);
        }
    }

    private void DetermineCurrentDynamicZoomDueToNearbyEnemies()
    {
        //Now that we have the correct foe in our trigger box, get the distance relative to our focus zoom.
        //To help eliminate jitters, we are going to lerp this toward the target destination.
        if (player.cameraPivot.currentWeaponAllowsForDynamicZoom && enemiesInVicinityToGetOnCamera)
        {
            float dynamicZoomDistOurTargetLerpTo;

            if (currentFarthestBikeInDynamicZone != null)
            {
                dynamicZoomDistOurTargetLerpTo = Mathf.Min(CameraDynamicZoomMaxDist_nearbyEnemies * NearbyActorZoomMultiplier,
                                                              DistanceToFarthestNonCrashedActorInDynamicZone() * NearbyActorZoomMultiplier);
            }
            else
            {
                dynamicZoomDistOurTargetLerpTo = 0f;
            }

            currentDynamicZoomDistanceDueToNearbyEnemies = Mathf.Lerp(currentDynamicZoomDistanceDueToNearbyEnemies, dynamicZoomDistOurTargetLerpTo, Time.deltaTime * CameraDynamicZoomLerpSpeed);
        }

        //Scale down the effect we had currently zoomed out for when the enemies are no longer visible to the camera. Do NOT use a Slerp for this - we want the lerp to have
        //extremely soft ease out.
        else if (currentDynamicZoomDistanceDueToNearbyEnemies > 0.01f)
        {
            currentDynamicZoomDistanceDueToNearbyEnemies = Mathf.Lerp(currentDynamicZoomDistanceDueToNearbyEnemies, 0f, Time.deltaTime * CameraDynamicZoomEndLerpSpeed);
        }
    }

    /// <summary>
    /// Returns the distance from our vehicle to the farthest bike in our dynamic zone, or 0 if that biker has been knocked off.
    /// </summary>
    /// <returns></returns>
    private float DistanceToFarthestNonCrashedActorInDynamicZone()
    {
        if (!bikeScriptOfCurrentFarthestActorInDynamicZone.IsKnockedOffBike)
        {
            return (player.actor.VehicleTransform.position - currentFarthestBikeInDynamicZone.position).magnitude;
        }
        
        return 0f;
    }

    public void ToggleNitroCameraEffects(bool nitroEffectsToggle)
    {
        //This information is passed to us any time nitro is on. If there's a change, we don't want to call these every Update() cycle.
        nitroEngaged = nitroEffectsToggle;

        if (lastNitroEffectsToggle == nitroEffectsToggle)
        {
            return;
        }

        lastNitroEffectsToggle = nitroEffectsToggle;

        if (motionBlur == null)
        {
            return;
        }

        if (nitroEffectsToggle)
        {
            motionBlur.velocityScale = defaultMotionBlurScale * NitroMotionBlurScaleMultiplier;
        }

        else
        {
            motionBlur.velocityScale = defaultMotionBlurScale;
        }
    }

    public void ToggleRespawnMotionBlur(bool respawnEffectsToggle)
    {
        if (motionBlur == null)
        {
            return;
        }

        if (respawnEffectsToggle)
        {
            motionBlur.velocityScale = defaultMotionBlurScale * RespawnCameraMotionBlurScaleMultiplier;
        }

        else
        {
            motionBlur.velocityScale = defaultMotionBlurScale;
        }
    }

    private void DetermineCameraPullBackDueToKickedAnEnemy()
    {
        if (KickedAnEnemyRecently())
        {
            float magnitudeFoeToPlayer = Vector3.Distance(enemyThatWeRecentlyKicked.position, player.actor.VehicleTransform.position);

            float desiredZoomDistance = Mathf.Min(CameraDynamicZoomMaxDist_kickedAnEnemy, magnitudeFoeToPlayer + 7.0f);
            currentKickedEnemyZoomDistance = Mathf.Lerp(currentKickedEnemyZoomDistance, desiredZoomDistance, Time.deltaTime * CameraZoomLerpSpeed_enemyKicked);
        }

        else if (currentKickedEnemyZoomDistance > 0.01f)
        {
            currentKickedEnemyZoomDistance = Mathf.Lerp(currentKickedEnemyZoomDistance, 0f, Time.deltaTime * CameraDynamicCancelKickEnemyZoomLerpSpeed);
        }
    }

    private bool KickedAnEnemyRecently()
    {
        if (enemyThatWeRecentlyKicked != null)
        {
            if (Time.time > momentOfMostRecentEnemyKick + TimeAfterEnemyKickToZoomout)
            {
                enemyThatWeRecentlyKicked = null;
                return false;
            }

            return true;
        }

        return false;
    }
    #endregion

    #region ___CAMERA_COLLISION_WITH_SCENE_GEOMETRY_TO_AVOID_CLIPPING______

    /// <summary>
    /// Method: AdjustLocalPositionForCollisionWithGeometry
    /// 
    /// If there's an object between our camera and its focus point, we're going to zoom in to an appropriate distance so the object
    /// is not obscuring what we're trying to see on screen.
    /// 
    /// A lot of the calculation happens in helper methods. Here we're receiving calculations and resetting local position, as well
    /// as sending calculations on to helper methods to determine whether objects are in line with our focus position.
    /// </summary>
    /// <param name="desiredLocalPosition"></param>
    private void AdjustLocalPositionForCollisionWithGeometry(Vector3 desiredLocalPosition)
    {
        #region ____SET_GLOBAL_CACHED_TRANSFORMS_________
        cachedTransform.localPosition = desiredLocalPosition;
        #endregion ____SET_GLOBAL_CACHED_TRANSFORMS_________

        #region ____CHECK_FOR_UPWARD_TILT_NEARCLIP_REDUCTION_TWEAK________

        //If our camera is tilted upwards, our neck region and bits of our head and stuff that our camera is usually far from can be close enough to it now to be seen.
        //To account for this, we're going to reduce the near plane value as we aim up.
        if (player.cameraPivot.CurrentAimingPitch < -35f)
        {
            cachedCamera.nearClipPlane = nearClipPlaneDistance * 0.5f;
            nearClipPlaneDistTemporarilyReduced = true;
        }

        else if (nearClipPlaneDistTemporarilyReduced)
        {
            cachedCamera.nearClipPlane = nearClipPlaneDistance;
            nearClipPlaneDistTemporarilyReduced = false;
        }
        #endregion ____CHECK_FOR_UPWARD_TILT_NEARCLIP_REDUCTION_TWEAK________

        ////////////////////////////////////////////////////
        #region _____RETURN_IF_WE_TILT_TOO_FAR_UP________________
        ////////////////////////////////////////////////////
        if (player.cameraPivot.CurrentAimingPitch > 65f)
        {
            return;
        }
        #endregion _____RETURN_IF_WE_TILT_TOO_FAR_UP________________

        ///////////////////////////////////////
        //
        //
        // I N   C R E D I B I L Y   I M P O R T A N T: Find the point on the camera's forward-ray-vector that is tangent to player head location.
        //
        // This ensures that we adjust the camera's pullback / near clip spot correctly. If it's behind the rider - as it logically will be BEFORE we
        // make this adjustment - then we will not weed out stuff 'on the side of his face' both as it relates to clipping his head and 'sitting in front / blocking view' so to speak.
        //
        ///////////////////////////////////////
        Vector3 originR;
        Vector3 cameraPos = cachedTransform.position,
                cameraForward = cachedTransform.forward,
                vehiclePos = player.actor.VehicleTransform.position,
                vehicleUp = player.actor.VehicleTransform.up;

        Vector3 uPerpendicularToD = Vector3.Cross(cameraForward, vehicleUp),
                wPerpendicularToUToD = Vector3.Cross(uPerpendicularToD, cameraPos - vehiclePos) / Vector3.Dot(uPerpendicularToD, uPerpendicularToD);
        originR = cameraPos - cameraForward * Vector3.Dot(vehicleUp, wPerpendicularToUToD);

        Debug.DrawRay(cameraPos, cameraForward * 50f, Color.red);
        Debug.DrawRay(vehiclePos, vehicleUp * 50f, Color.red);
        ///////////////////////////////////////

        // In the RearView script we have done specific layer mask exclusions to make sure we occur on the correct layers and NOT on things that should be omitted, such as triggers or rider/car colliders
        RaycastHit hit;
        float raycastDistance = (cachedTransform.position - originR).magnitude + nearClipPlaneDistance;

        if (Physics.Raycast(originR, -transform.forward, out hit, raycastDistance, player.cameraPivot.CameraCollideRayLayers))
        {
            if (hit.collider.GetComponent<TAGSubstanceRoad>() ||
                hit.collider.GetComponent<TAGSubstanceTerrain>() ||
                hit.collider.GetComponent<TAGTunnelWall>())
            {
                transform.localPosition = transform.parent.InverseTransformPoint(hit.point + transform.forward * nearClipPlaneDistance);
            }
        }
    }

    #endregion ___CAMERA_COLLISION_WITH_SCENE_GEOMETRY_TO_AVOID_CLIPPING______

    #region ____DEBUG________________

    public void DEBUG_AdjustAutoAimRadiusDebugDisplay(float autoAimRadius)
    {
        if (autoAimDebugLineRenderer == null)
        {
            PDLogger.LogFormat(player.actor.VehicleTransform, "No autoaim radius to show for our current weapon on actor '{0}'.", player.actor);
            return;
        }

        if (autoAimRadius == 0)
        {
            return;
        }

        Vector2 screenPos = player.cameraPivot.CrossHairScreenPosition;
        Camera camera = GetComponent<Camera>();

        Vector3 ndcDebugLocation = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, camera.nearClipPlane));
        Vector3 ndcDebugLocationWithRadiusApplied = camera.ScreenToWorldPoint(new Vector3(screenPos.x + autoAimRadius, screenPos.y, camera.nearClipPlane));

        float debugRadius = Vector3.Distance(ndcDebugLocation, ndcDebugLocationWithRadiusApplied);

        Vector3 legOne = debugRadius * new Vector3(-1, -1, 0);
        Vector3 legTwo = debugRadius * new Vector3(-1, 1, 0);
        Vector3 legThree = debugRadius * new Vector3(1, 1, 0);
        Vector3 legFour = debugRadius * new Vector3(1, -1, 0);

        autoAimDebugLineRenderer.SetPosition(0, legOne);
        autoAimDebugLineRenderer.SetPosition(1, legTwo);
        autoAimDebugLineRenderer.SetPosition(2, legThree);
        autoAimDebugLineRenderer.SetPosition(3, legFour);
        autoAimDebugLineRenderer.SetPosition(4, legOne);
    }

    //DEBUG - Adjust camera position / rotation when taking trailer shots.
    float DEBUG_TrailerCamCurrentTranslatePerSecond = 5f;

    private void DEBUG_AdjustCameraAndCameraPivotObjPosForTrailer()
    {
        //Speed modifier
        if (UnityEngine.Input.GetKey(KeyCode.UpArrow))
        {
            DEBUG_TrailerCamCurrentTranslatePerSecond = DEBUG_TrailerCamCurrentTranslatePerSecond * 1.015f;
            Debug.Log("Trailer Camera Sensitivity = " + DEBUG_TrailerCamCurrentTranslatePerSecond);
        }

        else if (UnityEngine.Input.GetKey(KeyCode.DownArrow))
        {
            DEBUG_TrailerCamCurrentTranslatePerSecond = DEBUG_TrailerCamCurrentTranslatePerSecond * 0.95f;
            Debug.Log("Trailer Camera Sensitivity = " + DEBUG_TrailerCamCurrentTranslatePerSecond);
        }

        //Position transform
        float localTranslationMagWithDeltaScaleApplied = DEBUG_TrailerCamCurrentTranslatePerSecond * (Time.deltaTime * 1f / Time.timeScale);

        if (UnityEngine.Input.GetKey(KeyCode.Keypad9))
        {
            DEBUG_ModifiedTrailerCameraPosition += localTranslationMagWithDeltaScaleApplied * Vector3.up;
        }

        if (UnityEngine.Input.GetKey(KeyCode.Keypad7))
        {
            DEBUG_ModifiedTrailerCameraPosition += localTranslationMagWithDeltaScaleApplied * Vector3.down;
        }

        if (UnityEngine.Input.GetKey(KeyCode.Keypad6))
        {
            DEBUG_ModifiedTrailerCameraPosition += localTranslationMagWithDeltaScaleApplied * Vector3.right;
        }

        if (UnityEngine.Input.GetKey(KeyCode.Keypad4))
        {
            DEBUG_ModifiedTrailerCameraPosition += localTranslationMagWithDeltaScaleApplied * Vector3.left;
        }

        if (UnityEngine.Input.GetKey(KeyCode.Keypad8))
        {
            DEBUG_ModifiedTrailerCameraPosition += localTranslationMagWithDeltaScaleApplied * Vector3.forward;
        }

        if (UnityEngine.Input.GetKey(KeyCode.Keypad5))
        {
            DEBUG_ModifiedTrailerCameraPosition += localTranslationMagWithDeltaScaleApplied * Vector3.back;
        }

        //Revert to normal
        if (UnityEngine.Input.GetKey(KeyCode.Keypad2))
        {
            Debug.Log("DEBUG trailer camera reset to default position");
            DEBUG_ModifiedTrailerCameraPosition = Vector3.zero;
        }

        //Save trailer camera position
        if (UnityEngine.Input.GetKey(KeyCode.KeypadPeriod))
        {
            PlayerPrefs.SetFloat("DEBUG camera position X", DEBUG_ModifiedTrailerCameraPosition.x);
            PlayerPrefs.SetFloat("DEBUG camera position Y", DEBUG_ModifiedTrailerCameraPosition.y);
            PlayerPrefs.SetFloat("DEBUG camera position Z", DEBUG_ModifiedTrailerCameraPosition.z);

            PlayerPrefs.SetFloat("DEBUG camera yaw", player.cameraPivot.DEBUGtrailerYaw);
            PlayerPrefs.SetFloat("DEBUG camera pitch", player.cameraPivot.DEBUGtrailerPitch);

            Debug.Log("DEBUG trailer camera values saved");
            PlayerPrefs.Save();
        }

        //Load trailer camera position
        if (UnityEngine.Input.GetKey(KeyCode.Keypad0))
        {
            float xLoadedFromPlayerPrefs = PlayerPrefs.GetFloat("DEBUG camera position X");
            float yLoadedFromPlayerPrefs = PlayerPrefs.GetFloat("DEBUG camera position Y");
            float zLoadedFromPlayerPrefs = PlayerPrefs.GetFloat("DEBUG camera position Z");

            DEBUG_ModifiedTrailerCameraPosition = new Vector3(xLoadedFromPlayerPrefs, yLoadedFromPlayerPrefs, zLoadedFromPlayerPrefs);

            player.cameraPivot.DEBUGtrailerYaw = PlayerPrefs.GetFloat("DEBUG camera yaw");
            player.cameraPivot.DEBUGtrailerPitch = PlayerPrefs.GetFloat("DEBUG camera pitch");

            Debug.Log("DEBUG trailer camera values loaded");
        }

        //Save positions and rotations of active riders / foes
        if (UnityEngine.Input.GetKey(KeyCode.KeypadMultiply))
        {
            DEBUG_savedPositionsOfActiveRRParticipants = new Vector3[RRGameMode.Current.Players.Count + RRGameMode.Current.CurrentMission.AllParticipants.Count];
            DEBUG_savedRotationsOfActiveRRParticipants = new Quaternion[RRGameMode.Current.Players.Count + RRGameMode.Current.CurrentMission.AllParticipants.Count];

            int k = 0;
            foreach (RRPlayer foundPlayer in RRGameMode.Current.Players)
            {
                DEBUG_savedPositionsOfActiveRRParticipants[k] = foundPlayer.actor.VehicleTransform.position;
                DEBUG_savedRotationsOfActiveRRParticipants[k] = foundPlayer.actor.VehicleTransform.rotation;

                k++;
            }

            foreach (RRParticipant foe in RRGameMode.Current.CurrentMission.AllParticipants)
            {
                DEBUG_savedPositionsOfActiveRRParticipants[k] = foe.VehicleTransform.position;
                DEBUG_savedRotationsOfActiveRRParticipants[k] = foe.VehicleTransform.rotation;

                k++;
            }

            Debug.Log("DEBUG SAVED CURRENT POSITIONS AND ROTATIONS OF ALL PLAYERS AND MISSION PARTICIPANTS.");
        }

        //Load saved positions and rotations for player / foes
        if (UnityEngine.Input.GetKey(KeyCode.KeypadEnter))
        {
            if (DEBUG_savedPositionsOfActiveRRParticipants.Length < 1)
            {
                Debug.Log("DEBUG - COULD NOT LOAD SAVED POSITIONS OR ROTATIONS FOR ALL MISSION PARTICIPANTS BECAUSE NONE HAVE BEEN SAVED");
            }

            else
            {
                int k = 0;
                foreach (RRPlayer foundPlayer in RRGameMode.Current.Players)
                {
                    foundPlayer.actor.VehicleTransform.position = DEBUG_savedPositionsOfActiveRRParticipants[k];
                    foundPlayer.actor.VehicleTransform.rotation = DEBUG_savedRotationsOfActiveRRParticipants[k];

                    k++;
                }

                foreach (RRParticipant foe in RRGameMode.Current.CurrentMission.AllParticipants)
                {
                    foe.VehicleTransform.position = DEBUG_savedPositionsOfActiveRRParticipants[k];
                    foe.VehicleTransform.rotation = DEBUG_savedRotationsOfActiveRRParticipants[k];

                    k++;
                }

                Debug.Log("DEBUG - RESET ALL PLAYERS AND MISSION PARTICIPANTS TO THEIR SAVED POSITIONS AND ROTATIONS");
            }
        }

        player.cameraPivot.DEBUGChangeCameraPivotRotationForTrailerAndScreenshots();
    }

    #endregion

    #region ___IComparable_and_Data________

    /// <summary>
    /// Helper structure for sorting cameras without reallocating arrays or lists.
    /// </summary>
    [Serializable]
    public class Data : IComparable<Data>
    {
        /// <summary>
        /// Intialize a new instance of RRCamera.Data.
        /// </summary>
        ///
        /// <param name="camera">                         The camera.</param>
        /// <param name="group">                          The group the camera belongs to.</param>
        public Data(RRCamera camera, Group group)
        {
            this.camera = camera;
            this.group = group;
        }

        int IComparable<Data>.CompareTo(Data other)
        {
            if (ReferenceEquals(this, other)) return 0;

            int groupComparison = Comparer<Group>.Default.Compare(group, other.group);
            if (groupComparison != 0) return groupComparison;

            int nameComparison = camera.name.CompareTo(other.camera.name);
            if (nameComparison != 0) return nameComparison;

            return camera.GetInstanceID().CompareTo(other.camera.GetInstanceID());
        }

        /// <summary>
        /// The camera.
        /// </summary>
        public RRCamera camera;

        /// <summary>
        /// The group this camera belongs to.
        /// </summary>
        public Group group;
    }
    #endregion
}
