/*
 * Turns enum values into localization term keys and localized text. Init builds a table from each
 * registered enum type's values to a prefixed key, and GetLocalString looks that key up through
 * I2's ScriptLocalization, so Init must run before any lookup.
 */
using I2.Loc;
using System;
using System.Collections.Generic;

public static class Localizer
{
	public static readonly string EMPTY_TERM = "DEFAULT/EMPTY";
	public static readonly string NUM_KEY = "NUM";
	public static readonly string ITEM_KEY = "ITEM";

	public static readonly string TWO_COMBO_TERM = "DEFAULT/PARAM_TWOKEY";
	public static readonly string THREE_COMBO_TERM = "DEFAULT/PARAM_THREEKEY";
	public static readonly string ONE_KEY = "ONE";
	public static readonly string TWO_KEY = "TWO";
	public static readonly string THREE_KEY = "THREE";

	static Dictionary<Enum, string> enumKeyLookup = new Dictionary<Enum, string>();

	public static string GetLocalString(Enum enumToMap)
	{
		return ScriptLocalization.Get(GetTermKey(enumToMap));
	}

	public static string GetTermKey(Enum enumToMap)
	{
		string key = string.Empty;
		// A value Init did not register leaves key null, as does any call made before Init runs.
		enumKeyLookup.TryGetValue(enumToMap, out key);

		return key;
	}
	public static void Init()
	{
		var terms = new Dictionary<Type, string>()
		{
			{typeof(Rarity), "RARITY/" },
			{typeof(ChestSize), "CHEST/" },
			{typeof(AbilityEnum), "ABILITY/" },
			{typeof(ResourceType), "RESOURCES/" }
		};

		enumKeyLookup = new Dictionary<Enum, string>();
		foreach (var pair in terms)
		{
			foreach(var value in Enum.GetValues(pair.Key))
			{
				// Rarity.epic becomes "RARITY/epic"; boxed enums compare by type and value, so
				// equal numbers from different enum types stay distinct keys.
				enumKeyLookup.Add(value as Enum, pair.Value + value.ToString());
			}
		}
	}
}
