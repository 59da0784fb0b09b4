using System;
using System.Collections.Generic;

namespace Start
{
	/// <summary>
	/// The quick-race list in its plainest working form: the race of each gameplay scene's quick-race group, in the
	/// scenes' order, unlocked. A level holds its quick-race group's missions when this list names its scene.
	/// </summary>
	static class QuickRace
	{
		/// <summary>The kinds of mission a level's quick-race group holds.</summary>
		internal static readonly Type[] Kinds = { typeof(RaceMission) };

		internal static void SetData(GeneralDataContainer data)
		{
			var races = (List<MissionReference>)FirstScene.Get(data, "quickRaceMissions");
			foreach (RRScene scene in RRSceneExtensions.GameplayScenes)
			{
				races.Add(new MissionReference(scene, RaceID(scene), FirstScene.PlainText(scene.GetName()), FirstScene.PlainText("Race: " + scene.GetName())));
			}
		}

		/// <summary>The race's ID in its level, which numbers the quick-race group's missions after group A's.</summary>
		static int RaceID(RRScene scene)
		{
			return (int)scene * 100 + Level.MissionKinds.Length + 1;
		}
	}
}
