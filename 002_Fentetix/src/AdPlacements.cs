/*
 * Defines ad placements as named objects with an integer id and an ad type, in the manner of an
 * extensible enum. Subclasses override GetList to supply the set. InitDict fills the shared static
 * string and int lookups from that list, and FromString, FromInt and the explicit casts then read
 * those lookups. ListAdPlacements asks _listProvider for the list, or returns just None when no
 * provider is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdPlacements
{
	public static readonly AdPlacements None = new AdPlacements(0, "None", AdPlacementType.RewardedVideo);

	protected static AdPlacements _listProvider;

	protected static Dictionary<string, AdPlacements> s_stringLookup = new Dictionary<string, AdPlacements>();
	protected static Dictionary<int, AdPlacements> s_intLookup = new Dictionary<int, AdPlacements>();

	private int _intValue;
	private string _stringValue;
	private bool _hasInitDict = false;

	public AdPlacementType AdType{ get; internal set; }

	public static IEnumerable<AdPlacements> ListAdPlacements()
	{
		if(_listProvider != null)
		{
			return _listProvider.GetList();
		}
		// A throwaway instance is built only to call the base GetList, which yields the single
		// None entry.
		return new AdPlacements(-1, string.Empty, AdPlacementType.RewardedVideo).GetList();
	}

	protected AdPlacements(int p_index, string p_name, AdPlacementType p_type)
	{
		_intValue = p_index;
		_stringValue = p_name;
		AdType = p_type;
	}

	protected virtual IEnumerable<AdPlacements> GetList()
	{
		return new List<AdPlacements>() { None };
	}

	public static explicit operator int(AdPlacements r)
	{
		return r._intValue;
	}

	public override string ToString()
	{
		return _stringValue;
	}

	public static explicit operator AdPlacements(int i)
	{
		return FromInt(i);
	}

	public static explicit operator AdPlacements(string s)
	{
		return FromString(s);
	}

	/// <summary>
	/// _hasInitDict is per instance while the lookups are static, so each instance registers its
	/// list at most once. A later entry with the same name or id overwrites the earlier one.
	/// </summary>
	protected virtual void InitDict()
	{
		if(!_hasInitDict)
		{
			var list = GetList();
			foreach(var placement in list)
			{
				s_stringLookup[placement.ToString()] = placement;
				s_intLookup[(int)placement] = placement;
			}

			_hasInitDict = true;
		}
	}

	/// <summary>
	/// The Dictionary indexer throws KeyNotFoundException for a name that was never registered
	/// through InitDict; FromInt behaves the same for ids.
	/// </summary>
	protected static AdPlacements FromString(string s)
	{
		return s_stringLookup[s];
	}

	protected static AdPlacements FromInt(int i)
	{
		return s_intLookup[i];
	}
}
