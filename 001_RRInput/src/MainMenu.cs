/*
 * Runs the main menu. Each mode button is hooked to a handler, and each time the menu is shown it
 * rereads the current profile save and DLC ownership to decide which buttons are unlocked,
 * pressable or only show a tooltip. A mode button sets the game mode through RRGameMode and, only
 * when that succeeds, shows the loading screen, whose callback starts the playthrough. The online
 * button starts disabled until a held key or a web check enables or repurposes it. Invites from
 * the command line or from the static invite flag are handed to the find-server popup. One pooled
 * tooltip, taken in Show and returned when hiding completes, is shared by all selection handlers.
 */
using System;
using System.Collections;
using BradaNo.Tools;
using UnityEngine;
using UnityEngine.Serialization;

public class MainMenu : GUIMenu
{
  [SerializeField]
  private LocalizedString campaignPlusLockedTooltipText;
  [SerializeField]
  private LocalizedString campaignPlusPlusLockedTooltipText;
  [SerializeField]
  private LocalizedString classicModeTooltipText;
  [SerializeField]
  private LocalizedString campaignButtonLabelText;
  [SerializeField]
  private LocalizedString campaignContinueButtonLabelText;
  [SerializeField]
  private GUIInteractable campaignButton;
  /// <summary>
  /// FormerlySerializedAs lets Unity load a value saved under the old field name
  /// "campaignButtonText" into this field.
  /// </summary>
  [SerializeField]
  [FormerlySerializedAs("campaignButtonText")]
  private UILabel campaignButtonLabel;
  [SerializeField]
  private GUIInteractable campaignPlusButton;
  [SerializeField]
  private GUIInteractable campaignPlusPlusButton;
  [SerializeField]
  private GUIInteractable endlessButton;
  [SerializeField]
  private GUIInteractable classicModeButton;
  [SerializeField]
  private GUIInteractable onlineModeButton;
  [SerializeField]
  private GUIInteractable mainOptionsButton;
  [SerializeField]
  private GUIInteractable exitButton;
  [SerializeField]
  private MainMenuLevelSelect levelSelectMenu;
  [SerializeField]
  private MainMenuFindServerPopup findServerPopup;
  [SerializeField]
  [Tooltip("We keep this reference to change the text of the online option in the main menu when it's disabled from our backend server.")]
  private UILabel onlineTextLabel;
  /// <summary>
  /// Taken from GUIManager.TooltipPool in Show and handed back in GUIPopupHideCompleted.
  /// </summary>
  private GUITooltip tooltip;

  /// <summary>
  /// The process arguments are read here. Entry 0 is the executable path, so an invite needs at
  /// least two more entries, the first of which contains "+connect_lobby".
  /// </summary>
  public void Start()
  {
    string[] commandLineArgs = Environment.GetCommandLineArgs();
    if (commandLineArgs.Length > 2 && commandLineArgs[1].Contains("+connect_lobby"))
    {
      Debug.Log("Invite received outside game");
      findServerPopup.JoinSteamInviteFromMainMenu();
    }
    // The flag is reset first, so it is on only when some argument equals "exclusive" exactly.
    BikeSelectionMenu.gameIsInFullscreenExclusiveMode = false;
    for (int index = 0; index < commandLineArgs.Length; ++index)
    {
      if (commandLineArgs[index] == "exclusive")
        BikeSelectionMenu.gameIsInFullscreenExclusiveMode = true;
    }
    // Marks this machine as unable to host before online state is reset.
    OnlineMultiplayerController.thisComputerCannotBeServer = true;
    OnlineMultiplayerController.ResetOnlineMode();
  }

  /// <summary>
  /// Unpauses the game through RROverseer, then asks a new find-server popup to join. Show calls
  /// this when the static invite flag is set, and the flag is still set when the join runs.
  /// </summary>
  public static void ActOnSteamInvite()
  {
    Manager<RROverseer>.Instance.SetPauseState(false, null, 0.25f);
    new MainMenuFindServerPopup().JoinSteamInviteFromMainMenu();
  }

  /// <summary>
  /// Hooks only the buttons whose behaviour doesn't depend on progress. The Campaign+ and
  /// Campaign++ handlers are reassigned from the save in every Show. The child popups are
  /// initialized here so their buttons are wired before this menu opens them.
  /// </summary>
  protected override void AttemptInitializeGUIPopup()
  {
    base.AttemptInitializeGUIPopup();
    this.campaignButton.onClick = new Action<int>(this.CampaignButtonClicked);
    this.classicModeButton.onClick = new Action<int>(this.ClassicModeButtonClicked);
    this.classicModeButton.onSelect = new Action<bool, int>(this.ClassicModeButtonSelected);
    this.endlessButton.onClick = new Action<int>(this.EndlessButtonClicked);
    this.onlineModeButton.onClick = new Action<int>(this.OnlineButtonClicked);
    this.mainOptionsButton.onClick = new Action<int>(this.OptionsButtonClicked);
    this.exitButton.onClick = new Action<int>(this.ExitButtonClicked);
    this.endlessButton.onSelect = new Action<bool, int>(this.EndlessButtonSelected);
    this.levelSelectMenu.InitializeGUIPopup();
    this.findServerPopup.InitializeGUIPopup();
  }

  /// <summary>
  /// Rebuilds all progress-dependent button state on every show. A locked button gets an onSelect
  /// tooltip handler and loses onClick, and an unlocked button gets the reverse, so no handler
  /// survives from an earlier state.
  /// </summary>
  public void Show(bool fast = false)
  {
    if (SavedDataManager.CurrentProfileSave.hasBeatenCampaign)
    {
      this.campaignPlusButton.IsPressable = true;
      this.campaignPlusButton.IsClickable = true;
      this.campaignPlusButton.onSelect = null;
      this.campaignPlusButton.onClick = new Action<int>(this.CampaignPlusButtonClicked);
    }
    else
    {
      this.campaignPlusButton.IsPressable = false;
      this.campaignPlusButton.IsClickable = false;
      this.campaignPlusButton.onSelect = new Action<bool, int>(this.CampaignPlusButtonSelected);
      this.campaignPlusButton.onClick = null;
    }
    // Campaign++ unlocks when the save lists at least one rider used to beat Campaign+, or when
    // the beaten flag is set. For example, a count of 0 with the flag false keeps it locked.
    if (SavedDataManager.CurrentProfileSave.ridersUsedToBeatCampaignPlus.Count > 0 || SavedDataManager.CurrentProfileSave.hasBeatenCampaignPlus)
    {
      this.campaignPlusPlusButton.IsPressable = true;
      this.campaignPlusPlusButton.IsClickable = true;
      this.campaignPlusPlusButton.onSelect = null;
      this.campaignPlusPlusButton.onClick = new Action<int>(this.CampaignPlusPlusButtonClicked);
    }
    else
    {
      this.campaignPlusPlusButton.IsPressable = false;
      this.campaignPlusPlusButton.IsClickable = false;
      this.campaignPlusPlusButton.onSelect = new Action<bool, int>(this.CampaignPlusPlusButtonSelected);
      this.campaignPlusPlusButton.onClick = null;
    }
    this.ShowInternal(null, GUIPopup.SystemInputOnly, fast);
    // A tooltip is fetched only if none is held, so showing the menu twice without a hide doesn't
    // take a second tooltip from the pool.
    if (!this.tooltip)
      this.tooltip = GUIManager.TooltipPool.GetFree();
    // A stored crash restore state only swaps the campaign label to its continue text; the
    // campaign click still opens level select.
    if (SavedDataManager.CurrentProfileSave.crashRestoreState != null)
      this.campaignButtonLabel.text = this.campaignContinueButtonLabelText.Value;
    else
      this.campaignButtonLabel.text = this.campaignButtonLabelText.Value;
    // The static flag is not cleared here, so JoinSteamInviteFromMainMenu sees it set and skips
    // hiding the menus.
    if (MainMenuFindServerPopup.recievedSteamInvite)
      MainMenu.ActOnSteamInvite();
    // Online is disabled on every show. Holding F1 while the menu opens enables it with no check,
    // the editor and desktop players ask the server, and any other platform leaves it off.
    this.onlineModeButton.IsClickable = false;
    this.onlineModeButton.IsPressable = false;
    if (UnityEngine.Input.GetKey(KeyCode.F1))
    {
      Debug.LogWarning("Secret code entered!! Online button defaults to on!");
      this.onlineModeButton.IsClickable = true;
      this.onlineModeButton.IsPressable = true;
    }
    else if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer || (Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer))
      this.StartCoroutine(this.CheckIfOnlineShouldBeEnabled());
    else
      Debug.Log("Skipping online multiplayer check because not running windows or osx or linux!  Online mode defaulted to off!");
    // Every return to this menu drops the data kept across online scenes and resets online mode.
    Manager<RROverseer>.Instance.persistentOnlineData.Clear();
    OnlineMultiplayerController.ResetOnlineMode();
    DLCandEmailGUI.Instance.DisplayDLCExpansionPackPopupIfNeeded();
    // Endless needs the expansion DLC. Its onSelect handler stays hooked either way, so a locked
    // button can still explain itself through the tooltip.
    if (SteamManager.DoesUserOwnDLC(SteamManager.DLCs.ExpansionPack))
    {
      this.endlessButton.IsPressable = true;
      this.endlessButton.IsClickable = true;
    }
    else
    {
      this.endlessButton.IsPressable = false;
      this.endlessButton.IsClickable = false;
    }
  }

  /// <summary>
  /// Fetches a plain-text flag from the web service and compares it exactly and case-sensitively. A
  /// connection error or "TRUE" enables the button. "FALSE", "SOON" and "HIDE" only relabel it and
  /// leave it disabled. "OPTIONS" repurposes it. Any other text leaves it as Show set it.
  /// </summary>
  private IEnumerator CheckIfOnlineShouldBeEnabled()
  {
    string entryPointUrl = "http://203.0.113.10/roadRedemption/multiplayer.php";
    WWW www = new WWW(entryPointUrl);
    yield return www;
    if (www.error != null)
    {
      Debug.LogWarning("Website connection error: " + www.error + "       for " + entryPointUrl);
      this.onlineModeButton.IsClickable = true;
      this.onlineModeButton.IsPressable = true;
    }
    else if (www.text.Equals("TRUE"))
    {
      this.onlineModeButton.IsClickable = true;
      this.onlineModeButton.IsPressable = true;
    }
    else if (www.text.Equals("FALSE"))
    {
      Debug.LogWarning("Not enabling online button in menu, because the server returned false!!");
      this.onlineTextLabel.text = "ONLINE (down for maintenance)";
    }
    else if (www.text.Equals("SOON"))
    {
      Debug.LogWarning("Changing online to 'coming soon' because we received 'SOON' from the server");
      this.onlineTextLabel.text = "ONLINE (coming soon)";
    }
    else if (www.text.Equals("HIDE"))
    {
      Debug.LogWarning("Hiding the online button in menu, because the server returned 'HIDE'!!");
      this.onlineTextLabel.text = "SPEEDRUN MODE (coming soon)";
    }
    else
    {
      if (!www.text.Equals("OPTIONS"))
        yield break;
      this.onlineTextLabel.text = "VIDEO OPTIONS";
      // Replaces OnlineButtonClicked, so the button opens video options instead of the find-server
      // popup.
      this.onlineModeButton.onClick = new Action<int>(this.VideoOptionsButtonClicked);
      this.onlineModeButton.IsClickable = true;
      this.onlineModeButton.IsPressable = true;
    }
  }

  /// <summary>
  /// Pairs with the GetFree call in Show, so the pooled tooltip is held only while the menu is up.
  /// </summary>
  protected override void GUIPopupHideCompleted()
  {
    base.GUIPopupHideCompleted();
    GUIManager.TooltipPool.Recycle(ref this.tooltip);
  }

  /// <summary>
  /// Reports once why an online session ended, and only when comingFromOnlineGame is set. The
  /// checks run in order: kick, idle, high ping, then unintended disconnect. Each flag that is used
  /// is cleared so its dialog doesn't reappear on the next show, and the two general flags are
  /// reset at the end whichever branch ran.
  /// </summary>
  protected override void GUIPopupShowCompleted()
  {
    if (!OnlineMultiplayerController.comingFromOnlineGame)
      return;
    if (OnlineMultiplayerController.wasJustKickedFromOnlineGame)
    {
      OnlineMultiplayerController.wasJustKickedFromOnlineGame = false;
      string message;
      // A team vote and both cheating reasons get their own text; any other kick reason gets the
      // generic message.
      if (OnlineMultiplayerController.reasonForLastKickFromServer == OnlineMultiplayerController.ReasonsForKickByServer.KICKED_AT_THE_REQUEST_OF_YOUR_TEAM)
        message = "Your teammates voted to kick you from the game.";
      else if (OnlineMultiplayerController.reasonForLastKickFromServer == OnlineMultiplayerController.ReasonsForKickByServer.SERVER_FOUND_YOU_CHEATING || OnlineMultiplayerController.reasonForLastKickFromServer == OnlineMultiplayerController.ReasonsForKickByServer.YOUR_COMPUTER_FOUND_YOU_CHEATING)
        message = "You were kicked from the game for cheating.";
      else
        message = "You were kicked from the game.";
      GUIManager.ConfirmationDialog.Show(4, message, null, null, () =>
      {
        Debug.Log("This player was kicked for " + OnlineMultiplayerController.reasonForLastKickFromServer + "and the player was successfully returned to the Main Menu.");
      });
    }
    else if (OnlineMultiplayerController.justIdledOutOfOnlineGame)
    {
      OnlineMultiplayerController.justIdledOutOfOnlineGame = false;
      GUIManager.ConfirmationDialog.Show(4, "You idled out of the game.", null, null, () =>
      {
        Debug.Log("This guy idled out out of the game.");
      });
    }
    else if (OnlineMultiplayerController.justPingedOutOfOnlineGame)
    {
      OnlineMultiplayerController.justPingedOutOfOnlineGame = false;
      GUIManager.ConfirmationDialog.Show(4, "You were kicked from the game for having too high a ping.", null, null, () =>
      {
        Debug.Log("This guy idled out out of the game.");
      });
    }
    else if (!OnlineMultiplayerController.playerWasDisconnectedIntentionally)
    {
      GUIManager.ConfirmationDialog.Show(4, "Server connection failed.", null, null, () =>
      {
        Debug.Log("This player was disconnected from the server/the server was turned off. ");
      });
    }
    OnlineMultiplayerController.playerWasDisconnectedIntentionally = false;
    OnlineMultiplayerController.comingFromOnlineGame = false;
  }

  /// <summary>
  /// Gives input focus back to this menu after a child cleared CurrentMenu on opening; the
  /// find-server Cancel button calls it.
  /// </summary>
  public void ResetToCurrentMenu()
  {
    GUIMenu.CurrentMenu = this;
  }

  public IEnumerator FadeOutDLCMenu()
  {
    yield break;
  }

  /// <summary>
  /// Same flow as the other mode buttons: if SetCurrentGameMode refuses, nothing else happens.
  /// </summary>
  private void HalloweenButtonClicked()
  {
    if (!RRGameMode.SetCurrentGameMode(RRGameMode.Type.Campaign_Halloween))
      return;
    GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Random, 1f, () => Manager<RROverseer>.Instance.RRInitializeForPlaythrough());
  }

  /// <summary>
  /// Clears CurrentMenu before opening level select; ResetToCurrentMenu restores it.
  /// </summary>
  private void CampaignButtonClicked(int playerIndex)
  {
    GUIMenu.CurrentMenu = null;
    this.levelSelectMenu.Show();
  }

  /// <summary>
  /// Doesn't start the mode. It opens the leaderboard panel prepared for the main menu, and the run
  /// begins only when StartEndlessModeCoroutine is called.
  /// </summary>
  private void EndlessButtonClicked(int playerIndex)
  {
    GUIManager.leaderboardsPanel.PrepareLeaderboard(LeaderboardFunctions.LeaderboardLocation.MAIN_MENU);
    GUIManager.leaderboardsPanel.Show();
  }

  public void StartEndlessModeCoroutine(int playerIndex)
  {
    this.StartCoroutine(this.EndlessModeStart(playerIndex));
  }

  /// <summary>
  /// Hides the panel over 0.5 seconds and checks isShowing at each end of frame. The game mode is
  /// set and loading begins only after the panel is gone.
  /// </summary>
  private IEnumerator EndlessModeStart(int playerIndex)
  {
    GUIManager.leaderboardsPanel.Hide(0.5f);
    while (GUIManager.leaderboardsPanel.isShowing)
      yield return new WaitForEndOfFrame();
    if (RRGameMode.SetCurrentGameMode(RRGameMode.Type.Endless))
    {
      this.StartCoroutine(this.FadeOutDLCMenu());
      GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Random, 1f, () => Manager<RROverseer>.Instance.RRInitializeForPlaythrough());
    }
  }

  private void OnlineButtonClicked(int playerIndex)
  {
    GUIMenu.CurrentMenu = null;
    this.findServerPopup.Show();
  }

  /// <summary>
  /// Hooked only while Campaign+ is locked, so selecting it explains the lock and deselecting hides
  /// the tooltip.
  /// </summary>
  private void CampaignPlusButtonSelected(bool isSelected, int playerIndex)
  {
    if (isSelected)
      this.tooltip.Show(this.campaignPlusButton.selectionCollider, this.campaignPlusLockedTooltipText.Value, GUITooltip.Side.Right);
    else
      this.tooltip.Hide(true);
  }

  private void CampaignPlusPlusButtonSelected(bool isSelected, int playerIndex)
  {
    if (isSelected)
      this.tooltip.Show(this.campaignPlusPlusButton.selectionCollider, "You must complete Campaign+ to unlock Campaign++", GUITooltip.Side.Right);
    else
      this.tooltip.Hide(true);
  }

  /// <summary>
  /// Reached only after Show found the campaign beaten. The loading screen callback starts the
  /// playthrough in the chosen mode.
  /// </summary>
  private void CampaignPlusButtonClicked(int playerIndex)
  {
    if (!RRGameMode.SetCurrentGameMode(RRGameMode.Type.Campaign_Plus))
      return;
    this.StartCoroutine(this.FadeOutDLCMenu());
    GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Random, 1f, () => Manager<RROverseer>.Instance.RRInitializeForPlaythrough());
  }

  private void CampaignPlusPlusButtonClicked(int playerIndex)
  {
    if (!RRGameMode.SetCurrentGameMode(RRGameMode.Type.Campaign_PlusPlus))
      return;
    this.StartCoroutine(this.FadeOutDLCMenu());
    GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Random, 1f, () => Manager<RROverseer>.Instance.RRInitializeForPlaythrough());
  }

  /// <summary>
  /// Classic mode uses the QuickRace game mode type.
  /// </summary>
  private void ClassicModeButtonClicked(int playerIndex)
  {
    if (!RRGameMode.SetCurrentGameMode(RRGameMode.Type.QuickRace))
      return;
    this.StartCoroutine(this.FadeOutDLCMenu());
    GUIManager.LoadingScreen.Show(LoadingScreen.HintType.Random, 1f, () => Manager<RROverseer>.Instance.RRInitializeForPlaythrough());
  }

  private void ClassicModeButtonSelected(bool isSelected, int playerIndex)
  {
    if (isSelected)
      this.tooltip.Show(this.classicModeButton.selectionCollider, this.classicModeTooltipText.Value, GUITooltip.Side.Right);
    else
      this.tooltip.Hide(true);
  }

  /// <summary>
  /// The DLC tooltip appears only while the expansion is not owned. Selecting with it owned, or
  /// deselecting, hides the tooltip.
  /// </summary>
  private void EndlessButtonSelected(bool isSelected, int playerIndex)
  {
    if (isSelected && !SteamManager.DoesUserOwnDLC(SteamManager.DLCs.ExpansionPack))
      this.tooltip.Show(this.endlessButton.selectionCollider, "Requires the Revengers Assemble DLC", GUITooltip.Side.Right);
    else
      this.tooltip.Hide(true);
  }

  private void OptionsButtonClicked(int playerIndex)
  {
    GUIManager.MainOptionsMenu.Show();
  }

  /// <summary>
  /// Reachable only after the server answered "OPTIONS" and the online button was rehooked.
  /// </summary>
  private void VideoOptionsButtonClicked(int playerIndex)
  {
    GUIManager.VideoOptionsMenu.Show();
  }

  private void ExitButtonClicked(int playerIndex)
  {
    Application.Quit();
  }
}
