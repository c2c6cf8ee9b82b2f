using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays transitions from TransitionDataSO on this object: LocalMove tweens move this transform,
/// Fade tweens fade the CanvasGroup (this object's when none is set). The in transition goes from
/// its start values to its end values; the out transition goes from wherever the object is to its
/// own end values. OnTransitionOutFinish fires when the out transition has finished (screens close
/// on it).
/// </summary>
public class TransitionHelper : MonoBehaviour
{
	public TransitionHolder transitionIn;

	/// <summary>
	/// When this names no transition, the in transition's pairedTransition is used, and failing
	/// that the in transition is played back to its start values.
	/// </summary>
	public TransitionHolder transitionOut;

	public CanvasGroup canvasGroup;

	/// <summary>
	/// Snaps to the start pose when enabled and transitions in on the next frame, for screens whose
	/// code only calls SetToStart (or nothing). Turn off for objects that are driven by hand.
	/// </summary>
	public bool transitionInOnEnable = true;

	public UnityEvent OnTransitionOutFinish = new UnityEvent();

	private static int s_idCounter;

	private string m_tweenId;
	private bool m_isIn;
	private int m_outTweensLeft;
	private Coroutine m_waitRoutine;

	/// <summary>
	/// Id given to every tween this helper starts, so they can be killed together. Unique per helper
	/// unless set.
	/// </summary>
	public string tweenId
	{
		get
		{
			if (string.IsNullOrEmpty(m_tweenId))
			{
				m_tweenId = "TransitionHelper" + (++s_idCounter);
			}
			return m_tweenId;
		}
		set
		{
			DOTween.Kill(tweenId);
			m_tweenId = value;
		}
	}

	private void OnEnable()
	{
		if (transitionInOnEnable)
		{
			SetToStart();
			WaitTransitionIn();
		}
	}

	private void OnDisable()
	{
		m_waitRoutine = null;
	}

	private void OnDestroy()
	{
		DOTween.Kill(tweenId);
	}

	public void SetToStart()
	{
		StopTweens();
		m_isIn = false;
		ApplyValues(GetInTransition(), true);
	}

	public void SetToEnd()
	{
		StopWaiting();
		StopTweens();
		m_isIn = true;
		ApplyValues(GetInTransition(), false);
	}

	/// <summary>
	/// Plays the in transition from the current pose. Does nothing if it is already in or going in,
	/// unless restart is true.
	/// </summary>
	public void TransitionIn(bool restart = false)
	{
		if (m_isIn && !restart)
		{
			return;
		}
		StopWaiting();
		StopTweens();
		m_isIn = true;

		TransitionDataSO.TransitionData data = GetInTransition();
		if (data == null || data.tweens == null)
		{
			return;
		}
		for (int i = 0; i < data.tweens.Length; i++)
		{
			CreateTween(data.tweens[i], false);
		}
	}

	/// <summary>
	/// Transitions in on the next frame, once the caller's layout and data are in place.
	/// </summary>
	public void WaitTransitionIn()
	{
		StopWaiting();
		if (isActiveAndEnabled)
		{
			m_waitRoutine = StartCoroutine(WaitFrameThenTransitionIn());
		}
		else
		{
			TransitionIn();
		}
	}

	public void TransitionOut()
	{
		StopWaiting();
		StopTweens();
		m_isIn = false;

		List<Tween> tweens = new List<Tween>();
		TransitionDataSO.TransitionData outData = GetOutTransition();
		if (outData != null && outData.tweens != null)
		{
			for (int i = 0; i < outData.tweens.Length; i++)
			{
				AddIfNotNull(tweens, CreateTween(outData.tweens[i], false));
			}
		}
		else
		{
			TransitionDataSO.TransitionData inData = GetInTransition();
			if (inData != null && inData.tweens != null)
			{
				for (int i = 0; i < inData.tweens.Length; i++)
				{
					AddIfNotNull(tweens, CreateTween(inData.tweens[i], true));
				}
			}
		}

		if (tweens.Count == 0)
		{
			OnTransitionOutFinish.Invoke();
			return;
		}

		m_outTweensLeft = tweens.Count;
		for (int i = 0; i < tweens.Count; i++)
		{
			tweens[i].OnComplete(OnOutTweenComplete);
		}
	}

	private void OnOutTweenComplete()
	{
		m_outTweensLeft--;
		if (m_outTweensLeft == 0)
		{
			OnTransitionOutFinish.Invoke();
		}
	}

	private IEnumerator WaitFrameThenTransitionIn()
	{
		yield return null;
		m_waitRoutine = null;
		TransitionIn();
	}

	private void StopWaiting()
	{
		if (m_waitRoutine != null)
		{
			StopCoroutine(m_waitRoutine);
			m_waitRoutine = null;
		}
	}

	private void StopTweens()
	{
		m_outTweensLeft = 0;
		DOTween.Kill(tweenId);
	}

	private static void AddIfNotNull(List<Tween> list, Tween tween)
	{
		if (tween != null)
		{
			list.Add(tween);
		}
	}

	private TransitionDataSO.TransitionData GetInTransition()
	{
		return FindTransition(transitionIn == null ? null : transitionIn.targetName);
	}

	private TransitionDataSO.TransitionData GetOutTransition()
	{
		TransitionDataSO.TransitionData data = FindTransition(transitionOut == null ? null : transitionOut.targetName);
		if (data == null)
		{
			TransitionDataSO.TransitionData inData = GetInTransition();
			if (inData != null)
			{
				data = FindTransition(inData.pairedTransition);
			}
		}
		return data;
	}

	private static TransitionDataSO.TransitionData FindTransition(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			return null;
		}
		return TransitionDataSO.Instance.GetTransition(name);
	}

	private CanvasGroup FadeGroup
	{
		get
		{
			if (canvasGroup == null)
			{
				canvasGroup = GetComponent<CanvasGroup>();
			}
			return canvasGroup;
		}
	}

	/// <summary>
	/// Snaps every tween of the transition to its start (or end) value.
	/// </summary>
	private void ApplyValues(TransitionDataSO.TransitionData data, bool start)
	{
		if (data == null || data.tweens == null)
		{
			return;
		}
		for (int i = 0; i < data.tweens.Length; i++)
		{
			TransitionDataSO.TransitionTween t = data.tweens[i];
			switch (t.animationType)
			{
				case TransitionAnimationType.LocalMove:
					transform.localPosition = start ? t.startValueV3 : t.endValueV3;
					break;
				case TransitionAnimationType.Fade:
					if (FadeGroup != null)
					{
						FadeGroup.alpha = start ? t.startValueFloat : t.endValueFloat;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Starts one tween towards the tween's end value (or its start value when toStart is true).
	/// </summary>
	private Tween CreateTween(TransitionDataSO.TransitionTween t, bool toStart)
	{
		Tweener tweener = null;
		switch (t.animationType)
		{
			case TransitionAnimationType.LocalMove:
				tweener = transform.DOLocalMove(toStart ? t.startValueV3 : t.endValueV3, t.duration);
				break;
			case TransitionAnimationType.Fade:
				if (FadeGroup != null)
				{
					tweener = FadeGroup.DOFade(toStart ? t.startValueFloat : t.endValueFloat, t.duration);
				}
				break;
		}
		if (tweener == null)
		{
			return null;
		}
		tweener.easeOvershootOrAmplitude = t.overshoot;
		return tweener.SetEase(t.easeType).SetDelay(t.delay).SetId(tweenId);
	}
}
