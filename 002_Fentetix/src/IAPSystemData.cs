/*
 * Indexes the inspector list of in-app purchase entries by ProductID when the singleton
 * initialises, so they can be looked up by id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(menuName = "ScriptableObject/IAPSystemData")]
public class IAPSystemData : Fentetix.ScriptableSingleton<IAPSystemData>
{
    public List<IAPData> iapData;
    public Dictionary<string, IAPData> dataDict;

    protected override void OnInit()
    {
        base.OnInit();
        dataDict = new Dictionary<string, IAPData>();
        for (int i = 0; i < iapData.Count; i++)
        {
            // A duplicate ProductID makes Add throw, which stops initialisation partway through.
            dataDict.Add(iapData[i].ProductID, iapData[i]);
        }
    }

    /// <summary>
    /// Returns null for an unknown id, and depends on OnInit having built dataDict.
    /// </summary>
    public IAPData GetDataById(string _id)
    {
        if (dataDict.ContainsKey(_id))
        {
            return dataDict[_id];
        }
        return null;
    }
}

[System.Serializable]
public class IAPData
{
    public string ProductID;
    public ProductType ProductType;
    public int CurrencyAdd;
    public int CostINT;
    public string CostString;
    public string LocKey;
    public Sprite Icon;
}
