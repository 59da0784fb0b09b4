using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class MultiplayerActorController : RRNetworkBehaviour
{
	/// <summary>
	/// Tells all clients this actor was murdered and by whom.
	/// On the murdered player's own computer, a popup names the killer and his weapon.
	/// Every other computer except the killer's gets a text message about the kill.
	/// </summary>
	[ClientRpc]
	public void RpcTellClientsThisActorWasMurdered(NetworkInstanceId netIDOfKiller, string killersWeaponName)
	{
		if (associatedActor == null)
		{
			Debug.Log("actor is null");
			RRUtility.ErrorPause();
			return;
		}

		KillPlayer_both();
		associatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff = 0;

		if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(netIDOfKiller))
		{
			return;
		}
		{
			RRActor whoKilledUsInstance = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[netIDOfKiller];
            if (whoKilledUsInstance != OnlineMultiplayerController.Instance.localActorOnThisComputer
				&& OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp && !RROverseer.IsGamePaused)
            {
                string listingText;

				if (this.isLocalPlayer)
				{
					listingText = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.YouDiedMsg,
						whoKilledUsInstance.myMultiplayerActorControllerScript.syncSteamUsername, killersWeaponName);

					if (listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Count > 0)
					{
						if (listOfPopUpMessagesTellingPeopleSomeoneWasKilled[0] != null)
						{
							Destroy(listOfPopUpMessagesTellingPeopleSomeoneWasKilled[0].gameObject);
						}
						listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Clear();
					}

					Color colorToUse;
					if (whoKilledUsInstance.myMultiplayerActorControllerScript.myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
					{
						colorToUse = OnlineMultiplayerController.Instance.blueTeamColor;
					}
					else
					{
						colorToUse = OnlineMultiplayerController.Instance.redTeamColor;
					}
					Online_PopupMessageCanvas listOfPopUp = Online_PopupMessageCanvas.CreateNewPopup(Vector3.up, null, listingText, colorToUse, 4f, false, false, false);
					listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Add(listOfPopUp);
				}
				else
				{
					listingText = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.RiderKilledMsg,
						syncSteamUsername, whoKilledUsInstance.myMultiplayerActorControllerScript.syncSteamUsername, killersWeaponName);
					OnlineMultiplayerController.Instance.AddGUITextMessage_client(listingText, Color.white);
				}
            }
		}
	}

	/// <summary>
	/// This command is called when a single-player actor or bot dies of his own doing (falling, nitrobooming, exploding another bot, etc).
	/// Show a message on all local player's (but not bots) computers saying how the player died.
	/// </summary>
	[ClientRpc]
	public void RpcTellClientsThisActorDiedOfHisOwnDoing(int deathWeaponType)
	{
		if (associatedActor == null)
		{
			Debug.Log("actor is null");
			RRUtility.ErrorPause();
			return;
		}
		KillPlayer_both();

		string listingText;
		MeleeCombatScript.KillType killType = (MeleeCombatScript.KillType) deathWeaponType;
        if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.GENERAL_GAMEPLAY
			|| OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.DURING_RACE)
        {
			if (!this.isLocalPlayer)
			{
				if (killType == MeleeCombatScript.KillType.Weapon)
				{
					listingText = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.RiderBustedMsg, syncSteamUsername);
				}
				else if (killType == MeleeCombatScript.KillType.OnlineGrenadeLauncher || killType == MeleeCombatScript.KillType.OnlinePipebomb)
				{
					listingText = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.RiderExplodedMsg, syncSteamUsername);
				}
				else
				{
					listingText = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.RiderCrashedMsg, syncSteamUsername);
				}
				OnlineMultiplayerController.Instance.AddGUITextMessage_client(listingText, Color.white);
			}
			else
			{
				if (killType == MeleeCombatScript.KillType.Weapon)
				{
					listingText = I2.Loc.ScriptLocalization.HUD_Multiplayer.YouBustedMsg;
				}
				else if (killType == MeleeCombatScript.KillType.OnlineGrenadeLauncher || killType == MeleeCombatScript.KillType.OnlinePipebomb)
				{
					listingText = I2.Loc.ScriptLocalization.HUD_Multiplayer.YouExploded;
				}
				else
				{
					listingText = I2.Loc.ScriptLocalization.HUD_Multiplayer.YouCrashed;
				}
				Online_PopupMessageCanvas.CreateNewPopup(Vector3.zero, null, listingText, Color.red, 4f, false, false, false);
			}
        }
	}

	/// <summary>
	/// Tells the server this actor blew up.
	/// This sends the message to all clients.
	/// Inside RpcTellClientsIBlewUp, the local player is told when a teammate blew him up.
	/// It also adds this actor's remaining health to the bomber's damage done when they are on different teams.
	/// </summary>
	[Command]
	public void CmdTellServerIBlewUp(NetworkInstanceId networkInstanceIDOfPlayerWhoDroppedBomb)
	{
		int damageAmount = (int)associatedActor.HealthTracker.CurrentHealth;
		RpcTellClientsIBlewUp(networkInstanceIDOfPlayerWhoDroppedBomb);
		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			KillPlayer_both();
		}

		if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(networkInstanceIDOfPlayerWhoDroppedBomb))
		{
			return;
		}
		RRActor playerWhoDroppedBomb = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[networkInstanceIDOfPlayerWhoDroppedBomb];
		if (playerWhoDroppedBomb.myMultiplayerActorControllerScript.myTeam != this.myTeam)
		{
			playerWhoDroppedBomb.myMultiplayerActorControllerScript.localPlayerOnlineStats.UpdateDamageDone(damageAmount);
		}
	}


	[ClientRpc]
	private void RpcTellClientsIBlewUp(NetworkInstanceId networkInstanceIDOfPlayerWhoDroppedBomb)
	{
		if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(networkInstanceIDOfPlayerWhoDroppedBomb))
		{
			return;
		}
		RRActor playerWhoDroppedBomb = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[networkInstanceIDOfPlayerWhoDroppedBomb];

		if (this.isLocalPlayer && playerWhoDroppedBomb != null && playerWhoDroppedBomb != this.associatedActor 
			&& playerWhoDroppedBomb.myMultiplayerActorControllerScript.myTeam == this.myTeam)
		{
			Color colorToUse;
			if (myTeam == OnlineMultiplayerController.MultiplayerTeam.RED_TEAM)
			{
				colorToUse = OnlineMultiplayerController.Instance.redTeamColor;
			}
			else
			{
				colorToUse = OnlineMultiplayerController.Instance.blueTeamColor;
			}
			Online_PopupMessageCanvas.CreateNewPopup(Vector3.zero, null,
				string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.YouBlownUp, 
				playerWhoDroppedBomb.myMultiplayerActorControllerScript.syncSteamUsername), colorToUse, 4f, false, false, false);
		}
		else
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
				return;
			}
            if (associatedActor.Bike == null)
            {
				Debug.Log("bike is null");
				RRUtility.ErrorPause();
				return;
            }
			StartCoroutine(associatedActor.Bike.FallOffBikeFromExplosion(associatedActor.VehicleTransform.position));

			if (SmokeForBikePrefab != null)
			{
				AddBikeSmoke(associatedActor.Bike.crashedBikePhysicsModel.transform);
			}

			associatedActor.Bike.crashedBikePhysicsModel.AddExplosionForce(MaxExplosionForce * 6.5f, transform.position, ExplosionRadius, ExplosionUpwardsModifier);
		}
	}

	/// <summary>
	/// Sent by the server when a hit reported by this client did not match.
	/// Lowers the local player's health: down to 10 if above it, otherwise by 2 while above 2.
	/// </summary>
	[ClientRpc]
	public void RpcInformClientOfHitMismatch()
	{
		// only if this is really my player, to avoid exploits
		if (!this.isLocalPlayer)
		{
			return;
		}

		if (this.associatedActor.HealthTracker.CurrentHealth > 10f)
		{
			this.associatedActor.HealthTracker.SetCurrentHealth(10f);
		}
		else if (this.associatedActor.HealthTracker.CurrentHealth > 2f)
		{
			this.associatedActor.HealthTracker.SetCurrentHealth(this.associatedActor.HealthTracker.CurrentHealth - 2f);
		}
	}


	/// <summary>
	/// Asks the server to subtract HP from the player who was hit.
	/// </summary>
	[Command]
	public void CmdTellServerToSubtractHPFromPlayer(NetworkInstanceId netIDOfPlayerWhoHit,
		NetworkInstanceId netIDOfPlayerWhoWasHit, float hpToSubtract, int animationToOccur)
	{
		OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.FindPlayerandSubtractHP(netIDOfPlayerWhoHit, netIDOfPlayerWhoWasHit, hpToSubtract, animationToOccur);
	}


	/// <summary>
	/// Kick the player.
	/// Only kicks from the server command line or from a vote are carried out.
	/// </summary>
	[ClientRpc]
	public void RpcKickPlayer(int reason)
	{
		OnlineMultiplayerController.ReasonsForKickByServer reasonForKick = (OnlineMultiplayerController.ReasonsForKickByServer)reason;
		if (reasonForKick != OnlineMultiplayerController.ReasonsForKickByServer.SERVER_COMMAND_LINE 
			&& reasonForKick != OnlineMultiplayerController.ReasonsForKickByServer.FROM_VOTE)
		{
			return;
		}
		RRUtility.ErrorPause();
		

		if (this.isLocalPlayer)
		{
			OnlineMultiplayerController.wasJustKickedFromOnlineGame = true;
			OnlineMultiplayerController.reasonForLastKickFromServer = (OnlineMultiplayerController.ReasonsForKickByServer)reason;
			OnlineMultiplayerController.playerWasDisconnectedIntentionally = true;
			Debug.Log("you were kicked from the game for " + (OnlineMultiplayerController.ReasonsForKickByServer)reason);
			OnlineMultiplayerController.Instance.DisconnectFromServer();
		}
		else
		{
			OnlineMultiplayerController.Instance.AddGUITextMessage_client(
				string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.PlayerKicked, this.syncSteamUsername), Color.white);
		}
	}

	/// <summary>
	/// Ran on all clients when this player is knocked off his bike.
	/// If this is the local player, shows a message saying who knocked him off and with which weapon.
	/// </summary>
	[ClientRpc]
	public void RpcKnockThisPlayerOffBikeAfterHit(NetworkInstanceId playerWhoHitMeNetID)
	{
		if (isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
				return;
			}
			associatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff = 0;

			if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(playerWhoHitMeNetID))
			{
				return;
			}
			RRActor whoKilledUsInstance = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[playerWhoHitMeNetID];
			
			if (listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Count > 0)
            {
                if (listOfPopUpMessagesTellingPeopleSomeoneWasKilled[0] != null)
                {
					Destroy(listOfPopUpMessagesTellingPeopleSomeoneWasKilled[0].gameObject);
                }
				listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Clear();
            }
			string listingText = string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.YouKnocked,
					whoKilledUsInstance.myMultiplayerActorControllerScript.syncSteamUsername,
					whoKilledUsInstance.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.WeaponName);
			Online_PopupMessageCanvas listOfPopUp = Online_PopupMessageCanvas.CreateNewPopup(Vector3.zero, null, listingText, Color.red, 4f, false, false, false);
			listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Add(listOfPopUp);
		}
		associatedActor.Bike.FallOffBikeFromReceivingTooMuchDamage();
	}

	[Command]
	public void CmdClientRespawnAfterKnockedOffBike(Vector3 newPosition, Quaternion newRotation)
	{
		RpcClientRespawnAfterKnockedOffBike(newPosition, newRotation);
		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			if (associatedActor == null)
			{
				Debug.Log("Associated actor was null in RpcClientRespawnAfterKnockedOffBike");
				return;
			}
			if (associatedActor.Bike == null)
			{
				Debug.Log("Bike was null in RpcClientRespawnAfterKnockedOffBike");
				return;
			}
			associatedActor.Bike.ClientRespawnAfterKnockedOffBike(newPosition, newRotation, false);
		}
	}

	/// <summary>
	/// Opposite of the CmdClientRespawnAfterKnockedOffBike above that tells remote clients
	/// to respawn remote players.
	/// </summary>
	[ClientRpc]
	private void RpcClientRespawnAfterKnockedOffBike(Vector3 newPosition, Quaternion newRotation)
	{
		if (isLocalPlayer)
		{
			return;
		}
		if (associatedActor == null)
		{
			Debug.Log("Associated actor was null in RpcClientRespawnAfterKnockedOffBike");
			return;
		}
		if (associatedActor.Bike == null)
		{
			Debug.Log("Bike was null in RpcClientRespawnAfterKnockedOffBike");
			return;
		}
		associatedActor.Bike.ClientRespawnAfterKnockedOffBike(newPosition, newRotation, false);
	}

	public void MakePlayerInvincibleAfterRespawn()
	{
		syncIsInvincible = true;
		isInvincible = true;
		if (isLocalPlayer)
		{
			StartCoroutine(TurnOffInvincibilityAfterEnoughTimeHasPassed());
		}
	}

	/// <summary>
	/// During normal gameplay, players respawn totally invincible after they get blown off their bikes or fall off.
	/// </summary>
	IEnumerator TurnOffInvincibilityAfterEnoughTimeHasPassed()
	{
		yield return new WaitForSeconds(howLongToRemainInvicibleAfterRespawn);

		if (OnlineMultiplayerController.Instance.currentMode == OnlineMultiplayerController.CurrentMode.START_OF_RACE)
		{
			yield break;
		}
		CallTellServerIAmNoLongerInvincible();
	}

	private void CallTellServerIAmNoLongerInvincible()
	{
		isInvincible = false;
		CmdTellServerIAmNoLongerInvincible();
	}


	[Command]
	void CmdTellServerIAmNoLongerInvincible()
	{
		syncIsInvincible = false;
		isInvincible = false;
	}


	/// <summary>
	/// Called by an actor who is yielding on his screen (but can be called on remote clients from the server).
	/// This tells all clients to let that player know that he is next to me.
	/// </summary>
	[Command]
	public void CmdTellClientIAmNextToHimOnMyComputer(int side, NetworkInstanceId playerNetID)
	{
		RpcTellClientIAmNextToHimOnMyComputer(side, playerNetID);
	}


	/// <summary>
	/// Called by an actor who is yielding on his screen (but can be called on remote clients from the server).
	/// Tells remote clients that on his clients the player is next to me.
	/// </summary>
	[ClientRpc]
	private void RpcTellClientIAmNextToHimOnMyComputer(int side, NetworkInstanceId playerNetID)
	{
		if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(playerNetID))
		{
			return;
		}
		RRActor playerWeNeedToBringToMiddleOfTrafficStream
			= OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[playerNetID];
		if (playerWeNeedToBringToMiddleOfTrafficStream.myMultiplayerActorControllerScript.isLocalPlayer)
		{
			if (side == 1)
			{
				myPlayer_SyncPositionScript.bringToCenterOfLeftTriggerBoxBecauseHeIsNextToMeOnHisComputer = true;
			}
			else
			{
				myPlayer_SyncPositionScript.bringToCenterOfRightTriggerBoxBecauseHeIsNextToMeOnHisComputer = true;
			}
		}
	}


	/// <summary>
	/// Called by an actor who is not yielding on his screen (but can be called on remote clients from the server).
	/// This tells all clients to let that player know that he is NO LONGER next to me.
	/// </summary>
	[Command]
	public void CmdTellClientIAmNoLongerNextToHimOnMyComputer(int side, NetworkInstanceId playerNetID)
	{
		RpcTellClientIAmNoLongerNextToHimOnMyComputer(side, playerNetID);
	}


	/// <summary>
	/// Called by an actor who is not yielding on his screen (but can be called on remote clients from the server).
	/// Tells remote clients that on his clients the player no longer next to me.
	/// </summary>
	[ClientRpc]
	private void RpcTellClientIAmNoLongerNextToHimOnMyComputer(int side, NetworkInstanceId playerNetID)
	{
		if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(playerNetID))
		{
			return;
		}
		RRActor playerWeNeedToRemoveFromBeingCenteredInMiddle = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[playerNetID];
		if (playerWeNeedToRemoveFromBeingCenteredInMiddle.myMultiplayerActorControllerScript.isLocalPlayer)
		{
			if (side == 1)
			{
				myPlayer_SyncPositionScript.bringToCenterOfLeftTriggerBoxBecauseHeIsNextToMeOnHisComputer = false;
			}
			else
			{
				myPlayer_SyncPositionScript.bringToCenterOfRightTriggerBoxBecauseHeIsNextToMeOnHisComputer = false;
			}
		}
	}

	[ClientRpc]
	public void RpcTellPlayerHeWasTooLateToFinishBecauseOfUnevenTeams()
	{
		if (this.isLocalPlayer)
		{
			string listingText = I2.Loc.ScriptLocalization.HUD_Multiplayer.TooLateUneven;
			Online_PopupMessageCanvas.CreateNewPopup(Vector3.up, null, listingText, Color.black, 4f, false, false, false);
		}
	}


	/// <summary>
	/// Called whenever a local player (but not bot whose gun changed on the player's computer) changes his weapon.
	/// All we need to do is update the sync weapon index from the server.
	/// </summary>
	public void TellServerToChangeMyWeaponOnClientComputers(int weaponIndex)
	{
		CheckIfPlayerisChangingToAWeaponHeShouldNotHave_server(weaponIndex);

		syncMyWeapon = weaponIndex;

		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			// these null checks were added on Nov 7th 2016, because players can still remain in the weapons list while dying and respawning.
			if (associatedActor == null)
			{
				savedWeaponNameForMissedSync = weaponIndex;
				this.SmartInvoke(RetryWeaponSync, 0.3f);
				aboutToSyncWeaponAgain = true;
				return;
			}
			if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchanging elements is null");
				RRUtility.ErrorPause();
			}
			if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				Debug.Log("weapon select is null");
				RRUtility.ErrorPause();
			}
			associatedActor.UnchangingElements.myWeaponSelectScript.MultiplayerChangeWeaponOnClientComputers(weaponIndex);
		}
	}


	/// <summary>
	/// Checks to see if the player is changing to a weapon he has not picked up.
	/// </summary>
	private void CheckIfPlayerisChangingToAWeaponHeShouldNotHave_server(int weaponIndex)
	{
		if (!currentWeaponsForThisActor.Contains(weaponIndex))
		{
			Debug.Log(syncSteamUsername + "was found cheating, he is using a weapon he should not have");
			OnlineMultiplayerController.Instance.AddCheatingInfo(this, OnlineMultiplayerController.TypeOfCheating.CHANGING_TO_WEAPON_HE_SHOULD_NOT_HAVE);
		}
	}


	/// <summary>
	/// Tells the server that I hit a resource pickup.
	/// Check to make sure the player is actually where he should be, or we may have a cheater on our hands.
	/// </summary>
	/// <param name="positionOfPickup"></param>
	[Command]
	public void CmdTellServerIHitAResourcePickupForVerification(Vector3 positionOfPickup)
	{
		Vector3 myPosition;
		if (this.isLocalPlayer && OnlineMultiplayerController.Instance.thisComputerIsServer)
		{
			myPosition = (myPlayer_SyncPositionScript.myTransform.position);
		}
		else
		{
			myPosition = (myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.position);
		}
		float distanceFromBikeToPickup = Vector3.SqrMagnitude(myPosition - positionOfPickup);

		//the player must be within 50m of the bike
		if (distanceFromBikeToPickup > (50 * 50)) 
		{
			Debug.Log(syncSteamUsername + "was found cheating, he hit a resource pickup he was far away from");

			OnlineMultiplayerController.Instance.AddCheatingInfo(this, OnlineMultiplayerController.TypeOfCheating.HIT_FAR_AWAY_RESOURCE_PICKUP);
		}
	}

	public void ClearCurrentWeapons_server()
	{
		currentWeaponsForThisActor.Clear();
	}


	/// <summary>
	/// Tells the server that I hit a weapon pickup.
	/// Check to make sure the player is actually where he should be, or we may have a cheater on our hands.
	/// Obviously this does not verify that entirely.  This would be a problem if the cheater were to go into the vicinity
	/// of a weapon pickup and then just magically for no reason not connected to the server get the weapon.
	/// </summary>
	/// <param name="positionOfPickup"></param>
	[Command]
	public void CmdTellServerIHitAWeaponPickupForVerification(Vector3 positionOfPickup, int weaponIndex)
	{
		Vector3 myPosition;
		if (this.isLocalPlayer && OnlineMultiplayerController.Instance.thisComputerIsServer)
		{
			myPosition = (myPlayer_SyncPositionScript.myTransform.position);
		}
		else
		{
			myPosition = (myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.position);
		}
		float distanceFromBikeToPickup = Vector3.SqrMagnitude(myPosition - positionOfPickup);
		
		//the player must be within 50m of the bike
		if (distanceFromBikeToPickup > (50 * 50))
		{
			Debug.Log(syncSteamUsername + "was found cheating, he hit a weapon pickup he was far away from");
			OnlineMultiplayerController.Instance.AddCheatingInfo(this, OnlineMultiplayerController.TypeOfCheating.HIT_FAR_AWAY_WEAPON_PICKUP);
		}
        else
        {
			currentWeaponsForThisActor.Add(weaponIndex);
        }
	}


	/// <summary>
	/// Called by a client that caught itself cheating.
	/// Tells all clients to kick this player.
	/// </summary>
	[Command]
	public void CmdTellServerICheated()
	{
		Debug.Log("kicking player because he told the server he was cheating");
		RpcKickPlayer((int)OnlineMultiplayerController.ReasonsForKickByServer.SERVER_FOUND_CHEATING);
	}


	/// <summary>
	/// Sends universal chat message from server to all clients.
	/// </summary>
	[Command]
	public void CmdSendUniversalChatMessage(string chatMessage)
	{
		int playerTeam = (int)myTeam;
		OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.RpcSendUniversalChatMessage(chatMessage, playerTeam);
		if (!OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			OnlineMultiplayerController.Instance.myOnlineChatScript.AddToListOfUniversalChatMessages(chatMessage, playerTeam);
		}
	}


	/// <summary>
	/// Sends the team chat message from the server to all clients.
	/// </summary>
	[Command]
	public void CmdSendTeamChatMessage(string chatMessage)
	{
		int playerTeam = (int)myTeam;
		OnlineMultiplayerController.Instance.myMultiplayerNetworkFunctionsScript.RpcSendTeamChatMessage(chatMessage, playerTeam);
		if (!OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			OnlineMultiplayerController.Instance.myOnlineChatScript.AddToListOfTeamChatMessages(chatMessage, playerTeam);
		}
	}


	[Command]
	public void CmdStartKickPlayerVote(NetworkInstanceId playerToKickNetID, NetworkInstanceId playerCallingForKick)
	{
		OnlineMultiplayerController.Instance.StartKickPlayerVote_server(playerToKickNetID, playerCallingForKick);
	}


	[Command]
	public void CmdTellServerIWantToChangeTeamAtEndOfRace()
	{
		changeTeamAtEndOfRace = true;
	}


	/// <summary>
	/// Sent to clients when changing an actor's team.
	/// </summary>
	[ClientRpc]
	public void RpcChangePlayerTeam(int playerTeamInt)
	{
		this.myTeam = (OnlineMultiplayerController.MultiplayerTeam)playerTeamInt;
		associatedActor.Online_ChangeRider();

		OnlineMultiplayerController.Instance.RecreateProgressBarIcons_client();
	}

	/// <summary>
	/// Finds the road nodes in front of and behind the actor.
	/// Clients use the synced current node.  The server searches the nodes near the last known ones,
	/// or all nodes when the bike was more than 40m from its closest node last time.
	/// </summary>
	public void DetermineRoadNodesInFrontAndBehindActor_both()
	{
		bool boolToMakeCodeReadable = true;

		if (!OnlineMultiplayerController.Instance.thisComputerIsServer)
		{
			if (syncCurrentNode > 0)
			{
				associatedActor.RoadPosition.SetNodes(syncCurrentNode, syncCurrentNode - 1);
			}
			else
			{
				associatedActor.RoadPosition.SetNodes(1, 0);
			}

			associatedActor.RoadPosition.UpdatePosition(bikeScript.bikePosition, bikeScript.bikeTransformForward, syncCurrentNode, false, null);
			return;
		}

		if (!OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			currentPosition = myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.position;
			forwardDirection = myPlayer_SyncPositionScript.enemyBikePositionTriggerBoxRigidbody.transform.forward;
		}
		else
		{
			//bike script is only available on the server if this is the server-host.  Thus the if-statement around it.
			currentPosition = bikeScript.Rigidbody.position;
			forwardDirection = bikeScript.bikeTransformForward;
		}

		RoadNode[] roadNodes = OnlineMultiplayerController.Instance.roadData.nodes;

		int beginningNodeIndex;
		int endingNodeIndex;
		if (!searchAllNodesNextTime)
		{
			beginningNodeIndex = Mathf.Clamp(associatedActor.RoadPosition.PrevNodeIndex - 8, 0, roadNodes.Length - 2);
			endingNodeIndex = Mathf.Clamp(associatedActor.RoadPosition.NextNodeIndex + 8, 0, roadNodes.Length - 2);
		}
		else
		{
			if (searchAllNodesNextTime == boolToMakeCodeReadable)
			{
				beginningNodeIndex = 0;
				endingNodeIndex = roadNodes.Length - 2;
			}
			else
			{
				beginningNodeIndex = 0;
				endingNodeIndex = roadNodes.Length - 2;
			}
		}

		if (beginningNodeIndex == endingNodeIndex)
		{
			return;
		}
        if (beginningNodeIndex > endingNodeIndex)
        {
			int temp = beginningNodeIndex;
			beginningNodeIndex = endingNodeIndex;
			endingNodeIndex = temp;
        }

		int closestNodeIndex = RRUtility.FindClosestRoadNode(currentPosition, roadNodes, beginningNodeIndex, endingNodeIndex);
		associatedActor.RoadPosition.UpdatePosition(currentPosition, forwardDirection, closestNodeIndex, false, null);
		syncCurrentNode = closestNodeIndex; // the server's node of the player, which the clients and the finish line read

        if (Vector3.SqrMagnitude(roadNodes[closestNodeIndex].position - currentPosition) > (40 * 40))
        {
			searchAllNodesNextTime = true;
        }
        else
        {
			searchAllNodesNextTime = false;
		}
	}

	private void AddBikeSmoke(Transform bike)
	{
		GameObject smoke = (GameObject)Instantiate(SmokeForBikePrefab, bike.position, Quaternion.identity);
		smoke.transform.parent = bike;
	}

	/// <summary>
	/// When a checkpoint is hit, this sends the players back to the flag part of the level.
	/// </summary>
	[ClientRpc]
	public void RpcSendPlayersToFlagWorld()
	{
		if (associatedActor == null)
		{
			return;
		}
		if (isLocalPlayer)
		{
			associatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff = 0;
			//give them the secondary nitro and jump jets because they are players.
			associatedActor.AssociatedPlayer.stats.AddToNitro(80);
			associatedActor.jumpJets.ResetJumpJetFuel(0.33f);
		}

		//give players some randomness so they aren't all on top of each other - it is easier to control the player when he isn't on top of all the other players
		Vector3 newPosition = OnlineMultiplayerController.Instance.flagworldStartingPositionForRestart.position;
		newPosition.x += Random.Range(-5, 5);
		myTransform.position = newPosition;
		GetComponent<Player_SyncPosition>().myRigidbody.velocity = new Vector3(0, 0, 0);
		myTransform.rotation = Quaternion.Euler(0, 0, 0);

		associatedActor.RoadPosition.SetNodes((OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar + 1), OnlineMultiplayerController.Instance.missionStartRoadNodeIndexForProgressBar);
	}
}
