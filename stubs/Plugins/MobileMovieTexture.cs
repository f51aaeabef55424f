// Stand-in for the MMT MobileMovieTexture plugin: plays a blank movie of a set length and reports its start and end; not the plugin's code.
using UnityEngine;

namespace MMT
{
	public delegate void OnMovieEvent(MobileMovieTexture sender);

	public class MobileMovieTexture : MonoBehaviour
	{
		public string Path;
		public int LoopCount = 1;	// plays this many times, then finishes; 0 plays once; negative loops forever
		public float BlankLength = 1f;	// seconds of one play of the blank movie
		public event OnMovieEvent onStarted;
		public event OnMovieEvent onFinished;
		float elapsed;
		int plays;

		public bool IsPlaying { get; private set; }

		public void Play()
		{
			IsPlaying = true;
			elapsed = 0f;
			plays = 0;
			if (onStarted != null) onStarted(this);
		}

		public void Stop()
		{
			IsPlaying = false;
		}

		void Update()
		{
			if (!IsPlaying) return;
			elapsed += Time.deltaTime;
			while (IsPlaying && elapsed >= BlankLength - 1e-4f)	// the tolerance absorbs float sums of frame steps
			{
				elapsed -= BlankLength;
				plays++;
				if (LoopCount < 0) { if (BlankLength <= 0f) break; continue; }
				if (plays < System.Math.Max(1, LoopCount)) continue;
				IsPlaying = false;
				if (onFinished != null) onFinished(this);
			}
		}
	}
}
