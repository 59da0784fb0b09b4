using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using I2.Loc;
using BradaNo.Tools;
using BradaNo.Tools.NGUI;
using BradaNo.Tools.Presentation;
using System.Linq;
using BradaNo.Tools.Input;
using Sony.PS4.SavedGame;

/// <summary>
/// UI Screen that allows the player to pause the game. They can change their settings, retry their mission, return to GUI menu, or put themselves back on the track after being knocked down.
/// </summary>
/// <seealso cref="GUIScreen"/>
public class PauseMenu : GUIMenu {

	/// <summary>
	/// Gets or sets a value indicating whether the game is waiting on the input of this menu to unpause.
	/// </summary>
	/// <value>
	/// <c>true</c> if the game is still paused and waiting for menu input; otherwise, <c>false</c>.
	/// </value>
	public bool GameIsInPauseMenu { get; set;}

	#region Inspector Fields

	[SerializeField]
	PlayerCurrencyDisplay playerCurrencyDisplay;

	/// <summary>
	/// Object that shows controls using keyboard/mouse
	/// </summary>
	[SerializeField, PDHeader("Input")]
	GameObject keyboardControlDisplay;

	/// <summary>
	/// Object that shows controls using a generic controller
	/// </summary>
	[SerializeField]
	GameObject controllerControlDisplay;

	/// <summary>
	/// Object that shows controls using a PS4 controller
	/// </summary>
	[SerializeField]
	GameObject ps4controllerDisplay;

	/// <summary>
	/// Grid containing the GUI buttons.
	/// </summary>
	[SerializeField, PDHeader("Button Grid")]
	UIGrid buttonGrid;

	/// <summary>
	/// Button used to put the player back on the track.
	/// </summary>
	[SerializeField]
	GUIInteractable putBackOnTrackButton;

	/// <summary>
	/// Button used to display <see cref="VideoOptionsMenu"/>.
	/// </summary>
	[SerializeField]
	GUIInteractable videoOptionsButton;

	/// <summary>
	/// Button used to display <see cref="SoundOptionsMenu"/>.
	/// </summary>
	[SerializeField]
	GUIInteractable soundOptionsButton;

	/// <summary>
	/// Button used to display <see cref="InputOptionsMenu"/>.
	/// </summary>
	[SerializeField]
	GUIInteractable inputOptionsButton;

	/// <summary>
	/// Button used to retry this mission. Hidden in endless mode and story mode because these modes don't support retrying missions for now.
	/// </summary>
	[SerializeField]
	GUIInteractable retryButton;

	[SerializeField]
	GUIInteractable kickPlayersButton;

	[SerializeField]
	GUIInteractable switchTeamsButton;

	[SerializeField]
	GUIInteractable inviteFriendsButton;

	/// <summary>
	/// Button used to return the player to the new game menu.
	/// </summary>
	[SerializeField]
	GUIInteractable quitButton;

	[SerializeField]
	LocalizedString quitConfirmationText;

	/// <summary>
	/// Display that shows the list of different areas the player can select from.
	/// </summary>
	[SerializeField, PDHeader("Mission Details")]
	GUIWorldMap worldMap;

	/// <summary>
	/// The label that displays the type of mission. E.g. "Story", "Race", etc.
	/// </summary>
	[SerializeField]
	UILabel missionTypeLabel;

	/// <summary>
	/// The label that displays a longer description of this mission.
	/// </summary>
	[SerializeField]
	UILabel descriptionLabel;

	/// <summary>
	/// The label that displays the goal of this mission.
	/// </summary>
	[SerializeField]
	UILabel objectiveLabel;

	/// <summary>
	/// The label that displays the number an types of key enemies. e.g. "1 Ace, 3 Grunts"
	/// </summary>
	[SerializeField]
	UILabel keyEnemiesLabel;

	/// <summary>
	/// The label that displays a comma delineated list of weapons likely to be used by key enemies.
	/// </summary>
	[SerializeField]
	UILabel keyWeaponsLabel;

	/// <summary>
	/// The label that displays how much cash the player will recieve on completing this mission.
	/// </summary>
	[SerializeField]
	UILabel missionRewardLabel;

	/// <summary>
	/// The label that displays the current score for endless mode
	/// </summary>
	[SerializeField]
	UILabel endlessCurrentScoreLabel;

	/// <summary>
	/// The label that displays the number of missions completed since endless mode was started
	/// </summary>
	[SerializeField]
	UILabel endlessMissionsCompletedLabel;

	/// <summary>
	/// The label that displays the title of the player's game mode (e.g. STORY MODE, ENDLESS, MULTIPLAYER)
	/// </summary>
	[SerializeField]
	UILabel endlessTitleLabel;

	/// <summary>
	/// The label that displays the name of the player's rider
	/// </summary>
	[SerializeField]
	UILabel endlessRiderLabel;


	[SerializeField, PDHeader("Multiplayer")]
	UILabel titleLabel;

	/// <summary>
	/// Text to display when in online mode
	/// </summary>
	[SerializeField]
	LocalizedString onlineTitleText;

	/// <summary>
	/// Text to display when playing local multiplayer or single player.
	/// </summary>
	[SerializeField]
	LocalizedString offlineTitleText;

	[SerializeField]
	LocalizedString serverDetailsString;

	[SerializeField]
	LocalizedString switchTeamsConfirmationText;

	[SerializeField]
	LocalizedString switchTeamsNotificationText;

	/// <summary>
	/// The game object that holds references to all the text labels displayed when the player is playing in single player or split-screen multilayer. 
	/// </summary>
	[SerializeField]
	GameObject missionInformationObject;

	/// <summary>
	/// The game object that holds references to all the text labels displayed when the player is playing online multiplayer.
	/// </summary>
	[SerializeField]
	GameObject multiplayerInformationObject;

	[SerializeField]
	UILabel serverNameLabel;

	[SerializeField]
	UILabel serverDetailsLabel;

	[SerializeField]
	UILabel multiplayerGameModeDetailsLabel;

	[SerializeField]
	UILabel playerLevelLabel;

	[SerializeField]
	UIProgressBar playerExperienceProgressBar;

	[SerializeField]
	UILabel playerExperienceLabel;

	[SerializeField]
	GUISlider controllerSelectSlider;

	[SerializeField]
	UILabel controllerSelectLabel;

	private int playerWhoPausedIndex;

	public static bool PutMeBackOnTheTrackHasBeenClicked = false;

	#endregion

	protected override void Update()
	{
		base.Update();
		if(enabled == false || this.panelAlpha.Value < 1f)
			return;

		GUIInputManager.SelectionLayer pauseMenuLayer = GUIInputManager.CurrentSelectionLayer;
		RRInput.GUIInputActions guiInput = pauseMenuLayer.playerStates[playerWhoPausedIndex].input.actions;

		if (guiInput.Negative.Pressed)
		{
			BackClicked(playerWhoPausedIndex);
		}
		//leaving this here, in case we ever want to change this behavior
		else
		{
			//allow players to unpause using the same key that pauses the game
			bool success = false;
    		KeyCode pauseKey = KeyCode.A;
    		InputBinding pauseKeyBinding = SavedDataManager.CurrentProfileSettings.GameplayKeybindings_Keyboard.First(b => b.action == "Pause");
    		success = EnumParseUtils<System.Enum>.TryParse<KeyCode>(pauseKeyBinding.input, ref pauseKey);

    		bool pauseKeyPressed = (success && Input.GetKeyUp(pauseKey))
    				|| (guiInput.Negative != null && guiInput.Negative.Pressed);

    		if (pauseKeyPressed)
    		{
    			BackClicked(playerWhoPausedIndex);
    		}
		}



	}

	protected override void AttemptInitializeGUIPopup()
	{
		base.AttemptInitializeGUIPopup();
		this.putBackOnTrackButton.onClick = this.PutBackOnTrackClicked;
		this.videoOptionsButton.onClick = this.VideoOptionsButtonClicked;
		this.soundOptionsButton.onClick = this.SoundOptionsButtonClicked;
		this.inputOptionsButton.onClick = this.InputOptionsButtonClicked;
		this.retryButton.onClick = this.RetryButtonClicked;
		this.kickPlayersButton.onClick = this.KickPlayersButtonClicked;
		this.switchTeamsButton.onClick = this.SwitchTeamsButtonClicked;
		this.inviteFriendsButton.onClick = this.InviteFriendsButtonClicked;
		this.quitButton.onClick = this.QuitButtonClicked;

		this.controllerSelectSlider.onValueChange += ControllerSelectionChanged;
	}

	public void Show()
	{
		this.GameIsInPauseMenu = true;
		if (OnlineMultiplayerController.onlineModeOn == false)
		{
			RRPlayer activePlayer = RROverseer.Instance.PlayerWhoPaused;
			
			this.titleLabel.text = offlineTitleText.Value;
			missionInformationObject.SetActive(true);
			playerCurrencyDisplay.gameObject.SetActive(true);
			multiplayerInformationObject.SetActive(false);
			switchTeamsButton.gameObject.SetActive(false);
			kickPlayersButton.gameObject.SetActive(false);
			inviteFriendsButton.gameObject.SetActive(false);
			controllerSelectSlider.gameObject.SetActive(false);

			playerWhoPausedIndex = 0;
			int tempindex = RRGameMode.Current.Players.IndexOf(activePlayer);
			if (tempindex != -1)
			{
				playerWhoPausedIndex = tempindex;
			}

			playerCurrencyDisplay.Initialize(playerWhoPausedIndex);
			playerCurrencyDisplay.RefreshDisplay();

			this.worldMap.RefreshDisplay();


			// Display details about current mission
			RRMission activeMission = RRGameMode.Current.CurrentMission;
			missionTypeLabel.text   = RRMission.GetLocalizedTypeName(activeMission.MissionType);
			descriptionLabel.text   = activeMission.DescriptionLong.Value;
			objectiveLabel.text     = activeMission.DescriptionShort.Value;
			keyEnemiesLabel.text    = "NOT YET IMPLEMENTED";
			keyWeaponsLabel.text    = "NOT YET IMPLEMENTED";
			missionRewardLabel.text = string.Format(I2.Loc.ScriptLocalization.Misc.CashAmountFormat, activeMission.MoneyReward);


			bool isUsingKeyboard = activePlayer.inputSource == InputSource.MouseAndKeyboard;
			keyboardControlDisplay.SetActive(isUsingKeyboard);
			if (isUsingKeyboard == false)
			{
				if (InputUtility.IsThisASonyGamepad(activePlayer.inputSource))
				{
					controllerControlDisplay.SetActive(false);
					ps4controllerDisplay.SetActive(true);
				}
				else
				{
					controllerControlDisplay.SetActive(true);
					ps4controllerDisplay.SetActive(false);
				}
			}
			else
			{
				controllerControlDisplay.SetActive(false);
				ps4controllerDisplay.SetActive(false);
			}
			
			bool canRetryMission      = RRGameMode.Current.GameType == RRGameMode.Type.QuickRace;
			retryButton.gameObject.SetActive(canRetryMission);

			if(RRGameMode.Current.GameType == RRGameMode.Type.Endless){

				//get the current score
				int currentEndlessScore = ((RRGameMode_Endless)RRGameMode.Current).CalculateEndlessScore(false);
				endlessCurrentScoreLabel.text = ("Current score: "+currentEndlessScore.ToString());
				endlessCurrentScoreLabel.color = ((RRGameMode_Endless)RRGameMode.Current).GetColorForEndlessProgress(currentEndlessScore);
				endlessCurrentScoreLabel.gameObject.SetActive(true);

				//get the number of levels the player has reached so far
				int missionsCompletedEndlessSoFar = ((RRGameMode_Endless)RRGameMode.Current).numberOfLevelsReachedInCurrentEndlessModePlaythrough - 1;
				endlessMissionsCompletedLabel.text = ("Missions completed: " + missionsCompletedEndlessSoFar);
				endlessMissionsCompletedLabel.gameObject.SetActive(true);

				worldMap.gameObject.SetActive(false);

				endlessRiderLabel.gameObject.SetActive(true);
				endlessRiderLabel.text = "Rider: " + RRGameMode.Current.Players[0].actor.RiderAttributes.Name;

				endlessTitleLabel.gameObject.SetActive(true);
				endlessTitleLabel.fontSize = 56; //this shrinks the text after changing modes...

			}
			else
			{
				worldMap.gameObject.SetActive(true);
				endlessCurrentScoreLabel.gameObject.SetActive(false);
				endlessMissionsCompletedLabel.gameObject.SetActive(false);
				endlessRiderLabel.gameObject.SetActive(false);
				endlessTitleLabel.gameObject.SetActive(false);
			}
		}
		else
		{
			//online section:
			int numberOfJoysticks = RRUtility.NumberOfJoysticks();
				
			// Set up the server's own view of the pause screen to include multiplayer-specific options
				// We don't enable these in all circumstances, because when playing splitscreen the pause 
				//  screen draws only on one half of the screen (slightly overlapping the middle for some 
				//  reason), so there would only be space to display 7 or so buttons in the left half of the
				//  screen. Thus these have to be enabled on a case-by-case basis by the server.

			// Only give the option to use a gamepad if one is plugged in
			if (numberOfJoysticks == 0)
			{
				controllerSelectSlider.numberOfSteps = 1;
			}
			else
			{
				controllerSelectSlider.numberOfSteps = 2;
			}


			switchTeamsButton.gameObject.SetActive(true);
			kickPlayersButton.gameObject.SetActive(true);
			inviteFriendsButton.gameObject.SetActive(true);
			retryButton.gameObject.SetActive(false);
			putBackOnTrackButton.gameObject.SetActive(true);

			
			this.titleLabel.text = onlineTitleText.Value;
			missionInformationObject.SetActive(false);
			playerCurrencyDisplay.gameObject.SetActive(false);
			multiplayerInformationObject.SetActive(true);

			controllerSelectSlider.gameObject.SetActive(true);

			if (RROverseer.Instance.persistentOnlineData.playerInputSource == InputSource.MouseAndKeyboard)
			{
				// display default M&K 
				controllerSelectSlider.Value = 0;
			}
			else
			{
				// Player is using controller. Display Controller in slider, and update display
				controllerSelectSlider.Value = 1;
				controllerSelectSlider.numberOfSteps = 2;
			}

			serverNameLabel.text = OnlineMultiplayerController.Instance.myCustomNetworkManagerScript.serverName;
			serverDetailsLabel.text = string.Format(this.serverDetailsString.Value, OnlineMultiplayerController.Instance.numberOfRoundsToWinBeforeRaceRestarts);
			
			int experienceRequiredToGainNextLevel = OnlineMultiplayerController.Instance.myOnlineExperienceGainScript.ExperienceToGainPerLevel(SavedDataManager.CurrentProfileSettings.onlinePlayerLevel);
			int experienceGained = SavedDataManager.CurrentProfileSettings.onlinePlayerExperience;
			playerExperienceLabel.text = experienceGained.ToString() + "/" + experienceRequiredToGainNextLevel.ToString();

			playerExperienceProgressBar.value = (float)experienceGained / (float)experienceRequiredToGainNextLevel;
			playerLevelLabel.text = SavedDataManager.CurrentProfileSettings.onlinePlayerLevel.ToString();

			endlessCurrentScoreLabel.gameObject.SetActive(false);
			endlessMissionsCompletedLabel.gameObject.SetActive(false);
			endlessRiderLabel.gameObject.SetActive(false);
			endlessTitleLabel.gameObject.SetActive(false);
			
			//this doesnt really matter, but we need to make the buttongrid resposition itself to ensure 
			//that the appropriate buttons are hidden (i.e. retry)
			this.ShowInternal(null, GUIPopup.AllInput, true);
			buttonGrid.Reposition();

			return;
		}
		
		// Mission details can be displayed when in split-screen or during a mission
		
		bool[] allowPlayerInput = new bool[5];
		allowPlayerInput[playerWhoPausedIndex] = true;

		this.ShowInternal(null, allowPlayerInput, true);
		buttonGrid.Reposition();

		CursorUtility.SetVisibility(true);
	}

	protected override void BackClicked(int playerIndex)
	{
		GameIsInPauseMenu = false;
		this.HideGUIPopup();
		GUIManager.NavBar.Hide();
		RROverseer.Instance.SetPauseState(false, null, 0.25f);
	}

	void PutBackOnTrackClicked(int playerIndex)
	{
		RRPlayer playerWhoPaused = RROverseer.Instance.PlayerWhoPaused;
		if(playerWhoPaused.actor.Bike.IsKnockedOffBike == false)
		{
			if(playerWhoPaused.actor.HealthTracker.isAlive)
			{
				playerWhoPaused.actor.Bike.PutThisBikerBackOnTheTrack(false);
				PutMeBackOnTheTrackHasBeenClicked = true;
			}
		}
		BackClicked(playerIndex);
	}

	void VideoOptionsButtonClicked(int playerIndex)
	{
		GUIManager.VideoOptionsMenu.Show();
	}

	void SoundOptionsButtonClicked(int playerIndex)
	{
		GUIManager.SoundOptionsMenu.Show();
	}

	void InputOptionsButtonClicked(int playerIndex)
	{
		GUIManager.InputOptionsMenu.Show();
	}

	void RetryButtonClicked(int playerIndex)
	{
		if (OnlineMultiplayerController.onlineModeOn == true) 
		{
			// No retries in online mode. Do nothing.
			return;
		}
		else 
		{
			// Single player/splitscreen mode. Retry OK.
			BackClicked(playerIndex);
			RRGameMode.Current.RestartMission();
		}
	}

	void KickPlayersButtonClicked(int playerIndex)
	{
		//pull out all the players on this team
		List<RRActor> playerRRActors = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Values.ToList();

		RRActor[] playersOnThisTeam = playerRRActors.Where(p => p.myMultiplayerActorControllerScript.myTeam == OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam
				&& p != OnlineMultiplayerController.Instance.localActorOnThisComputer).ToArray();

		GUIManager.KickPlayersMenu.Initialize(playersOnThisTeam);
		GUIManager.KickPlayersMenu.Show();
	}

	void SwitchTeamsButtonClicked(int playerIndex)
	{
		GUIManager.ConfirmationDialog.ShowWithChoice(
			playerIndex,
			switchTeamsConfirmationText.Value,
			null,
			null, 
			null, 
			response => 
			{
				if (response == ConfirmationDialog.Response.Affirmative)
				{
					GUIManager.ConfirmationDialog.Show(playerIndex, switchTeamsNotificationText.Value, null, null, ()=>
					{
						//in the confirmation, we changed teams, so we should pull back up the pause menu so the person can kick
						GUIManager.PauseMenu.Show();

						// Make the teams switch tell the server that this client wants to switch sides
						OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdTellServerIWantToChangeTeamAtEndOfRace();
					});
				}
			});
	}

	private void InviteFriendsButtonClicked(int playerIndex)
	{
		if (Application.isEditor) 
		{
			return;
		}

		MultiplayerInviteManager.ShowInviteMenu();
	}

	void QuitButtonClicked(int playerIndex)
	{
		if (OnlineMultiplayerController.onlineModeOn == true)
		{
			GUIManager.ConfirmationDialog.ShowWithChoice(
				playerIndex,
				quitConfirmationText.Value,
				null,
				null, 
				null, 
				response => 
				{
					if (response == ConfirmationDialog.Response.Affirmative)
					{
						RROverseer.Instance.SetPauseState(false, null, 0.25f);
						HideGUIPopup(false);
						OnlineMultiplayerController.playerWasDisconnectedIntentionally = true;
						OnlineMultiplayerController.Instance.DisconnectFromServer();
						GameIsInPauseMenu = false;
					}
				});
		}

		else if(RRGameMode.Current.GameType != RRGameMode.Type.QuickRace)
		{
			GUIManager.ConfirmationDialog.ShowWithChoice(
				playerIndex,
				quitConfirmationText.Value,
				null,
				null,
				null,
				response => {
					if(response == ConfirmationDialog.Response.Affirmative)
					{
						StoryMissionDialogueManager.ActiveStoryDialogueManager.StopAllDialogue();
						this.HideGUIPopup(false);

						RRGameMode.Current.PlayerQuit();
						GameIsInPauseMenu = false;
					}
				}
			);
		}
		else
		{
			this.HideGUIPopup(false);
			RRGameMode.Current.PlayerQuit();
			GameIsInPauseMenu = false;
		}
	}

	void ControllerSelectionChanged(int playerIndex)
	{
		// Set up all visuals to properly reflect Player input
		if (controllerSelectSlider.Value == 0) 
		{
			RROverseer.Instance.persistentOnlineData.playerInputSource = InputSource.MouseAndKeyboard;
			controllerSelectLabel.text = I2.Loc.ScriptLocalization.GUI.InputToggleM_K;

			OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.SetControlMethod(ControlMethod.MouseAndKeyboard);
			keyboardControlDisplay.SetActive(true);
			controllerControlDisplay.SetActive(false);
			ps4controllerDisplay.SetActive(false);

		}
		else
		{
			controllerSelectLabel.text = I2.Loc.ScriptLocalization.GUI.InputToggleController;

			OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.SetControlMethod(ControlMethod.Joystick);
			RROverseer.Instance.persistentOnlineData.playerInputSource = OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.inputSource;

			keyboardControlDisplay.SetActive(false);
			if (InputUtility.IsThisASonyGamepad(playerIndex))
			{
				controllerControlDisplay.SetActive(false);
				ps4controllerDisplay.SetActive(true);
			}
			else
			{
				controllerControlDisplay.SetActive(true);
				ps4controllerDisplay.SetActive(false);
			}
		}
	}
}
