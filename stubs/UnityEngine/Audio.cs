// Stand-in for Unity's AudioClip, AudioSource and AudioListener (UnityEngine), written for this project: silent, state only.
namespace UnityEngine
{
	// Blank art: a clip is a name.
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake = true;
		bool playing;

		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
