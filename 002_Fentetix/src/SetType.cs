/// <summary>
/// Wearable sets; none when the outfit is not one set.
/// </summary>
public enum SetType
{
	none,
	classic
}
