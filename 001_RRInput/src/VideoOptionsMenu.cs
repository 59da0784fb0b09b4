/*
 * Video options menu that binds sliders to SavedDataManager.Settings. Setup sets each slider's
 * step count and change handler. Show rebuilds the resolution list and loads the saved values into
 * the controls while isLoadingMenu is true, so that those loads don't enable Apply. A user change
 * enables Apply and refreshes its label. Moving the quality macro slider copies that level's
 * shadow, antialiasing and texture values into the other sliders. ApplyAllOptions writes every
 * control to the settings, saves them and applies them, and leaving with unapplied changes asks
 * whether to apply or revert them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BradaNo.Tools;
using BradaNo.Tools.Presentation;

/// <summary>
/// All of the rehashed visual options for RideRoad.
/// </summary>
public class VideoOptionsMenu : GUIMenu
{
    #region Resolution
    [SerializeField]
    [PDHeader("Resolution")]
    private GUIInteractable resolutionInteractable;
    [SerializeField]
    private GUISlider resolutionSlider;
    [SerializeField]
    private UILabel resolutionSliderLabel;
    /// <summary>
    /// Holds only resolutions with an aspect ratio of at least 1.6. The resolution slider's value
    /// is an index into this list.
    /// </summary>
    private List<Resolution> resolutionsList = new List<Resolution>();
    /// <summary>
    /// Set while RevertAllOptions loads saved values, so that quality-label updates set off by the
    /// other sliders are skipped.
    /// </summary>
    private bool isRevertingOptions;
    #endregion

    #region Fullscreen
    [SerializeField]
    [PDHeader("Fullscreen")]
    private LocalizedString fullscreenText;
    [SerializeField]
    private LocalizedString windowedText;
    [SerializeField]
    private GUISlider fullscreenSlider;
    [SerializeField]
    private UILabel fullscreenSliderLabel;
    #endregion

    #region Multiple Monitors
    [SerializeField]
    [PDHeader("Multiple Monitors")]
    private GUISlider multipleMonitorSlider;
    [SerializeField]
    private UILabel multipleMonitorsSliderLabel;
    [SerializeField]
    private LocalizedString multipleMonitorsSliderLabelText;
    #endregion

    #region VSync
    [SerializeField]
    [PDHeader("VSync Settings")]
    private LocalizedString offText;
    [SerializeField]
    private GUISlider vsyncSlider;
    [SerializeField]
    private UILabel vsyncSliderLabel;
    #endregion

    #region Quality Macro
    [SerializeField]
    [PDHeader("Quality Macro")]
    private CachedSettings[] qualityMacroSettings;
    [SerializeField]
    private GUISlider qualitySlider;
    [SerializeField]
    private UILabel qualitySliderLabel;
    #endregion

    #region Antialiasing
    [SerializeField]
    [PDHeader("Antialiasing")]
    private LocalizedString msaaText;
    [SerializeField]
    private GUISlider antialiasingSlider;
    [SerializeField]
    private UILabel antialiasingSliderLabel;
    #endregion

    #region Shadows
    [SerializeField]
    [PDHeader("Shadow Distance")]
    private GUISlider shadowDistanceSlider;
    [SerializeField]
    private UILabel shadowDistanceSliderLabel;

    /// <summary>
    /// Corresponds directly with native indexes for the Shadow Distance QualitySetting.
    /// </summary>
    private enum ShadowDistanceState
    {
        Nearest,
        Near,
        Middle,
        Far,
        Farthest
    }
    /// <summary>
    /// Distinct shadow distances, in macro order. The shadow slider's step is an index into this
    /// list.
    /// </summary>
    private List<int> shadowDistanceValues;
    #endregion

    #region Texture Quality
    [SerializeField]
    [PDHeader("Texture Quality")]
    private GUISlider textureQualitySlider;
    [SerializeField]
    private UILabel textureQualitySliderLabel;
    /// <summary>
    /// Distinct texture quality values, in macro order, indexed the same way by the texture slider.
    /// </summary>
    private List<int> textureQualityValues;
    #endregion

    #region Rear View Mirror
    [SerializeField]
    [PDHeader("Rear View Mirror")]
    private GUISlider rearViewSlider;
    [SerializeField]
    private UILabel rearViewSliderLabel;
    #endregion

    #region Field of View
    [SerializeField]
    [PDHeader("Field of View")]
    private int minimumFieldOfView = 40;
    [SerializeField]
    private int maximumFieldOfView = 120;
    [SerializeField]
    private GUISlider fieldOfViewSlider;
    [SerializeField]
    private UILabel fieldOfViewSliderLabel;
    #endregion

    #region Misc
    [SerializeField]
    [PDHeader("Misc")]
    private LocalizedString applyChangesText;
    [SerializeField]
    private GUIInteractable applyButton;
    #endregion

    #region Resolutions

    /// <summary>
    /// Runs parallel to resolutionsList, so that a resolution can be turned into a slider index by
    /// matching its description text.
    /// </summary>
    private List<string> resolutionStrings;

    #endregion

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();

        // Sets the resolution slider's step count from whatever resolutionsList holds now; Show
        // refills the list and calls this again.
        ResetResolutionStringsList();

        resolutionSlider.onValueChange += ResolutionSliderChanged;

        fullscreenSlider.numberOfSteps = 2;
        fullscreenSlider.onValueChange += FullscreenSliderChanged;

        multipleMonitorSlider.numberOfSteps = 2;
        multipleMonitorSlider.onValueChange += MultipleMonitorsSliderChanged;

        vsyncSlider.numberOfSteps = 2;
        vsyncSlider.onValueChange += VSyncSliderChanged;

        qualitySlider.numberOfSteps = qualityMacroSettings.Length;
        qualitySlider.onValueChange += QualitySliderChanged;

        // The -1 start values ensure the first macro entry is always added.
        int lastShadowValue = -1;
        shadowDistanceValues = new List<int>(qualityMacroSettings.Length);

        int lastTextureValue = -1;
        textureQualityValues = new List<int>(qualityMacroSettings.Length);

        // A value is skipped only when it equals the entry just before it. For example, shadowDist
        // values 0,0,20,40,40 give [0,20,40], while a repeat that is not adjacent would be added
        // twice.
        for (var index = 0; index < qualityMacroSettings.Length; index++)
        {
            int shadowValue = qualityMacroSettings[index].shadowDist;
            if (shadowValue != lastShadowValue)
                shadowDistanceValues.Add(shadowValue);
            lastShadowValue = shadowValue;

            int textureValue = qualityMacroSettings[index].textureQual;
            if (textureValue != lastTextureValue)
                textureQualityValues.Add(textureValue);
            lastTextureValue = textureValue;
        }

        shadowDistanceSlider.numberOfSteps = shadowDistanceValues.Count;
        shadowDistanceSlider.onValueChange += ShadowDistanceSliderChanged;

        textureQualitySlider.numberOfSteps = textureQualityValues.Count;
        textureQualitySlider.onValueChange += TextureQualitySliderChanged;

        rearViewSlider.numberOfSteps = 2;
        rearViewSlider.onValueChange += RearViewSliderChanged;

        // Six steps, one for each of the six named cases labelled in
        // UpdateAntialiasingSliderLabel.
        antialiasingSlider.numberOfSteps = 6;
        antialiasingSlider.onValueChange += AntialiasingSliderChanged;

        // One step per whole degree, so the defaults 40 and 120 give 81 steps, with step 0 meaning
        // 40.
        fieldOfViewSlider.numberOfSteps = maximumFieldOfView - minimumFieldOfView + 1;
        fieldOfViewSlider.onValueChange += FieldOfViewSliderChanged;

        // Assigned rather than added, so this replaces any earlier click handler.
        applyButton.onClick = ApplyButtonClicked;
    }

    private bool isLoadingMenu = false;

    public void Show()
    {
        // While this is true, the change handlers set off by loading the controls neither enable
        // Apply nor change labels.
        isLoadingMenu = true;
        InitializeResolutions();
        RevertAllOptions();

        // Slot 4 is used when no pausing player is found in the current game mode's player list.
        int playerIndex = 4;
        RRPlayer playerWhoPaused = Manager<RROverseer>.Instance.PlayerWhoPaused;
        if (playerWhoPaused != null && RRGameMode.Current != null)
        {
            int index = RRGameMode.Current.Players.IndexOf(playerWhoPaused);
            if (index != -1)
                playerIndex = index;
        }

        bool[] hasInputPlayer = new bool[5];

        hasInputPlayer[playerIndex] = true;

        //Due to the way we process inputs from different players, it doesn't allow the input of the player that
        //paused the game to effect the ui if the input is activated after the menu is shown.
        //This Hack allows the input from more than one player to be taken into account for this menu.
        hasInputPlayer[4] = true;

        ShowInternal(null, hasInputPlayer, false);
        isLoadingMenu = false;
    }

    private void InitializeResolutions()
    {
        resolutionsList.Clear();

        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            Resolution currentRes = Screen.resolutions[i];
            float currentAspect = (float)currentRes.width / currentRes.height;
            // For example, 1920x1080 (1.78) is kept and 1280x1024 (1.25) is dropped.
            if (currentAspect >= 1.6f)
                resolutionsList.Add(currentRes);
        }

        ResetResolutionStringsList();
    }

    private Resolution ResolutionControlValue
    {
        get
        {
            // When the slider index is valid, it returns that entry. Otherwise it rebuilds the
            // strings, moves the slider to the last entry and returns that entry. When the list is
            // empty, it falls back to the saved resolution.
            if (resolutionSlider.Value < resolutionsList.Count && resolutionsList.Count > 0)
                return resolutionsList[resolutionSlider.Value];

            PDLogger.LogWarning("Index not present in list of resolutions.  Reverting to last resolution contained in new list.");
            ResetResolutionStringsList();
            if (resolutionStrings.Count > 0 && resolutionsList.Count > 0)
            {
                resolutionSlider.Value = resolutionStrings.IndexOf(resolutionsList.Last().ToStringDescription());
                return resolutionsList.Last();
            }

            return SavedDataManager.Settings.resolution;
        }
        set
        {
            // Selects the entry whose description text matches the value given.
            resolutionSlider.Value = resolutionStrings.IndexOf(value.ToStringDescription());
        }
    }

    /// <summary>
    /// Each change handler follows the same pattern: it does nothing while the menu loads, and
    /// otherwise enables Apply and refreshes its own label.
    /// </summary>
    private void ResolutionSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateResolutionSliderLabel();
        }
    }

    private void UpdateResolutionSlider()
    {
        ResolutionControlValue = SavedDataManager.Settings.resolution;
        UpdateResolutionSliderLabel();
    }

    private void UpdateResolutionSliderLabel()
    {
        resolutionSliderLabel.text = ResolutionControlValue.ToString();
    }

    private bool FullscreenControlValue
    {
        // Two-step sliders such as this one treat step 1 as true and step 0 as false.
        get { return fullscreenSlider.Value == 1; }
        set { fullscreenSlider.Value = value ? 1 : 0; }
    }

    private void FullscreenSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateFullscreenSliderLabel();
        }
    }

    private void UpdateFullscreenSlider()
    {
        FullscreenControlValue = SavedDataManager.Settings.fullscreen;
        UpdateFullscreenSliderLabel();
    }

    private void UpdateFullscreenSliderLabel()
    {
        fullscreenSliderLabel.text = FullscreenControlValue ? fullscreenText.Value : windowedText.Value;
    }

    private bool MultipleMonitorsControlValue
    {
        get { return multipleMonitorSlider.Value == 1; }
        set { multipleMonitorSlider.Value = value ? 1 : 0; }
    }

    private void UpdateMultipleMonitorsSlider()
    {
        MultipleMonitorsControlValue = SavedDataManager.Settings.multipleMonitors;
        UpdateMultipleMonitorsSliderLabel();
    }

    private void UpdateMultipleMonitorsSliderLabel()
    {
        if (MultipleMonitorsControlValue)
            multipleMonitorsSliderLabel.text = "Yes";
        else
            multipleMonitorsSliderLabel.text = "No";
    }

    private void MultipleMonitorsSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateMultipleMonitorsSliderLabel();
        }
    }

    private int QualityControlValue
    {
        get { return qualitySlider.Value; }
        set { qualitySlider.Value = value; }
    }

    private void QualitySliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateQualitySliderLabel();

            // Copies the chosen macro level's shadow distance, antialiasing and texture quality
            // into their sliders and relabels them.
            ShadowDistanceValue = qualityMacroSettings[QualityControlValue].shadowDist;
            UpdateShadowDistanceSliderLabel();
            AntialiasingControlValue = qualityMacroSettings[QualityControlValue].antialiasing;
            UpdateAntialiasingSliderLabel();

            TextureQualityControlValue = qualityMacroSettings[QualityControlValue].textureQual;
            UpdateTextureQualitySliderLabel();
        }
    }

    private void UpdateQualitySlider(bool otherSliderChange = false)
    {
        // A call made on behalf of another slider while options are being reverted is ignored, so
        // the quality label is set only once at the end of the revert.
        if (otherSliderChange && isRevertingOptions)
            return;
        QualityControlValue = SavedDataManager.Settings.qualityLevelMacro;
        UpdateQualitySliderLabel(otherSliderChange);
    }

    private void UpdateQualitySliderLabel(bool otherSliderChange = false)
    {
        if (otherSliderChange && isRevertingOptions)
            return;
        // The label comes only from the quality slider's position, even after another slider has
        // moved away from that level's presets.
        qualitySliderLabel.text = QualitySettingsManager.GetQualityLevelName(QualityControlValue);
    }

    private int AntialiasingControlValue
    {
        get { return antialiasingSlider.Value; }
        set { antialiasingSlider.Value = value; }
    }

    private void AntialiasingSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateAntialiasingSliderLabel();

            UpdateQualitySliderLabel(true);
        }
    }

    private void UpdateAntialiasingSlider()
    {
        AntialiasingControlValue = SavedDataManager.Settings.antialiasing;
        UpdateAntialiasingSliderLabel();
    }

    private void UpdateAntialiasingSliderLabel()
    {
        string displayString = string.Empty;
        // The slider's step number is cast straight to the antialiasing enum.
        QualitySettingsManager.QualityLevel.AntiAliasing aa = (QualitySettingsManager.QualityLevel.AntiAliasing)AntialiasingControlValue;
        switch (aa)
        {
            case QualitySettingsManager.QualityLevel.AntiAliasing.None:
                displayString = offText.Value;
                break;
            case QualitySettingsManager.QualityLevel.AntiAliasing.HighPerformance:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingLowest;
                break;
            case QualitySettingsManager.QualityLevel.AntiAliasing.Performance:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingLow;
                break;
            case QualitySettingsManager.QualityLevel.AntiAliasing.Default:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingMedium;
                break;
            case QualitySettingsManager.QualityLevel.AntiAliasing.Quality:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingHigh;
                break;
            case QualitySettingsManager.QualityLevel.AntiAliasing.HighQuality:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingHighest;
                break;
            default:
                PDLogger.LogErrorFormat(this, "Unimplemented {0}: {1}", aa.GetType(), aa);
                break;
        }
        antialiasingSliderLabel.text = displayString;
    }

    private bool VSyncControlValue
    {
        get { return vsyncSlider.Value == 1; }
        set { vsyncSlider.Value = value ? 1 : 0; }
    }

    private void VSyncSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateVSyncSliderLabel();
        }
    }

    private void UpdateVSyncSlider()
    {
        VSyncControlValue = SavedDataManager.Settings.vsync;
        UpdateVSyncSliderLabel();
    }

    private void UpdateVSyncSliderLabel()
    {
        vsyncSliderLabel.text = VSyncControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
    }

    private float FieldOfViewControlValue
    {
        // The getter adds the minimum to the step. The setter reverses this and rounds, so a saved
        // 75.4 becomes step 35, which reads back as 75.
        get { return minimumFieldOfView + fieldOfViewSlider.Value; }
        set { fieldOfViewSlider.Value = Mathf.RoundToInt(value - minimumFieldOfView); }
    }

    private void FieldOfViewSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateFieldOfViewSliderLabel();
        }
    }

    private void UpdateFieldOfViewSlider()
    {
        FieldOfViewControlValue = SavedDataManager.Settings.fieldOfView;
        UpdateFieldOfViewSliderLabel();
    }

    private void UpdateFieldOfViewSliderLabel()
    {
        fieldOfViewSliderLabel.text = "" + FieldOfViewControlValue;
    }

    private int ShadowDistanceValue
    {
        // The getter maps the step through the distinct shadow list. The setter selects the index
        // of the first equal value.
        get { return shadowDistanceValues[shadowDistanceSlider.Value];  }
        set { shadowDistanceSlider.Value = shadowDistanceValues.IndexOf(value); }
    }

    private void ShadowDistanceSliderChanged(int value)
    {
        if(isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateShadowDistanceSliderLabel();

            UpdateQualitySliderLabel(true);
        }
    }

    private void UpdateShadowDistanceSlider()
    {
        ShadowDistanceValue = SavedDataManager.Settings.shadowDistance;
        UpdateShadowDistanceSliderLabel();
    }

    private void UpdateShadowDistanceSliderLabel()
    {
        string displayString = string.Empty;
        int cachedIndex = 0;
        // The label comes from the qualityIndex of the last macro entry with this shadow distance.
        // For example, if entries with qualityIndex 2 and 3 share a distance, the 3 wins.
        foreach (var cachedSetting in qualityMacroSettings)
        {
            if (cachedSetting.shadowDist == ShadowDistanceValue)
                cachedIndex = cachedSetting.qualityIndex;
        }

        switch (cachedIndex)
        {
            case (int)ShadowDistanceState.Nearest:
                displayString = I2.Loc.ScriptLocalization.GUI.Off;
                break;
            case (int)ShadowDistanceState.Near:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingNear;
                break;
            case (int)ShadowDistanceState.Middle:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingMiddle;
                break;
            case (int)ShadowDistanceState.Far:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingFar;
                break;
            case (int)ShadowDistanceState.Farthest:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingFarther;
                break;
            // Index 5 has no ShadowDistanceState member but still gets its own label.
            case 5:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingFarthest;
                break;

            default:
                displayString = "<unsupported value>";
                PDLogger.LogErrorFormat(this, "Shadow Distance slider has an unsupported value.");
                break;
        }
        shadowDistanceSliderLabel.text = displayString;

    }

    public int TextureQualityControlValue
    {
        // The slider runs in reverse. With 4 steps, slider 0 gives value 3 (Low) and slider 3
        // gives value 0 (Highest), so the right end is the highest quality.
        get { return (textureQualitySlider.numberOfSteps - 1) - textureQualitySlider.Value; }
        set { textureQualitySlider.Value = (textureQualitySlider.numberOfSteps - 1) - value; }
    }

    private void TextureQualitySliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateTextureQualitySliderLabel();

            UpdateQualitySliderLabel(true);
        }
    }

    private void UpdateTextureQualitySlider()
    {
        TextureQualityControlValue = SavedDataManager.Settings.textureQuality;
        UpdateTextureQualitySliderLabel();
    }

    private void UpdateTextureQualitySliderLabel()
    {
        string displayString = string.Empty;
        
        switch (TextureQualityControlValue)
        {
            case 0:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingHighest;
                break;
            case 1:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingHigh;
                break;
            case 2:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingMedium;
                break;
            case 3:
                displayString = I2.Loc.ScriptLocalization.GUI_Option.SettingLow;
                break;
            default:
                displayString = "<unsupported value>";
                PDLogger.LogErrorFormat(this, "Texture Quality slider has an unsupported value.");
                break;
        }
        textureQualitySliderLabel.text = displayString;
    }

    public bool RearViewControlValue
    {
        get { return rearViewSlider.Value == 1; }
        set { rearViewSlider.Value = value ? 1 : 0; }
    }

    private void UpdateRearViewSliderLabel()
    {
        rearViewSliderLabel.text = RearViewControlValue ? I2.Loc.ScriptLocalization.GUI.On : I2.Loc.ScriptLocalization.GUI.Off;
    }

    private void UpdateRearViewSlider()
    {
        RearViewControlValue = SavedDataManager.Settings.rearView;
        UpdateRearViewSliderLabel();
    }

    private void RearViewSliderChanged(int value)
    {
        if (isLoadingMenu == false)
        {
            applyButton.IsInteractive = true;
            UpdateRearViewSliderLabel();
        }
    }

    /// <summary>
    /// One quality macro level's presets, set in the inspector.
    /// </summary>
    [Serializable]
    public struct CachedSettings
    {
        public int qualityIndex;
        public int antialiasing;
        public int shadowDist;
        public int textureQual;
        public bool rearView;
    }

    System.Collections.IEnumerator ApplyAllOptions()
    {
        // Resolution is not written when running in the editor.
        if (!Application.isEditor)
            SavedDataManager.Settings.resolution = ResolutionControlValue;
        SavedDataManager.Settings.fullscreen = FullscreenControlValue;
        SavedDataManager.Settings.multipleMonitors = MultipleMonitorsControlValue;

        SavedDataManager.Settings.qualityLevelMacro = QualityControlValue;
        SavedDataManager.Settings.antialiasing = AntialiasingControlValue;
        SavedDataManager.Settings.vsync = VSyncControlValue;

        SavedDataManager.Settings.fieldOfView = FieldOfViewControlValue;

        SavedDataManager.Settings.shadowDistance = ShadowDistanceValue;

        SavedDataManager.Settings.textureQuality = TextureQualityControlValue;

        SavedDataManager.Settings.rearView = RearViewControlValue;

        // Saves the settings and applies the global settings right away. The rest of the
        // coroutine, after the yield, runs one frame later.
        SavedDataManager.SaveSettingsAsync();
        QualitySettingsManager.ApplyGlobalSettings(true);

        yield return null;
        QualitySettingsManager.ApplyPlayerSettings(null);

        // Puts the resolution slider back on the saved resolution, through the fallback in
        // ResolutionControlValue when that resolution is not in the filtered list.
        UpdateResolutionSlider();

        var players = RRGameMode.Current;
        if (players != null)
        {
            // Each local player's camera and actor get the new settings.
            for (int i = 0; i < players.Players.Count; i++)
            {
                players.Players[i].rrCamera.Settings.ApplyCameraQualitySettings(players.Players[i].rrCamera);
                players.Players[i].actor.ApplyNewSettingsToPCMasterRaceRider(ResolutionControlValue, QualityControlValue); //applies to guii tags and other things.
            }
        }

		// Online, the local actor's camera is refreshed too.
		if(OnlineMultiplayerController.onlineModeOn && OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
		{
            OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrCamera.Settings.ApplyCameraQualitySettings(OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrCamera);
        }       

        // With no unapplied changes left, Apply is disabled and GUI selection is refreshed.
        applyButton.IsInteractive = false;
        GUIInputManager.RefreshSelection();
    }

    void RevertAllOptions()
    {
        // Sets the flag that makes quality-label updates from the other sliders' handlers do
        // nothing while they load their saved values.
        isRevertingOptions = true;
        UpdateResolutionSlider();
        UpdateFullscreenSlider();
        UpdateMultipleMonitorsSlider();

        UpdateAntialiasingSlider();
        UpdateVSyncSlider();

        UpdateFieldOfViewSlider();

        UpdateShadowDistanceSlider();

        UpdateTextureQualitySlider();

        UpdateRearViewSlider();
        isRevertingOptions = false;
        // Runs after the flag is cleared, so the quality slider and its label are set once from
        // the saved macro level.
        UpdateQualitySlider(true);

        // If the slider updates set off the change handlers, Apply was enabled; turning it off
        // here marks the options as matching the saved settings.
        if (applyButton.IsInteractive == true)
        {
            applyButton.IsInteractive = false;
            GUIInputManager.RefreshSelection();
        }
    }

    void ResetResolutionStringsList()
    {
        // Rebuilds the strings and step count from the current resolutionsList.
        resolutionStrings = new List<string>(resolutionsList.Count);
        for (int i = 0; i < resolutionsList.Count; i++)
            resolutionStrings.Add(resolutionsList[i].ToStringDescription());

        resolutionSlider.numberOfSteps = resolutionsList.Count;
    }

    protected override void BackClicked(int playerIndex)
    {
        // An interactive Apply button means there are changes that have not been applied yet.
        if (applyButton.IsInteractive == true)
        {
            GUIManager.ConfirmationDialog.ShowWithChoice(playerIndex, applyChangesText.Value, null, null, null, (response) =>
            {
                // StartCoroutine runs ApplyAllOptions up to its first yield before Back is called,
                // so the settings are saved before the menu changes.
                if (response == ConfirmationDialog.Response.Affirmative)
                    StartCoroutine(ApplyAllOptions());
                else
                    RevertAllOptions();
                Back();
            });
        }
        else
            Back();
    }

    /// <summary>
    /// Returns to the pause menu during a game mode or online session, and otherwise to the main
    /// options menu.
    /// </summary>
    private void Back()
    {
        if (RRGameMode.Current != null)
        {
            GUIManager.PauseMenu.Show();
        }
        else if (OnlineMultiplayerController.onlineModeOn)
        {
            GUIManager.PauseMenu.Show();
        }
        else
        {
            GUIManager.MainOptionsMenu.Show();
        }

    }


    private void Resume()
    {
        HideGUIPopup(true);
        GUIManager.NavBar.Hide();
        Manager<RROverseer>.Instance.SetPauseState(false, null, 0.25f);
    }
    private void ApplyButtonClicked(int playerIndex)
    {
        // Runs the same apply coroutine as the confirmation dialog's affirmative answer.
        StartCoroutine(ApplyAllOptions());
    }
}
