// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System;

namespace UnityEngine
{
	// A blank clip: 1 s at 44100 Hz unless the host sets other values.
	public sealed class AudioClip : Object
	{
		public float length { get; set; } = 1f;
		public int frequency { get; set; } = 44100;
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Time.time; } }
	}

	public sealed class AudioListener : Behaviour { }

	// Playback is computed lazily from Time.time: a start time (play or scheduled) and an optional scheduled end.
	// Pitch does not change the playback rate here; disabling the component does not stop it.
	public sealed class AudioSource : Behaviour
	{
		enum State { Stopped, Playing, Paused }
		State state;
		double startAt, endAt = double.PositiveInfinity;
		double basePos;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public bool loop { get; set; }

		static double Now { get { return Time.time; } }

		double Position()
		{
			if (state != State.Playing) return basePos;
			double p = basePos + (Now - startAt);
			return p < 0 ? 0 : p;
		}

		public bool isPlaying
		{
			get
			{
				if (state != State.Playing || clip == null) return false;
				if (Now >= endAt) return false;
				return loop || Position() < clip.length;
			}
		}

		public float time
		{
			get
			{
				if (clip == null || clip.length <= 0f) return 0f;
				double p = Position();
				if (loop) return (float)(p % clip.length);
				return isPlaying || state == State.Paused ? (float)Math.Min(p, clip.length) : 0f;
			}
		}

		public int timeSamples { get { return clip == null ? 0 : (int)(time * clip.frequency); } }

		// As in Unity 4, Play() after Pause() resumes from the paused position.
		public void Play()
		{
			if (state == State.Paused) { state = State.Playing; startAt = Now; endAt = double.PositiveInfinity; return; }
			PlayScheduled(Now);
		}
		public void PlayScheduled(double dspStart)
		{
			state = State.Playing;
			basePos = 0;
			startAt = dspStart;
			endAt = double.PositiveInfinity;
		}
		public void SetScheduledEndTime(double dspEnd) { endAt = dspEnd; }
		public void Stop() { state = State.Stopped; basePos = 0; endAt = double.PositiveInfinity; }
		public void Pause()
		{
			if (!isPlaying) return;
			basePos = Position();
			state = State.Paused;
		}
	}
}
