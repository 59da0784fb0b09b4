using BradaNo.Tools;
using UnityEngine;

/// <summary>
/// Add to a game object in a scene that should play a specific sound.
/// This should replace the <see cref="MusicPlayer"/>.
/// Usage: Add the <see cref="SceneSpecificMusicPlayer"/> to a game object in a scene, and assign it an audio source component. 
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SceneSpecificMusicPlayer : RRSceneManagerBase<SceneSpecificMusicPlayer>
{
	[HideInInspector, SerializeField]
	private AudioSource audioSource;
	public AudioSource AudioSource
	{
		get
		{
			if (audioSource == null)
			{
				bool wasAdded;
				audioSource = this.GetOrAddComponent<AudioSource>(out wasAdded);

				if (wasAdded)
				{
					PDLogger.LogErrorFormat(this, $"{typeof(SceneSpecificMusicPlayer)} is missing an {typeof(AudioSource)}. One is being added, and you should assign an appropriate audio clip.");
					RRUtility.ErrorPause();
				}
			}
			return audioSource;
		}
	}

	private void OnValidate()
	{
		if (AudioSource != null)
		{
			AudioSource.playOnAwake = false;
		}
	}

	private void Reset()
	{
		OnValidate();
	}

	protected override bool AttemptToRRInitializeForTheScene()
	{
		if (!base.AttemptToRRInitializeForTheScene())
		{
			return false;
		}

		AudioSource.Play();
		
		return true;
	}
}
