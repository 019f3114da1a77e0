// Stand-in for Unity's audio API (AudioClip, AudioSource, AudioListener): keeps what scripts set, plays nothing.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public AudioClip clip;
		/// <summary>The last clip started (by Play or PlayOneShot), so a host can see what sounded.</summary>
		public AudioClip lastPlayed;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = clip != null; lastPlayed = clip; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { lastPlayed = oneShot; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
