/// <summary>
/// Names are spine-cache keys.
/// </summary>
public enum CharacterType
{
	Employee,
	Customer,
	Captain,
	Zombie
}
