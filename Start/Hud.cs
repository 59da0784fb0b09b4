using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The HUD's art in its plainest working form: a blank picture for each place in a race (on the HUD, and over the AI
	/// racers' heads) and for each number of enemies left to take down.
	/// </summary>
	static class Hud
	{
		const int Places = 10;

		internal static void SetData(GeneralDataContainer general)
		{
			FirstScene.Set(general, "racePositionTextures", Art<Texture2D>("racePositionTexture", Places));
			RRHUD hud = general.ActorUnchangingElementsPrefab.HUDcanvasPrefab.GetComponent<RRHUD>();
			hud.racePlaceImages = Art<Sprite>("racePlaceImage", Places);
			hud.enemiesRemainingImages = Art<Sprite>("enemiesRemainingImage", Places);
		}

		static T[] Art<T>(string name, int count) where T : Object
		{
			return Enumerable.Range(0, count).Select(i => (T)Prefabs.BlankArt(typeof(T), name + " " + i)).ToArray();
		}
	}
}
