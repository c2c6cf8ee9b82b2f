using UnityEngine;

/// <summary>
/// Base for components that live once in a scene. Instance is the live one: set in Awake, or found
/// in the loaded scenes on first use; it is null when none exists (callers such as
/// UICallToActionController check for that). A second copy destroys its own GameObject.
/// </summary>
public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T s_instance;

	public static T Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType<T>();
			}
			return s_instance;
		}
	}

	protected SingletonBehaviour()
	{
	}

	protected virtual void Awake()
	{
		if (s_instance != null && s_instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this as T;
	}

	protected virtual void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
