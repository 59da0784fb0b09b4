using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene helpers: a scene's name in the build ("RidgeRampage" is "Ridge Rampage"), the current scene, menus and the
/// gameplay scenes.
/// </summary>
public static class RRSceneExtensions
{
	public static readonly ReadOnlyCollection<RRScene> GameplayScenes = new ReadOnlyCollection<RRScene>(new[]
	{
		RRScene.FullSpectrumHighway, RRScene.ImminentDeath, RRScene.DevilsCave, RRScene.DevilsBridge, RRScene.RagingPlateaus,
		RRScene.RidgeRampage, RRScene.Thundersnow, RRScene.AmericasRuins
	});

	public static string GetName(this RRScene scene)
	{
		return Regex.Replace(scene.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
	}

	public static string GetCurrentName()
	{
		return SceneManager.GetActiveScene().name;
	}

	public static RRScene GetCurrent()
	{
		string name = GetCurrentName();
		return Enum.GetValues(typeof(RRScene)).Cast<RRScene>().FirstOrDefault(s => s != RRScene.Unknown && s.GetName() == name);
	}

	public static bool IsCurrent(this RRScene scene)
	{
		return GetCurrent() == scene;
	}

	public static bool IsMenu(this RRScene scene)
	{
		return scene == RRScene.OpeningSplash || scene == RRScene.MainMenu || scene == RRScene.Garage || scene == RRScene.Empty;
	}
}
