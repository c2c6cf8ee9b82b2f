/*
 * Maps each Rarity value to a display colour and to the hex string that colour was parsed from,
 * with a separate light-mode palette. Colours are parsed once by UIUtility.HexToColor during
 * static initialization, and the lookup tables are filled from those parsed fields. Lookups fall
 * back to the common entry for a rarity missing from a table. The single instance exists only to
 * expose an indexer over the normal palette.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorConstants
{
	private static ColorConstants s_instance;
	public static ColorConstants instance { get { return s_instance; } }

	public static readonly string CommonHex = "E5E5E5";
	public static readonly string RareHex = "00ccff";
	public static readonly string EpicHex = "e659db";
	public static readonly string LegendaryHex = "ff8000";

	/// <summary>
	/// Static initializers run in textual order, so these colours must stay above the dictionaries
	/// that copy them; moved below, the tables would capture default colours.
	/// </summary>
	public static readonly Color CommonColor = UIUtility.HexToColor(CommonHex);
	public static readonly Color RareColor = UIUtility.HexToColor(RareHex);
	public static readonly Color EpicColor = UIUtility.HexToColor(EpicHex);
	public static readonly Color LegendaryColor = UIUtility.HexToColor(LegendaryHex);

	private static readonly Dictionary<Rarity, Color> rarityLookup =
	new Dictionary<Rarity, Color>()
	{
		{ Rarity.common, CommonColor },
		{ Rarity.rare, RareColor },
		{ Rarity.epic, EpicColor },
		{ Rarity.legendary, LegendaryColor }
	};

	private static readonly Dictionary<Rarity, string> rarityHexLookup =
	new Dictionary<Rarity, string>()
	{
		{ Rarity.common, CommonHex },
		{ Rarity.rare, RareHex },
		{ Rarity.epic, EpicHex },
		{ Rarity.legendary, LegendaryHex }
	};

	static ColorConstants()
	{
		s_instance = new ColorConstants();
	}

	/// <summary>
	/// Indexer form of the normal-palette lookup, reached through ColorConstants.instance[r].
	/// </summary>
	public Color this[Rarity r]
	{
		get
		{
			Color c = Color.white;
			rarityLookup.TryGetValue(r, out c);
			return c;
		}
	}

	public static Color GetColorForRarity(Rarity r)
	{
		if(rarityLookup.ContainsKey(r))
		{
			return rarityLookup[r];
		}

		return CommonColor;
	}

	/// <summary>
	/// Returns the stored hex digits as written, with no '#' or '0x' prefix, and the common hex for
	/// a rarity not in the table.
	/// </summary>
	public static string GetHexForRarity(Rarity r)
	{
		if (rarityHexLookup.ContainsKey(r))
		{
			return rarityHexLookup[r];
		}

		return CommonHex;
	}

	#region Light Mode Rarity Coloring
	public static readonly string CommonHex_light = "FFFFFF";
	public static readonly string RareHex_light = "00ccff";
	public static readonly string EpicHex_light = "FF80F5";
	public static readonly string LegendaryHex_light = "FFB263";

	public static readonly Color CommonColor_light = UIUtility.HexToColor(CommonHex_light);
	public static readonly Color RareColor_light = UIUtility.HexToColor(RareHex_light);
	public static readonly Color EpicColor_light = UIUtility.HexToColor(EpicHex_light);
	public static readonly Color LegendaryColor_light = UIUtility.HexToColor(LegendaryHex_light);

	private static readonly Dictionary<Rarity, Color> rarityLookup_Light =
	new Dictionary<Rarity, Color>()
	{
		{ Rarity.common, CommonColor_light },
		{ Rarity.rare, RareColor_light },
		{ Rarity.epic, EpicColor_light },
		{ Rarity.legendary, LegendaryColor_light }
	};

	public static Color GetColorForRarity_Light(Rarity r)
	{
		if (rarityLookup_Light.ContainsKey(r))
		{
			return rarityLookup_Light[r];
		}

		return CommonColor_light;
	}
	#endregion
}
