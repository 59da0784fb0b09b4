/*
 * Applies saved graphics, display, sound and traffic settings to Unity and keeps the saved
 * settings in step with what was actually applied. ApplyGlobalSettings runs once initialisation
 * succeeds: it sets the window and resolution, clamps and applies the quality preset, then the
 * texture, vsync and shadow options, then sound and traffic LOD. Per-camera work goes through
 * ApplyCameraQualitySettings, which reads the QualityLevel picked by CurrentQualityLevel. Whenever
 * a saved value is corrected, it is written back and saved asynchronously, so later reads see the
 * corrected value.
 */
using BradaNo.Tools;
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.Rendering;
using UnityStandardAssets.ImageEffects;

public class QualitySettingsManager : RRSessionManagerBase<QualitySettingsManager>
{
    #region SERIALIZABLE FIELDS

    /// <summary>
    /// One entry per Unity quality preset, indexed by QualitySettings.GetQualityLevel in
    /// CurrentQualityLevel.
    /// </summary>
    [SerializeField]
    private QualityLevel[] qualityLevels;

    #endregion

    #region STATIC FIELDS

    /// <summary>
    /// Created lazily on the first CurrentQualityLevel read while this computer is the online
    /// server, and then returned to every caller.
    /// </summary>
    static QualityLevel onlineServerQualityLevel;
    static bool createdOnlineServerQualityLevel;

    /// <summary>
    /// Shared buffer reused by every ApplyCameraQualitySettings call, so each call overwrites the
    /// values written for the previous camera.
    /// </summary>
    static float[] cameraLayerClipDistances = new float[32];
    /// <summary>
    /// Never written, so every layer gets a zero cull distance, which makes Unity use the camera's
    /// far clip plane for that layer.
    /// </summary>
    static float[] emptyClipDistances = new float[32];

    #endregion

    #region PUBLIC FIELDS

    /// <summary>
    /// Holds the post-processing profile most recently adjusted by ApplyCameraQualitySettings.
    /// </summary>
    public PostProcessingProfile DEBUG_curentPostProcessingProfile;

    #endregion

    #region PRIVATE FIELDS

    /// <summary>
    /// Base aperture for a 1080-pixel-high screen; ApplyCameraQualitySettings scales it by the
    /// actual screen height.
    /// </summary>
    float DefaultDepthOfFieldAperature = 4.4f;

    #endregion

    #region PUBLIC METHODS

    protected override bool AttemptToRRInitializeForTheApplication()
    {
        // Global settings are applied only after the base initialisation succeeds; a false result
        // is passed on without touching any settings.
        if (!base.AttemptToRRInitializeForTheApplication()) { return false; }
        ApplyGlobalSettings();
        return true;
    }

    /// <summary>
    /// Makes the saved settings match the real screen state on desktop players, and saves only if
    /// something differed.
    /// </summary>
    void ValidateResolutionDialogSettings()
    {
        if (!Application.platform.IsDesktop() || Application.isEditor) { return; }
        Resolution actualResolution = Screen.currentResolution;
        // In windowed mode the window size is used, not the monitor's current resolution.
        if (!Screen.fullScreen)
        {
            actualResolution.width = Screen.width;
            actualResolution.height = Screen.height;
        }
        // The saved refresh rate is copied in, so a refresh rate difference alone never counts as
        // a change.
        actualResolution.refreshRate = SavedDataManager.Settings.resolution.refreshRate;
        bool changedSettings = false;
        if (!SavedDataManager.Settings.resolution.IsEquivalent(actualResolution))
        {
            changedSettings = true;
            SavedDataManager.Settings.resolution = actualResolution;
        }
        if (SavedDataManager.Settings.qualityLevelMacro != QualitySettings.GetQualityLevel())
        {
            changedSettings = true;
            SavedDataManager.Settings.qualityLevelMacro = QualitySettings.GetQualityLevel();
        }
        if (SavedDataManager.Settings.fullscreen != Screen.fullScreen)
        {
            changedSettings = true;
            SavedDataManager.Settings.fullscreen = Screen.fullScreen;
        }
        // Saves once at most, however many of the three values changed.
        if (changedSettings) { SavedDataManager.SaveSettingsAsync(); }
    }

    #endregion

    #region PROPERTIES

    public static QualityLevel CurrentQualityLevel
    {
        get
        {
            // The online server gets its own default QualityLevel rather than the preset table.
            if (OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.thisComputerIsServer)
            {
                if (!createdOnlineServerQualityLevel)
                {
                    Debug.Log("creating server quality level");
                    createdOnlineServerQualityLevel = true;
                    onlineServerQualityLevel = new QualityLevel();
                }
                return onlineServerQualityLevel;
            }

            // Instance is filled in from the overseer if it has not been set yet.
            Instance = Instance ?? RROverseer.GetInstance().QualitySettingsManager;

            int unityQualityIndex = QualitySettings.GetQualityLevel();
            // When Unity defines more presets than the table holds, the last entry is used; for
            // example, Unity level 5 with 4 entries returns entry 3.
            if (unityQualityIndex >= Instance.qualityLevels.Length)
            {
                PDLogger.LogWarning(Instance, "The number of quality levels on the QualitySettingsManager does not match the number of levels defined in the Unity QualitySettings.");
                unityQualityIndex = Instance.qualityLevels.Length - 1;
            }
            return Instance.qualityLevels[unityQualityIndex];
        }
    }

    #endregion

    #region STATIC METHODS

    public static void ApplyGlobalSettings(bool applyResolution = true)
    {
        if (!Application.isPlaying) { return; }
        // Fullscreen mode and size are applied first, even when the resolution step below is
        // skipped.
        if (Application.platform.SupportsWindowedMode())
        {
            Screen.SetResolution(SavedDataManager.Settings.resolution.width, SavedDataManager.Settings.resolution.height, SavedDataManager.Settings.fullscreen);
            Debug.Log("setting full screen to: " + SavedDataManager.Settings.fullscreen);
            Debug.Log("game is now: " + Screen.fullScreen);
            Debug.Log("there are this many monitors: " + Display.displays.Length);
        }

        if (applyResolution && Application.platform.SupportsResolutionChanging())
        {
            Resolution resolution = SavedDataManager.Settings.resolution;
            // Outside the editor, the saved resolution must exactly match an entry in
            // Screen.resolutions. Otherwise the best supported match replaces it in the saved
            // settings, and the change is saved.
            if (!Application.isEditor && Array.IndexOf(Screen.resolutions, resolution) == -1)
            {
                Resolution closestMatch = ResolutionExtensions.FindBestSupportedResolution(resolution);
                Debug.LogError("Unsupported resolution: " + resolution.ToStringDescription() + "  Falling back to closest match." + closestMatch.ToStringDescription());
                resolution = closestMatch;
                SavedDataManager.Settings.resolution = resolution;
                SavedDataManager.SaveSettingsAsync();
            }

            Debug.LogWarning("Setting resolution of primary monitor to: " + resolution.ToStringDescription());
            Screen.SetResolution(resolution.width, resolution.height, SavedDataManager.Settings.fullscreen, resolution.refreshRate);
        }

        // Keeps the saved preset index within Unity's defined presets; for example, a saved 7 with
        // 4 presets becomes 3 and is written back.
        int qualityLevelIndex = Mathf.Clamp(SavedDataManager.Settings.qualityLevelMacro, 0, QualitySettings.names.Length - 1);
        if (qualityLevelIndex != SavedDataManager.Settings.qualityLevelMacro)
        {
            SavedDataManager.Settings.qualityLevelMacro = qualityLevelIndex;
            SavedDataManager.SaveSettingsAsync();
        }
        // Passing true also applies the preset's expensive changes. The vsync and shadow values
        // set below run afterwards, so they override the preset's own values.
        if (!RRDebug.DisableApplySavedQualitySettings) { QualitySettings.SetQualityLevel(qualityLevelIndex, true); }

        if (Application.platform.IsWindows32())
        {
            PDLogger.Log("Scaling down textures to quarter resolution because this is a 32-bit operating system");
            // On 32-bit Windows the limit is only ever raised to 3, never lowered, and the saved
            // texture quality is ignored.
            if (QualitySettings.masterTextureLimit < 3) { QualitySettings.masterTextureLimit = 3; }
        }
        else
            QualitySettings.masterTextureLimit = SavedDataManager.Settings.textureQuality;

        // Trailer builds replace the saved vsync and shadow distance with fixed values.
        if (Manager<RROverseer>.Instance.isTrailerBuild)
        {
            Debug.Log("Applying really high shadow distance because trailer build!");
            QualitySettings.shadowDistance = 1500f;

            Debug.Log("Forcing vsync because trailer build!");
            QualitySettings.vSyncCount = 1;

            Debug.Log("Forcing higher pixel light count because trailer build!");
            QualitySettings.pixelLightCount = 3;
        }
        else
        {
            QualitySettings.vSyncCount = SavedDataManager.Settings.vsync ? 1 : 0;
            QualitySettings.shadowDistance = SavedDataManager.Settings.shadowDistance;
        }


        // Sound and traffic settings are reapplied on every global apply.
        ApplySoundSettings();
        ApplyTrafficSetings();
    }
    /// <summary>
    /// Reruns SetupLOD on every RRCar in the scene that is not an advanced car, so traffic picks up
    /// the current quality level.
    /// </summary>
    static void ApplyTrafficSetings()
    {
        var cars = FindObjectsOfType<RRCar>();
        for (int i = 0; i < cars.Length; i++)
        {
            if (!cars[i].isAnAdvancedCar)
            {
                cars[i].SetupLOD();
            }
        }
    }
    /// <summary>
    /// In online mode only the local player's camera and mirror are updated, and only once that
    /// player is set up. Offline, the given players are used, or else the current game mode's
    /// players; nothing happens when there is no game mode.
    /// </summary>
    public static void ApplyPlayerSettings(System.Collections.ObjectModel.ReadOnlyCollection<RRPlayer> players = null)
    {
        if (OnlineMultiplayerController.onlineModeOn)
        {
            if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
            {
                ApplyCameraQualitySettings(OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrCamera);
                OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrHUD.ToggleRearviewMirror(SavedDataManager.Settings.rearView);
            }
        }
        else
        {
            if (players == null)
            {
                if (RRGameMode.Current == null) return;
                players = RRGameMode.Current.Players;
            }

            for (int i = 0; i < players.Count; ++i)
            {
                // Null slots are skipped. Only offline players get their HUD canvas adjusted for
                // secondary monitors.
                if (players[i] == null) continue;
                ApplyCameraQualitySettings(players[i].rrCamera);
                players[i].rrHUD.ToggleRearviewMirror(SavedDataManager.Settings.rearView);
                players[i].rrHUD.AdjustHUDCanvasScalerIfThisPlayerIsOnSecondOrThirdMonitor();
            }
        }
    }
    /// <summary>
    /// Requires RRGameMode.Current to be non-null. Nothing is done unless there are several local
    /// players, the multiple-monitor setting is on and a second display exists.
    /// </summary>
    public static void ActivateSecondMonitorIfNeeded()
    {
        if (RRGameMode.Current.Players.Count > 1)
        {
            if (SavedDataManager.Settings.multipleMonitors && Display.displays.Length > 1)
            {
                if (!Display.displays[1].active)
                {
                    Display.displays[1].Activate();
                    MultiMonitorUtility.SetFocusOnWindowForStreaming();
                }

                Resolution resolution = SavedDataManager.Settings.resolution;
                Debug.LogWarning("Attempting to set Monitor 2's (Display 1) current rendering resolution to =" + resolution.height + " and width=" + resolution.width + ". This probably won't work since SetRenderingResolution seems to do nothing");
                // The saved resolution is used only if it fits the second display; otherwise the
                // display's native size is used. For example, a saved 2560x1440 on a 1920x1080
                // display becomes 1920x1080.
                if (Display.displays[1].systemHeight >= resolution.height && Display.displays[1].systemWidth >= resolution.width)
                {
                    Display.displays[1].SetRenderingResolution(resolution.width, resolution.height);
                }
                else
                {
                    Display.displays[1].SetRenderingResolution(Display.displays[1].systemWidth, Display.displays[1].systemHeight);
                }
                Debug.LogWarning("Display 1's current rendering resolution (after we set it) is height=" + Display.displays[1].renderingHeight + " and width=" + Display.displays[1].renderingWidth);
            }
        }
    }
    public static void ApplyCameraQualitySettings(RRCamera rrCamera)
    {
        // A null camera falls back to the camera manager's current camera when there is one; if
        // there is still no camera, nothing is changed.
        if (rrCamera == null && Manager<RRCameraManager>.Instance != null && RRCameraManager.CurrentCamera != null) { rrCamera = RRCameraManager.CurrentCamera; }

        if (rrCamera == null) return;

        Camera camera = rrCamera.Camera;
        if (camera == null) return;

        // The far clip plane is set first, because the spherical per-layer distances below are
        // copied from it.
        camera.farClipPlane = CurrentQualityLevel.cameraDrawDistance;

        if (RRDebug.UseSphericalClipping)
        {
            for (int i = 0; i < cameraLayerClipDistances.Length; ++i)
            {
                cameraLayerClipDistances[i] = camera.farClipPlane;
            }
            RROverseer _RROverseer = RROverseer.GetInstance();
            if (_RROverseer != null)
            {
                int roadLayer = _RROverseer.GeneralData.RoadLayer;
                // A zero distance makes Unity fall back to the far clip plane for the road layer.
                cameraLayerClipDistances[roadLayer] = 0;
            }
            camera.layerCullDistances = cameraLayerClipDistances;
            camera.layerCullSpherical = true;
        }
        else
        {
            camera.layerCullDistances = emptyClipDistances;
            camera.layerCullSpherical = false;
        }



        bool bloomVignetting = CurrentQualityLevel.bloomVignetting;

        SunShafts sunshafts = camera.GetComponent<SunShafts>();
        if (sunshafts != null)
        {
            sunshafts.enabled = bloomVignetting;
        }

        CameraMotionBlur imageEffectMotionBlur = camera.GetComponent<CameraMotionBlur>();
        if (imageEffectMotionBlur != null)
        {
            // The quality setting is applied first; local splitscreen and Linux then force motion
            // blur off, whatever the quality level says.
            imageEffectMotionBlur.enabled = CurrentQualityLevel.motionBlur;
            if (RRGameMode.Current != null && RRGameMode.Current.Players.Count > 1)
            {
                Debug.LogWarning("Motion blur is disabled in splitscreen due to weird behavior.");
                imageEffectMotionBlur.enabled = false;
            }
            if (Application.platform.IsLinux())
            {
                Debug.LogWarning("Motion blur is disabled on Linux due to issues with the HUD disappearing.");
                imageEffectMotionBlur.enabled = false;
            }
        }

        PostProcessingBehaviour postProcessingBehaviour = camera.GetComponent<PostProcessingBehaviour>();
        if (postProcessingBehaviour != null)
        {
            PostProcessingProfile profile = camera.GetComponent<PostProcessingBehaviour>().profile;

            // Records the profile for inspection. The changes below are made directly on the
            // profile the behaviour holds.
            Manager<QualitySettingsManager>.Instance.DEBUG_curentPostProcessingProfile = profile;

            profile.bloom.enabled = bloomVignetting;
            profile.ambientOcclusion.enabled = CurrentQualityLevel.ambientOcclusion;
            if (Manager<RROverseer>.Instance.isTrailerBuild)
            {
                Debug.Log("Setting high sample count for ambient occlusion because trailer build.");
                // The settings are read, changed and assigned back, so the changed values are
                // stored on the profile.
                AmbientOcclusionModel.Settings sampleCountSetting = profile.ambientOcclusion.settings;
                sampleCountSetting.sampleCount = AmbientOcclusionModel.SampleCount.High;
                sampleCountSetting.highPrecision = true;
                profile.ambientOcclusion.settings = sampleCountSetting;
            }

            // Antialiasing is always on; the saved setting only chooses the FXAA preset.
            profile.antialiasing.enabled = true;
            if (Manager<RROverseer>.Instance.isTrailerBuild)
            {
                Debug.Log("Setting max camera anti aliasing setting because trailer build!");
                AntialiasingModel.Settings antialiasingSetting = profile.antialiasing.settings;
                antialiasingSetting.fxaaSettings.preset = AntialiasingModel.FxaaPreset.Quality; 
                profile.antialiasing.settings = antialiasingSetting;
            }
            else
            {
                // Saved values above 3 are capped and written back before being cast to the preset
                // enum.
                if (SavedDataManager.Settings.antialiasing > 3) { SavedDataManager.Settings.antialiasing = 3; }
                AntialiasingModel.Settings antialiasingSetting = profile.antialiasing.settings;
                antialiasingSetting.fxaaSettings.preset = (AntialiasingModel.FxaaPreset)SavedDataManager.Settings.antialiasing;
                profile.antialiasing.settings = antialiasingSetting;
            }

            profile.depthOfField.enabled = CurrentQualityLevel.depthOfField;
            // Local splitscreen always turns depth of field off, whatever the quality level says.
            if (!OnlineMultiplayerController.onlineModeOn && RRGameMode.Current != null && RRGameMode.Current.Players.Count > 1)
            {
                profile.depthOfField.enabled = false;
            }
            else
            {
                DepthOfFieldModel.Settings depthOfFieldSetting = profile.depthOfField.settings;
                float defaultAperature = Manager<QualitySettingsManager>.Instance.DefaultDepthOfFieldAperature;
                // The aperture scales with screen height; for example, a 2160-pixel screen gives
                // 2160 / 1080 = 2, so the aperture is 4.4 × 2 = 8.8. This scaling also runs when
                // depth of field is disabled.
                float resRatio = Screen.height / 1080.0f;
                depthOfFieldSetting.aperture = defaultAperature * resRatio;
                profile.depthOfField.settings = depthOfFieldSetting;
            }
        }

        // The light cookie is refreshed after every camera change.
        rrCamera.Settings.SceneLighting.RefreshLightCookie();
    }
    public static void ApplySoundSettings()
    {
        // Master volume goes to Unity's global listener volume; the music, effects and voice-over
        // volumes go through the AudioManager.
        AudioListener.volume = SavedDataManager.Settings.masterVolume;
        Manager<AudioManager>.Instance.SetMusicVolume(SavedDataManager.Settings.musicVolume);
        Manager<AudioManager>.Instance.SetSoundFxVolume(SavedDataManager.Settings.sfxVolume);
        Manager<AudioManager>.Instance.SetVoiceOverVolume(SavedDataManager.Settings.voiceOverVolume);
    }

    /// <summary>
    /// Unlike CurrentQualityLevel, this does not clamp the index, so it must be a valid index into
    /// the table.
    /// </summary>
    public static string GetQualityLevelName(int qualityLevelIndex)
    {
        return Manager<QualitySettingsManager>.Instance.qualityLevels[qualityLevelIndex].Name;
    }

    #endregion

    #region NESTED/EMBEDDED TYPES

    [Serializable]
    public class QualityLevel
    {
        #region SERIALIZABLE FIELDS

        /// <summary>
        /// Localized display name, exposed through Name.
        /// </summary>
        [SerializeField]
        LocalizedString name;

        [Tooltip("Enable/disable the display of headlights if the camera supports it")]
        public bool headlights;
        [Tooltip("Enable/disable the casting of shadows on vegetation if the camera supports it")]
        public bool vegShadows;
        [Tooltip("The antialiasing level of all cameras")]
        public AntiAliasing antialiasQuality;
        [Tooltip("The absolute draw distance on our camera(s). Anything past this distance won't be drawn at all. Also known as the far clipping plane.")]
        public float cameraDrawDistance = 2000;
        [Tooltip("When this is true, collisions such as cars on ground, ragdolls on ground, etc, will generate particle effects.")]
        public bool showComplexParticleEffects = true;
        [Tooltip("When disabled, certain heavier parts of collisions are disabled, such as parts falling off of vehicles.")]
        public bool highQualityCollisions = true;
        [Tooltip("Enable/disable the depth of field scripts on our cameras")]
        public bool depthOfField = true;
        [Tooltip("Enable/disable the camera motion blur script on our cameras")]
        public bool motionBlur = true;
        [Tooltip("Enable/disable the ambient occlusion script on our cameras")]
        public bool ambientOcclusion = true;
        /// <summary>
        /// Also loads values that were serialized under the listed field name.
        /// </summary>
        [Tooltip("Enable/disable a bunch of graphical effects on our camera")]
        [UnityEngine.Serialization.FormerlySerializedAs("bloomLensFlareVignettingAndDirtiness")]
        public bool bloomVignetting = true;
        [Tooltip("Enable/disable the cookies on camera lights.")]
        public bool cookies = true;
        [Tooltip("Traffic cars will switch to lod 1 sooner when this number is higher.")]
        public float trafficLodValue = 0.02f;

        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Resolves the localized string each time it is read.
        /// </summary>
        public string Name => name.Value;

        #endregion

        #region NESTED/EMBEDDED TYPES

        public enum AntiAliasing
        {
            None,
            HighPerformance,
            Performance,
            Default,
            Quality,
            HighQuality,
        }

        #endregion
    }

    #endregion
}
