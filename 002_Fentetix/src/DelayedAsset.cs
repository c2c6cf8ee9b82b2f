using System;
using UnityEngine;

/// <summary>
/// A reference to an asset by its Resources path, loaded only when asked for, so the asset is not
/// pulled into memory with whatever holds the reference.
/// </summary>
[Serializable]
public class DelayedAsset
{
	/// <summary>
	/// Resources path of the asset, without extension.
	/// </summary>
	[SerializeField]
	private string assetPath;

	[NonSerialized]
	private UnityEngine.Object m_asset;

	/// <summary>
	/// Progress of a LoadAsync; Asset is set once IsDone.
	/// </summary>
	public class AsyncLoadRequest
	{
		private readonly ResourceRequest m_request;
		private readonly UnityEngine.Object m_loaded;

		public AsyncLoadRequest(ResourceRequest request)
		{
			m_request = request;
		}

		public AsyncLoadRequest(UnityEngine.Object loaded)
		{
			m_loaded = loaded;
		}

		public bool IsDone
		{
			get { return m_request == null || m_request.isDone; }
		}

		public UnityEngine.Object Asset
		{
			get { return m_request == null ? m_loaded : m_request.asset; }
		}
	}

	public string AssetPath
	{
		get { return assetPath; }
	}

	public UnityEngine.Object Load()
	{
		if (m_asset == null && !string.IsNullOrEmpty(assetPath))
		{
			m_asset = Resources.Load(assetPath);
		}
		return m_asset;
	}

	/// <summary>
	/// Null when there is no path to load. An asset already loaded comes back in a request that is
	/// already done.
	/// </summary>
	public AsyncLoadRequest LoadAsync()
	{
		if (m_asset != null)
		{
			return new AsyncLoadRequest(m_asset);
		}
		if (string.IsNullOrEmpty(assetPath))
		{
			return null;
		}
		ResourceRequest request = Resources.LoadAsync(assetPath);
		request.completed += op => m_asset = request.asset;
		return new AsyncLoadRequest(request);
	}
}
