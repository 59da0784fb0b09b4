using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	/// <summary>
	/// A gameplay scene's content, built when the game loads one, since scene files aren't part of the project: the
	/// scene manager with a straight road (its markers, lanes and a road surface on the road layer), the scene's camera,
	/// and in each mission group that the game modes' level data name for the scene, one mission of each kind (in the
	/// quick-race group, a race). Each object is filled by the rules prefabs are built by, with blank art.
	/// </summary>
	public static class Level
	{
		/// <summary>The road: markers this far apart, this many of them.</summary>
		internal const float MarkerSpacing = 100f;
		const int Markers = 21;
		const float RoadWidth = 20f;
		internal const float LaneSpacing = 5f;

		/// <summary>The kinds of mission the game has, one of each in a mission group.</summary>
		public static readonly Type[] MissionKinds =
		{
			typeof(RaceMission), typeof(TimeTrialMission), typeof(SurvivalMission), typeof(EscortToEscapeZoneMission),
			typeof(EscortWithTimerMission), typeof(KillEnemiesBeforeTimeMission), typeof(KillEnemiesBeforeTheyEscapeMission),
			typeof(KillEnemiesBeforeTimeWithFriendliesMission), typeof(KillEnemiesWithEnvironmentBeforeTimeMission),
			typeof(AttractPoliceMission), typeof(SurvivalMission_escapeWithAssassin), typeof(TimeTrialMission_escapeWithAssassin),
			typeof(EndingCutsceneMission),
		};

		internal static void Register()
		{
			SceneManager.sceneLoaded += (scene, mode) => BuildFirst(scene.name);
		}

		/// <summary>Builds the level of a gameplay scene of that name.</summary>
		internal static void BuildFirst(string sceneName)
		{
			RRScene loaded = RRSceneExtensions.GameplayScenes.FirstOrDefault(s => s.GetName() == sceneName);
			if (loaded != RRScene.Unknown) Prefabs.BuildBy(() => Build(loaded));
		}

		internal static void Build(RRScene scene)
		{
			if (!Online.Mode) FirstScene.Placeholder(); // every scene holds the overseer's placeholder (online: Online.Build)
			var sceneManagerObject = new GameObject("RRSceneManager");
			sceneManagerObject.SetActive(false);
			RRSceneManager sceneManager = sceneManagerObject.AddComponent<RRSceneManager>();
			if (Online.Mode) Online.Build(sceneManager);
			sceneManager.mainRoadMeshObject = Road(sceneManagerObject.transform);
			sceneManager.mainRoad = new RoadData
			{
				roadName = "Main road",
				guid = "main-road",
				markersParent = sceneManager.mainRoadMeshObject.transform.Find("Markers"),
				baseRoadWidth = RoadWidth,
				leftLaneOffsets = new[] { LaneSpacing * 1.5f, LaneSpacing / 2f },
				rightLaneOffsets = new[] { LaneSpacing / 2f, LaneSpacing * 1.5f },
			};
			FirstScene.Fill(sceneManager, sceneManagerObject, 0);
			var groups = FirstScene.Get(sceneManager, "missionGroups");
			int id = ((int)scene) * 100;
			var all = new List<RRMission>();
			foreach (RRMission.Group group in LevelGroups(scene))
			{
				var missions = (List<RRMission>)FirstScene.Get(FirstScene.Get(groups, "group" + group), "missions");
				foreach (Type kind in group == RRMission.Group.QuickRace ? QuickRace.Kinds : MissionKinds) missions.Add(Mission(kind, group, ++id));
				all.AddRange(missions);
			}
			Prefabs.Furnish(sceneManager);
			Riding.Build(sceneManagerObject.transform);
			sceneManagerObject.SetActive(true);
			if (Online.Mode) Online.BakeRoad(sceneManager); // the road's surface is active, so its nodes snap to it
			Player.SendMessageTo(sceneManager, "OnValidate"); // as the editor validates the scene: its roads, then each mission's
			foreach (RRMission mission in all) Player.SendMessageTo(mission, "OnValidate"); // placement and finish line
			Traffic.Build(sceneManager);

			RRCameraManager.RegisterCamera(Prefabs.SceneObject<RRCamera>("SceneCamera")); // as the scene's camera registers itself in the editor
			if (Online.Mode) sceneManager.onlineController.cameraPrefabFromScene = RRCameraManager.CurrentCamera; // online players' cameras are made from it
			Pickups.Place();
		}

		/// <summary>The mission groups that the game modes' level sequences and quick races name for the scene.</summary>
		static IEnumerable<RRMission.Group> LevelGroups(RRScene scene)
		{
			var data = BradaNo.Tools.Manager<RROverseer>.Instance.GameModeData;
			var quickRaces = BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.QuickRaceMissions;
			return data.CampaignNormalData.levelSequence.Concat(data.CampaignHalloweenData.levelSequence).Where(level => level.Scene == scene)
				.Select(level => level.MissionGroup).Concat(quickRaces.Where(race => race.Scene == scene).Select(race => RRMission.Group.QuickRace)).Distinct();
		}

		/// <summary>A straight road along the z axis: its surface on the road layer, and its markers.</summary>
		static GameObject Road(Transform parent)
		{
			GameObject road = FirstScene.Child(parent.gameObject, "Road");
			road.layer = BradaNo.Tools.Manager<RROverseer>.Instance.GeneralData.RoadLayer;
			float length = MarkerSpacing * (Markers - 1);
			var surface = road.AddComponent<BoxCollider>();
			surface.center = new Vector3(0f, -0.5f, length / 2f);
			surface.size = new Vector3(RoadWidth * 2f, 1f, length + 2f * MarkerSpacing);
			GameObject markers = FirstScene.Child(road, "Markers");
			for (int i = 0; i < Markers; i++)
			{
				FirstScene.Child(markers, string.Format("Marker{0:0000}", i + 1)).transform.localPosition = new Vector3(0f, 0f, i * MarkerSpacing);
			}
			return road;
		}

		/// <summary>A mission of the given kind, from near the start of the road to near its end.</summary>
		static RRMission Mission(Type kind, RRMission.Group group, int id)
		{
			var missionObject = new GameObject(kind.Name + " " + group);
			missionObject.SetActive(false);
			var mission = (RRMission)missionObject.AddComponent(kind);
			FirstScene.AddRequired(missionObject, kind);
			FirstScene.Set(mission, "missionName", FirstScene.PlainText(kind.Name));
			FirstScene.Set(mission, "missionID", id);
			FirstScene.Set(mission, "storyDialogueSet", Story.DialogueSet); // a campaign's missions are the story's
			mission.startPoint = new RoadPlacement { roadGUID = "main-road", nodeIndex = 4, laneIndex = 1 };
			mission.endPoint = new RoadPlacement { roadGUID = "main-road", nodeIndex = 300, laneIndex = 1 };
			FirstScene.Fill(mission, missionObject, 0);
			Missions.Give(mission);
			Prefabs.Furnish(mission);
			return mission; // left inactive: the game activates the mission it plays
		}
	}
}
