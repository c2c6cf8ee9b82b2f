using System;

/// <summary>
/// An inclusive minimum and a maximum, set in the inspector.
/// </summary>
[Serializable]
public struct IntRange
{
	public int Min;
	public int Max;
}
