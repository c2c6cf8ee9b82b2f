/*
 * Wraps DelayedAsset loading for Unity objects. Get loads synchronously and casts the result.
 * GetAsync starts a load request and a coroutine that polls it every frame, then passes the cast
 * asset to the callback once the load is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Coffee.UIParticleExtensions;
using UnityEngine;

[Serializable]
public class AssetPackage
{
    public string AssetKey;
    public DelayedAsset AssetContent;
}

[ExecuteInEditMode]
public class AssetManager : SingletonBehaviour<AssetManager>
{
    public static AssetManager instance
    {
        get
        {
            return SingletonBehaviour<AssetManager>.Instance;
        }
    }

    /// <summary>
    /// Gets the DelayedAsset.
    /// </summary>
    public T Get<T>(DelayedAsset asset) where T : UnityEngine.Object
    {
        return (T)asset.Load();
    }

    /// <summary>
    /// Gets the asset on the async.
    /// </summary>
    public void GetAsync<T>(DelayedAsset asset, Action<T> resourceCallback) where T : UnityEngine.Object
    {
        DelayedAsset.AsyncLoadRequest loadRequest = null;
        loadRequest = asset.LoadAsync();
        // When LoadAsync returns no request, no coroutine starts and the callback is never
        // invoked.
        if (loadRequest == null) {
            return;
        }

        StartCoroutine(delayAssetLoad(loadRequest, resourceCallback));
    }

    private IEnumerator delayAssetLoad<T>(DelayedAsset.AsyncLoadRequest loadRequest, Action<T> resourceCallback) where T : UnityEngine.Object
    {
        while (loadRequest.IsDone == false) {
            yield return null;
        }

        // The cast throws if the loaded asset is not a T.
        resourceCallback((T)loadRequest.Asset);
        yield return null;
    }
}
