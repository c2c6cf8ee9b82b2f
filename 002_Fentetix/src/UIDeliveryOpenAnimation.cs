/*
 * Plays a full-screen reveal of a delivered wearable. Create shows the screen, and
 * SetupWithPackage copies the given package image into the animation root, loads the wearable's
 * icon and schedules every step in one call as delayed tweens and invokes. The copy flies to the
 * centre, stretches and shakes, then a pop swaps it for the item icon with confetti and sparkles,
 * and finally the root fades and the screen is removed. Awake hides the layers before anything
 * runs, and BackgroundClick can end the screen early once dismissal is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDeliveryOpenAnimation : UIScreenManager.UIScreen
{
	public CanvasGroup RootCG;

	public CanvasGroup backgroundCG;

	public CanvasGroup SunburstCG;

	public CanvasGroup PopCG;

	public CanvasGroup ItemCG;

	public RectTransform PkgRoot;

	public RectTransform SunburstRect;

	public RectTransform PopRoot;

	public GameObject PkgConfetti;

	public ParticleSystem ItemSparkles;

	public Image ItemIcon;

	private RectTransform PkgToAnimate;

	private Image PkgIcon;

	/// <summary>
	/// False until EnableClickDismiss runs 1 s after the pop, and reset by the first accepted click
	/// so that a second click does nothing.
	/// </summary>
	private bool clickToDismiss;

	public static void Create(RectTransform packageToDupe, string wearableName)
	{
		UIDeliveryOpenAnimation screenComponent = UIScreenManager.Instance.Show<UIDeliveryOpenAnimation>();
		if (null != screenComponent)
		{
			screenComponent.SetupWithPackage(packageToDupe, wearableName);
		}
	}

	private void Awake()
	{
		backgroundCG.alpha = 0f;
		SunburstCG.alpha = 0f;
		PopCG.alpha = 0f;
		ItemCG.alpha = 0f;
	}

	private void SetupWithPackage(RectTransform packageToDupe, string wearableName)
	{
		ItemIcon.sprite = SpriteDataMapping<WearableIcons>.Instance.GetIcon(wearableName);
		// Keeping the world position starts the copy exactly over the original package before it
		// moves to the root's centre.
		GameObject obj = UnityEngine.Object.Instantiate(packageToDupe.gameObject, PkgRoot, true);
		PkgToAnimate = obj.GetComponent<RectTransform>();
		PkgIcon = obj.GetComponent<Image>();
		PkgIcon.enabled = true;
		backgroundCG.DOFade(1f, 0.5f);
		SunburstCG.DOFade(1f, 0.5f).SetDelay(0.5f);
		PkgToAnimate.DOLocalMove(Vector3.zero, 1f, false).SetEase(Ease.OutBack);
		PkgToAnimate.DOScale(Vector3.one * 3f, 1f).SetEase(Ease.OutBack);
		// FastBeyond360 makes the 361° target spin the full turn instead of taking the shortest
		// path.
		PkgToAnimate.DOLocalRotate(new Vector3(0f, 0f, 361f), 1f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
		// Timeline: a 1 s intro (introDuration), then a 2 s stretch and shake (stretchDuration). The
		// pop fires at 2.5 s, click-to-dismiss opens at 4 s, and the auto fade starts at 8 s.
		float stretchDuration = 2f;
		float introDuration = 1f;
		PkgToAnimate.DOScale(new Vector3(5.5f, 7.5f, 3f), stretchDuration).SetDelay(introDuration);
		PkgToAnimate.DOShakePosition(stretchDuration, 8f, 10, 90f, false, true).SetDelay(introDuration);
		PkgToAnimate.DOShakeRotation(stretchDuration, 15f, 10, 90f, true).SetDelay(introDuration);
		AudioController.Play("craft_collect_stretch", 1f, introDuration, 0f);
		// Example: the delay is (1 + 2) × 0.85 = 2.55 s, so the sunburst grows to 2.5× over 1 s,
		// starting just after the pop.
		SunburstRect.DOScale(Vector3.one * 2.5f, stretchDuration / 2f).SetDelay((introDuration + stretchDuration) * 0.85f);
		float delay = stretchDuration + introDuration - 0.5f;
		// Starting at 0.9 scale gives the pop a 0.1 s grow to full size while it fades in.
		PopRoot.localScale = Vector3.one * 0.9f;
		PopCG.DOFade(0.8f, 0.1f).SetDelay(delay);
		PopRoot.DOScale(Vector3.one, 0.1f).SetDelay(delay).OnComplete(delegate
		{
			PkgConfetti.SetActive(true);
			ItemSparkles.Play();
			PkgIcon.enabled = false;
			ItemCG.alpha = 1f;
			// Hides the pop flash so that only the item icon remains.
			PopCG.alpha = 0f;
		});
		AudioController.Play("craft_collect_pop", 1f, delay, 0f);
		Invoke("EnableClickDismiss", stretchDuration + introDuration + 1f);
		RootCG.DOFade(0f, 0.5f).SetDelay(stretchDuration + introDuration + 5f).OnStart(delegate
		{
			ItemSparkles.gameObject.SetActive(false);
		})
			.OnComplete(delegate
			{
				RemoveSelf();
			});
	}

	private void EnableClickDismiss()
	{
		clickToDismiss = true;
	}

	public void BackgroundClick()
	{
		if (clickToDismiss)
		{
			clickToDismiss = false;
			// Kills the tweens targeting the screen's GameObject, then refreshes the collection
			// view before the screen is removed.
			DOTween.Kill(base.gameObject);
			CollectionPopup.TryRefresh();
			RemoveSelf();
		}
	}
}
