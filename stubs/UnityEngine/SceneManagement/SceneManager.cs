// Stand-in for the engine's SceneManager (UnityEngine.SceneManagement): scenes have no content here; loading one
// destroys what isn't kept with DontDestroyOnLoad, sets the active scene and raises sceneLoaded. A load finishes at the
// end of the frame; an asynchronous one after half a second.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		static Scene active = new Scene { name = "", buildIndex = 0 };
		static readonly List<KeyValuePair<string, AsyncOperation>> pending = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly List<string> buildScenes = new List<string>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return active; }
		/// <summary>How long an asynchronous load takes, in unscaled seconds (a load in the background is never instant).</summary>
		public const float AsyncLoadTime = 0.5f;

		public static void LoadScene(string sceneName) { Load(sceneName, 0f); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Load(sceneName, AsyncLoadTime); }

		static string NameOf(int sceneBuildIndex) { return sceneBuildIndex < buildScenes.Count ? buildScenes[sceneBuildIndex] : sceneBuildIndex.ToString(); }

		static AsyncOperation Load(string sceneName, float loadTime)
		{
			var op = new AsyncOperation { readyAt = Time.unscaledTime + loadTime };
			pending.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}

		/// <summary>Names the scene that is open when the player starts (the first scene of the build).</summary>
		public static void SetFirstScene(string sceneName) { active = new Scene { name = sceneName, buildIndex = IndexOf(sceneName) }; }

		static int IndexOf(string sceneName)
		{
			if (!buildScenes.Contains(sceneName)) buildScenes.Add(sceneName);
			return buildScenes.IndexOf(sceneName);
		}

		/// <summary>Finishes the loads asked for this frame; called by the player loop at the end of a frame.</summary>
		internal static void FinishPendingLoads()
		{
			foreach (KeyValuePair<string, AsyncOperation> load in pending.ToArray())
			{
				if (!load.Value.allowSceneActivation || Time.unscaledTime < load.Value.readyAt) continue;
				pending.Remove(load);
				foreach (GameObject go in GameObject.all.ToArray())
					if (go && go.transform.parent == null && !go.keptOnLoad) go.DestroyNow();
				active = new Scene { name = load.Key, buildIndex = IndexOf(load.Key) };
				Time.LevelLoaded();
				load.Value.activated = true;
				Action<Scene, LoadSceneMode> handler = sceneLoaded;
				if (handler != null) handler(active, LoadSceneMode.Single);
				foreach (GameObject go in GameObject.all.ToArray())
					if (go && go.activeInHierarchy)
						foreach (Component c in go.components.ToArray())
							if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled) Player.SendMessageTo(c, "OnLevelWasLoaded", active.buildIndex);
			}
		}
	}
}
