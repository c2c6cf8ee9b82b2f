/*
 * Loads remote game-balance values from Firebase Remote Config into FentetixCoreGameBalance. Init
 * checks Firebase dependencies asynchronously and, when they are available, seeds the Remote
 * Config defaults from that class's DefaultGameBalanceDictionary. FetchDataAsync then clears that
 * same dictionary and fetches. On success it activates the fetched config and copies every Remote
 * Config key back into the dictionary as a string, then asks FentetixCoreGameBalance to refresh.
 * GetKeyValuesFromPrefix reads the current values of keys that share a prefix.
 */
using Firebase;
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class FirebaseConditionalValue
{
    public string name;
    public string expression;
    public string tagColor;
}

public class FirebaseParameterValue
{
    public FirebaseValue defaultValue;
    public Dictionary<string, FirebaseValue> conditionalValues;
}

public class FirebaseValue
{
    public string value;
}

[ExecuteInEditMode]
public class FirebaseGameBalance
{
    protected static FirebaseGameBalance _instance;
    private bool isFirebaseInitialized = false;

    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    protected FirebaseGameBalance() { }

    /// <summary>
    /// Created lazily on first access, and the protected constructor keeps code outside subclasses
    /// from making further instances.
    /// </summary>
    public static FirebaseGameBalance Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FirebaseGameBalance();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The defaultDictionary argument is not used. Defaults come from FentetixCoreGameBalance
    /// instead.
    /// </summary>
    public void Init(Dictionary<string, object> defaultDictionary)
    {
        var settings = FirebaseRemoteConfig.Settings;
        FirebaseRemoteConfig.Settings = settings;

        // The continuation runs after the dependency check, and any status other than Available
        // leaves Firebase uninitialised with no retry here.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
        });
    }

    private void InitializeFirebase()
    {
        // The defaults are whatever DefaultGameBalanceDictionary holds at this moment, so it has
        // to be filled before the dependency check finishes.
        FirebaseRemoteConfig.SetDefaults(FentetixCoreGameBalance.Instance.DefaultGameBalanceDictionary);

        isFirebaseInitialized = true;
    }

    private void RefreshGameBalance(Dictionary<string, object> dictionaryObject, IEnumerable<string> keyList)
    {
        ConfigValue paramValue;
        foreach (string key in keyList)
        {
            paramValue = FirebaseRemoteConfig.GetValue(key);
            // Dictionary.Add throws on a key that is already present, which is why FetchDataAsync
            // clears the dictionary before fetching. Values are stored as strings whatever their
            // type.
            FentetixCoreGameBalance.Instance.DefaultGameBalanceDictionary.Add(key, paramValue.StringValue);
        }
        FentetixCoreGameBalance.Instance.RefreshData();
    }

    public Dictionary<string, string> GetKeyValuesFromPrefix(string prefix)
    {
        Dictionary<string, string> dictToReturn = new Dictionary<string, string>();
        IEnumerable<string> keys = FirebaseRemoteConfig.GetKeysByPrefix(prefix);
        ConfigValue paramValue;
        foreach (string key in keys)
        {
            paramValue = FirebaseRemoteConfig.GetValue(key);
            dictToReturn.Add(key, paramValue.StringValue);
        }

        return dictToReturn;
    }

    public Task FetchDataAsync(Dictionary<string, object> valuesToUpdate)
    {
        FentetixCoreGameBalance.Instance.DefaultGameBalanceDictionary.Clear();
        // A zero cache expiration asks the service for fresh values on every call instead of
        // serving a cached fetch.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        // The returned task completes only after FetchComplete has run, so awaiting it also waits
        // for the dictionary refresh.
        return fetchTask.ContinueWith(task => FetchComplete(task, valuesToUpdate));
    }

    private void FetchComplete(Task fetchTask, Dictionary<string, object> valuesToUpdate)
    {
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:

                // This call activates the fetched data and is required for a new config value to be returned.
                FirebaseRemoteConfig.ActivateFetched();
                IEnumerable<string> keys = FirebaseRemoteConfig.Keys;
                RefreshGameBalance(valuesToUpdate, keys);
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        break;
                    case FetchFailureReason.Throttled:
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                break;
        }
    }
}
