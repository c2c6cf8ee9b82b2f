using System;

/// <summary>
/// Colour tweak slot on a WearableResource; nothing reads it at run time.
/// </summary>
[Serializable]
public class ColorAdjustment
{
}
