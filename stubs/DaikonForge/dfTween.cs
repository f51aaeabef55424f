// Stand-in for the Daikon Forge GUI library: tweens that move a bound property from StartValue to EndValue over Length seconds.
using System;
using System.Reflection;
using UnityEngine;

// Binding: Target (any component; null = the control on the tween's own GameObject) and PropertyName (a property or field
// of Target, else of Target.transform, e.g. "Opacity", "RelativePosition", "localEulerAngles"). Without a PropertyName the
// tween still runs its events.
public abstract class dfTweenBase<T> : MonoBehaviour
{
	float elapsed, length;
	T from, to;
	object boundOn; MemberInfo member; string boundName; Component boundTarget;

	public T StartValue { get; set; }
	public T EndValue { get; set; }
	public float Length { get; set; } = 1f;
	public bool Loop;
	public Component Target { get; set; }
	public string PropertyName { get; set; }
	public bool IsPlaying { get; private set; }
	public event Action TweenStarted, TweenCompleted;

	protected abstract T Lerp(T a, T b, float t);

	// Starts (or restarts) from StartValue; raises TweenStarted. The values set while it runs are for its next Play.
	public void Play() { elapsed = 0f; from = StartValue; to = EndValue; length = Length; IsPlaying = true; Apply(from); dfRun.Raise(TweenStarted); }
	// Halts where it is; no TweenCompleted.
	public void Stop() { IsPlaying = false; }
	// Halts and goes back to StartValue.
	public void Reset() { IsPlaying = false; elapsed = 0f; Apply(StartValue); }

	protected void Update()
	{
		if (!IsPlaying) return;
		elapsed += Time.deltaTime;
		if (elapsed < length) { Apply(Lerp(from, to, elapsed / length)); return; }
		if (Loop && length > 0f) { elapsed %= length; Apply(Lerp(from, to, elapsed / length)); return; }
		Apply(to);
		IsPlaying = false;
		dfRun.Raise(TweenCompleted);
	}

	void Apply(T v)
	{
		if (string.IsNullOrEmpty(PropertyName)) return;
		Component target = Target != null ? Target : GetComponent<dfControl>();
		if (target == null) return;
		if (boundName != PropertyName || boundTarget != target) Bind(target);
		if (member == null) return;
		PropertyInfo p = member as PropertyInfo;
		if (p != null) p.SetValue(boundOn, Convert(v, p.PropertyType)); else ((FieldInfo)member).SetValue(boundOn, Convert(v, ((FieldInfo)member).FieldType));
	}

	void Bind(Component target)
	{
		boundTarget = target; boundName = PropertyName; member = null;
		foreach (object on in new object[] { target, target.transform })
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			PropertyInfo p = on.GetType().GetProperty(PropertyName, f);
			if (p != null && p.CanWrite) { member = p; boundOn = on; return; }
			FieldInfo fi = on.GetType().GetField(PropertyName, f);
			if (fi != null) { member = fi; boundOn = on; return; }
		}
		string name = PropertyName;
		dfRun.Safe(() => { throw new MissingMemberException(target.GetType().Name, name); });
	}

	static object Convert(object v, Type to)
	{
		if (v == null || to.IsInstanceOfType(v)) return v;
		if (v is Vector2 && to == typeof(Vector3)) return (Vector3)(Vector2)v;
		if (v is Vector3 && to == typeof(Vector2)) return (Vector2)(Vector3)v;
		if (v is Vector3 && to == typeof(Quaternion)) return Quaternion.Euler((Vector3)v);
		return System.Convert.ChangeType(v, to);
	}
}

public class dfTweenFloat : dfTweenBase<float> { protected override float Lerp(float a, float b, float t) { return a + (b - a) * t; } }
public class dfTweenVector2 : dfTweenBase<Vector2> { protected override Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; } }
public class dfTweenVector3 : dfTweenBase<Vector3> { protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; } }
// Euler angles in degrees (a full turn is 0 -> 360), so a looping spinner can be expressed; bind e.g. "localEulerAngles".
public class dfTweenRotation : dfTweenBase<Vector3> { protected override Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; } }
