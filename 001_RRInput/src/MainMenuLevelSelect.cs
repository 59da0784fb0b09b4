using System;
using UnityEngine;

/// <summary>
/// The campaign's start, opened over the main menu: a new campaign, the campaign saved when the game last stopped
/// (continue), or a new campaign from a later mission for each level skip bought in the skill tree.
/// </summary>
public class MainMenuLevelSelect : GUIPopup
{
    [SerializeField]
    private GUIInteractable newCampaignButton = null;

    [SerializeField]
    private GUIInteractable continueButton = null;

    [SerializeField]
    private GUIInteractable backButton = null;

    [Tooltip("One button a level skip: the first needs one skip rank, the second two, ...")]
    [SerializeField]
    private GUIInteractable[] levelSkipButtons = new GUIInteractable[0];

    [Tooltip("The mission each level skip button starts the campaign at.")]
    [SerializeField]
    private int[] levelSkipTargetMissions = new int[0];

    protected override void AttemptInitializeGUIPopup()
    {
        base.AttemptInitializeGUIPopup();
        newCampaignButton.onClick = NewCampaignButtonClicked;
        continueButton.onClick = ContinueButtonClicked;
        backButton.onClick = BackButtonClicked;
        for (int i = 0; i < levelSkipButtons.Length; i++)
        {
            levelSkipButtons[i].onClickWithReference = LevelSkipButtonClicked;
        }
    }

    public void Show()
    {
        SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
        continueButton.gameObject.SetActive(save.crashRestoreState != null);
        newCampaignButton.startsSelected = save.crashRestoreState == null;
        continueButton.startsSelected = save.crashRestoreState != null;
        for (int i = 0; i < levelSkipButtons.Length; i++)
        {
            levelSkipButtons[i].gameObject.SetActive(i < save.levelSkipRank && i < levelSkipTargetMissions.Length);
        }
        ShowInternal(null, SystemInputOnly);
    }

    protected virtual void Update()
    {
        GUIInputManager.SelectionState system = GUIInputManager.SystemSelection;
        if (system != null && system.allowInput && GUIInputManager.CurrentSelectionLayer.popup == this)
        {
            system.Press(backButton, system.input.actions.Negative.Pressed, system.input.actions.Negative.Released);
        }
    }

    private void NewCampaignButtonClicked(int playerIndex)
    {
        StartCampaign(null, 0);
    }

    private void ContinueButtonClicked(int playerIndex)
    {
        StartCampaign(SavedDataManager.CurrentProfileSave.crashRestoreState, 0);
    }

    private void LevelSkipButtonClicked(GUIInteractable button, int playerIndex)
    {
        int skip = Array.IndexOf(levelSkipButtons, button);
        StartCampaign(null, levelSkipTargetMissions[skip]);
    }

    /// <summary>
    /// Starts the campaign at the mission given, restoring the saved state when continuing.
    /// </summary>
    private void StartCampaign(CampaignState restoreState, int targetMission)
    {
        if (!RRGameMode.SetCurrentGameMode(RRGameMode.Type.Campaign))
        {
            return;
        }
        SavedDataManager.PlayerSave save = SavedDataManager.CurrentProfileSave;
        save.crashRestoreState = restoreState;
        save.levelSkipTargetMission = targetMission;
        HideGUIPopup();
        GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Random, 1f, () => RROverseer.Instance.RRInitializeForPlaythrough());
    }

    private void BackButtonClicked(int playerIndex)
    {
        HideGUIPopup();
        GUIManager.MainMenu.ResetToCurrentMenu();
    }
}
