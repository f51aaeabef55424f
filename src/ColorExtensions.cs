using UnityEngine;

/// <summary>
/// Colour helpers: the same colour with another alpha.
/// </summary>
public static class ColorExtensions {

	public static Color Alpha(this Color c, float a) {
		return new Color(c.r, c.g, c.b, a);
	}

	public static Color ZeroAlpha(this Color c) {
		return c.Alpha(0f);
	}
}
