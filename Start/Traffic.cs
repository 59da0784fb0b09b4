
namespace Start
{
	/// <summary>
	/// A level's traffic in its plainest working form: the traffic manager with a pool of traffic cars, and a traffic
	/// density for each mission of the level, so that cars come in both directions (the mission's lane directions)
	/// while it is played. Online, the scene also holds the online traffic manager, which the server's console sets.
	/// </summary>
	static class Traffic
	{
		const int CarsInPool = 8;
		const RRTrafficManager.TrafficDensity Density = RRTrafficManager.TrafficDensity.Medium;

		internal static void Build(RRSceneManager sceneManager)
		{
			RRTrafficManager traffic = Prefabs.SceneObject<RRTrafficManager>("RRTrafficManager");
			FirstScene.Set(traffic, "vehiclesPool", new[] { Cars.Traffic.gameObject });
			FirstScene.Set(traffic, "vehiclesPoolCount", new[] { CarsInPool });
			for (RRMission.Group group = RRMission.Group.A; group < RRMission.Group.NULL; group++)
				foreach (RRMission mission in sceneManager.MissionGroups[group].Missions) FirstScene.Set(mission, "trafficDensity", Density);
			if (Online.Mode) Prefabs.SceneObject<OnlineRRTrafficManager>("OnlineRRTrafficManager");
		}
	}
}
