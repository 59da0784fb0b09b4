// The members UNET's weaver generates for MultiplayerActorController that MultiplayerActorController.GeneratedCommands.cs lacks and
// the game calls: the command and RPC ids and their registration, the CallCmd/CallRpc senders, the RPC handlers and
// the remaining Networksync setters (dirty bit = the SyncVar's place in MultiplayerActorController.cs). Also the
// fields the pieces use but none declares.
using UnityEngine;
using UnityEngine.Networking;

public partial class MultiplayerActorController : RRNetworkBehaviour {

	// The facing the bike was given at its starting position; kept while input is held at the start of a race.
	private Vector3 startingRotation;
	// This actor's place and heading, as last read for locating it on the road.
	private Vector3 currentPosition;
	private Vector3 forwardDirection;
	// Where the grenade that just hit this actor exploded (world space), for the fall and the damage falloff.
	public Vector3 positionOfGrenadeExplosionIWasJustHitBy;

	private static int kCmdCmdTellServerMySteamUsername = -701040196;
	private static int kCmdCmdSendServerMyLoadoutChoices = 1510742109;
	private static int kCmdCmdRespondToPingRequest = 1941508163;
	private static int kCmdCmdUpdateDamageDone = -853517766;
	private static int kCmdCmdProvideUsernameToServer = 570086901;
	private static int kCmdCmdTellServerIAmDisconnecting = -234367701;
	private static int kCmdCmdTellServerMyVote = -1928254872;
	private static int kCmdCmdTellServerICrashed = 2004802933;
	private static int kCmdCmdTellServerIHitADeathZone = -430833849;
	private static int kCmdCmdTellServerIFellOffBike = -1502665176;
	private static int kCmdCmdTellServerITurnedOnNitro = -483935302;
	private static int kCmdCmdTellServerITurnedOffNitro = -818832124;
	private static int kCmdCmdTellServerITurnedOnJumpJets = -2040247050;
	private static int kCmdCmdTellServerITurnedOffJumpJets = 812349684;
	private static int kCmdCmdDeflect = -2005540639;
	private static int kCmdCmdCrouch = -2043067856;
	private static int kCmdCmdKick = 398188852;
	private static int kCmdCmdMeleeWeaponAttack = 1506399726;
	private static int kCmdCmdCallRapidFireShotOnOtherClients = -1933892745;
	private static int kCmdCmdCallSingleShotOnOtherClients = -1963526043;
	private static int kCmdCmdStopShootingOnOtherClients = 269636556;
	private static int kCmdCmdFireGrenadeLauncher = -1685898988;
	private static int kCmdCmdTellPlayerHeWasHitWithGrenade = 6690681;
	private static int kCmdCmdFallOffBikeFromExplosionOnOtherComputers = 1428558673;
	private static int kCmdCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer = -431227534;
	private static int kCmdCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer = 2098362796;
	private static int kCmdCmdReleaseTether = 558202131;
	private static int kCmdCmdTellServerILitPipebombFuse = 1648773887;
	private static int kCmdCmdTellServerIDroppedPipebomb = -1712646151;
	private static int kCmdCmdPlayAttackedAnimation = 1527607177;
	private static int kCmdCmdTellServerToAddFakeKillToMyKillScore = -1434446678;
	private static int kCmdCmdTellServerIHitAPlayer = -251266440;
	private static int kCmdCmdTellServerSomeoneKilledMe = 402691577;
	private static int kCmdCmdTellServerIDied = -1091856821;
	private static int kCmdCmdTellServerIWasHit = 1189118727;
	private static int kCmdCmdTellServerIBlewUp = 1569622710;
	private static int kCmdCmdTellServerToSubtractHPFromPlayer = -1972446538;
	private static int kCmdCmdClientRespawnAfterKnockedOffBike = -696342652;
	private static int kCmdCmdTellServerIAmNoLongerInvincible = -853983076;
	private static int kCmdCmdTellClientIAmNextToHimOnMyComputer = 751715041;
	private static int kCmdCmdTellClientIAmNoLongerNextToHimOnMyComputer = -1229196529;
	private static int kCmdCmdTellServerIHitAResourcePickupForVerification = -1884209613;
	private static int kCmdCmdTellServerIHitAWeaponPickupForVerification = 1737512847;
	private static int kCmdCmdTellServerICheated = 1918549065;
	private static int kCmdCmdSendUniversalChatMessage = 1890829902;
	private static int kCmdCmdSendTeamChatMessage = 280309102;
	private static int kCmdCmdStartKickPlayerVote = -735088303;
	private static int kCmdCmdTellServerIWantToChangeTeamAtEndOfRace = 2094030555;
	private static int kRpcRpcTellClientsThisPlayersLoadoutChoices = 1139554368;
	private static int kRpcRpcTellClientsICrashed = 1759012797;
	private static int kRpcRpcTellClientsIIHitADeathZone = -84409336;
	private static int kRpcRpcTellClientsThisPlayerFellOffBike = 1247016910;
	private static int kRpcRpcTellClientsITurnedOnNitro = -1155997966;
	private static int kRpcRpcTellClientsITurnedOffNitro = -1810250532;
	private static int kRpcRpcTellClientsITurnedOnJumpJets = 1646970110;
	private static int kRpcRpcTellClientsITurnedOffJumpJets = -361795780;
	private static int kRpcRpcDeflectOnClientComputers = -218364400;
	private static int kRpcRpcCrouchOnClientComputers = 1510312021;
	private static int kRpcRpcKickOnClientComputers = -1855933607;
	private static int kRpcRpcMeleeWeaponAttackOnClientComputers = 782335165;
	private static int kRpcRpcRapidFireShotOnOtherClients = 793715898;
	private static int kRpcRpcSingleShotOnOtherClients = -512108130;
	private static int kRpcRpcStopShootingOnOtherClients = 1587198815;
	private static int kRpcRpcFireGrenadeLauncherOnClientComputers = 1809400067;
	private static int kRpcRpcTellPlayerHeWasHitWithGrenade = 1708759572;
	private static int kRpcRpcFallOffBikeFromExplosionOnOtherComputers = 2134632682;
	private static int kRpcRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer = -845080745;
	private static int kRpcRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer = 2112342857;
	private static int kRpcRpcSendPlayerToRaceStartPosition = 1524015813;
	private static int kRpcRpcSubtractHealthFromPlayer = 1737004346;
	private static int kRpcRpcTellThisActorHeKilledSomeone = -1731605881;
	private static int kRpcRpcTellClientsThisActorWasMurdered = 95707562;
	private static int kRpcRpcTellClientsThisActorDiedOfHisOwnDoing = -868613473;
	private static int kRpcRpcInformClientOfHitMismatch = -1497506853;
	private static int kRpcRpcKickPlayer = 1455737618;
	private static int kRpcRpcKnockThisPlayerOffBikeAfterHit = 73594989;
	private static int kRpcRpcChangePlayerTeam = -1756657035;
	private static int kRpcRpcSendPlayersToFlagWorld = 179875452;

	static MultiplayerActorController()
	{
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerMySteamUsername, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerMySteamUsername));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdSendServerMyLoadoutChoices, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSendServerMyLoadoutChoices));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdRespondToPingRequest, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdRespondToPingRequest));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdUpdateDamageDone, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdUpdateDamageDone));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdProvideUsernameToServer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdProvideUsernameToServer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIAmDisconnecting, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIAmDisconnecting));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerMyVote, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerMyVote));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerICrashed, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerICrashed));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIHitADeathZone, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIHitADeathZone));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIFellOffBike, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIFellOffBike));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerITurnedOnNitro, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerITurnedOnNitro));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerITurnedOffNitro, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerITurnedOffNitro));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerITurnedOnJumpJets, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerITurnedOnJumpJets));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerITurnedOffJumpJets, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerITurnedOffJumpJets));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdDeflect, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdDeflect));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdCrouch, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCrouch));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdKick, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdKick));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdMeleeWeaponAttack, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdMeleeWeaponAttack));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdCallRapidFireShotOnOtherClients, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCallRapidFireShotOnOtherClients));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdCallSingleShotOnOtherClients, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCallSingleShotOnOtherClients));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdStopShootingOnOtherClients, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdStopShootingOnOtherClients));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdFireGrenadeLauncher, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdFireGrenadeLauncher));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellPlayerHeWasHitWithGrenade, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellPlayerHeWasHitWithGrenade));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdFallOffBikeFromExplosionOnOtherComputers, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdFallOffBikeFromExplosionOnOtherComputers));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdReleaseTether, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdReleaseTether));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerILitPipebombFuse, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerILitPipebombFuse));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIDroppedPipebomb, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIDroppedPipebomb));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdPlayAttackedAnimation, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdPlayAttackedAnimation));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerToAddFakeKillToMyKillScore, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerToAddFakeKillToMyKillScore));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIHitAPlayer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIHitAPlayer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerSomeoneKilledMe, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerSomeoneKilledMe));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIDied, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIDied));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIWasHit, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIWasHit));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIBlewUp, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIBlewUp));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerToSubtractHPFromPlayer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerToSubtractHPFromPlayer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdClientRespawnAfterKnockedOffBike, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdClientRespawnAfterKnockedOffBike));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIAmNoLongerInvincible, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIAmNoLongerInvincible));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellClientIAmNextToHimOnMyComputer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellClientIAmNextToHimOnMyComputer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellClientIAmNoLongerNextToHimOnMyComputer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellClientIAmNoLongerNextToHimOnMyComputer));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIHitAResourcePickupForVerification, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIHitAResourcePickupForVerification));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIHitAWeaponPickupForVerification, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIHitAWeaponPickupForVerification));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerICheated, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerICheated));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdSendUniversalChatMessage, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSendUniversalChatMessage));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdSendTeamChatMessage, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdSendTeamChatMessage));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdStartKickPlayerVote, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdStartKickPlayerVote));
		NetworkBehaviour.RegisterCommandDelegate(typeof(MultiplayerActorController), kCmdCmdTellServerIWantToChangeTeamAtEndOfRace, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdTellServerIWantToChangeTeamAtEndOfRace));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsThisPlayersLoadoutChoices, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsThisPlayersLoadoutChoices));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsICrashed, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsICrashed));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsIIHitADeathZone, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsIIHitADeathZone));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsThisPlayerFellOffBike, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsThisPlayerFellOffBike));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsITurnedOnNitro, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsITurnedOnNitro));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsITurnedOffNitro, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsITurnedOffNitro));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsITurnedOnJumpJets, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsITurnedOnJumpJets));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsITurnedOffJumpJets, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsITurnedOffJumpJets));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcDeflectOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcDeflectOnClientComputers));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcCrouchOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcCrouchOnClientComputers));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcKickOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcKickOnClientComputers));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcMeleeWeaponAttackOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcMeleeWeaponAttackOnClientComputers));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcRapidFireShotOnOtherClients, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcRapidFireShotOnOtherClients));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcSingleShotOnOtherClients, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSingleShotOnOtherClients));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcStopShootingOnOtherClients, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcStopShootingOnOtherClients));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcFireGrenadeLauncherOnClientComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcFireGrenadeLauncherOnClientComputers));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellPlayerHeWasHitWithGrenade, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellPlayerHeWasHitWithGrenade));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcFallOffBikeFromExplosionOnOtherComputers, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcFallOffBikeFromExplosionOnOtherComputers));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcSendPlayerToRaceStartPosition, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSendPlayerToRaceStartPosition));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcSubtractHealthFromPlayer, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSubtractHealthFromPlayer));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellThisActorHeKilledSomeone, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellThisActorHeKilledSomeone));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsThisActorWasMurdered, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsThisActorWasMurdered));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcTellClientsThisActorDiedOfHisOwnDoing, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcTellClientsThisActorDiedOfHisOwnDoing));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcInformClientOfHitMismatch, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcInformClientOfHitMismatch));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcKickPlayer, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcKickPlayer));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcKnockThisPlayerOffBikeAfterHit, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcKnockThisPlayerOffBikeAfterHit));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcChangePlayerTeam, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcChangePlayerTeam));
		NetworkBehaviour.RegisterRpcDelegate(typeof(MultiplayerActorController), kRpcRpcSendPlayersToFlagWorld, new NetworkBehaviour.CmdDelegate(InvokeRpcRpcSendPlayersToFlagWorld));
	}

	public string NetworksyncSteamUsername
	{
		get
		{
			return syncSteamUsername;
		}
		set
		{
			base.SetSyncVar(value, ref syncSteamUsername, 1u);
		}
	}

	public int NetworksyncMyTeamInt
	{
		get
		{
			return syncMyTeamInt;
		}
		set
		{
			uint dirtyBit = 2u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SyncTeam_client(value);
				base.syncVarHookGuard = false;
			}
			base.SetSyncVar(value, ref syncMyTeamInt, dirtyBit);
		}
	}

	public int NetworksyncMyWeapon
	{
		get
		{
			return syncMyWeapon;
		}
		set
		{
			uint dirtyBit = 4u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SyncWeapon_client(value);
				base.syncVarHookGuard = false;
			}
			base.SetSyncVar(value, ref syncMyWeapon, dirtyBit);
		}
	}

	public bool NetworksyncFinishedRace
	{
		get
		{
			return syncFinishedRace;
		}
		set
		{
			base.SetSyncVar(value, ref syncFinishedRace, 8u);
		}
	}

	public int NetworksyncRacePosition
	{
		get
		{
			return syncRacePosition;
		}
		set
		{
			uint dirtyBit = 16u;
			if (NetworkServer.localClientActive && !base.syncVarHookGuard)
			{
				base.syncVarHookGuard = true;
				SyncRacePosition_client(value);
				base.syncVarHookGuard = false;
			}
			base.SetSyncVar(value, ref syncRacePosition, dirtyBit);
		}
	}

	public int NetworksyncRacePositionPoints
	{
		get
		{
			return syncRacePositionPoints;
		}
		set
		{
			base.SetSyncVar(value, ref syncRacePositionPoints, 32u);
		}
	}

	public int NetworksyncNumberOfSuicides
	{
		get
		{
			return syncNumberOfSuicides;
		}
		set
		{
			base.SetSyncVar(value, ref syncNumberOfSuicides, 64u);
		}
	}

	public int NetworksyncCumulativeNumberOfKills
	{
		get
		{
			return syncCumulativeNumberOfKills;
		}
		set
		{
			base.SetSyncVar(value, ref syncCumulativeNumberOfKills, 256u);
		}
	}

	public int NetworksyncCumulativePoints
	{
		get
		{
			return syncCumulativePoints;
		}
		set
		{
			base.SetSyncVar(value, ref syncCumulativePoints, 512u);
		}
	}

	public void CallCmdTellServerMyVote(bool votedYes)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerMyVote called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerMyVote(votedYes);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerMyVote);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(votedYes);
		SendCommandInternal(networkWriter, 0, "CmdTellServerMyVote");
	}

	public void CallCmdTellServerICrashed(float crashSpeed)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerICrashed called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerICrashed(crashSpeed);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerICrashed);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(crashSpeed);
		SendCommandInternal(networkWriter, 0, "CmdTellServerICrashed");
	}

	public void CallCmdTellServerIHitADeathZone()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIHitADeathZone called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIHitADeathZone();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIHitADeathZone);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIHitADeathZone");
	}

	public void CallCmdTellServerIFellOffBike()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIFellOffBike called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIFellOffBike();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIFellOffBike);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIFellOffBike");
	}

	public void CallCmdTellServerITurnedOnNitro(float currentNitro)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerITurnedOnNitro called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerITurnedOnNitro(currentNitro);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerITurnedOnNitro);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(currentNitro);
		SendCommandInternal(networkWriter, 0, "CmdTellServerITurnedOnNitro");
	}

	public void CallCmdTellServerITurnedOffNitro(float fuelRemaining)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerITurnedOffNitro called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerITurnedOffNitro(fuelRemaining);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerITurnedOffNitro);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(fuelRemaining);
		SendCommandInternal(networkWriter, 0, "CmdTellServerITurnedOffNitro");
	}

	public void CallCmdTellServerITurnedOnJumpJets(float fuelPercentageRemaining)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerITurnedOnJumpJets called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerITurnedOnJumpJets(fuelPercentageRemaining);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerITurnedOnJumpJets);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(fuelPercentageRemaining);
		SendCommandInternal(networkWriter, 0, "CmdTellServerITurnedOnJumpJets");
	}

	public void CallCmdTellServerITurnedOffJumpJets(float fuelPercentageRemaining)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerITurnedOffJumpJets called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerITurnedOffJumpJets(fuelPercentageRemaining);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerITurnedOffJumpJets);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(fuelPercentageRemaining);
		SendCommandInternal(networkWriter, 0, "CmdTellServerITurnedOffJumpJets");
	}

	public void CallCmdDeflect(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdDeflect called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdDeflect(newAttackSide);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdDeflect);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)newAttackSide);
		SendCommandInternal(networkWriter, 0, "CmdDeflect");
	}

	public void CallCmdCrouch()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdCrouch called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdCrouch();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCrouch);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdCrouch");
	}

	public void CallCmdKick(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdKick called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdKick(newAttackSide);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdKick);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)newAttackSide);
		SendCommandInternal(networkWriter, 0, "CmdKick");
	}

	public void CallCmdMeleeWeaponAttack(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdMeleeWeaponAttack called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdMeleeWeaponAttack(newAttackSide);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdMeleeWeaponAttack);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)newAttackSide);
		SendCommandInternal(networkWriter, 0, "CmdMeleeWeaponAttack");
	}

	public void CallCmdCallRapidFireShotOnOtherClients()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdCallRapidFireShotOnOtherClients called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdCallRapidFireShotOnOtherClients();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCallRapidFireShotOnOtherClients);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdCallRapidFireShotOnOtherClients");
	}

	public void CallCmdCallSingleShotOnOtherClients()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdCallSingleShotOnOtherClients called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdCallSingleShotOnOtherClients();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCallSingleShotOnOtherClients);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdCallSingleShotOnOtherClients");
	}

	public void CallCmdStopShootingOnOtherClients()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdStopShootingOnOtherClients called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdStopShootingOnOtherClients();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdStopShootingOnOtherClients);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdStopShootingOnOtherClients");
	}

	public void CallCmdFireGrenadeLauncher(Vector3 position, Vector3 velocity)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdFireGrenadeLauncher called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdFireGrenadeLauncher(position, velocity);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdFireGrenadeLauncher);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(position);
		networkWriter.Write(velocity);
		SendCommandInternal(networkWriter, 0, "CmdFireGrenadeLauncher");
	}

	public void CallCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(NetworkInstanceId playerHitNedID)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer(playerHitNedID);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(playerHitNedID);
		SendCommandInternal(networkWriter, 0, "CmdCallGrapplingHookShotOnOtherClientsThatHitAPlayer");
	}

	public void CallCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(Vector3 hitPoint)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(hitPoint);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(hitPoint);
		SendCommandInternal(networkWriter, 0, "CmdCallGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer");
	}

	public void CallCmdReleaseTether()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdReleaseTether called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdReleaseTether();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdReleaseTether);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdReleaseTether");
	}

	public void CallCmdTellServerToAddFakeKillToMyKillScore()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerToAddFakeKillToMyKillScore called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerToAddFakeKillToMyKillScore();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerToAddFakeKillToMyKillScore);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdTellServerToAddFakeKillToMyKillScore");
	}

	public void CallCmdTellServerIHitAPlayer(NetworkInstanceId networkIDOfPlayerWhoHit, NetworkInstanceId networkIDOfPlayerWhoWasHit, NetworkInstanceId networkIDOfPlayerWhosComputerThisHappenedOn, string weaponName)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIHitAPlayer called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIHitAPlayer(networkIDOfPlayerWhoHit, networkIDOfPlayerWhoWasHit, networkIDOfPlayerWhosComputerThisHappenedOn, weaponName);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIHitAPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(networkIDOfPlayerWhoHit);
		networkWriter.Write(networkIDOfPlayerWhoWasHit);
		networkWriter.Write(networkIDOfPlayerWhosComputerThisHappenedOn);
		networkWriter.Write(weaponName);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIHitAPlayer");
	}

	public void CallCmdTellServerSomeoneKilledMe(NetworkInstanceId networkInstanceIDOfLastPlayerWhoHitThisActor, string weaponName)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerSomeoneKilledMe called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerSomeoneKilledMe(networkInstanceIDOfLastPlayerWhoHitThisActor, weaponName);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerSomeoneKilledMe);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(networkInstanceIDOfLastPlayerWhoHitThisActor);
		networkWriter.Write(weaponName);
		SendCommandInternal(networkWriter, 0, "CmdTellServerSomeoneKilledMe");
	}

	public void CallCmdTellServerIDied(int deathWeaponType)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIDied called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIDied(deathWeaponType);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIDied);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)deathWeaponType);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIDied");
	}

	public void CallCmdTellServerIWasHit(NetworkInstanceId playerWhoHitMeNetID, bool didThisHitKillMe, bool wouldThisHitKnockMeOffBikeIfMatch)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIWasHit called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIWasHit(playerWhoHitMeNetID, didThisHitKillMe, wouldThisHitKnockMeOffBikeIfMatch);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIWasHit);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(playerWhoHitMeNetID);
		networkWriter.Write(didThisHitKillMe);
		networkWriter.Write(wouldThisHitKnockMeOffBikeIfMatch);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIWasHit");
	}

	public void CallCmdTellServerToSubtractHPFromPlayer(NetworkInstanceId netIDOfPlayerWhoHit, NetworkInstanceId netIDOfPlayerWhoWasHit, float hpToSubtract, int animationToOccur)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerToSubtractHPFromPlayer called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerToSubtractHPFromPlayer(netIDOfPlayerWhoHit, netIDOfPlayerWhoWasHit, hpToSubtract, animationToOccur);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerToSubtractHPFromPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(netIDOfPlayerWhoHit);
		networkWriter.Write(netIDOfPlayerWhoWasHit);
		networkWriter.Write(hpToSubtract);
		networkWriter.WritePackedUInt32((uint)animationToOccur);
		SendCommandInternal(networkWriter, 0, "CmdTellServerToSubtractHPFromPlayer");
	}

	public void CallCmdClientRespawnAfterKnockedOffBike(Vector3 newPosition, Quaternion newRotation)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdClientRespawnAfterKnockedOffBike called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdClientRespawnAfterKnockedOffBike(newPosition, newRotation);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdClientRespawnAfterKnockedOffBike);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(newPosition);
		networkWriter.Write(newRotation);
		SendCommandInternal(networkWriter, 0, "CmdClientRespawnAfterKnockedOffBike");
	}

	public void CallCmdTellServerIHitAResourcePickupForVerification(Vector3 positionOfPickup)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIHitAResourcePickupForVerification called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIHitAResourcePickupForVerification(positionOfPickup);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIHitAResourcePickupForVerification);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(positionOfPickup);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIHitAResourcePickupForVerification");
	}

	public void CallCmdTellServerIHitAWeaponPickupForVerification(Vector3 positionOfPickup, int weaponIndex)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIHitAWeaponPickupForVerification called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIHitAWeaponPickupForVerification(positionOfPickup, weaponIndex);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIHitAWeaponPickupForVerification);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(positionOfPickup);
		networkWriter.WritePackedUInt32((uint)weaponIndex);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIHitAWeaponPickupForVerification");
	}

	public void CallCmdStartKickPlayerVote(NetworkInstanceId playerToKickNetID, NetworkInstanceId playerCallingForKick)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdStartKickPlayerVote called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdStartKickPlayerVote(playerToKickNetID, playerCallingForKick);
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdStartKickPlayerVote);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(playerToKickNetID);
		networkWriter.Write(playerCallingForKick);
		SendCommandInternal(networkWriter, 0, "CmdStartKickPlayerVote");
	}

	public void CallCmdTellServerIWantToChangeTeamAtEndOfRace()
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("Command function CmdTellServerIWantToChangeTeamAtEndOfRace called on server.");
			return;
		}
		if (base.isServer)
		{
			CmdTellServerIWantToChangeTeamAtEndOfRace();
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)5);
		networkWriter.WritePackedUInt32((uint)kCmdCmdTellServerIWantToChangeTeamAtEndOfRace);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendCommandInternal(networkWriter, 0, "CmdTellServerIWantToChangeTeamAtEndOfRace");
	}

	protected static void InvokeRpcRpcTellClientsThisPlayersLoadoutChoices(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsThisPlayersLoadoutChoices called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsThisPlayersLoadoutChoices((int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), (int)reader.ReadPackedUInt32(), reader.ReadString());
		}
	}

	protected static void InvokeRpcRpcTellClientsICrashed(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsICrashed called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsICrashed(reader.ReadSingle());
		}
	}

	protected static void InvokeRpcRpcTellClientsIIHitADeathZone(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsIIHitADeathZone called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsIIHitADeathZone();
		}
	}

	protected static void InvokeRpcRpcTellClientsThisPlayerFellOffBike(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsThisPlayerFellOffBike called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsThisPlayerFellOffBike();
		}
	}

	protected static void InvokeRpcRpcTellClientsITurnedOnNitro(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsITurnedOnNitro called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsITurnedOnNitro();
		}
	}

	protected static void InvokeRpcRpcTellClientsITurnedOffNitro(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsITurnedOffNitro called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsITurnedOffNitro();
		}
	}

	protected static void InvokeRpcRpcTellClientsITurnedOnJumpJets(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsITurnedOnJumpJets called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsITurnedOnJumpJets();
		}
	}

	protected static void InvokeRpcRpcTellClientsITurnedOffJumpJets(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsITurnedOffJumpJets called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsITurnedOffJumpJets();
		}
	}

	protected static void InvokeRpcRpcDeflectOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcDeflectOnClientComputers called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcDeflectOnClientComputers((MeleeCombatScript.AttackSide)((int)reader.ReadInt32()));
		}
	}

	protected static void InvokeRpcRpcCrouchOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcCrouchOnClientComputers called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcCrouchOnClientComputers();
		}
	}

	protected static void InvokeRpcRpcKickOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcKickOnClientComputers called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcKickOnClientComputers((MeleeCombatScript.AttackSide)((int)reader.ReadInt32()));
		}
	}

	protected static void InvokeRpcRpcMeleeWeaponAttackOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcMeleeWeaponAttackOnClientComputers called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcMeleeWeaponAttackOnClientComputers((MeleeCombatScript.AttackSide)((int)reader.ReadInt32()));
		}
	}

	protected static void InvokeRpcRpcRapidFireShotOnOtherClients(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcRapidFireShotOnOtherClients called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcRapidFireShotOnOtherClients();
		}
	}

	protected static void InvokeRpcRpcSingleShotOnOtherClients(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSingleShotOnOtherClients called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcSingleShotOnOtherClients();
		}
	}

	protected static void InvokeRpcRpcStopShootingOnOtherClients(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcStopShootingOnOtherClients called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcStopShootingOnOtherClients();
		}
	}

	protected static void InvokeRpcRpcFireGrenadeLauncherOnClientComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcFireGrenadeLauncherOnClientComputers called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcFireGrenadeLauncherOnClientComputers(reader.ReadVector3(), reader.ReadVector3());
		}
	}

	protected static void InvokeRpcRpcTellPlayerHeWasHitWithGrenade(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellPlayerHeWasHitWithGrenade called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellPlayerHeWasHitWithGrenade(reader.ReadNetworkId(), reader.ReadNetworkId(), reader.ReadVector3());
		}
	}

	protected static void InvokeRpcRpcFallOffBikeFromExplosionOnOtherComputers(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcFallOffBikeFromExplosionOnOtherComputers called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcFallOffBikeFromExplosionOnOtherComputers();
		}
	}

	protected static void InvokeRpcRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer(reader.ReadNetworkId());
		}
	}

	protected static void InvokeRpcRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(reader.ReadVector3());
		}
	}

	protected static void InvokeRpcRpcSendPlayerToRaceStartPosition(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSendPlayerToRaceStartPosition called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcSendPlayerToRaceStartPosition((int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeRpcRpcSubtractHealthFromPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSubtractHealthFromPlayer called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcSubtractHealthFromPlayer(reader.ReadSingle(), (int)reader.ReadPackedUInt32(), reader.ReadNetworkId());
		}
	}

	protected static void InvokeRpcRpcTellThisActorHeKilledSomeone(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellThisActorHeKilledSomeone called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellThisActorHeKilledSomeone(reader.ReadNetworkId());
		}
	}

	protected static void InvokeRpcRpcTellClientsThisActorWasMurdered(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsThisActorWasMurdered called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsThisActorWasMurdered(reader.ReadNetworkId(), reader.ReadString());
		}
	}

	protected static void InvokeRpcRpcTellClientsThisActorDiedOfHisOwnDoing(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcTellClientsThisActorDiedOfHisOwnDoing called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcTellClientsThisActorDiedOfHisOwnDoing((int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeRpcRpcInformClientOfHitMismatch(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcInformClientOfHitMismatch called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcInformClientOfHitMismatch();
		}
	}

	protected static void InvokeRpcRpcKickPlayer(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcKickPlayer called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcKickPlayer((int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeRpcRpcKnockThisPlayerOffBikeAfterHit(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcKnockThisPlayerOffBikeAfterHit called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcKnockThisPlayerOffBikeAfterHit(reader.ReadNetworkId());
		}
	}

	protected static void InvokeRpcRpcChangePlayerTeam(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcChangePlayerTeam called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcChangePlayerTeam((int)reader.ReadPackedUInt32());
		}
	}

	protected static void InvokeRpcRpcSendPlayersToFlagWorld(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcSendPlayersToFlagWorld called on server.");
		}
		else
		{
			((MultiplayerActorController)obj).RpcSendPlayersToFlagWorld();
		}
	}

	public void CallRpcTellClientsThisPlayersLoadoutChoices(int teamChoice, int riderChoice, int bikeChoice, int startingPositionForNewPlayer, string username)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsThisPlayersLoadoutChoices called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsThisPlayersLoadoutChoices);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)teamChoice);
		networkWriter.WritePackedUInt32((uint)riderChoice);
		networkWriter.WritePackedUInt32((uint)bikeChoice);
		networkWriter.WritePackedUInt32((uint)startingPositionForNewPlayer);
		networkWriter.Write(username);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsThisPlayersLoadoutChoices");
	}

	public void CallRpcTellClientsICrashed(float crashSpeed)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsICrashed called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsICrashed);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(crashSpeed);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsICrashed");
	}

	public void CallRpcTellClientsIIHitADeathZone()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsIIHitADeathZone called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsIIHitADeathZone);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsIIHitADeathZone");
	}

	public void CallRpcTellClientsThisPlayerFellOffBike()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsThisPlayerFellOffBike called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsThisPlayerFellOffBike);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsThisPlayerFellOffBike");
	}

	public void CallRpcTellClientsITurnedOnNitro()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsITurnedOnNitro called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsITurnedOnNitro);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsITurnedOnNitro");
	}

	public void CallRpcTellClientsITurnedOffNitro()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsITurnedOffNitro called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsITurnedOffNitro);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsITurnedOffNitro");
	}

	public void CallRpcTellClientsITurnedOnJumpJets()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsITurnedOnJumpJets called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsITurnedOnJumpJets);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsITurnedOnJumpJets");
	}

	public void CallRpcTellClientsITurnedOffJumpJets()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsITurnedOffJumpJets called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsITurnedOffJumpJets);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsITurnedOffJumpJets");
	}

	public void CallRpcDeflectOnClientComputers(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcDeflectOnClientComputers called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcDeflectOnClientComputers);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)newAttackSide);
		SendRPCInternal(networkWriter, 0, "RpcDeflectOnClientComputers");
	}

	public void CallRpcCrouchOnClientComputers()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcCrouchOnClientComputers called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcCrouchOnClientComputers);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcCrouchOnClientComputers");
	}

	public void CallRpcKickOnClientComputers(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcKickOnClientComputers called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcKickOnClientComputers);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)newAttackSide);
		SendRPCInternal(networkWriter, 0, "RpcKickOnClientComputers");
	}

	public void CallRpcMeleeWeaponAttackOnClientComputers(MeleeCombatScript.AttackSide newAttackSide)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcMeleeWeaponAttackOnClientComputers called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcMeleeWeaponAttackOnClientComputers);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write((int)newAttackSide);
		SendRPCInternal(networkWriter, 0, "RpcMeleeWeaponAttackOnClientComputers");
	}

	public void CallRpcRapidFireShotOnOtherClients()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcRapidFireShotOnOtherClients called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcRapidFireShotOnOtherClients);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcRapidFireShotOnOtherClients");
	}

	public void CallRpcSingleShotOnOtherClients()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSingleShotOnOtherClients called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSingleShotOnOtherClients);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSingleShotOnOtherClients");
	}

	public void CallRpcStopShootingOnOtherClients()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcStopShootingOnOtherClients called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcStopShootingOnOtherClients);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcStopShootingOnOtherClients");
	}

	public void CallRpcFireGrenadeLauncherOnClientComputers(Vector3 position, Vector3 velocity)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcFireGrenadeLauncherOnClientComputers called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcFireGrenadeLauncherOnClientComputers);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(position);
		networkWriter.Write(velocity);
		SendRPCInternal(networkWriter, 0, "RpcFireGrenadeLauncherOnClientComputers");
	}

	public void CallRpcTellPlayerHeWasHitWithGrenade(NetworkInstanceId netIDOfPlayerWhoShotGrenade, NetworkInstanceId netIDOfPlayerWhoWasHitByExplosion, Vector3 positionOfExplosionRelativeToHitPlayer)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellPlayerHeWasHitWithGrenade called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellPlayerHeWasHitWithGrenade);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(netIDOfPlayerWhoShotGrenade);
		networkWriter.Write(netIDOfPlayerWhoWasHitByExplosion);
		networkWriter.Write(positionOfExplosionRelativeToHitPlayer);
		SendRPCInternal(networkWriter, 0, "RpcTellPlayerHeWasHitWithGrenade");
	}

	public void CallRpcFallOffBikeFromExplosionOnOtherComputers()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcFallOffBikeFromExplosionOnOtherComputers called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcFallOffBikeFromExplosionOnOtherComputers);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcFallOffBikeFromExplosionOnOtherComputers");
	}

	public void CallRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer(NetworkInstanceId playerHitNedID)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(playerHitNedID);
		SendRPCInternal(networkWriter, 0, "RpcFireGrapplingHookShotOnOtherClientsThatHitAPlayer");
	}

	public void CallRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer(Vector3 hitPoint)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(hitPoint);
		SendRPCInternal(networkWriter, 0, "RpcFireGrapplingHookShotOnOtherClientsThatDidNotHitAPlayer");
	}

	public void CallRpcSendPlayerToRaceStartPosition(int position)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSendPlayerToRaceStartPosition called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSendPlayerToRaceStartPosition);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)position);
		SendRPCInternal(networkWriter, 2, "RpcSendPlayerToRaceStartPosition");
	}

	public void CallRpcSubtractHealthFromPlayer(float hpToSubtract, int animationToOccur, NetworkInstanceId netIDOfPlayerWhoHit)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSubtractHealthFromPlayer called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSubtractHealthFromPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(hpToSubtract);
		networkWriter.WritePackedUInt32((uint)animationToOccur);
		networkWriter.Write(netIDOfPlayerWhoHit);
		SendRPCInternal(networkWriter, 0, "RpcSubtractHealthFromPlayer");
	}

	public void CallRpcTellThisActorHeKilledSomeone(NetworkInstanceId netIdOfPlayerHeKilled)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellThisActorHeKilledSomeone called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellThisActorHeKilledSomeone);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(netIdOfPlayerHeKilled);
		SendRPCInternal(networkWriter, 0, "RpcTellThisActorHeKilledSomeone");
	}

	public void CallRpcTellClientsThisActorWasMurdered(NetworkInstanceId netIDOfKiller, string killersWeaponName)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsThisActorWasMurdered called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsThisActorWasMurdered);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(netIDOfKiller);
		networkWriter.Write(killersWeaponName);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsThisActorWasMurdered");
	}

	public void CallRpcTellClientsThisActorDiedOfHisOwnDoing(int deathWeaponType)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcTellClientsThisActorDiedOfHisOwnDoing called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcTellClientsThisActorDiedOfHisOwnDoing);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)deathWeaponType);
		SendRPCInternal(networkWriter, 0, "RpcTellClientsThisActorDiedOfHisOwnDoing");
	}

	public void CallRpcInformClientOfHitMismatch()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcInformClientOfHitMismatch called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcInformClientOfHitMismatch);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcInformClientOfHitMismatch");
	}

	public void CallRpcKickPlayer(int reason)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcKickPlayer called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcKickPlayer);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)reason);
		SendRPCInternal(networkWriter, 0, "RpcKickPlayer");
	}

	public void CallRpcKnockThisPlayerOffBikeAfterHit(NetworkInstanceId playerWhoHitMeNetID)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcKnockThisPlayerOffBikeAfterHit called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcKnockThisPlayerOffBikeAfterHit);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.Write(playerWhoHitMeNetID);
		SendRPCInternal(networkWriter, 0, "RpcKnockThisPlayerOffBikeAfterHit");
	}

	public void CallRpcChangePlayerTeam(int playerTeamInt)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcChangePlayerTeam called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcChangePlayerTeam);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		networkWriter.WritePackedUInt32((uint)playerTeamInt);
		SendRPCInternal(networkWriter, 0, "RpcChangePlayerTeam");
	}

	public void CallRpcSendPlayersToFlagWorld()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcSendPlayersToFlagWorld called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcSendPlayersToFlagWorld);
		networkWriter.Write(base.GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcSendPlayersToFlagWorld");
	}
}
