// Stand-in for the engine's AudioMixerGroup (UnityEngine.Audio): an asset an audio source is routed to.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
