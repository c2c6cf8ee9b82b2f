using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One captain card as listed in CardGameBalance. CardManager.Init attaches its saved progress;
/// its art loads on request from Resources.
/// </summary>
[Serializable]
public class CardData
{
    public const string RESOURCE_PATH = "ScriptableObject/CardResources/";

    public string id;
    public string displayString;
    public AbilityEnum ability;
    public Rarity rarity;
    public CoffeeStatPair[] statPairings = new CoffeeStatPair[0];

    [NonSerialized]
    public CardSaveData saveData;
    [NonSerialized]
    public CardResources resource;

    public event Action OnResourcesLoaded;

    [NonSerialized]
    ResourceRequest m_resourceRequest;

    /// <summary>
    /// Key of the shop whose equipped captain is this card, or empty when no shop uses it.
    /// </summary>
    public string CurrentShop
    {
        get
        {
            if (!string.IsNullOrEmpty(id))
            {
                foreach (KeyValuePair<string, ShopData> shop in SaveData.Instance.shops)
                {
                    if (shop.Value.equippedCaptain == id)
                    {
                        return shop.Key;
                    }
                }
            }
            return string.Empty;
        }
    }

    public bool CurrentlyEquipped
    {
        get { return !string.IsNullOrEmpty(CurrentShop); }
    }

    /// <summary>
    /// Starts the load once; later calls return the same request.
    /// </summary>
    public ResourceRequest GetResources()
    {
        if (m_resourceRequest == null)
        {
            m_resourceRequest = Resources.LoadAsync<CardResources>(RESOURCE_PATH + id);
            m_resourceRequest.completed += OnResourceRequestComplete;
        }
        return m_resourceRequest;
    }

    void OnResourceRequestComplete(AsyncOperation operation)
    {
        resource = m_resourceRequest.asset as CardResources;
        if (resource == null)
        {
            Debug.Log("Missing card resources at path: " + RESOURCE_PATH + id);
        }

        if (OnResourcesLoaded != null)
        {
            OnResourcesLoaded();
        }
    }

    /// <summary>
    /// Owned once it is above level 1 or holds any copies.
    /// </summary>
    public bool IsUnlocked()
    {
        return saveData != null && (saveData.level > 1 || saveData.count > 0);
    }

    /// <summary>
    /// Copies the next level costs, or 0 when the card is at its last level.
    /// </summary>
    public int CountForUpgrade()
    {
        List<int> requirements = null;
        if (saveData == null || !CardGameBalance.Instance.LevelRequirements.TryGetValue(rarity.ToString(), out requirements))
        {
            return 0;
        }

        return saveData.level < requirements.Count ? requirements[saveData.level] : 0;
    }

    public bool CanUpgrade()
    {
        int required = CountForUpgrade();
        return required > 0 && saveData.count >= required;
    }

    /// <summary>
    /// Spends the copies and raises the level; the captain stats of the current shop are applied
    /// again when this card is its captain.
    /// </summary>
    public bool Upgrade()
    {
        if (!CanUpgrade())
        {
            return false;
        }

        saveData.count -= CountForUpgrade();
        saveData.level += 1;

        if (SaveData.CurrentShop.equippedCaptain == id && GameCore.instance != null)
        {
            GameCore.instance.ApplyCaptainStats();
        }
        return true;
    }
}
