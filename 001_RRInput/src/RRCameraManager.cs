using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// The scene's cameras: the entries the scene lists and the cameras that register themselves, and the current one.
/// </summary>
public class RRCameraManager : Manager<RRCameraManager>
{
	[Serializable]
	public class SceneCameraEntry
	{
		public RRCamera camera;
	}

	[SerializeField]
	[Tooltip("The cameras of this scene")]
	private List<SceneCameraEntry> sceneCameraEntries = new List<SceneCameraEntry>();

	private RRCamera currentCamera;

	public static IList<SceneCameraEntry> SceneCameraEntries
	{
		get { return Instance == null ? (IList<SceneCameraEntry>)new SceneCameraEntry[0] : new ReadOnlyCollection<SceneCameraEntry>(Instance.sceneCameraEntries); }
	}

	/// <summary>The scene's camera in use: the last one registered, else the first entry of the scene.</summary>
	public static RRCamera CurrentCamera
	{
		get
		{
			if (Instance == null)
			{
				return null;
			}
			if (Instance.currentCamera == null && Instance.sceneCameraEntries.Count > 0)
			{
				Instance.currentCamera = Instance.sceneCameraEntries[0].camera;
			}
			return Instance.currentCamera;
		}
	}

	public static void RegisterCamera(RRCamera camera)
	{
		if (Instance.sceneCameraEntries.Find(e => e.camera == camera) == null)
		{
			Instance.sceneCameraEntries.Add(new SceneCameraEntry { camera = camera });
		}
		Instance.currentCamera = camera;
	}

	public static void UnregisterCamera(RRCamera camera)
	{
		Instance.sceneCameraEntries.RemoveAll(e => e.camera == camera);
		if (Instance.currentCamera == camera)
		{
			Instance.currentCamera = null;
		}
	}
}
