using UnityEngine;

public static class RectTransformExtensions
{
	/// <summary>
	/// True when the two rects overlap in world space (whatever their parents, pivots or scales).
	/// </summary>
	public static bool Overlaps(this RectTransform a, RectTransform b)
	{
		return WorldRect(a).Overlaps(WorldRect(b));
	}

	private static Rect WorldRect(RectTransform rt)
	{
		Vector3[] corners = new Vector3[4];
		rt.GetWorldCorners(corners);
		float xMin = Mathf.Min(corners[0].x, corners[2].x);
		float xMax = Mathf.Max(corners[0].x, corners[2].x);
		float yMin = Mathf.Min(corners[0].y, corners[2].y);
		float yMax = Mathf.Max(corners[0].y, corners[2].y);
		return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
	}
}
