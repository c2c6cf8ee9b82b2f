/*
 * Defines a fixed set of named Record values and a static store holding a double for each Record.
 * Record builds its six instances and a name-to-instance table in its static constructor. Through
 * the explicit cast, string names from saved data or a RecordHolder turn back into those same
 * objects. RecordsController keys its values by those instances and starts every known record at
 * zero. It raises OnRecordChange on writes when asked, and converts the whole store to and from a
 * name-to-value map for saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

 
/// <summary>
/// Holds a record by name so it can be serialized. GetRecord resolves the name through Record's
/// lookup table, and an unregistered name makes the cast throw KeyNotFoundException.
/// </summary>
[Serializable]
public class RecordHolder
{
    public string recordName;
    public RecordHolder() { }
    public Record GetRecord()
    {
        return (Record)recordName;
    }
}

public class Record
{
    #region hierarchy and setup

    /// <summary>
    /// Supplies the record set through GetList. It has an empty name and is not itself part of the
    /// list.
    /// </summary>
    protected static Record _listProvider;                                  

    public static readonly Record AdViews;
    public static readonly Record OfferwallCompletions;
    public static readonly Record IAPsAwarded;
    public static readonly Record IAPsPurchasedValid;
    public static readonly Record RewardedVideoAdViews;
    public static readonly Record InterstitialAdViews;

    protected static Dictionary<string, Record> s_stringLookup;
    private string _stringValue;
    private int _saveVersion;

    /// <summary>
    /// Being protected, records come only from this class or subclasses. Every record created here
    /// keeps the default save version 0.
    /// </summary>
    protected Record(string p_name, int p_saveVersion = 0)
    {
        _stringValue = p_name;
        _saveVersion = p_saveVersion;
    }

    #region Static Methods

    public static IEnumerable<Record> ListRecords()                         ///< Returns iterable list of the static Record instances.
    {
        if (_listProvider != null)
        {
            return _listProvider.GetList();
        }
        else
        {
            return new Record(string.Empty).GetList();
        }
    }

    protected static Record FromString(string s)                            ///< Looks up the record registered under the given name.
    {
        return s_stringLookup[s];
    }

    #endregion

    #endregion

    #region mainMethods

    //returns a list of all Record instances
    protected virtual IEnumerable<Record> GetList()
    {
        return new[]
        {
            AdViews,
            OfferwallCompletions,
            IAPsAwarded,
            IAPsPurchasedValid,
            RewardedVideoAdViews,
            InterstitialAdViews
        };
    }

	protected static void InitDict()                                       ///< Dictionary of Key: Value pair. Key = ToString() [of each _static object of Record class], value = static object
    {
        var records = _listProvider.GetList();
        foreach (var record in records)
        {
            s_stringLookup[record.ToString()] = record;
        }
    }

    /// <summary>
    /// The order matters. The six records must exist before InitDict reads them through GetList,
    /// and s_stringLookup must exist before InitDict writes to it.
    /// </summary>
    static Record()
    {
        AdViews = new Record("AdViews");
        OfferwallCompletions = new Record("OfferwallCompletions");
        IAPsAwarded = new Record("IAPsAwarded");
        IAPsPurchasedValid = new Record("IAPsPurchasedValid");
        RewardedVideoAdViews = new Record("RewardedVideoAdViews");
        InterstitialAdViews = new Record("InterstitialAdViews");
         
        ///!< A Dictionary list is initialized in the class with name s_stringLookup
        ///!< A instance of Record under the name _listProvider and InitDict is called to return the initialization of dictionary.
        s_stringLookup = new Dictionary<string, Record>();

        if (_listProvider == null)
        {
            _listProvider = new Record(string.Empty);
            InitDict();
        }
    }

    #endregion

    #region EXPLICIT CONVERSION AND FROM/TO
    public int saveVersion
    {
        get
        {
            return _saveVersion;
        }
    }

    public override string ToString()
    {
        return _stringValue;
    }

    public static explicit operator Record(string s)
    {
        return FromString(s);
    }
    #endregion
}

public static class RecordsController
{
    #region data

    /// <summary>
    /// Record overrides no equality, so keys match by reference. This works because the name lookup
    /// always returns the same static instances.
    /// </summary>
    private static Dictionary<Record, double> _recordDictionary;

    public static event Action<Record, double, double> OnRecordChange;

    #endregion

    static RecordsController()
    {
        ResetFreshData();
    }

    /// <summary>
    /// Clears all records and fills the store with every known record at zero.
    /// </summary>
    public static void ResetFreshData()
    {
        // The guard keeps a duplicate in the list from making Add throw.
        _recordDictionary = new Dictionary<Record, double>();
        var records = Record.ListRecords();
        foreach (var record in records)
        {
            if (!_recordDictionary.ContainsKey(record))
            {
                _recordDictionary.Add(record, 0d);
            }
        }
    }

    public static void IncrementRecord(Record r)
    {
        AddToRecord(r, 1d);
    }

    public static void AddToRecord(Record r, double val)
    {
        // Always raises OnRecordChange. The new value is the current one (0 for an unstored
        // record) plus val.
        SetRecord(r, GetRecord(r) + val, true);
    }

    public static void SetRecordBool(Record r, bool val, bool p_raiseEvent = true)
    {
        SetRecord(r, Convert.ToDouble(val), p_raiseEvent);
    }

    public static void ToggleRecordBool(Record r, bool p_raiseEvent = true)
    {
        // Any nonzero value reads as true, so 2.5 toggles to 0 and 0 toggles to 1.
        SetRecord(r, Convert.ToDouble(!GetRecordBool(r)), p_raiseEvent);
    }

    /// <summary>
    /// Stores the value of a record and, if requested, raises OnRecordChange
    /// with the old and the new value.
    /// </summary>
    public static void SetRecord(Record r, double val, bool p_raiseEvent = true)
    {
        // The old value is read before the write so the event can report both. An unstored record
        // reports 0 as its old value.
        double oldValue = GetRecord(r);
        if (_recordDictionary.ContainsKey(r))
        {
            _recordDictionary[r] = val;
        }
        else
        {
            _recordDictionary.Add(r, val);
        }

        if (OnRecordChange != null && p_raiseEvent)
        {
            OnRecordChange.Invoke(r, oldValue, val);
        }
    }

    public static double GetRecord(Record r)
    {
        if (_recordDictionary.ContainsKey(r))
        {
            return _recordDictionary[r];
        }
        return 0d;
    }

    /// <summary>
    /// The cast truncates toward zero: 2.9 gives 2, and -2.9 gives -2.
    /// </summary>
    public static int GetRecordInt(Record r)
    {
        return (int)GetRecord(r);
    }

    public static bool GetRecordBool(Record r)
    {
        return Convert.ToBoolean(GetRecord(r));
    }

    public static float GetRecordFloat(Record r)
    {
        return (float)GetRecord(r);
    }

    #region Serialization

    /// <summary>
    /// Builds a name/value map of every record whose save version is not newer than p_version.
    /// </summary>
    public static Dictionary<string, double> GenerateSerializedLists(int p_version = 0)
    {
        IEnumerable<Record> records = Record.ListRecords();
        // With the default version 0, all six records qualify, since each has save version 0.
        records = records.Where(r => r.saveVersion <= p_version);
        Dictionary<string, double> serialized = new Dictionary<string, double>();
        foreach (var record in records)
        {
            serialized.Add(record.ToString(), GetRecord(record));
        }
        return serialized;
    }

    /// <summary>
    /// Starts from a zeroed store, so records absent from p_data end at 0, and raises no
    /// OnRecordChange. A key with no registered Record makes the cast throw KeyNotFoundException
    /// after earlier entries have already been written.
    /// </summary>
    public static void Deserialize(Dictionary<string, double> p_data)
    {
        ResetFreshData();
        foreach (KeyValuePair<string, double> kvp in p_data)
        {
            if (_recordDictionary.ContainsKey((Record)kvp.Key))
            {
                _recordDictionary[(Record)kvp.Key] = kvp.Value;
            }
            else
            {
                _recordDictionary.Add((Record)kvp.Key, kvp.Value);
            }
        }
    }

    #endregion
}
