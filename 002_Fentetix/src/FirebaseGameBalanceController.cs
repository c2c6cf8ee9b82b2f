/*
 * Turns cached game balance fields into string values for Firebase Remote Config, and writes local
 * values into a Remote Config template. Downloads go through FirebaseGameBalance.Instance, and a
 * full download passes the default balance dictionary. FormatGameBalanceDictionary fills or
 * refreshes a dictionary from the field cache of FentetixCoreGameBalance. MergeRemoteConfigs
 * copies a dictionary's values into a template's parameter defaults.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.RemoteConfig;
using Firebase.Analytics;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;

public class FirebaseGameBalanceController : GameBalanceBaseController {

    private string remoteConfigEndpoint = "https://firebaseremoteconfig.googleapis.com/v1/projects/{0}/remoteConfig";

    public FirebaseGameBalanceController() {

    }

    public override void DownloadAllGameBalance() {
        FirebaseGameBalance.Instance.FetchDataAsync(FentetixCoreGameBalance.Instance.DefaultGameBalanceDictionary);
    }

    public override void DownloadGameBalanceForValues(Dictionary<string, object> values) {
        FirebaseGameBalance.Instance.FetchDataAsync(values);
    }

    public override void UpdateServerGameBalanceValues(Dictionary<string, object> dictionaryContent, bool shouldWipeConditionals = false) {

    }

    /// <summary>
    /// Walks every cached balance field. When shouldPopuplateDictionary is false, only keys already
    /// in the dictionary are rewritten; when it is true, missing keys are added as well.
    /// </summary>
    public override void FormatGameBalanceDictionary(Dictionary<string, object> dictionaryGameBalance, bool shouldPopuplateDictionary = false) {
        foreach (KeyValuePair<string, FentetixCoreGameBalance.GameBalanceEntry> entry in FentetixCoreGameBalance.Instance.GameBalanceFieldsCached) {
            
            if (!shouldPopuplateDictionary && !dictionaryGameBalance.ContainsKey(entry.Key)) {
                continue;
            }

            object dictionaryValue = null;
            // Strings are stored as they are, because JSON serialisation would wrap them in quote
            // characters, so abc would be stored with the quotes included.
            if (entry.Value.typeOfEntry == typeof(string)) {
                dictionaryValue = entry.Value.valueOfEntry as string;
            } else if (entry.Value.shouldDecoupleLists) {
                var enumerable = entry.Value.valueOfEntry as IEnumerable;
                var asList = enumerable.Cast<object>().ToList();
                List<DefaultNameEntry> listForFirebase = new List<DefaultNameEntry>();
                foreach (object listItem in asList) {
                    FieldInfo info = listItem.GetType().GetField("name");
                    if (info != null) {
                        string value = (string) info.GetValue(listItem);
                        listForFirebase.Add(new DefaultNameEntry {
                            name = value
                        });
                    }
                }
                dictionaryValue = JsonConvert.SerializeObject(listForFirebase);
            } else {
                // Any other value is JSON-encoded, so the int 5 becomes the string 5 and a list of
                // ints 1 and 2 becomes [1,2].
                dictionaryValue = JsonConvert.SerializeObject(entry.Value.valueOfEntry);
            }

            // Overwrites an existing key instead of adding it, because Add would throw on a
            // duplicate.
            if (dictionaryGameBalance.ContainsKey(entry.Key)) {
                dictionaryGameBalance[entry.Key] = dictionaryValue;
            } else {
                dictionaryGameBalance.Add(entry.Key, dictionaryValue);
            }
        }
    }

    public override void UploadAllServerGameBalanceValues() {

        // Init runs before DefaultGameBalanceDictionary is read from the same instance.
        FentetixCoreGameBalance.Instance.Init();
        UpdateServerGameBalanceValues(FentetixCoreGameBalance.Instance.DefaultGameBalanceDictionary);
    }

    /// <summary>
    /// Writes each local value's ToString() into the template's parameter defaults. It returns the
    /// same object it was given, changed in place rather than copied. The parameters dictionary is
    /// created only inside the loop, so a null or empty localConfig leaves a null parameters field
    /// unchanged.
    /// </summary>
    private FirebaseGameBalanceResponseObject MergeRemoteConfigs(FirebaseGameBalanceResponseObject fromServer, Dictionary<string, object> localConfig,  bool shouldClearOutConditionals = false) {
        FirebaseGameBalanceResponseObject newObject = fromServer;

        if (localConfig != null) {
            foreach (KeyValuePair<string, object> entry in localConfig) {
                if (fromServer.parameters == null) {
                    fromServer.parameters = new Dictionary<string, FirebaseParameterValue>();
                }
                if (fromServer.parameters.ContainsKey(entry.Key)) {
                    FirebaseParameterValue returnValue = fromServer.parameters[entry.Key];
                    if (shouldClearOutConditionals) {
                        // With shouldClearOutConditionals set, conditional values are removed from
                        // parameters that already exist.
                        returnValue.conditionalValues = null;
                    }
                    returnValue.defaultValue.value = localConfig[entry.Key].ToString();
                } else {
                    // An unknown key gets a new parameter that holds only a default value and no
                    // conditional values.
                    FirebaseParameterValue returnValue = new FirebaseParameterValue();
                    returnValue.defaultValue = new FirebaseValue();
                    returnValue.defaultValue.value = localConfig[entry.Key].ToString();
                    newObject.parameters.Add(entry.Key, returnValue);
                }
            }
        }

        return newObject;
    }

    /// <summary>
    /// Serialises as an object with one name property, one entry for each list item.
    /// </summary>
    public class DefaultNameEntry {
        public String name;
    }
}

/// <summary>
/// Holds a Remote Config template as exchanged with the server: the list of conditions and the
/// parameters keyed by name.
/// </summary>
public class FirebaseGameBalanceResponseObject {
    public FirebaseConditionalValue[] conditions;
    public Dictionary<string, FirebaseParameterValue> parameters;
}
