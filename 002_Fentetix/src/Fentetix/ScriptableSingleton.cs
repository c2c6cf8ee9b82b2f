using UnityEngine;

namespace Fentetix
{
	/// <summary>
	/// A ScriptableObject asset loaded once from Resources/ScriptableObject/ plus the type name.
	/// Instance loads it on first use; LoadAsync loads it ahead of time (GameLogic.Init waits on these
	/// requests). OnInit runs once, when the instance is set. With no asset a fresh instance with the
	/// class defaults is used.
	/// </summary>
	public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T>
	{
		protected const string DEFAULT_PATH = "ScriptableObject/";

		private static T s_instance;

		public static T Instance
		{
			get
			{
				if (s_instance == null)
				{
					SetInstance(Resources.Load<T>(AssetPath));
				}
				return s_instance;
			}
		}

		private static string AssetPath
		{
			get { return DEFAULT_PATH + typeof(T).Name; }
		}

		/// <summary>
		/// Starts loading the asset and returns the request; when it completes the instance is set and
		/// OnInit has run. Returns null when the instance is already loaded.
		/// </summary>
		public static ResourceRequest LoadAsync()
		{
			if (s_instance != null)
			{
				return null;
			}
			ResourceRequest request = Resources.LoadAsync<T>(AssetPath);
			request.completed += op =>
			{
				if (s_instance == null)
				{
					SetInstance(request.asset as T);
				}
			};
			return request;
		}

		private static void SetInstance(T asset)
		{
			if (asset == null)
			{
				Debug.Log("Missing asset at path: " + AssetPath + ", using defaults");
				asset = CreateInstance<T>();
			}
			s_instance = asset;
			asset.OnInit();
		}

		protected virtual void OnInit()
		{
		}
	}
}
