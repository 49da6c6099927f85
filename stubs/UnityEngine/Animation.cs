// Stand-in for the Unity engine's animation types (Animation, AnimationState, WrapMode) and the legacy
// ParticleEmitter. Nothing moves: a clip has a length, and Animation.isPlaying holds while a clip runs
// (Once: until its length has passed at its speed; PingPong, ClampForever: until stopped). Clips carry no
// curves: while one plays, the bones under the object are held at the pose they had when it first played,
// written once a frame before LateUpdate as Unity's animation update does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationState
	{
		internal readonly string name;
		internal bool _playing;
		float _time;
		float _clock;
		float _speed = 1f;

		internal AnimationState(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		internal AnimationState Copy()
		{
			return (AnimationState)MemberwiseClone();
		}

		public float length { get; }
		public WrapMode wrapMode { internal get; set; }

		public float speed
		{
			set
			{
				_time = time;
				_clock = Time.time;
				_speed = value;
			}
		}

		public float time
		{
			internal get { return _playing ? _time + (Time.time - _clock) * _speed : _time; }
			set
			{
				_time = value;
				_clock = Time.time;
			}
		}

		/// <summary>Once (and the default mode) ends when the time passes the clip's end; the others run until stopped.</summary>
		internal bool isPlaying
		{
			get
			{
				if (!_playing || wrapMode > WrapMode.Once)
					return _playing;
				float t = time;
				return _speed >= 0f ? t < length : t > 0f;
			}
		}

		/// <summary>Starts the clip; one that is still running keeps its time, as in Unity.</summary>
		internal void Start()
		{
			if (!isPlaying)
				time = _speed >= 0f ? 0f : length;
			_playing = true;
		}

		internal void Stop()
		{
			_playing = false;
			_time = 0f;
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> _states = new List<AnimationState>();
		Dictionary<Transform, Quaternion> _pose;

		/// <summary>A copy made by Instantiate gets its own states and takes its own pose.</summary>
		internal override void OnEngineAdded()
		{
			_states = _states.ConvertAll(s => s.Copy());
			_pose = null;
		}

		/// <summary>Called by the host once a frame before LateUpdate: playing animations write their bones.</summary>
		internal static void SampleAll()
		{
			foreach (Animation a in AllLive<Animation>())
				if (a.enabled && a._pose != null && a.isPlaying)
					foreach (var bone in a._pose)
						if (bone.Key)
							bone.Key._localRotation = bone.Value;
		}

		/// <summary>For the host's scene builders; the first clip added is the default one.</summary>
		internal void AddClip(string name, float length)
		{
			_states.RemoveAll(s => s.name == name);
			_states.Add(new AnimationState(name, length));
		}

		public AnimationState this[string name]
		{
			get { return _states.Find(s => s.name == name); }
		}

		public bool isPlaying
		{
			get { return _states.Exists(s => s.isPlaying); }
		}

		public bool Play()
		{
			return _states.Count > 0 && Play(_states[0]);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null)
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
			else
				Play(state);
		}

		bool Play(AnimationState state)
		{
			if (_pose == null)
			{
				_pose = new Dictionary<Transform, Quaternion>();
				foreach (GameObject bone in gameObject.Descendants())
					if (bone != gameObject)
						_pose[bone.transform] = bone.transform._localRotation;
			}
			foreach (AnimationState other in _states)
				if (other != state)
					other.Stop();
			state.Start();
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in _states)
				s.Stop();
		}

		public IEnumerator GetEnumerator()
		{
			return _states.GetEnumerator();
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit { internal get; set; } = true;
	}
}
