/// <summary>
/// Currencies and collectables. Names are parsed from strings and used in localisation and sprite keys, so they must stay as spelled.
/// </summary>
public enum ResourceType
{
	none,
	moonbit,
	moongem,
	goldenmoontoken,
	silvermoontoken,
	blueprint,
	captaincard,
	bow,
	briefcase,
	cape,
	jetpack,
	scarf
}
