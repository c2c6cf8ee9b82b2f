using UnityEngine;

/// <summary>
/// Named UI tint colours.
/// </summary>
public static class Colors
{
	public static readonly Color LighterYellow = new Color(1f, 0.95f, 0.6f, 1f);
	public static readonly Color AlphaOut = new Color(1f, 1f, 1f, 0f);
	public static readonly Color LightlyAlphaWhite = new Color(1f, 1f, 1f, 0.6f);
}
