// Stand-in for Unity's UnityEngine.AudioSource and UnityEngine.AudioClip (engine not available here).
// No sound is played: the source keeps its settings and whether it is playing.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		// Playing from Play until Stop (a clip has no length here, so it never ends by itself).
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }

		// A one-shot sound does not change what the source is playing.
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}
}
