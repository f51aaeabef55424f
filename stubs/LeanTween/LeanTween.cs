// Stand-in for the LeanTween tweening library: plain tweens driven by the engine stand-in's time; not LeanTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutBounce, punch }

public class LTDescr
{
	internal Action<float> apply;	// sets the value for an eased fraction in [0, 1] (built when the tween begins)
	internal Func<Action<float>> begin;	// reads the start value and returns apply
	internal UnityEngine.Object target;
	internal float time, delay, elapsed;
	internal bool started;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType type) { ease = type; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }

	// Advances by dt; returns true when the tween has ended.
	internal bool Step(float dt)
	{
		if (target == null) return true;
		if (delay > 0f) { delay -= dt; if (delay > 0f) return false; dt = -delay; delay = 0f; }
		if (!started) { started = true; apply = begin(); }
		elapsed += dt;
		float t = time <= 0f || elapsed >= time - 1e-4f ? 1f : elapsed / time;	// the tolerance absorbs float sums of frame steps
		apply(Ease(ease, t));
		return t >= 1f;
	}

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
			case LeanTweenType.punch: return t >= 1f ? 0f : (float)(Math.Sin(t * Math.PI * 3.0) * (1.0 - t) / 0.84);	// out to the target and back, ends at the start
			default: return t;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static LeanTweenRunner runner;

	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		return Add(gameObject, time, () => {
			Vector3 e = tr.localEulerAngles;
			float from = e.z, delta = (float)Math.IEEERemainder(to - from, 360.0);
			return f => { if (tr == null) return; Vector3 v = tr.localEulerAngles; v.z = from + delta * f; tr.localEulerAngles = v; };
		});
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return MoveY(gameObject, gameObject.transform, to, time);
	}

	// A RectTransform moves by its localPosition (the title resets the credits by localPosition).
	public static LTDescr moveY(RectTransform rectTransform, float to, float time)
	{
		return MoveY(rectTransform, rectTransform, to, time);
	}

	static LTDescr MoveY(UnityEngine.Object target, Transform tr, float to, float time)
	{
		return Add(target, time, () => {
			float from = tr.localPosition.y;
			return f => { if (tr == null) return; Vector3 p = tr.localPosition; p.y = from + (to - from) * f; tr.localPosition = p; };
		});
	}

	// Stops every tween without completing it.
	public static void cancelAll()
	{
		tweens.Clear();
	}

	// Stops the tweens of one object without completing them.
	public static void cancel(GameObject gameObject)
	{
		tweens.RemoveAll(d => d.target == gameObject);
	}

	static LTDescr Add(UnityEngine.Object target, float time, Func<Action<float>> begin)
	{
		if (runner == null)
		{
			tweens.Clear();	// tweens of a world that was torn down (e.g. Host.Reset)
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		LTDescr d = new LTDescr { target = target, time = time, begin = begin };
		tweens.Add(d);
		return d;
	}

	internal static void Advance(LeanTweenRunner from, float dt)
	{
		if (from != runner) return;
		foreach (LTDescr d in tweens.ToArray())
		{
			if (!tweens.Contains(d)) continue;	// cancelled by an earlier completion
			if (!d.Step(dt)) continue;
			tweens.Remove(d);
			if (d.onComplete != null && d.target != null) d.onComplete();
		}
	}
}

// The hidden runner that advances the tweens each frame.
internal sealed class LeanTweenRunner : MonoBehaviour
{
	void Update() { LeanTween.Advance(this, Time.deltaTime); }
}
