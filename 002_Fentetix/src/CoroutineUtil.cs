using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that has no MonoBehaviour of its own (or whose object may go away), on a
/// hidden host object made on first use that survives scene loads.
/// </summary>
public static class CoroutineUtil
{
	private class CoroutineHost : MonoBehaviour
	{
	}

	private static CoroutineHost s_host;

	private static CoroutineHost Host
	{
		get
		{
			if (s_host == null)
			{
				GameObject go = new GameObject("CoroutineUtil");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_host = go.AddComponent<CoroutineHost>();
			}
			return s_host;
		}
	}

	public static Coroutine StartCoroutineOnly(IEnumerator routine)
	{
		return Host.StartCoroutine(routine);
	}

	public static void StopCoroutineOnly(Coroutine routine)
	{
		if (routine != null && s_host != null)
		{
			s_host.StopCoroutine(routine);
		}
	}

	/// <summary>
	/// Calls the action after the given seconds of game (scaled) time.
	/// </summary>
	public static void SimpleTimer(float seconds, Action action)
	{
		StartCoroutineOnly(SimpleTimerEnumerator(seconds, action));
	}

	public static IEnumerator SimpleTimerEnumerator(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		if (action != null)
		{
			action();
		}
	}

	/// <summary>
	/// Calls the action on the next frame.
	/// </summary>
	public static void SimpleWaitFrame(Action action)
	{
		StartCoroutineOnly(SimpleWaitFrameEnumerator(action));
	}

	public static IEnumerator SimpleWaitFrameEnumerator(Action action)
	{
		yield return null;
		if (action != null)
		{
			action();
		}
	}

	public static void StartCoroutineWithDelay(Action action, float seconds)
	{
		SimpleTimer(seconds, action);
	}

	public static IEnumerator WaitforSecondsEnumerator(float seconds)
	{
		yield return new WaitForSeconds(seconds);
	}

	public static IEnumerator WaitForRealSecondsEnumerator(float seconds)
	{
		yield return new WaitForSecondsRealtime(seconds);
	}
}
