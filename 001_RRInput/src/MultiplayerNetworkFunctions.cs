/*
 * Shared match state lives here and is driven by the server. SyncVars copy team points, rounds
 * won, race mode, the server timer and the chosen camera to every client, and hooks on several of
 * them write the new value into the OnlineMultiplayerController singleton or refresh the points
 * HUD. ClientRpc methods let the server steer clients through race start, results screens, team
 * and friendly-fire toggles, chat, kick votes, scene changes and player disconnects, mostly by
 * forwarding to the controller. Start registers this component with the controller; then the
 * server seeds the synced values and a client applies them. Each Update on the server sends a ping
 * RPC about every two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using BradaNo.Tools;

[NetworkSettings(channel = 2, sendInterval = 0.1f)]
public partial class MultiplayerNetworkFunctions : NetworkBehaviour {

    /// <summary>
    /// The server sets this to false in Start. It has no hook, so clients only see a change when
    /// they read the field.
    /// </summary>
    [SyncVar]
    public bool syncKickPlayersForCheatingIsOn;

    /// <summary>
    /// Setting a hook stops UNET from assigning the field itself on clients, so the hook stores the
    /// value before refreshing the HUD. The blue and potential-point fields below follow the same
    /// pattern.
    /// </summary>
    [SyncVar(hook = "SyncRedTeamEarnedPoints")]
    public int syncRedTeamEarnedPoints;

    void SyncRedTeamEarnedPoints (int redTeamEarnedPoints) {
        syncRedTeamEarnedPoints = redTeamEarnedPoints;
        OnlineMultiplayerController.Instance.UpdateTeamPointsOnHUD_client ();
    }

    [SyncVar(hook = "SyncBlueTeamEarnedPoints")]
    public int syncBlueTeamEarnedPoints;

    void SyncBlueTeamEarnedPoints (int blueTeamEarnedPoints) {
        syncBlueTeamEarnedPoints = blueTeamEarnedPoints;
        OnlineMultiplayerController.Instance.UpdateTeamPointsOnHUD_client ();
    }

    /// <summary>
    /// Potential points from race positions refresh the same HUD as earned points, so either kind
    /// of change redraws both teams' totals.
    /// </summary>
    [SyncVar(hook = "SyncRedTeamPotentialPointsFromRacePositions")]
    public int syncRedTeamPotentialPointsFromRacePositions;

    void SyncRedTeamPotentialPointsFromRacePositions (int redTeamPotentialPointsFromRacePositions) {
        syncRedTeamPotentialPointsFromRacePositions = redTeamPotentialPointsFromRacePositions;
        OnlineMultiplayerController.Instance.UpdateTeamPointsOnHUD_client ();
    }

    [SyncVar(hook = "SyncBlueTeamPotentialPointsFromRacePositions")]
    public int syncBlueTeamPotentialPointsFromRacePositions;

    void SyncBlueTeamPotentialPointsFromRacePositions (int blueTeamPotentialPointsFromRacePositions) {
        syncBlueTeamPotentialPointsFromRacePositions = blueTeamPotentialPointsFromRacePositions;
        OnlineMultiplayerController.Instance.UpdateTeamPointsOnHUD_client ();
    }

    /// <summary>
    /// This field and the point, kill and round counters below have no hooks, so a change to them
    /// triggers no client-side update by itself.
    /// </summary>
    [SyncVar]
    public int syncRedTeamRacePositionPoints;

    [SyncVar]
    public int syncBlueTeamRacePositionPoints;

    [SyncVar]
    public int syncRedTeamKillPoints;

    [SyncVar]
    public int syncBlueTeamKillPoints;

    [SyncVar]
    public int syncRedTeamRoundsWon;

    [SyncVar]
    public int syncBlueTeamRoundsWon;

    [SyncVar]
    public bool syncTeamsAreOn;

    /// <summary>
    /// Holds an OnlineMultiplayerController.CurrentMode value as an int, and the hook casts it back
    /// to that enum.
    /// </summary>
    [SyncVar(hook = "SyncRaceMode_client")]
    public int syncCurrentRaceMode;

    /// <summary>
    /// Copies the server's mode into the controller, so code that checks currentMode on a client
    /// follows the server. Start also calls this directly on clients to apply the initially synced
    /// value.
    /// </summary>
    void SyncRaceMode_client (int raceMode) {
        syncCurrentRaceMode = raceMode;
        OnlineMultiplayerController.CurrentMode currentMode = (OnlineMultiplayerController.CurrentMode)raceMode;
        OnlineMultiplayerController.Instance.currentMode = currentMode;
    }

    [SyncVar(hook = "SyncServerTimer")]
    public int syncServerTimer;

    /// <summary>
    /// The countdown sound plays only when the timer lands on 3, 2 or 1 while the local player is
    /// set up and the mode is START_OF_RACE. For example, a change from 4 to 3 plays it, but a
    /// change to 0 or 4 does not.
    /// </summary>
    void SyncServerTimer (int newTime) {
        syncServerTimer = newTime;
        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp && OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE) {
            if (newTime == 1 || newTime == 2 || newTime == 3) {
                OnlineMultiplayerController.Instance.onlineSoundEffectsAudioSource.clip = OnlineMultiplayerController.Instance.countdownHit;
                OnlineMultiplayerController.Instance.onlineSoundEffectsAudioSource.Play ();
            }
        }
    }

    /// <summary>
    /// The server picks this once in Start with GetRandomCamera. Clients use it as an index into
    /// RRCameraManager.SceneCameraEntries, so it must lie within that list's range.
    /// </summary>
    [SyncVar]
    public int syncCameraIndexChosenByServer;

    [SyncVar]
    public int syncMatchTime;

    [SyncVar]
    public int syncLastRaceWinner;

    /// <summary>
    /// Holds the Time.time of the last ping broadcast. It starts at 0, so the first ping goes out
    /// once more than two seconds of game time have passed.
    /// </summary>
    public float timeOfLastPingRequest;

    /// <summary>
    /// Other code reaches this component through myMultiplayerNetworkFunctionsScript, which is
    /// assigned here before any server or client setup.
    /// </summary>
    void Start () {
        OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript = this;

        // The server writes the authoritative values that clients will receive. The cheat-kick
        // flag always starts off.
        if (OnlineMultiplayerController.Instance.thisComputerIsServer) {
            syncCurrentRaceMode = (int)OnlineMultiplayerController.Instance.currentMode;
            syncCameraIndexChosenByServer = OnlineMultiplayerController.Instance.GetRandomCamera ();
            syncKickPlayersForCheatingIsOn = false;
        } else {
            // The hook is called by hand here so the client's controller takes the race mode the
            // server already synced.
            SyncRaceMode_client (syncCurrentRaceMode);

            // Only a client that has joined the race asks the network manager to add its player.
            if (OnlineMultiplayerController.Instance.hasJoinedRaceNonStatic) {
                OnlineMultiplayerController.Instance.myCustomNetworkManagerScript.CallAddPlayer_client ();
            }

            // The camera prefab is taken from the scene entry at the server's chosen index.
            OnlineMultiplayerController.Instance.cameraPrefabFromScene = RRCameraManager.SceneCameraEntries [syncCameraIndexChosenByServer].camera;
        }
    }

    void Update () {
        // For example, with the last ping at 10.0 and Time.time at 12.1, the gap of 2.1 exceeds 2,
        // so a ping is sent and the timestamp becomes 12.1.
        if (OnlineMultiplayerController.Instance.thisComputerIsServer && Time.time - timeOfLastPingRequest > 2f) {
            RpcPingClients ();
            timeOfLastPingRequest = Time.time;
        }
    }

    [ClientRpc]
    void RpcPingClients () // ping clients to make sure they are still connected
    {
        // A client whose local player is not set up yet sends no reply.
        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
        {
            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.CallCmdRespondToPingRequest();
        }
    }

    [ClientRpc]
    public void RpcGetClientsReadyToChangeScene () {
        // The set-up flag is cleared first, so RPCs guarded by it (pings, blur, votes) are ignored
        // while the scene changes.
        OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp = false;
        OnlineMultiplayerController.Instance.aboutToChangeScene = true;
        OnlineMultiplayerController.TeardownActors_client ();

        StartCoroutine (PrepareForOnlineSceneChange ());
    }

    IEnumerator PrepareForOnlineSceneChange () {

        // Waits half a second after actor teardown, then leaves GUI mode and asks RROverseer to
        // prepare the scene change. The teardown call is passed as a callback for the overseer to
        // run.
        yield return new WaitForSeconds (0.5f);

        Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode ();
        Manager<RROverseer>.Instance.PrepareForOnlineSceneChange (() => { Manager<RROverseer>.Instance.AttemptRRTeardownForSceneMultiplayer ();});
    }

    [ClientRpc]
    public void RpcBlurScreenOnFirstRaceRestart () {
        // Only a client with a set-up local player blurs and freezes its view.
        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) {
            OnlineMultiplayerController.Instance.CallBlurAndFreezeImageCoroutine ();
        }
    }

    [ClientRpc]
    public void RpcUnBlurScreenOnFirstRaceRestart () {
        
        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
        {
            // Gameplay mode is restored only when GUI mode is active and the pause menu is not
            // showing, so an open pause menu stays in control.
            if(RROverseer.IsGUIModeActive && !GUIManager.PauseMenu.isActiveAndEnabled)
            {
                Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode ();
            }

            GUIManager.GUICamera.StopBlurringGameView (1.0f);
        }
    }

    [ClientRpc]
	public void RpcRemoveClientFromListsOnDisconnect(NetworkInstanceId playerNetID) {

        // Only non-server machines run this cleanup.
        if (!OnlineMultiplayerController.Instance.thisComputerIsServer) {

            if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey (playerNetID)) {
                return;
            }

            RRActor playerActor = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs [playerNetID];

            // Unity's overloaded null check also catches an actor whose object has already been
            // destroyed.
            if (playerActor == null) {
                return;
            }

			OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.Remove(playerNetID);

            // The participant entry is removed only when the associated player was still in the
            // players list.
            if (OnlineMultiplayerController.Instance.players.Contains(playerActor.AssociatedPlayer))
            {
                OnlineMultiplayerController.Instance.players.Remove(playerActor.AssociatedPlayer);
                OnlineMultiplayerController.Instance.ParticipantsInTheRace.Remove((RRParticipant)playerActor);
            }

			if (OnlineMultiplayerController.Instance.multiplayerBikeTransforms.Contains(playerActor.UnchangingElements.transform))
            {
				OnlineMultiplayerController.Instance.multiplayerBikeTransforms.Remove(playerActor.UnchangingElements.transform);
			}

            // Destroys the leaving actor's left, right and enemy trigger boxes, skipping any that
            // are already null. The break stops after the first match, which also keeps RemoveAt
            // from shifting the next entry under the loop index.
            for (int i = 0; i < OnlineMultiplayerController.Instance.listOfPlayerTriggerBoxes.Count; i++) {

                OnlineMultiplayerController.PlayerTriggerBoxes playerTriggerBoxData = OnlineMultiplayerController.Instance.listOfPlayerTriggerBoxes[i];

                if (playerTriggerBoxData.playerActorScript == playerActor) {
                    
                    if(playerTriggerBoxData.leftTriggerBox != null)
                    {
                        Destroy(playerTriggerBoxData.leftTriggerBox);
                    }
                    
                    if(playerTriggerBoxData.rightTriggerBox != null)
                    {
                        Destroy(playerTriggerBoxData.rightTriggerBox);
                    }

                    if(playerTriggerBoxData.enemyTriggerBox != null)
                    {
                        Destroy(playerTriggerBoxData.enemyTriggerBox);
                    }

                    OnlineMultiplayerController.Instance.listOfPlayerTriggerBoxes.RemoveAt(i);
                    break;
                }
            }

			// The message is built before teardown because it reads the username from the actor's
			// controller.
			string playerLeftString = string.Format (I2.Loc.ScriptLocalization.HUD_Multiplayer.PlayerLeft, (playerActor.myMultiplayerActorControllerScript.syncSteamUsername));
            playerActor.RRTeardownParticipant();

			Debug.Log (playerLeftString);

			OnlineMultiplayerController.Instance.AddGUITextMessage_client(playerLeftString, Color.white);
		}
	}

    [ClientRpc]
    public void RpcTurnOnTeams () {
        // An early return makes a repeated call do nothing. The flag is set even before local
        // setup, but the HUD points and progress icons are rebuilt only once the local player
        // exists.
        if (OnlineMultiplayerController.Instance.teamsAreOn) {
            return;
        }

        OnlineMultiplayerController.Instance.teamsAreOn = true;

        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) {
            OnlineMultiplayerController.Instance.ToggleGUIPoints_client (true);
            OnlineMultiplayerController.Instance.RecreateProgressBarIcons_client ();
        }
    }

    [ClientRpc]
    public void RpcTurnOffTeams () {
        // Mirrors RpcTurnOnTeams: nothing happens if teams are already off, and the GUI is rebuilt
        // only for a set-up local player.
        if (!OnlineMultiplayerController.Instance.teamsAreOn) {
            return;
        }

        OnlineMultiplayerController.Instance.teamsAreOn = false;

        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) {
            OnlineMultiplayerController.Instance.ToggleGUIPoints_client (false);
            OnlineMultiplayerController.Instance.RecreateProgressBarIcons_client ();
        }
    }

    [ClientRpc]
    public void RpcTurnOnFriendlyFire () {
        // Sets the flag on every client without checking local setup.
        OnlineMultiplayerController.Instance.friendlyFireOn = true;
    }

    [ClientRpc]
    public void RpcTurnOffFriendlyFire () {
        OnlineMultiplayerController.Instance.friendlyFireOn = false;
    }

    [ClientRpc]
    public void RpcStartRaceOnClientComputers () {
        OnlineMultiplayerController.Instance.StartRace_client();
    }

    [ClientRpc]
    public void RpcShowRaceResults () {
        // Passes false to ShowRaceResults_client as a fixed argument.
        OnlineMultiplayerController.Instance.ShowRaceResults_client (false);
    }

    [ClientRpc]
    public void RpcShowAnimatedRaceResults () {
        OnlineMultiplayerController.Instance.ShowAnimatedRaceResults_client ();
    }

    [ClientRpc]
    public void RpcShowAnimatedRoundResults (int teamThatWon) {
        // The winning team arrives as an int and is forwarded without a cast.
        OnlineMultiplayerController.Instance.ShowAnimatedRoundResults_client (teamThatWon);
    }

    [ClientRpc]
    public void RpcCloseResultsPopup () {
        // Does nothing unless the stats menu is showing. Otherwise it closes the popup, unfreezes
        // the blurred image over 0.7 seconds and follows the same pause-menu rule as the unblur
        // RPC.
        if (GUIManager.MultiplayerStatsMenu.isShowing) {
            GUIManager.MultiplayerStatsMenu.CloseResultsPopup ();
            GUIManager.GUICamera.UnfreezeBlurredImage(0.7f);
            if(RROverseer.IsGUIModeActive && !GUIManager.PauseMenu.isActiveAndEnabled)
            {
                Manager<RROverseer>.Instance.SwitchFromGUIModeToGameplayMode ();
            }
        }
    }

    [ClientRpc]
    public void RpcTellClientsPlayerCrossedTheFinishLine (string playerThatCrossed, int playerTeam, NetworkInstanceId playerNetID, int racePositionPoints, int racePosition, float playerLapTime) {
        // Forwards every finish detail to the controller unchanged.
        OnlineMultiplayerController.Instance.TellClientsPlayerCrossedTheFinishLine_client (playerThatCrossed, playerTeam, playerNetID, racePositionPoints, racePosition, playerLapTime);
    }

    // function will be called from server
    public void FindPlayerandSubtractHP (NetworkInstanceId netIDOfPlayerWhoHit, NetworkInstanceId netIDOfPlayerWhoWasHit, float hpToSubtract, int animationToOccur) {

        // This is not an RPC. It relays damage through the hit player's MultiplayerActorController
        // RPC and passes the hitter's id along. An id missing from the dictionary is ignored.
        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey (netIDOfPlayerWhoWasHit)) {
            return;
        }

        RRActor player = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs [netIDOfPlayerWhoWasHit];
        MultiplayerActorController myActorControllerScript = player.GetComponent<MultiplayerActorController> ();

        myActorControllerScript.CallRpcSubtractHealthFromPlayer (hpToSubtract, animationToOccur, netIDOfPlayerWhoHit);
    }

    [ClientRpc]
    public void RpcChangeFinishLinePosition (int position) {

        // Nothing happens when online mode is off. Only positions 1 to 4 are forwarded, so a value
        // such as 0 or 5 changes nothing.
        if (!OnlineMultiplayerController.onlineModeOn) {
            return;
        }

        if (position == 1) {
            OnlineMultiplayerController.Instance.SetFinishLinePosition_server (1);
        } else if (position == 2) {
            OnlineMultiplayerController.Instance.SetFinishLinePosition_server (2);
        } else if (position == 3) {
            OnlineMultiplayerController.Instance.SetFinishLinePosition_server (3);
        } else if (position == 4) {
            OnlineMultiplayerController.Instance.SetFinishLinePosition_server (4);
        } 
    }

    [ClientRpc]
    public void RpcTellPlayersTeamsWereRebalanced () {
        // Only raises a flag, and only for a set-up local player.
        if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) {
            return;
        }
        OnlineMultiplayerController.Instance.showServerRebalancedTeamsPopup = true;
    }

    [ClientRpc]
    public void RpcSendUniversalChatMessage (string chatMessage, int team) {
        // The sender's team is passed on with the message, and the chat script decides how to show
        // it.
        OnlineMultiplayerController.Instance.myOnlineChatScript.AddToListOfUniversalChatMessages (chatMessage, team);
    }

    [ClientRpc]
    public void RpcSendTeamChatMessage (string chatMessage, int team) {
        // Goes into the team chat list. The team is forwarded so the chat script can choose which
        // messages to show.
        OnlineMultiplayerController.Instance.myOnlineChatScript.AddToListOfTeamChatMessages (chatMessage, team);
    }

    [ClientRpc]
    public void RpcTellClientsAboutNewVote (NetworkInstanceId playerToKickNetId, NetworkInstanceId playerCallingForKickNetID) {

        // Both players must be known on this client, or the vote is ignored.
        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey (playerToKickNetId) || !OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey (playerCallingForKickNetID)) {
            return;
        }

        MultiplayerActorController playerToKickMultiplayerActorController = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs [playerToKickNetId].myMultiplayerActorControllerScript;
        MultiplayerActorController playerCallingForKickMultiplayerActorController = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs [playerCallingForKickNetID].myMultiplayerActorControllerScript;

        // The vote is not shown to the player being kicked, to players on the other team, or
        // (below) to the player who called for the kick.
        if (playerToKickMultiplayerActorController.isLocalPlayer || (playerToKickMultiplayerActorController.myTeam != OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam)) {
            return;
        }

        if (playerCallingForKickMultiplayerActorController.isLocalPlayer) {
            return;
        }

        // The vote starts at one yes, the caller's, and no no votes.
        OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.numberOfNoVotes = 0;
        OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.numberOfYesVotes = 1;

        OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.playerToBeKicked = playerToKickMultiplayerActorController;

        int redTeamCount = 0;
        int blueTeamCount = 0;
        OnlineMultiplayerController.Instance.CalculateNumberOfPlayersOnEachTeam (out redTeamCount, out blueTeamCount);

        // The possible votes are this client's team size minus one, for the player being kicked.
        // For example, four blue players give 3. Any team other than blue uses the red count.
        if (OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM) {
            OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.totalVotesPossible = blueTeamCount - 1;
        } else {
            OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.totalVotesPossible = redTeamCount - 1;
        }

        OnlineMultiplayerController.Instance.DisplayKickVoteGui ();
    }

    [ClientRpc]
    public void RpcTellClientsAboutVoteUpdate (bool yesVote, int teamOfPlayer) {

        if (!OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) {
            return;
        }

        OnlineMultiplayerController.MultiplayerTeam team = (OnlineMultiplayerController.MultiplayerTeam)teamOfPlayer;

        // Updates from the other team are ignored, so each client counts only its own team's vote.
        if (team != OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myTeam) {
            return;
        }

        if (yesVote) {
            OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.numberOfYesVotes++;

        } else {
            OnlineMultiplayerController.Instance.MyTeamKickPlayerVoteInfo.numberOfNoVotes++;
        }
    }

    [ClientRpc]
    public void RpcTellClientsVoteEnded () {
        // The kick vote display is hidden through the local player's HUD, and only once that
        // player is set up.
        if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp) {
            OnlineMultiplayerController.Instance.localActorOnThisComputer.AssociatedPlayer.rrHUD.HideKickPlayerVote();
        }
    }

    [ClientRpc]
    public void RpcShowDefeatOrVictoryOnClients (int teamThatWon, bool roundIsOver) {
        // Casts the int back to MultiplayerTeam before the controller shows defeat or victory.
        OnlineMultiplayerController.Instance.ShowDefeatOrVictory ((OnlineMultiplayerController.MultiplayerTeam)teamThatWon, roundIsOver);
    }

    [ClientRpc]
    public void RpcCloseMatchResultsGUI () {
        // Nothing happens if the match results menu is not showing.
        if (!GUIManager.MultiplayerMatchResultsMenu.isShowing) {
            return;
        }

        GUIManager.MultiplayerMatchResultsMenu.HideMatchResultsMenu ();
    }

}
