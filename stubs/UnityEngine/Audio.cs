// Stand-in for the engine's audio (UnityEngine): AudioSource, AudioClip and AudioListener. Nothing is heard; a source
// keeps its settings and a play clock: it plays from Play until Stop (or until its clip's length, when that is known
// and it doesn't loop), and its time runs with the unscaled clock meanwhile.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
		/// <summary>A clip of the given length in samples (its samples are silence here).</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip(name, (float)lengthSamples / frequency); }
		/// <summary>Seconds; 0 when unknown (clips here have no data).</summary>
		public float length { get; private set; }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float startedAt, offset;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

		float elapsed { get { return offset + (playing && !paused ? Time.unscaledTime - startedAt : 0f); } }
		float clipLength { get { return clip == null ? 0f : clip.length; } }
		bool ended { get { return playing && !loop && clipLength > 0f && elapsed >= clipLength; } }

		public bool isPlaying { get { return playing && !paused && !ended; } }
		/// <summary>Playback position in seconds; 0 when stopped or at the end.</summary>
		public float time
		{
			get
			{
				if (!playing || ended) return 0f;
				return clipLength > 0f ? elapsed % clipLength : elapsed;
			}
			set { offset = value; startedAt = Time.unscaledTime; }
		}

		public void Play() { playing = true; paused = false; offset = 0f; startedAt = Time.unscaledTime; }
		public void Stop() { playing = false; paused = false; offset = 0f; }
		public void Pause() { if (!isPlaying) return; offset = elapsed; paused = true; }
		public void UnPause() { if (!paused) return; paused = false; startedAt = Time.unscaledTime; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
