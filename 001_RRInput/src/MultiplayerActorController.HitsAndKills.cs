/*
 * Handles the networked side of combat, deaths and race restarts for one player's actor. Weapon
 * events such as the grappling-hook tether release and pipe-bomb lighting and dropping go from the
 * owning client to the server through a [Command], and the server relays them to other clients
 * through [ClientRpc] calls that skip the local player. A hit is first counted on the attacker's
 * own computer, where rapid repeated hits can fake-kill the target, and is then reported to the
 * server, which matches it against the victim's own report. Death commands broadcast kill and
 * death RPCs, update suicide counts and award scores. When the server computer is not also the
 * host, several commands run the client-side effect directly on the server as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Networking;

public partial class MultiplayerActorController : RRNetworkBehaviour
{
    /// <summary>
    /// Runs on the server for this player's object and only relays; the tether release itself
    /// happens in the RPC on each client.
    /// </summary>
    [Command]
    public void CmdReleaseTether()
    {
        RpcReleaseTether();
    }

    [ClientRpc]
    public void RpcReleaseTether()
    {
        // The local player is skipped, so only remote copies of this actor release the tether; a
        // null actor also returns here silently, without logging.
        if (isLocalPlayer || associatedActor == null)
        {
            return;
        }

        if (associatedActor == null)
        {
            Debug.Log("actor is null");
            RRUtility.ErrorPause();
            return;
        }

        // Each guard logs which link is missing and calls RRUtility.ErrorPause before returning,
        // so the full chain from actor through UnchangingElements, weapon select and current
        // weapon to the controller must exist for the release to happen.
        if (associatedActor.UnchangingElements == null)
        {
            Debug.Log("unchaing elements is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
        {
            Debug.Log("weapon select is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
        {
            Debug.Log("current weapon selected is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>() == null)
        {
            Debug.Log("player grapplign hook combat controller is null");
            RRUtility.ErrorPause();
            return;
        }

        associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>().MultiplayerReleaseTether();
    }

    /// <summary>
    /// Server-side handler that checks the same chain, this time requiring a
    /// PlayerPipeBombCombatController on the selected weapon, before broadcasting that the fuse was
    /// lit.
    /// </summary>
    [Command]
    public void CmdTellServerILitPipebombFuse()
    {
        if (associatedActor == null)
        {
            Debug.Log("actor is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements == null)
        {
            Debug.Log("unchaing elements is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
        {
            Debug.Log("weapon select is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
        {
            Debug.Log("current weapon selected is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerPipeBombCombatController>() == null)
        {
            Debug.Log("player pipe bomb controller is null");
            RRUtility.ErrorPause();
            return;
        }

        // The broadcast goes out before the branch below, so clients start their fuse whether or
        // not the server also starts its own copy.
        RpcTellClientsPipebombWasLit();

        // When this computer is the server but not the host, the fuse start is also called here
        // directly, with the same latency value that the RPC handler passes.
        if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
        {
            associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerPipeBombCombatController>().Online_StartPipebombOnMultiplayerClients(myPlayer_SyncPositionScript.syncLatencyOnThisComputer);
        }
    }

    /// <summary>
    /// Only non-owning copies start the pipe bomb, passing the latency measured by
    /// myPlayer_SyncPositionScript on this computer.
    /// </summary>
    [ClientRpc]
    void RpcTellClientsPipebombWasLit()
    {
        if (isLocalPlayer)
        {
            return;
        }


        if (associatedActor == null)
        {
            Debug.Log("actor is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements == null)
        {
            Debug.Log("unchaing elements is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
        {
            Debug.Log("weapon select is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
        {
            Debug.Log("current weapon selected is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerPipeBombCombatController>() == null)
        {
            Debug.Log("player pipe bomb controller is null");
            RRUtility.ErrorPause();
            return;
        }

        associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerPipeBombCombatController>().Online_StartPipebombOnMultiplayerClients(myPlayer_SyncPositionScript.syncLatencyOnThisComputer);
    }

    /// <summary>
    /// Server handler that creates a networked pipe bomb at the reported position and hands its
    /// fuse, physics and client replication to components on the spawned object.
    /// </summary>
    [Command]
    public void CmdTellServerIDroppedPipebomb(Vector3 positionForPipeBomb, Vector3 velocityOfBikerWhoDroppedBomb, NetworkInstanceId playerNetID, float timeLeftOnFuse)
    {
        if (associatedActor == null)
        {
            Debug.Log("actor is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements == null)
        {
            Debug.Log("unchaing elements is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
        {
            Debug.Log("weapon select is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
        {
            Debug.Log("current weapon selected is null");
            RRUtility.ErrorPause();
            return;
        }

        // Unlike the earlier guards, a missing pipe bomb controller only logs and returns, without
        // calling ErrorPause.
        PlayerPipeBombCombatController playerCombatScript = associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerPipeBombCombatController>();
        if (playerCombatScript == null)
        {
            Debug.Log("playerCombatScript is null");
            return;
        }

        GameObject pipeBombObject = (GameObject)GameObject.Instantiate(OnlineMultiplayerController.Instance.pipeBombObject, positionForPipeBomb, new Quaternion(0, 0, 0, 0));

        // Spawning registers the new object with the network, which the ClientRpc call on its
        // PipeBombMultiplayer component further down depends on.
        NetworkServer.Spawn(pipeBombObject);

        pipeBombObject.GetComponentInChildren<Collider>().enabled = true;
        PipebombAndC4CountDownAndFuse pipeBombFuse = pipeBombObject.GetComponent<PipebombAndC4CountDownAndFuse>();
        pipeBombFuse.parentWeapon = associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<DroppableExplosiveWeapon>();

        // The reported fuse time is shortened by this computer's sync latency and clamped at zero.
        // For example, 3.0 s reported with 0.25 s latency leaves 2.75 s, while 0.1 s reported with
        // 0.25 s latency becomes 0 instead of a negative countdown.
        timeLeftOnFuse -= myPlayer_SyncPositionScript.syncLatencyOnThisComputer;
        if (timeLeftOnFuse < 0)
        {
            timeLeftOnFuse = 0;
        }
        pipeBombFuse.remainingTimeOnCountdown = timeLeftOnFuse;

        // If a child Rigidbody exists, it is made dynamic, takes the dropping biker's velocity and
        // interpolates, and the root MeshRenderer is hidden; without one, the prefab's physics and
        // renderer settings stay as they are.
        Rigidbody pipeBombObjectRigidbody = pipeBombObject.GetComponentInChildren<Rigidbody>();

        if (pipeBombObjectRigidbody)
        {
            pipeBombObjectRigidbody.isKinematic = false;
            pipeBombObjectRigidbody.velocity = velocityOfBikerWhoDroppedBomb;
            pipeBombObjectRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            pipeBombObject.GetComponent<MeshRenderer>().enabled = false;
        }

        // Marks this as the server copy and starts location updates timed from Time.time;
        // DestroyPipebombSoon then schedules the object's removal.
        PipeBombMultiplayer pipeBomb = pipeBombObject.GetComponent<PipeBombMultiplayer>();
        pipeBomb.startUpdatingLocation = true;
        pipeBomb.timeLocationStartedUpdating = Time.time;
        pipeBomb.isServerPipebomb = true;
        pipeBomb.DestroyPipebombSoon();

        // Clients receive the fuse time after the latency adjustment above, not the value the
        // dropping client sent.
        pipeBomb.CallRpcDropPipebombOnClientComputers(velocityOfBikerWhoDroppedBomb, playerNetID, timeLeftOnFuse);

        //if we are not both, then we need to duplicate the code locally.
        if (!OnlineMultiplayerController.Instance.serverComputerIsHost)
        {
            // On a server that is not the host, the client drop logic runs here as well, and the
            // weapon copy in this player's hand is told to follow this player object.
            playerCombatScript.Online_DropPipebombOnMultiplayerClients();
           
            playerCombatScript.Online_NotifyCurrentCopyOfPhysicalWeaponInHandOfPipebombToFollow(this.gameObject);
        }
    }

    /// <summary>
    /// Stores the new race position through the NetworksyncRacePosition setter; nothing else here
    /// reacts to the change.
    /// </summary>
    void SyncRacePosition_client(int racePosition)
    {
        NetworksyncRacePosition = racePosition;

    }

    /// <summary>
    /// The incoming count is compared with the old syncNumberOfKills before that value is
    /// overwritten, so the comparison must come before the assignment.
    /// </summary>
    void SyncNumberOfKills(int numberOfKills)
    {
        bool numberOfKillsIncreased;
        if (numberOfKills > syncNumberOfKills)
        {
            numberOfKillsIncreased = true;
        }
        else
        {
            numberOfKillsIncreased = false;
        }

        NetworksyncNumberOfKills = numberOfKills;

        // Only the owning computer tracks streaks, and only when kills went up; an equal or lower
        // count, such as a reset, leaves the streak unchanged.
        if (!isLocalPlayer || !numberOfKillsIncreased)
        {
            return;
        }

        // Example: with a streak of 2 and a best of 2, a new kill raises the streak to 3, which
        // beats the best, so the best becomes 3 and 3 is sent to the server.
        localPlayerOnlineStats.currentKillStreak++;
        if (localPlayerOnlineStats.currentKillStreak > localPlayerOnlineStats.syncBestKillStreak)
        {
            localPlayerOnlineStats.NetworksyncBestKillStreak = localPlayerOnlineStats.currentKillStreak;
            localPlayerOnlineStats.CallCmdUpdateKillStreak(localPlayerOnlineStats.syncBestKillStreak);
        }
    }

    /// <summary>
    /// Ignored until the actor is set up. It then sets the START_OF_RACE mode and places the actor
    /// at slot number position of its team's start list, so position must be a valid index into
    /// that list.
    /// </summary>
    [ClientRpc(channel = 2)]
    public void RpcSendPlayerToRaceStartPosition(int position)
    {
        if (!actorHasBeenSetup)
        {
            return;
        }

        Debug.Log("Hitting RpcSendPlayerToRaceStartPosition()");

        if (associatedActor == null)
        {
            return;
        }
        Debug.Log("associated actor is not null in RPCSend...");

        OnlineMultiplayerController.Instance.currentMode = OnlineMultiplayerController.CurrentMode.START_OF_RACE;

        Vector3 startPositionToBeObtained;

        if (myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
        {
            startPositionToBeObtained = OnlineMultiplayerController.Instance.raceStartPositions.blueTeamStartPositions[position].position;
        }
        else
        {
            startPositionToBeObtained = OnlineMultiplayerController.Instance.raceStartPositions.redTeamStartPositions[position].position;
        }

        RaycastHit downHit;

        // Casts down up to 30 units against the terrain layer and, on a hit, lifts the start point
        // 0.6 above the ground. A slot at y=12 over ground at y=10 becomes y=10.6; with no terrain
        // within 30 units, the slot position is used unchanged.
        if (Physics.Raycast(startPositionToBeObtained, Vector3.down, out downHit, 30f, OnlineMultiplayerController.Instance.terrainLayer))
        {
            startPositionToBeObtained = downHit.point + (0.6f * Vector3.up);
        }

        // The actor is reset before it is moved, and input is turned off afterwards, so racers
        // stay in place at the start.
        ResetPlayer();
        GiveRacerStartingPositionAndRotation_both(startPositionToBeObtained);
        associatedActor.ActorController.AllowInput = false;

        if (isLocalPlayer)
        {
            // The owner reports its current nitro to the server, triggers the restart on client
            // computers and stores the slot index in lastPositionSentByServer for later use by
            // SendPlayerToStartPosition.
            CallCmdTellServerITurnedOffNitro(associatedActor.AssociatedPlayer.stats.CurrentNitro);
            OnlineMultiplayerController.Instance.RestartRaceOnClientComputers_client(); //if we are the server computer, this starts the process for all players (except the host) to start
            lastPositionSentByServer = position;
        }
    }

    /// <summary>
    /// Repeats the placement using lastPositionSentByServer, without changing the mode or input.
    /// That index is written only in the local-player branch of the RPC above, so it reflects the
    /// last slot this computer received.
    /// </summary>
    public void SendPlayerToStartPosition()
    {
        Vector3 startPositionToBeObtained;

        if (myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
        {
            startPositionToBeObtained = OnlineMultiplayerController.Instance.raceStartPositions.blueTeamStartPositions[lastPositionSentByServer].position;
        }
        else
        {
            startPositionToBeObtained = OnlineMultiplayerController.Instance.raceStartPositions.redTeamStartPositions[lastPositionSentByServer].position;
        }

        RaycastHit downHit;

        if (Physics.Raycast(startPositionToBeObtained, Vector3.down, out downHit, 30f, OnlineMultiplayerController.Instance.terrainLayer))
        {
            startPositionToBeObtained = downHit.point + (0.6f * Vector3.up);
        }

        ResetPlayer();
        GiveRacerStartingPositionAndRotation_both(startPositionToBeObtained);
    }

    /// <summary>
    /// Only the owning computer resets damage, nitro, HUD, jump jets, camera and weapons, while the
    /// skidmark stop runs on every copy. There is no null check on associatedActor here.
    /// </summary>
    public void ResetPlayer()
    {

        if(isLocalPlayer){
            associatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff = 0;
            // Scenes with infinite nitro refill to 100; other scenes use startingNitroFuel. The
            // HUD display and text are then refreshed from the new value.
            if (OnlineMultiplayerController.Instance.sceneHasInfiniteNitro)
            {
                ObscuredInt nitroToUseToResetPlayer = 100;
                associatedActor.AssociatedPlayer.stats.CurrentNitro = nitroToUseToResetPlayer;
            }
            else
            {
                associatedActor.AssociatedPlayer.stats.CurrentNitro = startingNitroFuel;
            }
            associatedActor.AssociatedPlayer.rrHUD.UpdateNitroDisplay(true);
            associatedActor.AssociatedPlayer.rrHUD.UI_currentNitroText.text = associatedActor.AssociatedPlayer.stats.CurrentNitro.ToString();

            associatedActor.jumpJets.ResetJumpJetFuel(0f);

            associatedActor.AssociatedPlayer.cameraPivot.ActorRespawned();

            //no sounds should be playing on restart.
           for (int i = 0; i < associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory.Length; i++)
            {
                // The as-cast yields null for inventory entries that are not
                // RayTraceProjectileWeapon, so only full-auto ray-trace weapons with a looping
                // fire source are stopped.
                RayTraceProjectileWeapon currentWeapon = associatedActor.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory[i] as RayTraceProjectileWeapon;
                if (currentWeapon != null && currentWeapon.fullAuto == true && currentWeapon.AutomaticLoopingFireSource != null)
                {
                    currentWeapon.AutomaticLoopingFireSource.Stop();
                }
            }

            // The starting set is rebuilt after everything is dropped, and the initial weapon is
            // selected only after that, so selection works on the fresh inventory.
            associatedActor.UnchangingElements.myWeaponSelectScript.DropAllWeapons();
            associatedActor.UnchangingElements.myWeaponSelectScript.SetupStartingWeaponsForPlayerActor();
            associatedActor.UnchangingElements.myWeaponSelectScript.SelectInitialWeapon();

            associatedActor.Bike.SetNitro(false);
        }
    
        associatedActor.Bike.Online_StopSkidmarkEffectsForRestartRace();
    }

    /// <summary>
    /// Runs on every client. Only the computer that owns the hit actor applies damage, kill credit
    /// and the hit sound, while every copy plays the hit animation.
    /// </summary>
    [ClientRpc]
    public void RpcSubtractHealthFromPlayer(float hpToSubtract, int animationToOccur, NetworkInstanceId netIDOfPlayerWhoHit)
    {


        if (associatedActor == null)
        {
            Debug.Log("actor is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.RiderAnim == null)
        {
            Debug.Log("rider anim is null");
            RRUtility.ErrorPause();
            return;
        }


        if (isLocalPlayer)
        {
            PlayerHealthTracker localPlayersHealthTracker = (PlayerHealthTracker)associatedActor.HealthTracker;
            GameObject playerWhoHitObject = ClientScene.FindLocalObject(netIDOfPlayerWhoHit);
            // ClientScene.FindLocalObject returns null when the attacker's object is not present
            // on this client; in that case no kill credit is claimed, but the damage is still
            // applied.
            RRActor playerWhoHitActor = playerWhoHitObject != null ? playerWhoHitObject.GetComponent<RRActor>() : null;
            if (playerWhoHitActor != null)
                localPlayersHealthTracker.ClaimCreditForKill(playerWhoHitActor, 0.1f, MeleeCombatScript.KillType.OnlineGun);
            localPlayersHealthTracker.MultiplayerSubtractHP(hpToSubtract);

            OnlineMultiplayerController.Instance.onlineSoundEffectsAudioSource.clip = OnlineMultiplayerController.Instance.hitByBullet;
            OnlineMultiplayerController.Instance.onlineSoundEffectsAudioSource.Play();
        }

        //need to get hit by this, regardless of if we are local player or not, because it would fail to work if not (we are on local objects on our computer, not objects on theirs)
        PlayAttackedAnimation(animationToOccur);
    }

    /// <summary>
    /// Relays the animation code; the RPC skips the local player, so only remote copies play it
    /// through this path.
    /// </summary>
    [Command]
    public void CmdPlayAttackedAnimation(int animationToOccur)
    {
        RpcPlayAttackedAnimation(animationToOccur);
    }

    [ClientRpc]
    void RpcPlayAttackedAnimation(int animationToOccur)
    {
        if (isLocalPlayer)
        {
            return;
        }

        PlayAttackedAnimation(animationToOccur);
    }

    /// <summary>
    /// Codes 1 to 4 play the back, front, left and right hit animations, and any other value plays
    /// nothing. RiderAnim must not be null, and only RpcSubtractHealthFromPlayer checks that.
    /// </summary>
    void PlayAttackedAnimation(int animationToOccur)
    {
        if (animationToOccur == 1)
        {
            associatedActor.RiderAnim.PlayGetShotFromBack();
        }
        else if (animationToOccur == 2)
        {
            associatedActor.RiderAnim.PlayGetShotFromFront();
        }
        else if (animationToOccur == 3)
        {
            associatedActor.RiderAnim.PlayGetShotFromLeft();
        }
        else if (animationToOccur == 4)
        {
            associatedActor.RiderAnim.PlayGetShotFromRight();
        }
    }

    /// <summary>
    /// Runs on every client, including the owner, after checking the actor and its health tracker,
    /// and revives through the PlayerHealthTracker with true.
    /// </summary>
    [ClientRpc]
    public void RpcRevivePlayer()
    {
        if (associatedActor == null)
        {
            Debug.Log("actor is null");
            RRUtility.ErrorPause();
            return;
        }

        if (associatedActor.HealthTracker == null)
        {
            Debug.Log("health tracker is null");
            RRUtility.ErrorPause();
            return;
        }

        associatedActor.HealthTracker.GetComponent<PlayerHealthTracker>().OnlineMultiplayerRevivePlayer(true);
    }

    [ClientRpc]
    public void RpcTellThisActorHeKilledSomeone(NetworkInstanceId netIdOfPlayerHeKilled)
    {
        // Only the killer's own computer reacts, and a victim net ID that is not registered in the
        // dictionary is ignored.
        if (isLocalPlayer)
        {
            if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(netIdOfPlayerHeKilled))
            {
                return;
            }

            RRActor playerWhoWasKilled = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[netIdOfPlayerHeKilled];
            string usernameOfPlayerHeKilled = playerWhoWasKilled.myMultiplayerActorControllerScript.syncSteamUsername;

            ShowYouKilledSomeonePopup_client(usernameOfPlayerHeKilled);

            // The victim stays in listOfPlayersIKilledRecentlyOnTheServer for 0.5 s, which lets
            // AddFakeKillToMyScoreCountIfThisKillDoesNotMatch_client see whether the server
            // confirmed a locally predicted kill.
            listOfPlayersIKilledRecentlyOnTheServer.Add(playerWhoWasKilled.myMultiplayerActorControllerScript);
            SmartInvoke(RemoveFromListOfPlayersKilledOnServerAfterEnoughTimeHasPassed, 0.5f);
        }
    }

    /// <summary>
    /// Removes the oldest entry. Each Add above schedules exactly one such removal, so entries
    /// leave the list in the order they were added.
    /// </summary>
    void RemoveFromListOfPlayersKilledOnServerAfterEnoughTimeHasPassed()
    {
        listOfPlayersIKilledRecentlyOnTheServer.RemoveAt(0);
    }

    void ShowYouKilledSomeonePopup_client(string usernameOfPlayerHeKilled)
    {
        // Only one kill popup is kept at a time: any earlier popup is destroyed and the list is
        // cleared before the new one is created.
        if (listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Count > 0)
        {
            if (listOfPopUpMessagesTellingPeopleSomeoneWasKilled[0] != null)
            {
                Destroy(listOfPopUpMessagesTellingPeopleSomeoneWasKilled[0].gameObject);
            }
            listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Clear();
        }

        Color messageColor;
        // The message uses the opposing team's color, so a blue-team player sees the red team
        // color and any other team sees blue.
        if (myTeam == OnlineMultiplayerController.MultiplayerTeam.BLUE_TEAM)
        {
            messageColor = OnlineMultiplayerController.Instance.redTeamColor;
        }
        else
        {
            messageColor = OnlineMultiplayerController.Instance.blueTeamColor;
        }

        Online_PopupMessageCanvas popup = Online_PopupMessageCanvas.CreateNewPopup(Vector3.up, null, string.Format(I2.Loc.ScriptLocalization.HUD_Multiplayer.YouKilled, usernameOfPlayerHeKilled), messageColor, 4f, false, false, false);
        listOfPopUpMessagesTellingPeopleSomeoneWasKilled.Add(popup);
    }

    /// <summary>
    /// Runs on the attacker's computer. Hits are counted locally only when the current weapon is
    /// Blunt or Axe, or when the target lacks the helmet class bonus; the server report at the end
    /// is sent in all cases except the rapid-repeat early return below.
    /// </summary>
    public void CallTellClientsIHitAPlayer_client(NetworkInstanceId playerWhoWasHitNetID)
    {
        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(playerWhoWasHitNetID))
        {
            return;
        }

        RRActor playerWhoWasHit = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[playerWhoWasHitNetID];

        if ((associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.weaponDamageType == WeaponBase.WeaponDamageType.Blunt || associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.weaponDamageType == WeaponBase.WeaponDamageType.Axe) || (!playerWhoWasHit.RiderAttributes.onlineClassBonuses.helmet))
        {
        
            // The first hit on a target only creates its timestamp list with one entry, so it can
            // never trigger the kill check.
            if (!dictionaryOfPlayersIHitRecently.ContainsKey(playerWhoWasHitNetID))
            {
                List<float> newListOfFloats = new List<float>();
                newListOfFloats.Add(Time.time);

                dictionaryOfPlayersIHitRecently.Add(playerWhoWasHitNetID, newListOfFloats);
            }
            else
            {
                List<float> currentListOfFloats = dictionaryOfPlayersIHitRecently[playerWhoWasHitNetID];

                //count backwards to prevent issues with enumerator.
                for (int i = currentListOfFloats.Count - 1; i >= 0; i--)
                {
                    float currentTime = currentListOfFloats[i];
                    float timeSinceRecorded = Time.time - currentTime;

                    // Any stored hit less than 0.2 s old makes the method return, which drops this
                    // hit and its server report entirely; hits older than 20 s are pruned. Walking
                    // the list backwards keeps indices valid when RemoveAt shifts later entries.
                    if (timeSinceRecorded < 0.2)
                    {
                        return;
                    }
                    else if (timeSinceRecorded > 20f)
                    {
                        currentListOfFloats.RemoveAt(i);
                    }
                }

                currentListOfFloats.Add(Time.time);

                // The count includes this hit. Example: hits at t=0, 1, 2, 3 and 4 give a count of
                // 5 at t=4, which is more than 4, so the target is fake-killed.
                int numberOfHitsWeAreDoing = currentListOfFloats.Count;
             
                if (numberOfHitsWeAreDoing > 4)
                {
                    // FakeKillPlayer_client also deletes the target's entry from the local actor's
                    // hit dictionary, so counting starts again from zero after a fake kill.
                    playerWhoWasHit.myMultiplayerActorControllerScript.FakeKillPlayer_client();
                    ShowYouKilledSomeonePopup_client(playerWhoWasHit.myMultiplayerActorControllerScript.syncSteamUsername);

                    // Only with teams on and the target on another team: the kill check runs at
                    // 0.5 s, while the entry added here is still in the list until its removal at
                    // 0.6 s, so the two delays must stay in that order.
                    if (OnlineMultiplayerController.Instance.teamsAreOn && myTeam != playerWhoWasHit.myMultiplayerActorControllerScript.myTeam)
                    {
                        listOfPlayersIKilledRecentlyOnMyComputer.Add(playerWhoWasHit.myMultiplayerActorControllerScript);
                        SmartInvoke(RemoveFromListOfPlayersKilledOnMyComputerAfterEnoughTimeHasPassed_client, 0.6f);
                        SmartInvoke(AddFakeKillToMyScoreCountIfThisKillDoesNotMatch_client, 0.5f);
                    }
                
                }
            }
        }

        // Sends this object's ID as the attacker, the computer's local actor ID as the computer
        // the hit happened on, and the current weapon's name, so the server can match this report
        // with others.
        NetworkInstanceId localActorNetID = OnlineMultiplayerController.Instance.localActorOnThisComputer.gameObject.GetComponent<NetworkIdentity>().netId;
        NetworkInstanceId myNetID = this.gameObject.GetComponent<NetworkIdentity>().netId;

        CallCmdTellServerIHitAPlayer(myNetID, playerWhoWasHitNetID, localActorNetID, associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.WeaponName);
    }

    /// <summary>
    /// Removes the oldest locally recorded kill, and only if that entry is not null.
    /// </summary>
    void RemoveFromListOfPlayersKilledOnMyComputerAfterEnoughTimeHasPassed_client()
    {
        if (listOfPlayersIKilledRecentlyOnMyComputer[0] != null)
        {
            listOfPlayersIKilledRecentlyOnMyComputer.RemoveAt(0);
        }
    }

    /// <summary>
    /// Does nothing outside DURING_RACE. Otherwise, if the oldest local kill is missing from the
    /// server-confirmed list at this moment, the server is asked to add a kill.
    /// </summary>
    void AddFakeKillToMyScoreCountIfThisKillDoesNotMatch_client()
    {
        //if the server did not sanction this kill, then add a kill to our list of kills.
        if (OnlineMultiplayerController.Instance.currentMode != OnlineMultiplayerController.CurrentMode.DURING_RACE)
            return;

        if (listOfPlayersIKilledRecentlyOnMyComputer[0] != null && !listOfPlayersIKilledRecentlyOnTheServer.Contains(listOfPlayersIKilledRecentlyOnMyComputer[0]))
        {
           CallCmdTellServerToAddFakeKillToMyKillScore();
        }
       
    }

    /// <summary>
    /// Runs on the server and adds a kill to this player's score without any further check.
    /// </summary>
    [Command]
    void CmdTellServerToAddFakeKillToMyKillScore()
    {
        OnlineMultiplayerController.Instance.AddToPlayerScore(this);
    }

    /// <summary>
    /// Clears the local attacker's hit history for this player, then applies the health tracker's
    /// fake kill rather than its real kill.
    /// </summary>
    public void FakeKillPlayer_client()
    {
        OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.RemovePlayerHitTimesFromList_client(this.gameObject.GetComponent<NetworkIdentity>().netId);
        associatedActor.HealthTracker.GetComponent<PlayerHealthTracker>().OnlineMultiplayerFakeKillPlayer();
    }

    /// <summary>
    /// On remote copies, once the local player is set up, the local attacker's hit history for this
    /// player is cleared before the kill is applied, on both owning and remote copies.
    /// </summary>
    public void KillPlayer_both()
    {
        if (!isLocalPlayer && OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
        {
            OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.RemovePlayerHitTimesFromList_client(this.gameObject.GetComponent<NetworkIdentity>().netId);
        }

        associatedActor.HealthTracker.GetComponent<PlayerHealthTracker>().OnlineMultiplayerKillPlayer();
    }

    /// <summary>
    /// Does nothing when the ID has no entry.
    /// </summary>
    public void RemovePlayerHitTimesFromList_client(NetworkInstanceId playerToRemoveNetID)
    {
        if (dictionaryOfPlayersIHitRecently.ContainsKey(playerToRemoveNetID))
        {
            dictionaryOfPlayersIHitRecently.Remove(playerToRemoveNetID);
        }
    }

    /// <summary>
    /// Server handler for a hit reported by the attacker. An unregistered target is ignored;
    /// otherwise the proximity check runs, then the report is passed for matching with both flags
    /// false and the weapon name.
    /// </summary>
    [Command]
    public void CmdTellServerIHitAPlayer(NetworkInstanceId networkIDOfPlayerWhoHit, NetworkInstanceId networkIDOfPlayerWhoWasHit, NetworkInstanceId networkIDOfPlayerWhosComputerThisHappenedOn, string weaponName)
    {
        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(networkIDOfPlayerWhoWasHit))
        {
            return;
        }

        MultiplayerActorController playerWhoWasHit = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[networkIDOfPlayerWhoWasHit].myMultiplayerActorControllerScript;
        OnlineMultiplayerController.Instance.EnsurePlayerIsCloseEnoughToHitTheOtherPlayerAndIsNotCheating(this, playerWhoWasHit);

        OnlineMultiplayerController.Instance.CheckForMatchesFromPlayerHits_server(networkIDOfPlayerWhoHit, networkIDOfPlayerWhoWasHit, networkIDOfPlayerWhosComputerThisHappenedOn, false, false, weaponName);
    }
    /// <summary>
    /// Server handler for a kill reported by the victim. The broadcast goes out first, then a
    /// server that is not the host applies the kill locally and resets the fall-off damage tracker.
    /// </summary>
    [Command]
     public void CmdTellServerSomeoneKilledMe(NetworkInstanceId networkInstanceIDOfLastPlayerWhoHitThisActor, string weaponName)
    {
       CallRpcTellClientsThisActorWasMurdered(networkInstanceIDOfLastPlayerWhoHitThisActor, weaponName);

       if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)//if server computer is not host, we only do this on the client, (we already know that this player was killed below.
       {
           //if we are the host, don't do this.
           KillPlayer_both();
           associatedActor.actorStats.actorDamageTakenTrackerForPurposeOfFallingOff = 0;
       }

        if (!OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(networkInstanceIDOfLastPlayerWhoHitThisActor))
        {
            return;
        }

        // The actor looked up here is the last player who hit this actor, that is, the killer,
        // despite the variable name.
        RRActor playerWhoWasHit = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs [networkInstanceIDOfLastPlayerWhoHitThisActor];

        playerWhoWasHit.myMultiplayerActorControllerScript.CallRpcTellThisActorHeKilledSomeone(this.gameObject.GetComponent<NetworkIdentity>().netId);

        // The killer is always told about the kill, but a score is awarded only when teams are off
        // or the two players are on different teams, so team kills add nothing.
        if (!OnlineMultiplayerController.Instance.teamsAreOn || playerWhoWasHit.myMultiplayerActorControllerScript.myTeam != myTeam)
            OnlineMultiplayerController.Instance.AddToPlayerScore(playerWhoWasHit.myMultiplayerActorControllerScript);
    }

    [Command]
    public void CmdTellServerIDied(int deathWeaponType)
    {
        // A death before this player has finished the race counts as a suicide in both the
        // per-race and cumulative counters and recalculates team scores; a death after finishing
        // is not counted.
        if (!syncFinishedRace) //if not finished race, then I killed myself.
        {
            NetworksyncNumberOfSuicides = syncNumberOfSuicides + 1;
            NetworksyncCumulativeSuicides = syncCumulativeSuicides + 1;
            OnlineMultiplayerController.Instance.CalculateTeamScores_server(false);
        }

        CallRpcTellClientsThisActorDiedOfHisOwnDoing(deathWeaponType);

        if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)//if server computer is not host, we only do this on the client, (we already know that this player was killed below.
        {
            KillPlayer_both();
        }
    }

     /// <summary>
     /// Server handler for a hit reported by the victim. Its own net ID is passed both as the
     /// player hit and as the computer reporting, with a null weapon name, so the server can match
     /// it against attacker reports from CmdTellServerIHitAPlayer.
     /// </summary>
     [Command]
     public void CmdTellServerIWasHit(NetworkInstanceId playerWhoHitMeNetID, bool didThisHitKillMe, bool wouldThisHitKnockMeOffBikeIfMatch)
     {
         NetworkInstanceId myNetID = this.associatedActor.gameObject.GetComponent<NetworkIdentity>().netId;
         OnlineMultiplayerController.Instance.CheckForMatchesFromPlayerHits_server(playerWhoHitMeNetID, myNetID, myNetID, didThisHitKillMe, wouldThisHitKnockMeOffBikeIfMatch, null);
     }
}
