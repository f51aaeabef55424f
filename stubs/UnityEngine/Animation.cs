// Stand-in for the Unity engine (UnityEngine): plain behaviour for the game's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
	// Legacy Animation: clips are art, so a play just lasts clipLength,
	// computed lazily from Time.time. Clip events are the host's (tests call the event method themselves).
	public sealed class Animation : Behaviour
	{
		public float clipLength = 1f;
		public int clipCount = 1;
		public List<string> played = new List<string>();
		string current;
		float startedAt;
		bool playing;

		public bool isPlaying { get { return playing && Time.time - startedAt < clipLength; } }
		public bool IsPlaying(string name) { return isPlaying && current == name; }
		public string playingClip { get { return isPlaying ? current : null; } }

		public bool Play() { return Play(""); }
		public bool Play(string animation)
		{
			current = animation;
			startedAt = Time.time;
			playing = true;
			played.Add(animation);
			return true;
		}
		public void Stop() { playing = false; }
		public int GetClipCount() { return clipCount; }
	}

	public sealed class Animator : Behaviour
	{
		public List<string> triggers = new List<string>();
		public void SetTrigger(string name) { triggers.Add(name); }
	}
}
