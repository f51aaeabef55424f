// Stand-in for the DebugExtension debug-drawing helper: draws nothing.
using UnityEngine;

public static class DebugExtension
{
	public static void DebugCylinder(Vector3 start, Vector3 end, Color color, float radius, float duration, bool depthTest) { }
	public static void DebugPoint(Vector3 position, Color color, float scale, float duration, bool depthTest) { }
}
