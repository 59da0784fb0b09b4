// Stand-in for the engine's VideoPlayer (UnityEngine.Video): plays nothing, remembers that it was started.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}
}
