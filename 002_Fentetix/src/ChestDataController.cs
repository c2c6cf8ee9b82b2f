/*
 * Scene singleton that starts the chest-opening screen and loads chest prefabs from Resources by
 * size name.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChestDataController : SingletonBehaviour<ChestDataController>
{
    /// <summary>
    /// Lower-case alias that returns the same SingletonBehaviour Instance.
    /// </summary>
    public static ChestDataController instance
    {
        get
        {
            return ChestDataController.Instance;
        }
    }

    // INSPECTOR //
    public ChestAnimation mainChestAnim;

    // PRIVATE MEMBERS //
    Dictionary<string, GameObject> m_chestOpenPrefabs = new Dictionary<string, GameObject>();

    // PUBLIC METHODS //

    public ChestAnimation StartChestOpen(ChestSize size)
    {
        // Activating first runs ChestAnimation.OnEnable before the animation starts.
        mainChestAnim.gameObject.SetActive(true);
        mainChestAnim.StartAnimation(size);
        return mainChestAnim;
    }

    public ResourceRequest GetChestOpenPrefab(ChestSize size, out GameObject go)
    {
        // Downgrading BitFTE chests to Bit Chests while we don't have any FTE assets
        if (size == ChestSize.BitFTE)
        {
            size = ChestSize.Bit;
        }
        // BitFTE is mapped to Bit before the lookup, so both load "Chests/Bit".
        return GetChestOpenPrefab(size.ToString(), out go);
    }

    public ResourceRequest GetChestOpenPrefab(string size, out GameObject go)
    {
        // Whatever the first Resources.Load returns for a size, including null, is cached under
        // that key; a cached entry comes back through go with a null request, and ChestAnimation
        // uses only go.
        go = Resources.Load("Chests/" + size) as GameObject;
        if (!m_chestOpenPrefabs.ContainsKey(size))
        {
            m_chestOpenPrefabs.Add(size, go);
        }

        if (m_chestOpenPrefabs.ContainsKey(size))
        {
            go = m_chestOpenPrefabs[size];
            return null;
        }

        var req = Resources.LoadAsync("Chests/" + size);
        req.completed += (obj) =>
        {
            m_chestOpenPrefabs[size] = req.asset as GameObject;
        };
        go = null;
        return req;
    }
}
