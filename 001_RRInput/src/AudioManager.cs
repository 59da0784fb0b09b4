using System.Collections;
using UnityEngine;

/// <summary>
/// The game's music and sound volumes. The music volume goes to the scene's music; the sound effect and voice-over
/// volumes are kept for the sources that play them. Lowers the current song's pitch when the last player dies.
/// </summary>
public class AudioManager : RRSessionManagerBase<AudioManager>
{
	[SerializeField]
	[Tooltip("The pitch the current song slides down to")]
	private float loweredSongPitch = 0.5f;
	[SerializeField]
	[Tooltip("How long the song takes to slide down to the lowered pitch, in seconds")]
	private float songPitchLoweringTime = 3f;

	public float MusicVolume { get; private set; }
	public float SoundFxVolume { get; private set; }
	public float VoiceOverVolume { get; private set; }

	private static AudioSource CurrentSong
	{
		get { return SceneSpecificMusicPlayer.Instance == null ? null : SceneSpecificMusicPlayer.Instance.AudioSource; }
	}

	public void SetMusicVolume(float volume)
	{
		MusicVolume = volume;
		if (CurrentSong != null)
		{
			CurrentSong.volume = volume;
		}
	}

	public void SetSoundFxVolume(float volume)
	{
		SoundFxVolume = volume;
	}

	public void SetVoiceOverVolume(float volume)
	{
		VoiceOverVolume = volume;
	}

	public void GraduallyLowerCurrentSongPitch()
	{
		if (CurrentSong != null)
		{
			StartCoroutine(LowerSongPitch(CurrentSong));
		}
	}

	private IEnumerator LowerSongPitch(AudioSource song)
	{
		float startPitch = song.pitch;
		for (float t = 0f; t < songPitchLoweringTime && song != null; t += Time.unscaledDeltaTime)
		{
			song.pitch = Mathf.Lerp(startPitch, loweredSongPitch, t / songPitchLoweringTime);
			yield return null;
		}
		if (song != null)
		{
			song.pitch = loweredSongPitch;
		}
	}

	protected override bool AttemptToRRInitializeForTheScene()
	{
		SetMusicVolume(MusicVolume);
		return base.AttemptToRRInitializeForTheScene();
	}
}
