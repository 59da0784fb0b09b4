/*
 * Connects MultiplayerActorController to Unity's UNET layer in three ways. Sync properties wrap
 * replicated fields so that every write goes through SetSyncVar with its own dirty bit, and two of
 * them first run a change hook when the server also hosts a local client. Static InvokeCmd
 * handlers run on the server: each refuses to act when no server is active, reads its arguments
 * from the NetworkReader in a fixed order, casts the behaviour to this class and calls the
 * matching Cmd method. CallCmd methods run on the owning client: a host calls the Cmd method
 * directly, while a remote client serialises a command message whose argument order must match the
 * reads in the corresponding InvokeCmd handler.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerActorController : RRNetworkBehaviour {

	/// <summary>
	/// Reads return the stored field directly. Writes go through SetSyncVar with dirty bit 1
	/// &lt;&lt; 10 (1024), so the field is updated and that bit is flagged for the next sync. Each
	/// property here uses a different single bit, climbing from 1024 to 65536, and a new replicated
	/// field needs a bit that none of them uses.
	/// </summary>
	public int NetworksyncCumulativeSuicides
	{
		get
		{
			return syncCumulativeSuicides;
		}
		set
		{
			base.SetSyncVar(value, ref syncCumulativeSuicides, 1 << 10);
		}
	}

	/// <summary>
	/// 1 &lt;&lt; 11 is 2048, the bit just above the suicide counter's. There is no hook, so an
	/// assignment only stores the value and marks the bit.
	/// </summary>
	public int NetworksyncCumulativeRacePositionPoints
	{
		get
		{
			return syncCumulativeRacePositionPoints;
		}
		set
		{
			base.SetSyncVar(value, ref syncCumulativeRacePositionPoints, 1 << 11);
		}
	}

	public int NetworksyncNumberOfKills
	{
		get
		{
			return syncNumberOfKills;
		}
		set
		{
			// 4096 is 1 << 12, continuing the run of single bits; it is written as a literal here
			// rather than as a shift.
			uint dirtyBit = 4096;
			// The hook runs only when this process is a server with an active local client, and
			// only if no hook is already running on this behaviour. A pure client or a server
			// without a local player skips straight to storing the value.
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				// Setting the guard first means that if SyncNumberOfKills assigns
				// NetworksyncNumberOfKills itself, the nested setter sees the guard, skips the
				// hook and only stores the value, so it does not recurse. The guard belongs to the
				// behaviour, not to this property, so a hook that sets NetworksyncIsInvincible
				// also skips that property's hook.
				base.syncVarHookGuard = true;
				// The hook gets the new value while syncNumberOfKills still holds the old one,
				// because SetSyncVar runs only afterwards. For example, going from 3 kills to 4,
				// the hook sees value 4 while the field still reads 3.
				SyncNumberOfKills(value);
				base.syncVarHookGuard = false;
			}
			// Runs whether or not the hook ran, so the value is stored and bit 4096 is marked in
			// every case.
			base.SetSyncVar(value, ref syncNumberOfKills, dirtyBit);
		}
	}

	public int NetworksyncRider
	{
		get
		{
			return syncRider;
		}
		set
		{
			// 8192u is 1 << 13. There is no hook, so rider changes are only stored and marked.
			base.SetSyncVar(value, ref syncRider, 8192u);
		}
	}

	public int NetworksyncBike
	{
		get
		{
			return syncBike;
		}
		set
		{
			// 16384u is 1 << 14, the bike field's bit.
			base.SetSyncVar(value, ref syncBike, 16384u);
		}
	}

	public bool NetworksyncPlayerHasJoinedGame
	{
		get
		{
			return syncPlayerHasJoinedGame;
		}
		set
		{
			// 32768u is 1 << 15. SetSyncVar takes the bool through the same call shape as the int
			// fields.
			base.SetSyncVar(value, ref syncPlayerHasJoinedGame, 32768u);
		}
	}

	public bool NetworksyncIsInvincible
	{
		get
		{
			return syncIsInvincible;
		}
		set
		{
			// 65536 is 1 << 16, the highest bit used by these properties.
			uint dirtyBit = 65536;
			// Same host-only, guarded hook pattern as the kill counter, sharing the same
			// syncVarHookGuard flag.
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				// SyncIsInvincible sees the incoming flag while syncIsInvincible still holds the
				// previous one.
				SyncIsInvincible(value);
				base.syncVarHookGuard = false;
			}
			base.SetSyncVar(value, ref syncIsInvincible, dirtyBit);
		}
	}

	/// <summary>
	/// Every handler has this static signature, so it can be called with any NetworkBehaviour and a
	/// reader positioned at the arguments. The cast to MultiplayerActorController throws
	/// InvalidCastException if a behaviour of another type is passed. This handler reads a single
	/// string, the one CallCmdTellServerMySteamUsername writes.
	/// </summary>
	protected static void InvokeCmdCmdTellServerMySteamUsername(NetworkBehaviour obj, NetworkReader reader)
	{
		// With no active server the command is only logged. The reader is left unread and nothing
		// is sent back to the caller, and every handler below behaves the same way.
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerMySteamUsername called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerMySteamUsername(reader.ReadString());
		}
	}

	/// <summary>
	/// Reads three packed unsigned ints and then a string, in the order
	/// CallCmdSendServerMyLoadoutChoices writes team, rider, bike and username. Casting back to int
	/// undoes the sender's uint cast in C#'s default unchecked context: -1 travels as 4294967295
	/// and arrives as -1. All three ints share one encoding, so reordering either side would swap
	/// the choices without any error.
	/// </summary>
	protected static void InvokeCmdCmdSendServerMyLoadoutChoices(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSendServerMyLoadoutChoices called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdSendServerMyLoadoutChoices((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadString());
		}
	}

	/// <summary>
	/// No payload. The command's identity alone carries the meaning, so the reader is never
	/// touched.
	/// </summary>
	protected static void InvokeCmdCmdRespondToPingRequest(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdRespondToPingRequest called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdRespondToPingRequest();
		}
	}

	/// <summary>
	/// Reads the damaging player's network id first and the packed damage amount second, matching
	/// CallCmdUpdateDamageDone.
	/// </summary>
	protected static void InvokeCmdCmdUpdateDamageDone(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdUpdateDamageDone called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdUpdateDamageDone(reader.ReadNetworkId(), (int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeCmdCmdProvideUsernameToServer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdProvideUsernameToServer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdProvideUsernameToServer(reader.ReadString());
		}
	}

	/// <summary>
	/// The id is read as a packed 64-bit value to match WritePackedUInt64 in
	/// CallCmdTellServerIAmDisconnecting. Any other read width would misread the bytes.
	/// </summary>
	protected static void InvokeCmdCmdTellServerIAmDisconnecting(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIAmDisconnecting called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIAmDisconnecting(reader.ReadPackedUInt64());
		}
	}

	/// <summary>
	/// Reads a single boolean as the vote.
	/// </summary>
	protected static void InvokeCmdCmdTellServerMyVote(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)

		{
			Debug.LogError("Command CmdTellServerMyVote called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerMyVote(reader.ReadBoolean());
		}
	}

	/// <summary>
	/// Reads one 32-bit float. The nitro and jump-jet handlers below read their single float
	/// argument in the same way.
	/// </summary>
	protected static void InvokeCmdCmdTellServerICrashed(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)

		{
			Debug.LogError("Command CmdTellServerICrashed called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerICrashed(reader.ReadSingle());
		}
	}

	protected static void InvokeCmdCmdTellServerIHitADeathZone(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIHitADeathZone called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIHitADeathZone();
		}
	}

	protected static void InvokeCmdCmdTellServerIFellOffBike(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIFellOffBike called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIFellOffBike();
		}
	}

	protected static void InvokeCmdCmdTellServerITurnedOnNitro(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerITurnedOnNitro called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerITurnedOnNitro(reader.ReadSingle());
		}
	}
	protected static void InvokeCmdCmdTellServerITurnedOffNitro(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerITurnedOffNitro called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerITurnedOffNitro(reader.ReadSingle());
		}
	}

	protected static void InvokeCmdCmdTellServerITurnedOnJumpJets(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerITurnedOnJumpJets called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerITurnedOnJumpJets(reader.ReadSingle());
		}
	}

	protected static void InvokeCmdCmdTellServerITurnedOffJumpJets(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerITurnedOffJumpJets called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerITurnedOffJumpJets(reader.ReadSingle());
		}
	}

	/// <summary>
	/// Reads a fixed 4-byte int and converts it to MeleeCombatScript.AttackSide. C# accepts any int
	/// in that conversion, so a value that names no member still reaches CmdDeflect. The kick and
	/// melee-attack handlers read their side the same way, so their senders must use a fixed 32-bit
	/// write, not a packed one.
	/// </summary>
	protected static void InvokeCmdCmdDeflect(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdDeflect called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdDeflect((MeleeCombatScript.AttackSide)((int)reader.ReadInt32()));
		}
	}

	/// <summary>
	/// Takes no arguments; it only selects CmdCrouch on the server's copy of this object.
	/// </summary>
	protected static void InvokeCmdCmdCrouch(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCrouch called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdCrouch();
		}
	}

	protected static void InvokeCmdCmdKick(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdKick called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdKick((MeleeCombatScript.AttackSide)((int)reader.ReadInt32()));
		}
	}

	protected static void InvokeCmdCmdMeleeWeaponAttack(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdMeleeWeaponAttack called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdMeleeWeaponAttack((MeleeCombatScript.AttackSide)((int)reader.ReadInt32()));
		}
	}

	protected static void InvokeCmdCmdCallRapidFireShotOnOtherClients(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCallRapidFireShotOnOtherClients called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdCallRapidFireShotOnOtherClients();
		}
	}

	protected static void InvokeCmdCmdCallSingleShotOnOtherClients(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCallSingleShotOnOtherClients called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdCallSingleShotOnOtherClients();
		}
	}

	protected static void InvokeCmdCmdStopShootingOnOtherClients(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdStopShootingOnOtherClients called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdStopShootingOnOtherClients();
		}
	}

	/// <summary>
	/// Reads two Vector3 values in sequence. Both have the same type, so the sender's write order
	/// alone decides which parameter each fills.
	/// </summary>
	protected static void InvokeCmdCmdFireGrenadeLauncher(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdFireGrenadeLauncher called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdFireGrenadeLauncher(reader.ReadVector3(), reader.ReadVector3());
		}
	}

	/// <summary>
	/// Reads two network ids and then a Vector3. As with the grenade launcher, the two ids are told
	/// apart only by their position.
	/// </summary>
	protected static void InvokeCmdCmdTellPlayerHeWasHitWithGrenade(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellPlayerHeWasHitWithGrenade called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellPlayerHeWasHitWithGrenade(reader.ReadNetworkId(), reader.ReadNetworkId(), reader.ReadVector3());
		}
	}

	protected static void InvokeCmdCmdFallOffBikeFromExplosionOnOtherComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdFallOffBikeFromExplosionOnOtherComputers called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdFallOffBikeFromExplosionOnOtherComputers();
		}
	}

	protected static void InvokeCmdCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(reader.ReadNetworkId());
		}
	}

	protected static void InvokeCmdCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(reader.ReadVector3());
		}
	}

	protected static void InvokeCmdCmdReleaseTether(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdReleaseTether called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdReleaseTether();
		}
	}

	protected static void InvokeCmdCmdTellServerILitPipebombFuse(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerILitPipebombFuse called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerILitPipebombFuse();
		}
	}

	/// <summary>
	/// Payload order is Vector3, Vector3, network id, float, and the sender must write exactly that
	/// sequence.
	/// </summary>
	protected static void InvokeCmdCmdTellServerIDroppedPipebomb(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIDroppedPipebomb called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIDroppedPipebomb(reader.ReadVector3(), reader.ReadVector3(), reader.ReadNetworkId(), reader.ReadSingle());
		}
	}

	protected static void InvokeCmdCmdPlayAttackedAnimation(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdPlayAttackedAnimation called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdPlayAttackedAnimation((int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeCmdCmdTellServerToAddFakeKillToMyKillScore(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerToAddFakeKillToMyKillScore called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerToAddFakeKillToMyKillScore();
		}
	}

	/// <summary>
	/// Reads three network ids and a trailing string. A short or reordered message would shift
	/// every later field.
	/// </summary>
	protected static void InvokeCmdCmdTellServerIHitAPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIHitAPlayer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIHitAPlayer(reader.ReadNetworkId(), reader.ReadNetworkId(), reader.ReadNetworkId(), reader.ReadString());
		}
	}

	protected static void InvokeCmdCmdTellServerSomeoneKilledMe(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerSomeoneKilledMe called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerSomeoneKilledMe(reader.ReadNetworkId(), reader.ReadString());
		}
	}

	protected static void InvokeCmdCmdTellServerIDied(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIDied called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIDied((int)reader.ReadPackedUInt32());
		}
	}

	/// <summary>
	/// Reads a network id and then two booleans, whose meanings depend on their order.
	/// </summary>
	protected static void InvokeCmdCmdTellServerIWasHit(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIWasHit called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIWasHit(reader.ReadNetworkId(), reader.ReadBoolean(), reader.ReadBoolean());
		}
	}

	protected static void InvokeCmdCmdTellServerIBlewUp(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIBlewUp called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIBlewUp(reader.ReadNetworkId());
		}
	}

	/// <summary>
	/// Reads two network ids, a float and a packed int, in that order.
	/// </summary>
	protected static void InvokeCmdCmdTellServerToSubtractHPFromPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerToSubtractHPFromPlayer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerToSubtractHPFromPlayer(reader.ReadNetworkId(), reader.ReadNetworkId(), reader.ReadSingle(), (int)reader.ReadPackedUInt32());
		}
	}

	/// <summary>
	/// Reads a position as a Vector3 and then a rotation as a Quaternion.
	/// </summary>
	protected static void InvokeCmdCmdClientRespawnAfterKnockedOffBike(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdClientRespawnAfterKnockedOffBike called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdClientRespawnAfterKnockedOffBike(reader.ReadVector3(), reader.ReadQuaternion());
		}
	}

	protected static void InvokeCmdCmdTellServerIAmNoLongerInvincible(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIAmNoLongerInvincible called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIAmNoLongerInvincible();
		}
	}

	/// <summary>
	/// Reads a packed int and then a network id. The no-longer-next-to handler below uses the same
	/// layout.
	/// </summary>
	protected static void InvokeCmdCmdTellClientIAmNextToHimOnMyComputer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellClientIAmNextToHimOnMyComputer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellClientIAmNextToHimOnMyComputer((int)reader.ReadPackedUInt32(), reader.ReadNetworkId());
		}
	}

	protected static void InvokeCmdCmdTellClientIAmNoLongerNextToHimOnMyComputer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellClientIAmNoLongerNextToHimOnMyComputer called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellClientIAmNoLongerNextToHimOnMyComputer((int)reader.ReadPackedUInt32(), reader.ReadNetworkId());
		}
	}

	protected static void InvokeCmdCmdTellServerIHitAResourcePickupForVerification(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIHitAResourcePickupForVerification called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIHitAResourcePickupForVerification(reader.ReadVector3());
		}
	}

	/// <summary>
	/// Reads a Vector3 and then a packed int, cast back to int as in the loadout handler.
	/// </summary>
	protected static void InvokeCmdCmdTellServerIHitAWeaponPickupForVerification(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIHitAWeaponPickupForVerification called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIHitAWeaponPickupForVerification(reader.ReadVector3(), (int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeCmdCmdTellServerICheated(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerICheated called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerICheated();
		}
	}

	/// <summary>
	/// Reads one string and passes it on unchanged; the team-chat handler below does the same.
	/// </summary>
	protected static void InvokeCmdCmdSendUniversalChatMessage(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSendUniversalChatMessage called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdSendUniversalChatMessage(reader.ReadString());
		}
	}

	protected static void InvokeCmdCmdSendTeamChatMessage(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdSendTeamChatMessage called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdSendTeamChatMessage(reader.ReadString());
		}
	}

	/// <summary>
	/// Reads two network ids in sequence.
	/// </summary>
	protected static void InvokeCmdCmdStartKickPlayerVote(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdStartKickPlayerVote called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdStartKickPlayerVote(reader.ReadNetworkId(), reader.ReadNetworkId());
		}
	}

	protected static void InvokeCmdCmdTellServerIWantToChangeTeamAtEndOfRace(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("Command CmdTellServerIWantToChangeTeamAtEndOfRace called on client.");
		}
		else
		{
			((MultiplayerActorController)obj).CmdTellServerIWantToChangeTeamAtEndOfRace();
		}
	}

	// Function running on the player's local computer, calls the one running on the server's computer
	public void CallCmdTellServerMySteamUsername(string steamUsername)
	{
		// Checked first, so a process without an active client, such as a server with no local
		// player, only logs and sends nothing.
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerMySteamUsername called on server.");
			return;
		}
		// On a host the server runs in the same process, so the Cmd method is called directly with
		// the original argument and nothing is serialised.
		if (base.isServer)
		{
			CmdTellServerMySteamUsername(steamUsername);
			return;
		}
		// Remote-client path. Every CallCmd method here writes the same layout: a short 0, a
		// ushort 5, the packed command id, this object's netId, and then the arguments.
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		// The id constant selects which command is carried out on the receiving side, so it must
		// belong to the same command as the method name passed to SendCommandInternal.
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerMySteamUsername);
		// The netId identifies which networked object's handler should run. GetComponent is called
		// afresh on every send.
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		// Must mirror InvokeCmdCmdTellServerMySteamUsername, which reads exactly one string after
		// the header.
		networkWriter.Write(steamUsername);
		// Every call here passes channel 0 along with the command's name.
		SendCommandInternal(networkWriter, 0, "CmdTellServerMySteamUsername");
	}

	// Function running on the player's local computer, calls the one running on the server's computer
	public void CallCmdSendServerMyLoadoutChoices(int teamChoice, int riderChoice, int bikeChoice, string username)
	{
		// Same client-active guard; a process with no active client logs and returns without
		// calling the Cmd method.
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdSendServerMyLoadoutChoices called on server.");
			return;
		}
		if (base.isServer)
		{
			// Host shortcut: the ints and string are handed over as-is, so no uint round trip
			// happens on this path.
			CmdSendServerMyLoadoutChoices(teamChoice, riderChoice, bikeChoice, username);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdSendServerMyLoadoutChoices);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		// Each int is cast to uint and packed, so small values such as team 2 take fewer bytes
		// than a fixed 4-byte write. Negative values survive only because the receiving side casts
		// them back.
		networkWriter.WritePackedUInt32((uint)teamChoice);
		networkWriter.WritePackedUInt32((uint)riderChoice);
		networkWriter.WritePackedUInt32((uint)bikeChoice);
		// The username goes last, after the three packed ints, matching the handler's read order.
		networkWriter.Write(username);
		SendCommandInternal(networkWriter, 0, "CmdSendServerMyLoadoutChoices");
	}

	/// <summary>
	/// Carries no arguments, so a remote message holds only the header, the command id and the
	/// netId.
	/// </summary>
	public void CallCmdRespondToPingRequest()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdRespondToPingRequest called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdRespondToPingRequest();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdRespondToPingRequest);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdRespondToPingRequest");
	}

	// Function running on the player's local computer, calls the one running on the server's computer
	public void CallCmdUpdateDamageDone(NetworkInstanceId netIDOfPlayerWhoHurtMe, int damageDone)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdUpdateDamageDone called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdUpdateDamageDone(netIDOfPlayerWhoHurtMe, damageDone);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdUpdateDamageDone);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		// The attacker's id is written before the damage amount, the same order
		// InvokeCmdCmdUpdateDamageDone reads them.
		networkWriter.Write(netIDOfPlayerWhoHurtMe);
		// The damage is packed as uint, and a negative amount relies on the receiver's cast back
		// to int.
		networkWriter.WritePackedUInt32((uint)damageDone);
		SendCommandInternal(networkWriter, 0, "CmdUpdateDamageDone");
	}

	// Function running on the player's local computer, calls the one running on the server's computer
	public void CallCmdProvideUsernameToServer(string myUsername)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdProvideUsernameToServer called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdProvideUsernameToServer(myUsername);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdProvideUsernameToServer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		// One string, matching the single ReadString in InvokeCmdCmdProvideUsernameToServer.
		networkWriter.Write(myUsername);
		SendCommandInternal(networkWriter, 0, "CmdProvideUsernameToServer");
	}

	// Function running on the player's local computer, calls the one running on the server's computer
	public void CallCmdTellServerIAmDisconnecting(ulong userSteamIdULong)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIAmDisconnecting called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIAmDisconnecting(userSteamIdULong);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIAmDisconnecting);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		// A packed 64-bit write keeps the whole ulong id. It is paired with ReadPackedUInt64 in
		// the handler, and any mismatch in width would corrupt the value.
		networkWriter.WritePackedUInt64(userSteamIdULong);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIAmDisconnecting");
	}
}
