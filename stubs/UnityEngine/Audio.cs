// Stands in for Unity's engine: AudioClip and AudioSource (state holders; nothing is heard).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		/// <summary>Always false: the stand-in plays nothing.</summary>
		public bool isPlaying => false;

		public void Play() { }
		public void PlayDelayed(float delay) { }
		public void Stop() { }
	}
}
