// Stand-in for Unity's Animation, AnimationState, AnimationClip and WrapMode (UnityEngine), written for this project: clip states by name, state only.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	// Blank art: a clip is a name and has no length.
	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		internal Animation owner;
		public string name;
		public int layer;
		public float speed = 1f;
		public float weight;
		public WrapMode wrapMode = WrapMode.Default;
		public float time;
		public bool enabled;

		public float length { get { return 0f; } }

		// A looping state plays until stopped; any other plays until its time runs out of the clip,
		// which for a clip of no length is at once.
		internal bool playing
		{
			get
			{
				if (!enabled)
					return false;
				WrapMode mode = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever)
					return true;
				return speed < 0f ? time > 0f : time < length;
			}
		}
	}

	// The scene names the clips in clipNames; the first is the default clip. A name not listed
	// gets a state when first asked for.
	public class Animation : Behaviour, IEnumerable
	{
		public string[] clipNames = new string[0];
		public WrapMode wrapMode = WrapMode.Default;
		AnimationClip defaultClip;
		List<AnimationState> states;

		// The default clip, played by Play().
		public AnimationClip clip
		{
			get
			{
				if (defaultClip == null && clipNames.Length > 0) {
					defaultClip = new AnimationClip();
					defaultClip.name = clipNames[0];
				}
				return defaultClip;
			}
			set { defaultClip = value; }
		}

		List<AnimationState> States()
		{
			// A copy made by Instantiate gets states of its own.
			if (states == null || (states.Count > 0 && states[0].owner != this)) {
				states = new List<AnimationState>();
				foreach (string name in clipNames)
					Add(name);
			}
			return states;
		}

		AnimationState Add(string name)
		{
			AnimationState state = new AnimationState();
			state.owner = this;
			state.name = name;
			states.Add(state);
			return state;
		}

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState state in States())
					if (state.name == name)
						return state;
				return Add(name);
			}
		}

		public int GetClipCount()
		{
			return States().Count;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States()).GetEnumerator();
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState state in States())
					if (state.playing)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name)
		{
			foreach (AnimationState state in States())
				if (state.name == name)
					return state.playing;
			return false;
		}

		public bool Play()
		{
			if (clip == null)
				return false;
			return Play(clip.name);
		}

		// Plays the clip and stops the others on its layer; a clip already playing is not rewound.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			StopLayer(state);
			if (!state.playing)
				state.time = 0f;
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		// No time passes for the fade: the clip plays at full weight and the others on its layer stop.
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		// Plays once the others on its layer have ended.
		public AnimationState CrossFadeQueued(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			foreach (AnimationState other in States())
				if (other != state && other.layer == state.layer && other.playing)
					return state;
			Play(animation);
			return state;
		}

		// Sets the clip's weight without touching the other clips.
		public void Blend(string animation, float targetWeight)
		{
			AnimationState state = this[animation];
			if (!state.enabled)
				state.time = 0f;
			state.enabled = true;
			state.weight = targetWeight;
		}

		public void Stop()
		{
			foreach (AnimationState state in States())
				Stop(state);
		}

		void Stop(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		void StopLayer(AnimationState keep)
		{
			foreach (AnimationState state in States())
				if (state != keep && state.layer == keep.layer)
					Stop(state);
		}
	}
}
