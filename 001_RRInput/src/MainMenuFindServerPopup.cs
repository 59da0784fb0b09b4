/*
 * Runs the popup for finding an online server. The player picks a seat count from 1 to 10, using
 * the +/- buttons with a mouse or Up/Down with other input, and ServerFinder is asked for a server
 * for that many players. A found server, or a flagged invite, leads to a fade-out, a teardown of
 * the current scene and a connection through the network manager. While the popup is open, a
 * one-seat probe search decides whether to show a countdown to the next time servers are scheduled
 * to be full.
 */
using System.Collections;
using System;
using BradaNo.Tools;
using UnityEngine;

public class MainMenuFindServerPopup : GUIPopup
{
  [SerializeField]
  private GUIInteractable findServerButton;
  [SerializeField]
  private GUIInteractable cancelButton;
  [SerializeField]
  private UIInput inputFieldNumberOfSeats;
  [SerializeField]
  private GUIInteractable incrementButton;
  [SerializeField]
  private GUIInteractable decrementButton;
  [SerializeField]
  private UILabel errorLabel;
  [SerializeField]
  private UILabel findingServersLabel;
  [SerializeField]
  private GameObject multiplayerEventMessageObject;
  [SerializeField]
  private UILabel multiplayerEventMessageLabel;
  [SerializeField]
  private UILabel multiplayerEventTimerLabel;
  [SerializeField]
  private LocalizedString multiplayerEventScheduledMessage;
  private ServerFinder serverFinder;
  private bool allowInput;
  private NetworkManager_Custom networkManager;
  private bool showEventMessage;
  private OnlineServerFullTimesMessage onlineServerEventCalculator;
  /// <summary>
  /// Seat limit: the + button hides at this value, just as the - button hides at 1.
  /// </summary>
  private int maxNumberOfSeats = 10;
  /// <summary>
  /// The event message stays hidden when the probe finds a server that already has at least this
  /// many players.
  /// </summary>
  private int numberOfPlayersNeededInServerToHideEventMessage = 3;
  /// <summary>
  /// Minutes subtracted from the interval between full times to get the window in which the
  /// countdown is shown.
  /// </summary>
  private int timeToWaitBetweenShowingEventMessage = 60;
  /// <summary>
  /// Static, so code without a popup reference can flag an invite; Update and MainMenu.Show both
  /// react to it.
  /// </summary>
  public static bool recievedSteamInvite = false;

  /// <summary>
  /// The handlers are added before base setup runs. The seat field starts at 1, and the server
  /// finder gets a back reference to this popup.
  /// </summary>
  protected override void AttemptInitializeGUIPopup()
  {
    this.findServerButton.onClick += new Action<int>(this.FindServerButtonClick);
    this.cancelButton.onClick += new Action<int>(this.CancelButtonClick);
    this.incrementButton.onClick += new Action<int>(this.IncrementButtonClick);
    this.decrementButton.onClick += new Action<int>(this.DecrementButtonClick);
    base.AttemptInitializeGUIPopup();
    this.inputFieldNumberOfSeats.value = 1.ToString();
    this.serverFinder = ServerFinder.CreateServerFinder();
    this.serverFinder.mainMenuFindServerPopup = this;
  }

  private void Update()
  {
    // Controller input changes the seat count only after the show has finished, and only while the
    // matching button is active.
    if (this.allowInput && GUIInputManager.CurrentInput.source != BradaNo.Tools.Input.InputSource.MouseAndKeyboard)
    {
      if (GUIInputManager.CurrentInput.actions.Up.Pressed && this.incrementButton.gameObject.activeInHierarchy)
        this.IncrementButtonClick(0);
      if (GUIInputManager.CurrentInput.actions.Down.Pressed && this.decrementButton.gameObject.activeInHierarchy)
        this.DecrementButtonClick(0);
    }
    // The flag is cleared before joining, so the join runs once, and with the flag false the join
    // also hides this popup and the main menu.
    if (MainMenuFindServerPopup.recievedSteamInvite)
    {
      MainMenuFindServerPopup.recievedSteamInvite = false;
      this.JoinSteamInviteFromMainMenu();
    }
    this.UpdateEventMessage();
  }

  private void UpdateEventMessage()
  {
    this.onlineServerEventCalculator.DetermineLocalTimeWhenServersWillBeFull();
    // The threshold is the full-times interval in minutes minus 60. If servers filled every 3
    // hours, it would be 120 minutes, so the countdown would appear in the last two hours before
    // each full time.
    bool serversFarFromFull = this.onlineServerEventCalculator.timeUntilServersWillBeFull > new TimeSpan(0, OnlineServerFullTimesMessage.HoursBetweenServerFullTimes * 60 - this.timeToWaitBetweenShowingEventMessage, 0);
    if (this.showEventMessage && !serversFarFromFull)
    {
      this.multiplayerEventMessageObject.SetActive(true);
      string str = this.multiplayerEventScheduledMessage.Value;
      this.multiplayerEventMessageLabel.text = "Multiplayer servers will be full at " + this.onlineServerEventCalculator.timeSeversWillBeFullLocalString;
      this.multiplayerEventTimerLabel.text = this.onlineServerEventCalculator.timeUntilServersWillBeFull.ToString();
    }
    else
      this.multiplayerEventMessageObject.SetActive(false);
  }

  public void Show()
  {
    // FindObjectsOfTypeAll also returns inactive objects, so the network manager is found even
    // while it is disabled, before the connect step activates it.
    this.networkManager = Resources.FindObjectsOfTypeAll<NetworkManager_Custom>()[0];
    // A zero duration makes the panel appear fully at once.
    this.panelAlpha.Duration = 0.0f;
    this.panelAlpha.Target = 1f;
    this.errorLabel.gameObject.SetActive(false);
    this.findingServersLabel.gameObject.SetActive(false);
    // With a controller, the arrow buttons take no input and Update maps Up/Down instead. With a
    // mouse, they are shown or hidden from the current count: 1 hides -, and 10 hides +.
    if (GUIInputManager.CurrentInput.source != BradaNo.Tools.Input.InputSource.MouseAndKeyboard)
    {
      this.decrementButton.IsInteractive = false;
      this.incrementButton.IsInteractive = false;
    }
    else
    {
      int numberOfSeats = int.Parse(this.inputFieldNumberOfSeats.value);
      if (numberOfSeats > 1)
        this.decrementButton.gameObject.SetActive(true);
      else
        this.decrementButton.gameObject.SetActive(false);
      if (numberOfSeats < this.maxNumberOfSeats)
        this.incrementButton.gameObject.SetActive(true);
      else
        this.incrementButton.gameObject.SetActive(false);
    }
    this.ShowInternal(() => {}, GUIPopup.SystemInputOnly);
    this.onlineServerEventCalculator = new OnlineServerFullTimesMessage();
    this.onlineServerEventCalculator.GenerateServerFullTimesInUTCArray();
    // One-seat probe: the event message shows when the search errors, finds nothing, or finds a
    // server with fewer than 3 players.
    this.serverFinder.FindServer(1, serverResult =>
    {
      if (!string.IsNullOrEmpty(serverResult.Error) || serverResult == null || (serverResult.ConnectionInfo == null || serverResult.ConnectionInfo.NumberOfPlayers < this.numberOfPlayersNeededInServerToHideEventMessage))
        this.showEventMessage = true;
      else
        this.showEventMessage = false;
    });
  }

  protected override void GUIPopupShowCompleted()
  {
    // Input is enabled only once the show animation finishes; HideMenu turns it off again.
    this.allowInput = true;
  }

  protected override void GUIPopupHideCompleted()
  {
  }

  /// <summary>
  /// Input is always disabled, but the popup is hidden only when it is the current popup, so
  /// calling this while another popup is on top changes nothing else.
  /// </summary>
  public void HideMenu()
  {
    this.allowInput = false;
    if (GUIPopup.CurrentPopup != this)
      return;
    this.HideGUIPopup(true);
  }

  private void CancelButtonClick(int playerIndex)
  {
    GUIManager.MainMenu.ResetToCurrentMenu();
    this.HideMenu();
  }

  /// <summary>
  /// The button is disabled until the callback, so a second search can't start. The callback
  /// re-enables it and hides the searching label whatever the result.
  /// </summary>
  private void FindServerButtonClick(int playerIndex)
  {
    this.findServerButton.IsInteractive = false;
    this.errorLabel.gameObject.SetActive(false);
    this.findingServersLabel.gameObject.SetActive(true);
    int numberOfPlayersRequested = int.Parse(this.inputFieldNumberOfSeats.value);
    this.serverFinder.FindServer(numberOfPlayersRequested, serverResult =>
    {
      if (serverResult.ConnectionInfo == null)
      {
        this.errorLabel.gameObject.SetActive(true);
        this.errorLabel.text = serverResult.Error;
        Debug.Log(serverResult.Error);
      }
      else
      {
        this.HideMenu();
        Debug.Log("FOUND A SERVER! " + serverResult.ConnectionInfo.IpAddress);
        Debug.Log("Server's ports " + serverResult.ConnectionInfo.PortNumber);
        Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode();
        GUIManager.MainMenu.HideGUIPopup(true);
        // Fades out over 0.4 seconds, then RROverseer prepares the scene change. Inside its
        // callback the current scene is torn down before the network manager is activated and
        // connected to the found address and port.
        GUIManager.FadeOut(0.4f, () => Manager<RROverseer>.Instance.PrepareForOnlineSceneChange(() =>
        {
          Manager<RROverseer>.Instance.AttemptRRTeardownForSceneMultiplayer();
          this.networkManager.gameObject.SetActive(true);
          this.networkManager.ConnectToServerFromMainMenu(serverResult.ConnectionInfo.IpAddress, serverResult.ConnectionInfo.PortNumber);
        }));
      }
      this.findServerButton.IsInteractive = true;
      this.findingServersLabel.gameObject.SetActive(false);
    });
  }

  /// <summary>
  /// Joins the address and port held by SteamManager. Menus are hidden only when the static flag is
  /// false, which is the Update path because it clears the flag first; through
  /// MainMenu.ActOnSteamInvite the flag is still set, so these hides are skipped.
  /// </summary>
  public void JoinSteamInviteFromMainMenu()
  {
    if (!MainMenuFindServerPopup.recievedSteamInvite)
      this.HideMenu();
    Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode();
    if (!MainMenuFindServerPopup.recievedSteamInvite)
      GUIManager.MainMenu.HideGUIPopup(true);
    // Show may never have run on this instance, so the network manager is looked up here when
    // missing.
    if (this.networkManager == null)
      this.networkManager = Resources.FindObjectsOfTypeAll<NetworkManager_Custom>()[0];
    if (!RROverseer.IsGUIModeActive)
      Manager<RROverseer>.Instance.SwitchFromGameplayModeToGuiMode();
    GUIManager.FadeOut(0.4f, () => Manager<RROverseer>.Instance.PrepareForOnlineSceneChange(() =>
    {
      Manager<RROverseer>.Instance.AttemptRRTeardownForSceneMultiplayer();
      this.networkManager.gameObject.SetActive(true);
      this.networkManager.ConnectToServerFromMainMenu(Manager<SteamManager>.Instance.ipToUse, Manager<SteamManager>.Instance.portToUse);
    }));
  }

  /// <summary>
  /// For example, 9 becomes 10, which shows - and hides +. The value itself is not clamped; the
  /// upper limit comes only from hiding the button.
  /// </summary>
  private void IncrementButtonClick(int playerIndex)
  {
    int numberOfSeats = int.Parse(this.inputFieldNumberOfSeats.value) + 1;
    this.inputFieldNumberOfSeats.value = numberOfSeats.ToString();
    if (numberOfSeats > 1)
      this.decrementButton.gameObject.SetActive(true);
    if (numberOfSeats < this.maxNumberOfSeats)
      return;
    this.incrementButton.gameObject.SetActive(false);
  }

  /// <summary>
  /// For example, 2 becomes 1, which hides -. Any result below the limit shows + again.
  /// </summary>
  private void DecrementButtonClick(int playerIndex)
  {
    int numberOfSeats = int.Parse(this.inputFieldNumberOfSeats.value) - 1;
    this.inputFieldNumberOfSeats.value = numberOfSeats.ToString();
    if (numberOfSeats <= 1)
      this.decrementButton.gameObject.SetActive(false);
    if (numberOfSeats >= this.maxNumberOfSeats)
      return;
    this.incrementButton.gameObject.SetActive(true);
  }

  public void StartLogServerJoinAttemptToDatabaseCoroutine(string dataToAppendToEntryPointURL)
  {
    this.StartCoroutine(this.LogServerJoinAttemptToDatabaseCoroutine(dataToAppendToEntryPointURL));
  }

  /// <summary>
  /// Spaces in the data become underscores before it is appended as the query string. The response
  /// is only logged, and the request is disposed afterwards.
  /// </summary>
  private IEnumerator LogServerJoinAttemptToDatabaseCoroutine(string dataToAppendToEntryPointURL)
  {
    Debug.LogWarning("Will log server join attempt!  Data to append to entry point = " + dataToAppendToEntryPointURL);
    string entryPointUrl = "http://203.0.113.10/roadRedemption/ServerJoinLog.php?" + dataToAppendToEntryPointURL.Replace(" ", "_");
    WWW www = new WWW(entryPointUrl);
    yield return www;
    if (www.error != null)
      Debug.LogError("Website connection error: " + www.error + "       for " + entryPointUrl);
    else
      Debug.LogWarning("Response from logging connection to database attempt: " + www.text);
    www.Dispose();
    yield return null;
  }
}
