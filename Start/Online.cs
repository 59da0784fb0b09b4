using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Start
{
	/// <summary>
	/// Online play's content, in its plainest working form: the network manager, a scene object of its own in the first
	/// scene, with the online player prefab; the garage's online rider class, bike and weapons; and, when the game loads
	/// a gameplay scene in online mode, the scene's online parts (the online controller with its experience and chat,
	/// the network functions, the race's start positions, the bikes' online spawn points). Run with -batchmode or
	/// -nographics, the start is the dedicated server: its first scene is an online scene whose controller says this
	/// computer is the server and has the server console, as a server build's scenes say.
	/// </summary>
	public static class Online
	{
		/// <summary>Each team's start positions, a lane apart in rows behind the start.</summary>
		const int StartPositionsPerTeam = 5;
		const int OnlineSpawnPoints = 4;

		/// <summary>Whether the start runs as the dedicated server.</summary>
		internal static bool DedicatedServer { get; private set; }

		/// <summary>The dedicated server's first scene: the first of its rotation, which leaves out the rainbow road.</summary>
		internal static RRScene FirstServerScene { get { return RRSceneExtensions.GameplayScenes.First(scene => scene != RRScene.FullSpectrumHighway); } }

		/// <summary>Whether a scene loaded now is played online: this computer runs a client or a server, or is the dedicated server.</summary>
		internal static bool Mode { get { return DedicatedServer || NetworkClient.active || NetworkServer.active; } }

		/// <summary>The engine's own arguments for a server without graphics make the start the dedicated server.</summary>
		internal static void ReadCommandLine(string[] args)
		{
			DedicatedServer = args.Contains("-batchmode") || args.Contains("-nographics");
		}

		/// <summary>A line of the start's standard input: on the dedicated server, a line typed on its console.</summary>
		internal static bool ConsoleLine(string line)
		{
			if (!DedicatedServer) return false;
			Windows.ConsoleInput.Enter(line);
			Player.RunFrames(1);
			return true;
		}

		/// <summary>The network manager of the first scene, which lives on across scenes; on the dedicated server, its first online scene.</summary>
		internal static void FirstSceneObjects()
		{
			var managerObject = new GameObject(typeof(NetworkManager_Custom).Name);
			managerObject.SetActive(false);
			NetworkManager_Custom manager = managerObject.AddComponent<NetworkManager_Custom>();
			manager.playerPrefab = PlayerPrefab.gameObject;
			FirstScene.Fill(manager, managerObject, 1);
			managerObject.SetActive(true);
			if (!DedicatedServer) return;
			SceneManager.SetFirstScene(FirstServerScene.GetName());
			Prefabs.BuildBy(() => Level.Build(FirstServerScene));
		}

		/// <summary>
		/// The online player: an actor with its network identity, its online controller, synced position and rotation and
		/// stats; its rider and bike come from the garage's online choices.
		/// </summary>
		static RRActor PlayerPrefab
		{
			get
			{
				RRActor actor = Prefabs.Of<RRActor>("playerOnlineActorPrefab", typeof(NetworkIdentity), typeof(MultiplayerActorController),
					typeof(MultiplayerActorControllerAllCostDelivery), typeof(Player_SyncPosition), typeof(Player_SyncRotation), typeof(OnlineStats));
				actor.enabled = false; // the online controller turns it on when it starts
				FirstScene.Set(actor.GetComponent<MultiplayerActorController>(), "myTransform", actor.transform); // the player's own place
				actor.riderVariantsPrefabs = new[] { Garage.FirstRider };
				actor.motorcycleVariantsPrefabs = new[] { Garage.FirstBike };
				return actor;
			}
		}

		/// <summary>The garage's online entries: one rider class (the same rider for both teams, starting with a blunt weapon), one bike, the weapons of its kinds.</summary>
		internal static void SetData(RROverseer overseer)
		{
			GeneralDataContainer data = overseer.GeneralData;
			GarageDataContainer garage = overseer.GarageData;
			var rider = Entry<OnlineRider>("riderPrefab", Garage.FirstRider);
			FirstScene.Set(rider, "helmetPrefab", Prefabs.Of(typeof(Helmet), "Online rider helmetPrefab"));
			Garage.FirstRider.onlineStartingWeapons.blunt = true;
			((List<GarageDataContainer.OnlineRiderAllTeams>)FirstScene.Get(garage, "multiplayerRiders"))
				.Add(new GarageDataContainer.OnlineRiderAllTeams { RedRider = rider, BlueRider = rider });
			((List<OnlineBike>)FirstScene.Get(garage, "multiplayerBikes")).Add(Entry<OnlineBike>("bikePrefab", Garage.FirstBike));

			// The match results' rising experience label is a number popup, a template that waits inactive.
			var risingLabel = (GameObject)FirstScene.Get(overseer.GetComponentInChildren<MultiplayerMatchResultsMenu>(true), "risingLabel");
			FirstScene.Fill(risingLabel.AddComponent<PopupNumber>(), risingLabel, 3);
			risingLabel.SetActive(false);
			var weapons = (List<OnlineWeapon>)FirstScene.Get(garage, "multiplayerWeapons");
			var allWeapons = (List<WeaponBase>)FirstScene.Get(data, "allWeapons"); // online players name weapons by their index here
			foreach (WeaponGroup group in new[] { data.bluntWeaponGroup, data.shotgunWeaponGroup, data.rifleWeaponGroup })
			{
				weapons.Add(Entry<OnlineWeapon>("weaponPrefab", group.weaponsInGroup[0]));
				if (!allWeapons.Contains(group.weaponsInGroup[0])) allWeapons.Add(group.weaponsInGroup[0]);
			}
			// The kick menu has a button, a name and a picture for each team mate.
			var kickMenu = overseer.GetComponentInChildren<KickPlayersMenu>(true);
			FirstScene.Set(kickMenu, "playerButtons", Store.Parts<GUIInteractable>(kickMenu, "playerButton", StartPositionsPerTeam - 1).ToList());
			FirstScene.Set(kickMenu, "playerNames", Store.Parts<UILabel>(kickMenu, "playerName", StartPositionsPerTeam - 1));
			FirstScene.Set(kickMenu, "playerImages", Store.Parts<UISprite>(kickMenu, "playerImage", StartPositionsPerTeam - 1));
			// The loadout menu has a slider for each kind of weapon a rider class may start with.
			var weaponSelect = overseer.GetComponentInChildren<OnlineWeaponSelectMenu>(true);
			FirstScene.Set(weaponSelect, "startingWeaponItems", typeof(OnlineMultiplayerController.OnlineStartingWeapons).GetFields().Select(kind =>
			{
				OnlineWeaponSelectItem item = FirstScene.Child(weaponSelect.gameObject, kind.Name + "WeaponItem").AddComponent<OnlineWeaponSelectItem>();
				FirstScene.Fill(item, item.gameObject, 2);
				return item;
			}).ToArray());
		}

		/// <summary>An online entry, unlocked from the first online level.</summary>
		static T Entry<T>(string prefabField, Component prefab) where T : new()
		{
			var entry = new T();
			FirstScene.Set(entry, prefabField, prefab);
			FirstScene.Set(entry, "lockCondition", ScriptableObject.CreateInstance(typeof(LockPlayerLevel), asset => { asset.name = "Online level 0"; FirstScene.Fill(asset, null, 1); }));
			FirstScene.Fill(entry, null, 1);
			return entry;
		}

		/// <summary>The online parts of a gameplay scene, beside its scene manager.</summary>
		internal static void Build(RRSceneManager sceneManager)
		{
			var controllerObject = new GameObject(typeof(OnlineMultiplayerController).Name);
			controllerObject.SetActive(false);
			OnlineMultiplayerController controller = controllerObject.AddComponent<OnlineMultiplayerController>();
			controllerObject.AddComponent<OnlineExperienceGain>();
			controllerObject.AddComponent<OnlineChat>();
			controllerObject.AddComponent<AudioListener>(); // the menus' listener in an online scene
			controller.thisComputerIsServer = controller.enableServerConsole = DedicatedServer;
			controllerObject.SetActive(true);
			// The scene's overseer placeholder wakes after the online controller: on a server, whose overseer stays in no
			// scene, it makes the scene's overseer, which asks the controller whether this computer is the server.
			FirstScene.Placeholder();
			controller.terrainLayer = 1 << BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.RoadLayer;
			controller.onlineSoundEffectsAudioSource = controllerObject.AddComponent<AudioSource>();
			controller.raceStartPositions = StartPositions(controllerObject);
			if (DedicatedServer) controllerObject.AddComponent<UpdateServerListBackend>(); // the server reports its players to the studio's list
			sceneManager.onlineController = controller;
			sceneManager.bikeOnlineSpawnPoints = Enumerable.Range(1, OnlineSpawnPoints).Select(i =>
			{
				GameObject point = FirstScene.Child(sceneManager.gameObject, "bikeOnlineSpawnPoint" + i);
				point.transform.position = new Vector3(0f, 0f, Level.MarkerSpacing * (2 * i + 1));
				return point;
			}).ToArray();

			var functionsObject = new GameObject(typeof(MultiplayerNetworkFunctions).Name);
			functionsObject.SetActive(false);
			FirstScene.AddRequired(functionsObject, typeof(MultiplayerNetworkFunctions), true);
			functionsObject.SetActive(true);
		}

		/// <summary>An online scene holds its main road's nodes as the editor generated them (offline, a mission generates them as it starts).</summary>
		internal static void BakeRoad(RRSceneManager sceneManager)
		{
			sceneManager.mainRoad.GenerateRoadNodes(sceneManager);
		}

		/// <summary>The race's start: each team's positions in two lanes, rows behind the start line, which lies ahead.</summary>
		static OnlineRaceStartPositions StartPositions(GameObject parent)
		{
			OnlineRaceStartPositions positions = FirstScene.Child(parent, "raceStartPositions").AddComponent<OnlineRaceStartPositions>();
			Func<string, float, Transform[]> team = (name, x) => Enumerable.Range(0, StartPositionsPerTeam).Select(i =>
			{
				GameObject slot = FirstScene.Child(positions.gameObject, name + (i + 1));
				slot.transform.position = new Vector3(x + (i % 2) * Level.LaneSpacing, 0f, Level.MarkerSpacing * 4 - 10f * (i / 2));
				return slot.transform;
			}).ToArray();
			positions.redTeamStartPositions = team("redTeamStartPosition", -Level.LaneSpacing * 2f);
			positions.blueTeamStartPositions = team("blueTeamStartPosition", 0f);
			positions.raceStartPosition = FirstScene.Child(positions.gameObject, "raceStartPosition").transform;
			positions.raceStartPosition.position = new Vector3(0f, 0f, Level.MarkerSpacing * 4 + 20f);
			return positions;
		}
	}
}
