// Stand-in for iTween's PointOnPath, the only member RandomCamera calls.
using UnityEngine;

public static class iTween
{
	/// <summary>The point at percent (0 to 1) along a Catmull-Rom curve through the path's points, the end
	/// points repeated as their own controls: 0 gives the first point, 1 the last.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int sections = path.Length - 1;
		int section = System.Math.Clamp((int)(percent * sections), 0, sections - 1);
		float u = percent * sections - section;
		Vector3 a = path[System.Math.Max(section - 1, 0)], b = path[section], c = path[section + 1];
		Vector3 d = path[System.Math.Min(section + 2, sections)];
		return ((a * -1 + b * 3 - c * 3 + d) * (u * u * u) + (a * 2 - b * 5 + c * 4 - d) * (u * u) + (c - a) * u + b * 2) * 0.5f;
	}
}
