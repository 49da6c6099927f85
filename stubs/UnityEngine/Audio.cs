// Stand-in for the Unity engine's audio types (AudioClip, AudioSource, AudioListener). No sound is made:
// a source counts as playing for its clip's length (divided by the pitch) after Play.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float length = 1f;

		internal AudioClip(string name = "", float length = 1f)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool _playing;
		float _startTime;

		public float volume { get; set; } = 1f;
		public float pitch { internal get; set; } = 1f;
		public AudioClip clip { internal get; set; }

		public float time { get { return isPlaying ? (Time.time - _startTime) * pitch : 0f; } }

		public bool isPlaying
		{
			get { return _playing && clip != null && (pitch <= 0f || Time.time < _startTime + clip.length / pitch); }
		}

		public void Play()
		{
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop()
		{
			_playing = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Debug.Log("PlayClipAtPoint " + (clip == null ? "null" : clip.name) + " volume " + volume);
		}
	}

	public sealed class AudioListener : Behaviour
	{
	}
}
