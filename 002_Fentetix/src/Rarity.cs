/// <summary>
/// Ascending: code casts 0..N-1 as rising rarity.
/// </summary>
public enum Rarity
{
	common,
	rare,
	epic,
	legendary
}
