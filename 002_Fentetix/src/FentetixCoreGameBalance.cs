/*
 * Binds named tuning values to public fields marked with GameBalanceAttribute, then writes values
 * back into those fields by reflection. Init scans every ScriptableObject-derived type, binds each
 * one to the first asset of that type under the Resources folder "ScriptableObject", and records
 * each attributed field in GameBalanceFieldsCached under its attribute name. It then fills
 * DefaultGameBalanceDictionary and hands it to FirebaseGameBalance. RefreshData walks
 * DefaultGameBalanceDictionary, converts each value to the cached field's type and sets the field,
 * rebuilding decoupled lists from per-item keys. Init must run first, because RefreshData only
 * sets keys that are already cached.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Newtonsoft.Json;
using UnityEngine;

public class FentetixCoreGameBalance
{
    // This class handles Logic for Firebase and Local Scriptable Objects

    protected static FentetixCoreGameBalance _instance;

    /// <summary>
    /// One cached binding. For a top-level entry, typeOfEntry is the field's type and
    /// classObjectOfEntry is the object whose field gets set. For a list item, typeOfEntry is the
    /// item's runtime type, baseFieldInfo still points at the list field, and a non-null
    /// ListObjectThisBelongsTo marks it as a child.
    /// </summary>
    public class GameBalanceEntry
    {
        public Type typeOfEntry;
        /// <summary>
        /// Snapshot taken at caching time; later SetValue calls in RefreshData do not update it.
        /// </summary>
        public object valueOfEntry;
        public FieldInfo baseFieldInfo;
        public object classObjectOfEntry;
        /// <summary>
        /// True only for ScriptableObject fields holding a List&lt;&gt; whose asset sets
        /// shouldDecoupleListAsGameBalance.
        /// </summary>
        public bool shouldDecoupleLists;
        public object ListObjectThisBelongsTo;
    }

    /// <summary>
    /// Keyed by attribute name, or by name_itemName for decoupled list items; a later registration
    /// under the same key replaces the earlier one.
    /// </summary>
    public Dictionary<string, GameBalanceEntry> GameBalanceFieldsCached = new Dictionary<string, FentetixCoreGameBalance.GameBalanceEntry>();
    public Dictionary<string, object> DefaultGameBalanceDictionary = new Dictionary<string, object>();

    protected object GameBalanceDerivedObject;

    public static Action OnGameBalanceRefreshed;

    /// <summary>
    /// Any construction, including by a subclass, replaces the shared instance, so a derived object
    /// built before Instance is first read is what Instance returns.
    /// </summary>
    protected FentetixCoreGameBalance()
    {
        _instance = this;
    }

    public static FentetixCoreGameBalance Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FentetixCoreGameBalance();
            }
            return _instance;
        }
    }

    public void Init()
    {
        CacheScriptableObjects(typeof(ScriptableObject));
        InitDefaults();

        // Runs after caching and defaults are in place; FirebaseGameBalance receives this
        // dictionary object itself, not a copy.
        FirebaseGameBalance.Instance.Init(DefaultGameBalanceDictionary);
    }

    public void RefreshData()
    {
        GameBalanceEntry entry = null;

        // Set the Default Values in Local Object
        foreach( KeyValuePair<string, object> kvp in DefaultGameBalanceDictionary)
        {
            // Defaults with no cached field are ignored.
            if( GameBalanceFieldsCached.ContainsKey( kvp.Key))
            {
                entry = GameBalanceFieldsCached[kvp.Key];
                if( entry.ListObjectThisBelongsTo != null)
                {
                    // This value belongs to a List Object, which will be handled only when the List Object has to be set
                    continue;
                }
                
                var valueObject = DeserializeObjectFromType(kvp.Value, entry.typeOfEntry);
                // A decoupled list is rebuilt from the keys sharing its name as prefix: with key
                // Enemies, values under Enemies_Orc and Enemies_Bat are each converted to their
                // cached item type and added in place of the deserialized default contents.
                if (entry.shouldDecoupleLists && valueObject.GetType().GetGenericTypeDefinition() == typeof(List<>).GetGenericTypeDefinition())
                {
                    System.Collections.IList valueObjectsList = null;

                    object objFromDict = null;
                    var enty = new GameBalanceEntry();

                    Dictionary<string, string> dict = new Dictionary< string, string>();
                    dict = FirebaseGameBalance.Instance.GetKeyValuesFromPrefix(kvp.Key);

                    if (dict != null)
                    {
                        foreach (var items in dict)
                        {
                            // The prefix lookup can return the list's own key, which is excluded;
                            // keys never cached as items are skipped.
                            if (GameBalanceFieldsCached.ContainsKey(items.Key) && items.Key != kvp.Key)
                            {
                                enty = GameBalanceFieldsCached[items.Key];
                                objFromDict = DeserializeObjectFromType(items.Value, enty.typeOfEntry);

                                // The list is cleared only when a first usable item turns up, so
                                // if none match, the deserialized default list is kept as is.
                                if (valueObjectsList == null)
                                {
                                    valueObjectsList = (System.Collections.IList)valueObject;
                                    valueObjectsList.Clear();
                                }

                                try
                                {
                                    // Adding through the non-generic IList throws if the converted
                                    // item does not fit the element type; that item is logged and
                                    // dropped.
                                    valueObjectsList.Add(objFromDict);
                                }
                                catch
                                {
                                    Debug.Log("Error adding " + objFromDict.GetType());
                                }
                            }
                        }

                        if (valueObjectsList != null)
                        {
                            valueObject = valueObjectsList;
                        }
                    }
                }

				try
				{
					// For a decoupled list this assigns the same list object that was cleared and
					// refilled above.
					entry.baseFieldInfo.SetValue( entry.classObjectOfEntry, valueObject);
				}
				catch (Exception ex)
				{
					Debug.Log("ERROR: Unable to set for " + kvp.Key + " " + ex);
				}
            }
        }

        // Call the event of when game balance has been refreshed
        if (OnGameBalanceRefreshed != null)
        {
            // Raised once after every key has been tried, even if some sets failed.
            OnGameBalanceRefreshed();
        }
    }

    /// <summary>
    /// Booleans go through bool.Parse on the value's text, so True or false parse but 1 throws to
    /// the caller. Other types are read as JSON from the text: "3" for an int field yields 3, while
    /// text that is not valid JSON for the type, such as a bare word for a string field, makes the
    /// raw value come back unchanged.
    /// </summary>
    private object DeserializeObjectFromType( object objectValue, Type typeToDeserialize)
    {
        object objectToDeserialize = null;
        if( typeToDeserialize == typeof( bool))
        {
            objectToDeserialize = bool.Parse( objectValue.ToString());
        }
        else
        {
            try
            {
                objectToDeserialize = JsonConvert.DeserializeObject(objectValue.ToString(), typeToDeserialize);
            }
            catch
            {
                objectToDeserialize = objectValue;
            }
        }


        return objectToDeserialize;
    }
    
    /// <summary>
    /// Keeps entries whose target is this very instance (reference equality), for example fields
    /// cached through CacheSingleClassAttributes with this passed in; the values are the snapshots
    /// taken at caching time.
    /// </summary>
    public Dictionary< string, object> GetDictionaryValuesForClassInstance()
    {
        var dict = new Dictionary<string, object>();

        foreach( var enty in GameBalanceFieldsCached)
        {
            if( enty.Value.classObjectOfEntry == this)
            {
                dict.Add( enty.Key, enty.Value.valueOfEntry);
            }
        }

        return dict;
    }

    /// <summary>
    /// Rebuilds defaults from scratch; GameBalanceBaseController fills the cleared dictionary in
    /// place.
    /// </summary>
    protected void InitDefaults()
    {
        DefaultGameBalanceDictionary.Clear();
        GameBalanceBaseController.Instance.FormatGameBalanceDictionary(DefaultGameBalanceDictionary,true);
    }
    
    /// <summary>
    /// Called when object is a specified class type. This will find name annotations in each of the variables and store them in a list of balance attributes and extract the default value. This is called on init.
    /// </summary>
    /// <param name="classType"></param>
    /// <param name="classInstance"></param>
    protected void CacheSingleClassAttributes(Type classType, object classInstance)
    {
        // GetFields with no flags returns only public fields, so private attributed fields are
        // never cached; entries made through this path never decouple lists.
        FieldInfo[] fieldInfos = classType.GetFields();
        CacheFields(fieldInfos, classInstance, classType);
    }

    protected void CacheScriptableObjects(Type classType)
    {
        // Every type deriving from classType in the current domain is scanned.
        Type[] types = ReflectionHelpers.GetAllDerivedTypes(AppDomain.CurrentDomain, classType);
        foreach (var type in types)
        {
            FieldInfo[] fieldInfos = type.GetFields();

            // No instance is passed; CacheFields resolves one per field by loading the type's
            // assets.
            CacheFields(fieldInfos, null, type, true);
        }
    }

    protected void CacheFields(FieldInfo[] fieldInfos, object classInstance, Type typeInstance, bool isScriptableObjectType = false)
    {
        if (fieldInfos.Length > 0)
        {
            // Adding the base class Name and all the variables
            foreach (var fieldInfo in fieldInfos)
            {
                object[] customAttributes = fieldInfo.GetCustomAttributes(true);

                // Check if method inherits GameBalanceAttribute (maybe reduces performance?)
                bool isDefined = fieldInfo.IsDefined(typeof(GameBalanceAttribute), true);

                if (isDefined == true)
                {
                    foreach (var attribute in customAttributes)
                    {
                        if (attribute is GameBalanceAttribute)
                        {
                            var shouldDecoupleLists = false;

                            GameBalanceAttribute gameBalanceAttribute = (GameBalanceAttribute)attribute;
                            var nameOfBalance = gameBalanceAttribute.GetName();

                            if (isScriptableObjectType)
                            {
                                // Assets are reloaded for each attributed field, and only the
                                // first one found is bound; if none is found, the field is skipped
                                // and not cached.
                                var loadedObjects = Resources.LoadAll("ScriptableObject", typeInstance);
                                if (loadedObjects != null && loadedObjects.Length < 1)
                                {
                                    continue;
                                }
                                classInstance = loadedObjects[0];

                                // Should the list be decoupled ?
                                if( fieldInfo.GetValue( classInstance) != null && fieldInfo.GetValue( classInstance).GetType().IsGenericType && fieldInfo.GetValue( classInstance).GetType().GetGenericTypeDefinition() == typeof( List<>).GetGenericTypeDefinition())
                                {
                                    // The flag is read from a field named
                                    // shouldDecoupleListAsGameBalance on the same asset.
                                    shouldDecoupleLists = ReflectionHelpers.ValueOfVariableByString<bool>("shouldDecoupleListAsGameBalance", fieldInfos, classInstance);
                                }
                            }
                            
                            var entry = new FentetixCoreGameBalance.GameBalanceEntry();
                            entry.shouldDecoupleLists = shouldDecoupleLists;
                            entry.typeOfEntry = fieldInfo.FieldType;
                            entry.valueOfEntry = fieldInfo.GetValue(classInstance);
                            entry.classObjectOfEntry = classInstance;
                            entry.baseFieldInfo = fieldInfo;

                            if (!GameBalanceFieldsCached.ContainsKey(gameBalanceAttribute.GetName()))
                            {
                                GameBalanceFieldsCached.Add(gameBalanceAttribute.GetName(), entry);
                            }
                            else
                            {
                                GameBalanceFieldsCached[gameBalanceAttribute.GetName()] = entry;
                            }

                            // Cache the values of decoupled fields, if any
                            if( shouldDecoupleLists)
                            {
                                // Each item with a public field called name gets a child entry
                                // keyed balanceName_itemName, so Enemies plus Orc gives
                                // Enemies_Orc; RefreshData uses these keys to refill the list, and
                                // items without that field get no key.
                                var lists = entry.valueOfEntry as System.Collections.IEnumerable;

                                List<object> castedList = System.Linq.Enumerable.ToList( System.Linq.Enumerable.Cast<object>(lists));

                                foreach (var item in castedList)
                                {
                                    var nameInfo = item.GetType().GetField("name");
                                    if (nameInfo != null)
                                    {
                                        var fieldName = (string)nameInfo.GetValue(item);

                                        var newKey = nameOfBalance + "_" + fieldName;

                                        var nameChildEntry = new FentetixCoreGameBalance.GameBalanceEntry();
                                        nameChildEntry.typeOfEntry = item.GetType();
                                        nameChildEntry.valueOfEntry = item;
                                        nameChildEntry.classObjectOfEntry = classInstance;
                                        nameChildEntry.baseFieldInfo = fieldInfo;
                                        // Setting the owning list marks this entry as a child, so
                                        // RefreshData skips it at the top level.
                                        nameChildEntry.ListObjectThisBelongsTo = entry.valueOfEntry;

                                        if (!GameBalanceFieldsCached.ContainsKey(newKey))
                                        {
                                            GameBalanceFieldsCached.Add(newKey, nameChildEntry);
                                        }
                                        else
                                        {
                                            GameBalanceFieldsCached[newKey] = nameChildEntry;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
