/*
 * Relays one rider's actions from the owning client to every other computer: death-zone and damage
 * falls, nitro, jump jets, melee deflect, crouch, kick and weapon attacks, gun shots, grenades and
 * grappling-hook shots. Each Command runs on the server and passes the event on through the
 * CallRpc method whose name matches a ClientRpc below; most of those Rpc handlers skip the local
 * player, because the owner has already acted on its own computer. Kicks and melee attacks are
 * delayed on remote copies by a lead time minus the sync latencies, and attack sides wait in
 * savedAttackSides until the delayed call uses them. Grenade handling shares
 * positionOfGrenadeExplosionIWasJustHitBy between two Rpcs, so the hit notice must arrive before
 * the explosion fall.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerActorController : RRNetworkBehaviour
{
	/// <summary>
	/// Relays first, then applies the fall on the server only when the server is not also a host: a
	/// host is also a client and receives the ClientRpc, but a dedicated server does not.
	/// </summary>
	[Command]
	public void CmdTellServerIHitADeathZone()
	{
		CallRpcTellClientsIIHitADeathZone();
		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.Bike == null)
			{
				Debug.Log("bike is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.Bike.FallOffBikeFromDeathZone_OnlineClient();
			}
		}
	}

	/// <summary>
	/// There is no isLocalPlayer check here, so the owner's computer runs the death-zone fall as
	/// well; a missing actor or bike is skipped silently rather than pausing.
	/// </summary>
	[ClientRpc]
	private void RpcTellClientsIIHitADeathZone()
	{
		if (associatedActor != null && associatedActor.Bike != null)
		{
			associatedActor.Bike.FallOffBikeFromDeathZone_OnlineClient();
		}
	}

	/// <summary>
	/// Same order as the death-zone command: relay, then apply the damage fall directly only on a
	/// dedicated server, where a null actor or bike logs and calls RRUtility.ErrorPause.
	/// </summary>
	[Command]
	public void CmdTellServerIFellOffBike()
	{
		CallRpcTellClientsThisPlayerFellOffBike();
		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.Bike == null)
			{
				Debug.Log("bike is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.Bike.FallOffBikeFromReceivingTooMuchDamage();
			}
		}
	}

	[ClientRpc]
	private void RpcTellClientsThisPlayerFellOffBike()
	{
		// The owner already fell on its own computer, so only remote copies replay the fall here.
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.Bike == null)
			{
				Debug.Log("bike is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.Bike.FallOffBikeFromReceivingTooMuchDamage();
			}
		}
	}

	[Command]
	public void CmdTellServerITurnedOnNitro(float currentNitro)
	{
		// Only the fact that nitro switched on is relayed; the float argument is not passed to
		// clients.
		CallRpcTellClientsITurnedOnNitro();
	}

	[ClientRpc]
	public void RpcTellClientsITurnedOnNitro()
	{
		// Remote copies switch nitro on through the bike; a missing actor or bike logs and pauses.
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("asociated actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.Bike == null)
			{
				Debug.Log("actor's bike is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.Bike.MultiplayerTurnOnNitroOnClientComputers();
			}
		}
	}

	[Command]
	public void CmdTellServerITurnedOffNitro(float fuelRemaining)
	{
		CallRpcTellClientsITurnedOffNitro();
	}

	[ClientRpc]
	public void RpcTellClientsITurnedOffNitro()
	{
		// Unlike the on-switch, turning nitro off skips a missing actor or bike without logging or
		// pausing.
		if (!base.isLocalPlayer && associatedActor != null && associatedActor.Bike != null)
		{
			associatedActor.Bike.MultiplayerTurnOffNitroOnClientComputers();
		}
	}

	[Command]
	public void CmdTellServerITurnedOnJumpJets(float fuelPercentageRemaining)
	{
		CallRpcTellClientsITurnedOnJumpJets();
	}

	[ClientRpc]
	public void RpcTellClientsITurnedOnJumpJets()
	{
		// Jump jets live on associatedActor.jumpJets, not on the bike, so the null checks differ
		// from the nitro handlers.
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.jumpJets == null)
			{
				Debug.Log("jump jets is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.jumpJets.MultiplayerTurnOnJumpJetsOnClientComputers();
			}
		}
	}

	[Command]
	public void CmdTellServerITurnedOffJumpJets(float fuelPercentageRemaining)
	{
		CallRpcTellClientsITurnedOffJumpJets();
	}

	[ClientRpc]
	public void RpcTellClientsITurnedOffJumpJets()
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.jumpJets == null)
			{
				Debug.Log("jump jets is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.jumpJets.MultiplayerTurnOffJumpJetsOnClientComputers();
			}
		}
	}

	[Command]
	public void CmdDeflect(MeleeCombatScript.AttackSide newAttackSide)
	{
		CallRpcDeflectOnClientComputers(newAttackSide);
		// On a dedicated server this block only validates actor, UnchangingElements and
		// myMeleeCombatScript, pausing on the first null; it does not call any deflect on the
		// server.
		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
			{
				Debug.Log("melee combat script is null");
				RRUtility.ErrorPause();
			}
		}
	}

	[ClientRpc]
	private void RpcDeflectOnClientComputers(MeleeCombatScript.AttackSide newAttackSide)
	{
		// The attack side travels with the call, so remote copies deflect toward the same side the
		// owner chose.
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
			{
				Debug.Log("melee combat script is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.UnchangingElements.myMeleeCombatScript.CallDeflectOnOtherComputersForMultiplayer(newAttackSide);
			}
		}
	}

	[Command]
	public void CmdCrouch()
	{
		CallRpcCrouchOnClientComputers();
		// Validation-only block, as in CmdDeflect; the crouch itself happens only on client
		// computers.
		if (OnlineMultiplayerController.Instance.thisComputerIsServer && !OnlineMultiplayerController.Instance.serverComputerIsHost)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
			{
				Debug.Log("melee combat script is null");
				RRUtility.ErrorPause();
			}
		}
	}

	[ClientRpc]
	private void RpcCrouchOnClientComputers()
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
			{
				Debug.Log("melee combat script is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.UnchangingElements.myMeleeCombatScript.CallCrouchOnOtherComputersForMultiplayer();
			}
		}
	}

	/// <summary>
	/// Sends the kick only from the local player's controller; the same call on a remote copy of
	/// this actor does nothing.
	/// </summary>
	public void CallKickOnOtherClients_client(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (base.isLocalPlayer)
		{
			CallCmdKick(newAttackSide);
		}
	}

	/// <summary>
	/// The kick is only relayed; nothing is applied on a dedicated server.
	/// </summary>
	[Command]
	public void CmdKick(MeleeCombatScript.AttackSide newAttackSide)
	{
		CallRpcKickOnClientComputers(newAttackSide);
	}

	[ClientRpc]
	private void RpcKickOnClientComputers(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!base.isLocalPlayer)
		{
			if (myPlayer_SyncPositionScript == null)
			{
				Debug.Log("syncpositionscript is null");
				RRUtility.ErrorPause();
				return;
			}
			// Single slot: if a second kick arrives before the first delayed call fires, both
			// calls use the newer side.
			savedAttackSideForKick = newAttackSide;
			// Delay is the extra kick time minus the shooter's latency minus, once the local
			// player exists, the local player's own latency; e.g. howMuchLongerKicksTake 0.4 with
			// latencies 0.1 and 0.15 gives 0.15 s.
			float kickDelay = 0f;
			if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
			{
				kickDelay = howMuchLongerKicksTake - myPlayer_SyncPositionScript.syncLatencyOnThisComputer - OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myPlayer_SyncPositionScript.syncLatencyOnThisComputer;
			}
			else
			{
				// Before the local player is set up, only the shooter's latency is subtracted.
				kickDelay = howMuchLongerKicksTake - myPlayer_SyncPositionScript.syncLatencyOnThisComputer;
			}
			// Delays under one millisecond, including negative ones when latency exceeds the extra
			// kick time, kick at once instead of going through SmartInvoke.
			if (kickDelay < 0.001f)
			{
				KickAfterTimeHasPassed_client();
			}
			else
			{
				SmartInvoke(KickAfterTimeHasPassed_client, kickDelay);
			}
		}
	}

	/// <summary>
	/// Runs after the delay, so the references are checked again; failures only log and do not
	/// pause.
	/// </summary>
	private void KickAfterTimeHasPassed_client()
	{
		if (associatedActor == null)
		{
			Debug.Log("actor is null");
		}
		else if (associatedActor.UnchangingElements == null)
		{
			Debug.Log("unchaing elements is null");
		}
		else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
		{
			Debug.Log("melee combat script is null");
		}
		else
		{
			associatedActor.UnchangingElements.myMeleeCombatScript.CallKickOnOtherComputersForOnline(savedAttackSideForKick);
		}
	}

	public void CallMeleeWeaponAttackOnOtherClients_client(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (base.isLocalPlayer)
		{
			CallCmdMeleeWeaponAttack(newAttackSide);
		}
	}

	[Command]
	public void CmdMeleeWeaponAttack(MeleeCombatScript.AttackSide newAttackSide)
	{
		CallRpcMeleeWeaponAttackOnClientComputers(newAttackSide);
	}

	[ClientRpc]
	private void RpcMeleeWeaponAttackOnClientComputers(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!base.isLocalPlayer)
		{
			// A missing sync script pauses and leaves the queue alone; each other missing
			// reference clears the whole savedAttackSides queue.
			if (myPlayer_SyncPositionScript == null)
			{
				Debug.Log("syncpositionscript is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor == null)
			{
				savedAttackSides.Clear();
				Debug.Log("actor is null");
			}
			else if (associatedActor.UnchangingElements == null)
			{
				savedAttackSides.Clear();
				Debug.Log("unchaing elements is null");
			}
			else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
			{
				savedAttackSides.Clear();
				Debug.Log("melee combat script is null");
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				savedAttackSides.Clear();
				Debug.Log("weapons select script is null");
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
			{
				savedAttackSides.Clear();
				Debug.Log("current weapon selected is null");
			}
			else
			{
				// Each accepted attack queues its side; AttackAfterTimeHasPassed_client uses and
				// removes one entry per call, oldest first.
				savedAttackSides.Add(newAttackSide);
				float attackDelay = 0f;
				// Fixed 0.5 s lead: latencies 0.12 and 0.08 give 0.3 s; a combined latency of
				// 0.499 s or more fires the attack immediately.
				float attackLeadTime = 0.5f;
				if (OnlineMultiplayerController.Instance.localPlayerHasBeenSetUp)
				{
					attackDelay = attackLeadTime - myPlayer_SyncPositionScript.syncLatencyOnThisComputer - OnlineMultiplayerController.Instance.localActorOnThisComputerMultiplayerActorControllerScript.myPlayer_SyncPositionScript.syncLatencyOnThisComputer;
				}
				else
				{
					attackDelay = attackLeadTime - myPlayer_SyncPositionScript.syncLatencyOnThisComputer;
				}
				if (attackDelay < 0.001f)
				{
					AttackAfterTimeHasPassed_client();
				}
				else
				{
					SmartInvoke(AttackAfterTimeHasPassed_client, attackDelay);
				}
			}
		}
	}

	/// <summary>
	/// Consumes the oldest queued side. Any clear empties the queue for every pending call, not
	/// just this one.
	/// </summary>
	private void AttackAfterTimeHasPassed_client()
	{
		if (associatedActor == null)
		{
			savedAttackSides.Clear();
			Debug.Log("actor is null");
		}
		else if (associatedActor.UnchangingElements == null)
		{
			savedAttackSides.Clear();
			Debug.Log("unchaing elements is null");
		}
		else if (associatedActor.UnchangingElements.myMeleeCombatScript == null)
		{
			savedAttackSides.Clear();
			Debug.Log("melee combat script is null");
		}
		else if (associatedActor.Bike.IsKnockedOffBike)
		{
			savedAttackSides.Clear();
		}
		else
		{
			// An empty queue, for example after an earlier clear while calls were still scheduled,
			// falls back to LEFT, which is added and then removed again below.
			if (savedAttackSides.Count == 0)
			{
				savedAttackSides.Add(MeleeCombatScript.AttackSide.LEFT);
			}
			associatedActor.UnchangingElements.myMeleeCombatScript.CallMeleeWeaponAttackOnOtherComputersForOnline(savedAttackSides[0]);
			savedAttackSides.RemoveAt(0);
		}
	}

	/// <summary>
	/// Shot events carry no data; each remote copy acts on whatever weapon it has selected for this
	/// actor.
	/// </summary>
	[Command]
	public void CmdCallRapidFireShotOnOtherClients()
	{
		CallRpcRapidFireShotOnOtherClients();
	}

	[ClientRpc]
	public void RpcRapidFireShotOnOtherClients()
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				Debug.Log("weapon select is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
			{
				Debug.Log("current weapon selected is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerRaytraceGunWeaponCombatController>() == null)
			{
				Debug.Log("player gun combat controller is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerRaytraceGunWeaponCombatController>().MakeMultiplayerRapidFireGunShotHappenOnOtherClients();
			}
		}
	}

	[Command]
	public void CmdCallSingleShotOnOtherClients()
	{
		CallRpcSingleShotOnOtherClients();
	}

	[ClientRpc]
	public void RpcSingleShotOnOtherClients()
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				Debug.Log("weapon select is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
			{
				Debug.Log("current weapon selected is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerRaytraceGunWeaponCombatController>() == null)
			{
				Debug.Log("player gun combat controller is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerRaytraceGunWeaponCombatController>().MakeMultiplayerSingleShotHappenOnOtherClients();
			}
		}
	}

	[Command]
	public void CmdStopShootingOnOtherClients()
	{
		CallRpcStopShootingOnOtherClients();
	}

	[ClientRpc]
	private void RpcStopShootingOnOtherClients()
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				Debug.Log("weapon select is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
			{
				Debug.Log("current weapon selected is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerRaytraceGunWeaponCombatController>() == null)
			{
				Debug.Log("player gun combat controller is null");
				RRUtility.ErrorPause();
			}
			else
			{
				associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerRaytraceGunWeaponCombatController>().MakeMultiplayerGunShotStopHappeningOnOtherClients();
			}
		}
	}

	/// <summary>
	/// Position and velocity pass through unchanged, so every client launches from the owner's
	/// launch state.
	/// </summary>
	[Command]
	public void CmdFireGrenadeLauncher(Vector3 position, Vector3 velocity)
	{
		CallRpcFireGrenadeLauncherOnClientComputers(position, velocity);
	}

	[ClientRpc]
	private void RpcFireGrenadeLauncherOnClientComputers(Vector3 position, Vector3 velocity)
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				Debug.Log("weapon select is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
			{
				Debug.Log("current weapon selected is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrenadeLauncherCombatController>() == null)
			{
				Debug.Log("player grenade launcher weapon controller is null");
				RRUtility.ErrorPause();
			}
			else
			{
				PlayerGrenadeLauncherCombatController grenadeLauncher = associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrenadeLauncherCombatController>();
				// The shooter's sync latency on this computer goes with the launch state to
				// Online_MultiplayerFireGrenade.
				grenadeLauncher.Online_MultiplayerFireGrenade(position, velocity, myPlayer_SyncPositionScript.syncLatencyOnThisComputer);
			}
		}
	}

	/// <summary>
	/// The server looks up the hit player's actor by net id and sends the Rpc through that actor's
	/// controller, not this one; an id not in the dictionary is ignored.
	/// </summary>
	[Command]
	public void CmdTellPlayerHeWasHitWithGrenade(NetworkInstanceId netIDOfPlayerWhoDroppedBomb, NetworkInstanceId netIDOfPlayerWhoWasHitByExplosion, Vector3 positionOfExplosionRelativeToHitPlayer)
	{
		if (OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(netIDOfPlayerWhoWasHitByExplosion))
		{
			RRActor hitActor = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[netIDOfPlayerWhoWasHitByExplosion];
			hitActor.myMultiplayerActorControllerScript.CallRpcTellPlayerHeWasHitWithGrenade(netIDOfPlayerWhoDroppedBomb, netIDOfPlayerWhoWasHitByExplosion, positionOfExplosionRelativeToHitPlayer);
		}
	}

	[ClientRpc]
	public void RpcTellPlayerHeWasHitWithGrenade(NetworkInstanceId netIDOfPlayerWhoShotGrenade, NetworkInstanceId netIDOfPlayerWhoWasHitByExplosion, Vector3 positionOfExplosionRelativeToHitPlayer)
	{
		// Rebuilds the explosion point from the hit bike's position on this computer: bike at
		// (10,0,5) and offset (2,0,1) give (8,0,4). It is stored on every client before the
		// local-player check, so RpcFallOffBikeFromExplosionOnOtherComputers finds it later on all
		// of them.
		Vector3 explosionPosition = (positionOfGrenadeExplosionIWasJustHitBy = associatedActor.Bike.bikeTransform.position - positionOfExplosionRelativeToHitPlayer);
		// Only the hit player's own computer makes the explosion, and only if the shooter's id is
		// known there.
		if (!base.isLocalPlayer || !OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs.ContainsKey(netIDOfPlayerWhoShotGrenade))
		{
			return;
		}
		RRActor shooter = OnlineMultiplayerController.Instance.dictionaryOfPlayersAndTheirNetworkInstanceIDs[netIDOfPlayerWhoShotGrenade];
		if (!(shooter == null))
		{
			PlayerGrenadeLauncherCombatController playerGrenadeLauncherCombatController = null;
			// Takes the first grenade launcher in the shooter's inventory, skipping empty slots;
			// if there is none, no explosion is made.
			WeaponBase[] allWeaponsInInventory = shooter.UnchangingElements.myWeaponSelectScript.allWeaponsInInventory;
			foreach (WeaponBase weaponBase in allWeaponsInInventory)
			{
				if (!(weaponBase == null))
				{
					PlayerGrenadeLauncherCombatController launcher = weaponBase.GetComponent<PlayerGrenadeLauncherCombatController>();
					if (launcher != null)
					{
						playerGrenadeLauncherCombatController = launcher;
						break;
					}
				}
			}
			if (!(playerGrenadeLauncherCombatController == null))
			{
				playerGrenadeLauncherCombatController.OnlineMakeExplosion(explosionPosition);
			}
		}
	}

	[Command]
	public void CmdFallOffBikeFromExplosionOnOtherComputers()
	{
		CallRpcFallOffBikeFromExplosionOnOtherComputers();
	}

	[ClientRpc]
	public void RpcFallOffBikeFromExplosionOnOtherComputers()
	{
		// Runs on every client, including the owner, and reads the position stored by the last
		// RpcTellPlayerHeWasHitWithGrenade on this object, so that Rpc has to arrive first or an
		// older position is used.
		StartCoroutine(associatedActor.Bike.FallOffBikeFromExplosion(positionOfGrenadeExplosionIWasJustHitBy));
	}

	/// <summary>
	/// Grappling shots are split in two: a hit sends the player's net id, a miss sends the world
	/// hit point.
	/// </summary>
	[Command]
	public void CmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(NetworkInstanceId playerHitNedID)
	{
		CallRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer(playerHitNedID);
	}

	[Command]
	public void CmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(Vector3 hitPoint)
	{
		CallRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(hitPoint);
	}

	[ClientRpc]
	public void RpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer(NetworkInstanceId playerHitNedID)
	{
		if (base.isLocalPlayer)
		{
			return;
		}
		if (associatedActor == null)
		{
			Debug.Log("actor is null");
			RRUtility.ErrorPause();
		}
		else if (associatedActor.UnchangingElements == null)
		{
			Debug.Log("unchaing elements is null");
			RRUtility.ErrorPause();
		}
		else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
		{
			Debug.Log("weapon select is null");
			RRUtility.ErrorPause();
		}
		else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
		{
			Debug.Log("current weapon selected is null");
			RRUtility.ErrorPause();
		}
		else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>() == null)
		{
			Debug.Log("player grappling hook controller is null");
			RRUtility.ErrorPause();
		}
		else
		{
			// If the hit player's object is not found on this client, the shot is skipped;
			// otherwise the hook targets the hit bike's rigidbody transform.
			GameObject hitPlayerObject = ClientScene.FindLocalObject(playerHitNedID);
			if (!(hitPlayerObject == null))
			{
				RRActor hitActor = hitPlayerObject.GetComponent<RRActor>();
				associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>().MakeOnlineShotHappenOnOtherClients(hitActor.Bike.Rigidbody.transform, hitActor.Bike);
			}
		}
	}

	[ClientRpc]
	public void RpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(Vector3 hitPoint)
	{
		if (!base.isLocalPlayer)
		{
			if (associatedActor == null)
			{
				Debug.Log("actor is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements == null)
			{
				Debug.Log("unchaing elements is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript == null)
			{
				Debug.Log("weapon select is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected == null)
			{
				Debug.Log("current weapon selected is null");
				RRUtility.ErrorPause();
			}
			else if (associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>() == null)
			{
				Debug.Log("player grappling hook controller is null");
				RRUtility.ErrorPause();
			}
			else
			{
				// A miss only needs the world point, passed through unchanged.
				associatedActor.UnchangingElements.myWeaponSelectScript.currentWeaponSelected.GetComponent<PlayerGrapplingHookCombatController>().MakeMultiplayerShotHappenThatDidNotHitAPlayerOnOtherClients(hitPoint);
			}
		}
	}
}
