/// <summary>
/// Same order as the upgrade popup's info lines, which are cast from their index.
/// </summary>
public enum StatType
{
	Rate,
	Value,
	Upgrade,
	Speed,
	Multiplier
}
