/// <summary>
/// The three ticks of a moon cycle, cast from 0..2; tick Zero comes at the end of the cycle.
/// </summary>
public enum MoonTickLocation
{
	Zero,
	One,
	Two
}
