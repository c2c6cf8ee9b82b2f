/*
 * Typed enumeration of store items, each pairing a name with a resource type. Coin items also
 * carry a time multiplier in seconds. The static constructor builds a provider whose InitDict
 * fills a shared name-to-item dictionary from GetList. The explicit string cast reads that
 * dictionary, so an unregistered name makes it throw KeyNotFoundException. ListStoreItems returns
 * the provider's list, and subclasses can override GetList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Making this to provide a strongly-typed C# type for the item type in the craftable "cost"

public class StoreItem
{
    protected static StoreItem _listProvider;

    /// <summary>
    /// Multipliers are in seconds: 12*60*60 = 43200, 5 days = 432000, 30 days = 2592000.
    /// </summary>
    public static readonly StoreItem Coin12Hour = new StoreItem("Coin12Hour", "continent1") { _timeMultiplier = 12 * 60 * 60 };
    public static readonly StoreItem Coin5Day = new StoreItem("Coin5Day", "continent1") { _timeMultiplier = 5 * 24 * 60 * 60 };
    public static readonly StoreItem Coin30Day = new StoreItem("Coin30Day", "continent1") { _timeMultiplier = 30 * 24 * 60 * 60 };

    public static readonly StoreItem GoldTokensSmall = new StoreItem("GoldTokensSmall", "goldenmoontoken");
    public static readonly StoreItem GoldTokensMedium = new StoreItem("GoldTokensMedium", "goldenmoontoken");
    public static readonly StoreItem GoldTokensLarge = new StoreItem("GoldTokensLarge", "goldenmoontoken");


    /// <summary>
    /// Filled only by InitDict; static field initializers run before the static constructor body,
    /// so it exists when the provider populates it.
    /// </summary>
    protected static Dictionary<string, StoreItem> s_stringLookup = new Dictionary<string, StoreItem>();


    private string _stringValue;
    private int _saveVersion;
    private bool _hasInitDict;

    private double _timeMultiplier;
    private string _stringValueType;

    /// <summary>
    /// All the static items above are already initialized when this body runs, so GetList sees no
    /// null entries.
    /// </summary>
    static StoreItem()
    {
        if (_listProvider == null)
        {
            _listProvider = new StoreItem(String.Empty, string.Empty,0,true);
        }
    }

    protected StoreItem(string p_name, string resourceType, int p_saveVersion = 0, bool p_doInitDict = false)
    {
        _stringValue = p_name;
        _saveVersion = p_saveVersion;
        _stringValueType = resourceType;
        if (p_doInitDict)
        {
            InitDict();
        }
    }

    public static IEnumerable<StoreItem> ListStoreItems()
    {
        if (_listProvider != null)
        {
            return (_listProvider.GetList());
        }

        // This fallback builds a throwaway instance and leaves the lookup dictionary untouched.
        return new StoreItem(String.Empty, string.Empty, 0, false).GetList();
    }

    protected virtual IEnumerable<StoreItem> GetList()
    {
        return new List<StoreItem>(){
			Coin12Hour,
			Coin5Day,
			Coin30Day,
            GoldTokensSmall,
            GoldTokensMedium,
            GoldTokensLarge,
		};
    }

    public int saveVersion
    {
        get
        {
            return _saveVersion;
        }
    }

    public double timeMultiplier
    {
        get
        {
            return _timeMultiplier;
        }
    }

    public string resourceValue
    {
        get
        {
            return _stringValueType;
        }
    }

    public override string ToString()
    {
        return _stringValue;
    }

    /// <summary>
    /// CAREFUL: INVALID CAST OPERATIONS COULD RESULT IN AN EXCEPTION
    /// </summary>
    public static explicit operator StoreItem(string s)
    {
        return FromString(s);
    }

    protected virtual void InitDict()
    {
        // If GetList holds two items with the same name, the later one overwrites the earlier
        // entry.
        if (!_hasInitDict)
        {
            var items = GetList();
            foreach (var elem in items)
            {
                s_stringLookup[elem.ToString()] = elem;
            }

            _hasInitDict = true;
        }
    }

    protected static StoreItem FromString(string s)
    {
        // An unknown name throws KeyNotFoundException, and a null name throws
        // ArgumentNullException.
        return s_stringLookup[s];
    }
}
