/*
 * Base component for tutorial steps. It records step coroutines so they can all be stopped
 * together and places a pointer finger on a target element. It can also schedule a delayed black
 * overlay whose mask shrinks in. Static helpers check saved progress for crafted items, equipped
 * slots and the captain. Every SetPointerTarget overload funnels into _setPointerTarget, and
 * HideFinger and ResetFade undo the pointer and the overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using Sirenix.OdinInspector;

public class TutorialBehaviour : MonoBehaviour
{
	[BoxGroup("Layout")]
	public RectTransform pointerTransform;
	[BoxGroup("Layout")]
	public Image fingerImage;
	[BoxGroup("Layout")]
	public CanvasGroup fingerCG;

	[BoxGroup("BlackFade")]
	public GameObject BlackFadeRoot;

	[BoxGroup("BlackFade")]
	public GameObject BlackFadeMaskRoot;

	[BoxGroup("BlackFade")]
	public SpriteRenderer BlackFadeSprite;

	[BoxGroup("BlackFade")]
	public Transform BlackFadeMaskTransform;

	private Sequence blackFadeTweenSequence;

	private Tweener blackFadeTweenOut;

	/// <summary>
	/// These are the overlay sprite's alpha values: the first is reached after the 2-second shrink,
	/// and the second after a further 10 seconds.
	/// </summary>
	private float fadeWeightStart = 0.310f;
	private float fadeWeightEnd = 0.580f;

	/// <summary>
	/// The mask scale starts at 2000, shrinks to 400 during the fade, and grows back to 2000 on
	/// reset.
	/// </summary>
	private float fadeMaskStart = 2000f;
	private float fadeMaskEnd = 400f;

	public float DefaultRotation = -8f;

	/// <summary>
	/// Holds every coroutine started through StartStep, so that CleanupAndKill can stop them
	/// together.
	/// </summary>
	List<Coroutine> coroutinesStarted = new List<Coroutine>();

	protected virtual void Awake()
	{
		HideFinger();
	}

	protected virtual void Start()
	{
		// Subscribe to reset event
		SaveSystem.OnDestructiveGameReset -= CleanupAndKill;
		SaveSystem.OnDestructiveGameReset += CleanupAndKill;
	}


	public virtual void CleanupAndKill()
	{
		foreach(Coroutine coroutine in coroutinesStarted)
		{
			if(null != coroutine)
			{
				CoroutineUtil.StopCoroutineOnly(coroutine);	
			}
		}
		// Clearing the list means later StartStep calls begin with an empty record.
		coroutinesStarted.Clear();
	}

	/// <summary>
	/// Returns the handle just stored, so a caller can yield on it to wait until that step
	/// finishes.
	/// </summary>
	public Coroutine StartStep(IEnumerator stepToStart)
	{
		coroutinesStarted.Add(CoroutineUtil.StartCoroutineOnly(stepToStart));
		return coroutinesStarted[coroutinesStarted.Count - 1];
	}

	public void HideFinger()
	{
		if(null != fingerCG)
		{
			// DOKill(true) completes any running finger fade before killing it; then the finger is
			// hidden and the overlay fades out with animation.
			fingerCG.DOKill(true);
			fingerCG.alpha = 0.0f;
		}
		ResetFade(false);
	}

	public void SetPointerTarget(Transform p_target)
	{
		_setPointerTarget(p_target, default(Vector2), DefaultRotation, null);
	}

	public void SetPointerTarget(Transform p_target, float withFadeAfterSeconds)
	{
		_setPointerTarget(p_target, default(Vector2), DefaultRotation, withFadeAfterSeconds);
	}

	public void SetPointerTarget(Transform p_target, Vector2 offset, float? withFadeAfterSeconds = null)
	{
		_setPointerTarget(p_target, offset, DefaultRotation, withFadeAfterSeconds);
	}

	public void SetPointerTargetWithRotation(Transform p_target, Vector2 offset, float rotation, float? withFadeAfterSeconds = null)
	{
		_setPointerTarget(p_target, offset, rotation, withFadeAfterSeconds);
	}

	/// <summary>
	/// A null target is ignored. Otherwise any previous overlay is cleared instantly and the
	/// pointer is reparented to the target, so it follows it at the given local offset and z
	/// rotation. The finger fades in over 0.5 seconds, and a delay value schedules the black fade.
	/// </summary>
	private void _setPointerTarget(Transform p_target, Vector2 offset, float rotation, float? fadeAfterDelay)
	{
		if(null == p_target)
		{
			return;
		}

		ResetFade(true);

		pointerTransform.SetParent(p_target);
		pointerTransform.localScale = Vector3.one;
		pointerTransform.anchoredPosition = offset;	// assume small enough not to cross canvas
		pointerTransform.localEulerAngles = new Vector3(0, 0, rotation);

		fingerCG.DOFade(1, 0.5f);

		if(fadeAfterDelay.HasValue)
		{
			SetupBlackFade(fadeAfterDelay.Value);
		}
	}

	/// <summary>
	/// With skipAnimation, any grow-back tween is killed and the overlay is hidden at once. Without
	/// it, a running fade sequence is killed and the mask scales back to 2000 over 0.25 seconds;
	/// the completion callback calls ResetFade again, which, now with no tween left, hides the
	/// roots, clears the sprite colour and resets the scale.
	/// </summary>
	public void ResetFade(bool skipAnimation = false)
	{
		if(null == BlackFadeRoot)
		{
			return;
		}

		if(skipAnimation && blackFadeTweenOut != null)
		{
			blackFadeTweenOut.Kill(false);
			blackFadeTweenOut = null;
		}

		if(blackFadeTweenSequence != null)
		{
			blackFadeTweenSequence.Kill(false);
			blackFadeTweenSequence = null;

			if(!skipAnimation)
			{
				if(null == blackFadeTweenOut)
				{
					if(BlackFadeMaskTransform.localScale.x < fadeMaskStart)
					{
						blackFadeTweenOut = BlackFadeMaskTransform.DOScale(new Vector3(fadeMaskStart, fadeMaskStart, 1), 0.25f).OnComplete(() =>
								{
									blackFadeTweenSequence = null;
									blackFadeTweenOut = null;
									ResetFade();
								});
					}
				}
			}
		}

		if(null == blackFadeTweenOut)
		{
			if(null != BlackFadeRoot)
			{
				BlackFadeRoot.SetActive(false);	
			}
			if(null != BlackFadeMaskRoot)
			{
				BlackFadeMaskRoot.SetActive(false);
			}
			if(BlackFadeSprite != null)
			{
				BlackFadeSprite.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			}
			if(BlackFadeMaskTransform != null)
			{
				BlackFadeMaskTransform.localScale = new Vector3(fadeMaskStart, fadeMaskStart, 1);
			}
		}
	}

	/// <summary>
	/// After the delay, the mask shrinks to 400 over 2 seconds while the sprite darkens to alpha
	/// 0.31, then it darkens to 0.58 over 10 more seconds. For example, a delay of 10 reaches full
	/// darkness at 22 seconds. Any running sequence is reset first.
	/// </summary>
	public void SetupBlackFade(float delay)
	{
		if(null == BlackFadeRoot)
		{
			return;
		}

		if(blackFadeTweenSequence != null)
		{
			ResetFade();
		}

		BlackFadeRoot.SetActive(true);
		BlackFadeMaskRoot.SetActive(true);
		blackFadeTweenSequence = DOTween.Sequence();
		blackFadeTweenSequence.Append(BlackFadeMaskTransform.DOScale(new Vector3(fadeMaskEnd, fadeMaskEnd, 0.0f), 2f));
		blackFadeTweenSequence.Join(BlackFadeSprite.DOColor(new Color(0.0f, 0.0f, 0.0f, fadeWeightStart), 2.0f));
		blackFadeTweenSequence.Append(BlackFadeSprite.DOColor(new Color(0.0f, 0.0f, 0.0f, fadeWeightEnd), 10.0f));
		blackFadeTweenSequence.PrependInterval(delay);
	}

	/// <summary>
	/// True only when every fte_first_crafts item has level 1 or higher; an empty list gives true.
	/// </summary>
	public static bool HaveCraftedFTEItems()
	{
		for(int i = 0; i < GameBalance.Instance.fte_first_crafts.Length; i++)
		{
			if(WearableManager.GetWearableLevel(GameBalance.Instance.fte_first_crafts[i]) < 1)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A slot counts as equipped when its key is present and its value is neither null nor empty.
	/// </summary>
	public static bool HaveEquippedSlot(Slot s)
	{
		return SaveData.CurrentShop.employeeOutfit.equippedWearables.ContainsKey(s) &&
		       !System.String.IsNullOrEmpty(SaveData.CurrentShop.employeeOutfit.equippedWearables[s]);
	}

	/// <summary>
	/// True when every slot in fte_craft_slots is equipped; an empty list gives true.
	/// </summary>
	public static bool HaveEquippedAllFTESlots()
	{
		List<Slot> fteSlots = new List<Slot>(GameBalance.Instance.fte_craft_slots);
		foreach(var slot in fteSlots)
		{
			if(!HaveEquippedSlot(slot))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True when a captain id is set and it is not the "defaultcaptain" id.
	/// </summary>
	public static bool HaveEquippedCaptain()
	{
		return !String.IsNullOrEmpty(SaveData.CurrentShop.equippedCaptain) &&
				SaveData.CurrentShop.equippedCaptain != "defaultcaptain";
	}
}
