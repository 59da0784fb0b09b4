using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// The HUD's art in its plainest working form: a blank picture for each place in a race (on the HUD, and over the AI
	/// racers' heads) and for each number of enemies left to take down, blank art in its other pictures; a label for each
	/// finisher of an online race.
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
			hud.finishedRacers = Labels(hud, "finishedRacer");
			hud.finishedRacersNumbers = Labels(hud, "finishedRacersNumber");
			foreach (UnityEngine.UI.Image image in hud.GetComponentsInChildren<UnityEngine.UI.Image>(true))
				if (image.sprite == null) image.sprite = (Sprite)Prefabs.BlankArt(typeof(Sprite), image.name); // each picture shows blank art
		}

		/// <summary>An online race's list of finishers: a name and a number for each place.</summary>
		static UnityEngine.UI.Text[] Labels(RRHUD hud, string name)
		{
			return Enumerable.Range(1, Places).Select(place => FirstScene.Child(hud.gameObject, name + place).AddComponent<UnityEngine.UI.Text>()).ToArray();
		}

		static T[] Art<T>(string name, int count) where T : Object
		{
			return Enumerable.Range(0, count).Select(i => (T)Prefabs.BlankArt(typeof(T), name + " " + i)).ToArray();
		}
	}
}
