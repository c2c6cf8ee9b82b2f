/// <summary>
/// Names are parsed from reward strings and used in Chests/, chest_ and CHEST/ keys.
/// </summary>
public enum ChestSize
{
	None,
	Bit,
	BitFTE,
	Small,
	Medium,
	Large
}
