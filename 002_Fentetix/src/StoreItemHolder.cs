/*
 * Serializable store item name; GetStoreItem casts it and throws for unregistered names.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class StoreItemHolder
{
    public string storeItemName;

    public StoreItemHolder() { }

    public StoreItem GetStoreItem()
    {
        return (StoreItem)storeItemName;
    }
}
