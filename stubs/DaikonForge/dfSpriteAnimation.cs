// Stand-in for the Daikon Forge GUI library: a sprite animation that steps Frames over Length seconds, then raises AnimationCompleted.
using System;
using System.Collections.Generic;
using UnityEngine;

public class dfSpriteAnimation : MonoBehaviour
{
	public enum PlayDirection { Forward, Reverse }

	float elapsed;
	public PlayDirection Direction { get; set; }
	public float Length { get; set; } = 0.5f;
	// Optional sprite names, shown on Target (null = the dfSprite on this GameObject) as the animation runs.
	public List<string> Frames { get; set; } = new List<string>();
	public dfSprite Target { get; set; }
	public bool IsPlaying { get; private set; }
	public event Action AnimationCompleted;

	public void Play() { elapsed = 0f; IsPlaying = true; ShowFrame(0f); }
	public void Stop() { IsPlaying = false; }

	protected void Update()
	{
		if (!IsPlaying) return;
		elapsed += Time.deltaTime;
		if (elapsed < Length) { ShowFrame(elapsed / Length); return; }
		ShowFrame(1f);
		IsPlaying = false;
		dfRun.Raise(AnimationCompleted);
	}

	void ShowFrame(float t)
	{
		if (Frames == null || Frames.Count == 0) return;
		dfSprite s = Target != null ? Target : GetComponent<dfSprite>();
		if (s == null) return;
		int i = Math.Min(Frames.Count - 1, (int)(t * Frames.Count));
		s.SpriteName = Frames[Direction == PlayDirection.Forward ? i : Frames.Count - 1 - i];
	}
}
