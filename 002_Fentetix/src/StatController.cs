using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class DataStatPair
{
    public string statName;
    public float initial_value;
    public float value;
    public float upgrade_multiplier;

    public abstract Stat GetStat();

    /// <summary>
    /// For example value 2, level 3, multiplier 1.5, initial 1 gives 2·3·1.5 + 1 = 10. Multipliers
    /// of 1 or less are ignored.
    /// </summary>
    public float GetModiferValue(int level = 1)
    {
        if (upgrade_multiplier > 1)
        {
            return (value * level) * upgrade_multiplier + initial_value;
        }
        return (value * level) + initial_value;
    }
}

[Serializable]
public class StatHolder
{
    public string statName;
    public StatHolder() { }

    public Stat GetStat()
    {
        // Throws for unregistered names.
        return (Stat)statName;
    }    
}

/// <summary>
/// Class that behaves like an enum, like Record. The constructor that takes a limit caps the
/// calculated value.
/// </summary>
public class Stat
{
    #region hierarchy and setup
    protected static Stat _listProvider;
    public static readonly Stat none;

    protected static Dictionary<string, Stat> s_stringLookup;
    private string _stringValue;
    private bool _hasLimit;
    private float _floatLimit;

    static Stat()
    {
        // Must exist before InitDict reads the list.
        none = new Stat("none");

        s_stringLookup = new Dictionary<string, Stat>();

        if (_listProvider == null)
        {
            _listProvider = new Stat(string.Empty);
            InitDict();
        }
    }

    protected Stat(string p_name)
    {
        _stringValue = p_name;
    }

    protected Stat (string p_name, float statLimit)
    {
        _stringValue = p_name;
        _hasLimit = true;
        _floatLimit = statLimit;
    }

    #region Static Methods

    public static IEnumerable<Stat> ListStats()
    {
        if (_listProvider != null)
        {
            return _listProvider.GetList();
        }
        else
        {
            return new Stat(string.Empty).GetList();
        }
    }
    
    protected static Stat FromString(string s)
    {
        // Throws for names that are not registered.
        return s_stringLookup[s];

    }

    #endregion

    #endregion

    #region mainMethods

    //returns a list of all Stat instances
    protected virtual IEnumerable<Stat> GetList()
    {
        return new[]
        {
            none,
        };
    }

	protected static void InitDict()
    {
        var stats = _listProvider.GetList();
        foreach (var stat in stats)
        {
            s_stringLookup[stat.ToString()] = stat;
        }
    }

    #endregion

    #region EXPLICIT CONVERSION AND FROM/TO

    public override string ToString()
    {
        return _stringValue;
    }

    public static explicit operator Stat(string s)
    {
        return FromString(s);
    }

    public bool HasLimit()
    {
        return _hasLimit;
    }

    public float LimitValue()
    {
        return _floatLimit;
    }

    #endregion
}

public static class StatController
{
    #region data

    /// <summary>
    /// Sum of each stat's modifiers, capped at the stat's limit when it has one.
    /// </summary>
    public static Dictionary<Stat, float> CalculatedStats;

    static Dictionary<Stat, Dictionary<System.Enum, float>> StatModifiers;

    static Dictionary<Stat, List<System.Action>> StatCallbacks;   
    #endregion

    static StatController()
    {
        StatCallbacks = new Dictionary<Stat, List<Action>>();
        StatModifiers = new Dictionary<Stat, Dictionary<System.Enum, float>>();
        CalculatedStats = new Dictionary<Stat, float>();

        // Only the stats listed at this point get entries. Any other Stat makes the StatModifiers
        // indexer throw in the update and remove methods.
        var stats = Stat.ListStats();
        foreach(var stat in stats)
        {
            StatModifiers.Add(stat, new Dictionary<System.Enum, float>());
            CalculatedStats.Add(stat, 0f);
        }
    }

    public static float GetStat(Stat s)
    {
        float value = 0;
        // Unknown stats read as 0.
        CalculatedStats.TryGetValue(s, out value);
        return value;
    }

    /// <summary>
    /// This call is useful for modifing any game logic entity's behavior. Typically, if data exists
    /// and a data stat must be changed, this is where it should be done.
    ///
    /// The stat to modify and how it originated in the game, will update the dictionary entry
    /// to hold the original offset value, which will typically be something like a gear Id, behavior Id
    /// or upgrade Id, then calculates the stat values based upon the statToModify argument.
    /// </summary>
    /// <param name="statToModify"></param>
    /// <param name="origin"></param>
    /// <param name="value"></param>
    public static void UpdatePlayerStat(Stat statToModify, System.Enum origin, float value)
    {
        // One value per origin per stat. Setting it again replaces the value rather than adding to
        // it.
        if (!StatModifiers[statToModify].ContainsKey(origin))                   ///< The 'Origin' argument is usually the effector class, used to updated the designated astToModify key in the CalcualtedStats data store dictionary. If no origin, then new Origin added. Then it is used to modify the statebeing passed at statToModify.
        {
            StatModifiers[statToModify].Add(origin, value);
        }
        else
        {
            StatModifiers[statToModify][origin] = value;
        }

        CalculateStat(statToModify);
    }

    /// <summary>
    /// Used to add delegated behavior to one or more stats under the same parent keys.
    /// </summary>
    /// <param name="statToSubscribeTo"></param>
    /// <param name="callback"></param>
    public static void SubscribeToStatUpdate(Stat statToSubscribeTo, System.Action callback)
    {
        if (!StatCallbacks.ContainsKey(statToSubscribeTo))
        {
            List<Action> actions = new List<Action>();
            actions.Add(callback);
            StatCallbacks.Add(statToSubscribeTo, actions);
        }
        else if (!StatCallbacks[statToSubscribeTo].Contains(callback))
        {
            StatCallbacks[statToSubscribeTo].Add(callback);
        }
    }

    /// <summary>
    /// Removes a specific targetted stat modifier for the match identifier 
    /// provided (system.enum origin).
    /// </summary>
    /// <param name="statToModify"></param>
    /// <param name="origin"></param>
    public static void RemoveStatModifier(Stat statToModify, System.Enum origin)
    {
        if (StatModifiers[statToModify].ContainsKey(origin))
        {
            StatModifiers[statToModify].Remove(origin);
        }
        // The stat is recalculated, and its callbacks fire, even when nothing was removed.
        CalculateStat(statToModify);
    }

    /// <summary>
    /// Cascading clear of all stats based on the given key of origin.
    /// </summary>
    /// <param name="origin"></param>
    public static void RemoveAllStatModifiersForOrigin(System.Enum origin)
    {
        foreach (KeyValuePair<Stat, Dictionary<System.Enum, float>> kvp in StatModifiers)
        {
            // The loop only removes entries from the inner dictionaries, so enumerating the outer
            // one stays valid.
            if (StatModifiers[kvp.Key].ContainsKey(origin))
            {
                StatModifiers[kvp.Key].Remove(origin);
            }
        }
        ForceUpdateAllStats();
    }

    #region Calculation

    private static void CalculateStat(Stat statToCalculate)
    {
        // Modifiers are added, not multiplied. With no modifiers the result is 0.
        float valueToCalculate = 0f;
        foreach (KeyValuePair<System.Enum, float> kvp in StatModifiers[statToCalculate])
        {
            valueToCalculate += kvp.Value;
        }
        CalculatedStats[statToCalculate] = valueToCalculate;
        if (statToCalculate.HasLimit())
        {
            // Only an upper cap is applied; there is no lower bound. For example, a sum of 12 with
            // a limit of 10 gives 10.
            CalculatedStats[statToCalculate] = Mathf.Min(CalculatedStats[statToCalculate], statToCalculate.LimitValue());
        }

        //if the stat has a dictionary for a callback list and that list is not null, then...
        if (StatCallbacks.ContainsKey(statToCalculate) && StatCallbacks[statToCalculate] != null)
        {
            //for each item in the callback list of actions...
            foreach (var action in StatCallbacks[statToCalculate])
            {
                if (action != null)
                {
                    // Callbacks fire after every recalculation, whether or not the value changed.
                    action.Invoke();
                }
            }
        }
    }      

    private static void ForceUpdateAllStats()
    {
        foreach (Stat stat in StatModifiers.Keys)
        {
            CalculateStat(stat);
        }
    }
    #endregion
}
