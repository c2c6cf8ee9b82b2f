/// <summary>
/// Character animation kinds; only none is defined.
/// </summary>
public enum CharacterAnimationType
{
	none
}
