/*
 * Keeps a static reference to the most recently awakened instance and fades its CanvasGroup alpha
 * to 1 or 0 over half a second. It returns the tween so callers can chain or kill it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScreenFadeHelper : MonoBehaviour
{
    static ScreenFadeHelper _instance;
    public Image fadeImage;
    public CanvasGroup fadeGroup;

    public static ScreenFadeHelper Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // The static fade methods read _instance, so an Awake must have run before they are
        // called.
        _instance = this;
    }

    public static Tweener FadeVisible(TweenCallback callback = null)
    {
        return _instance.fadeGroup.DOFade(1f, 0.5f).SetEase(Ease.OutQuad).OnComplete(callback);
    }

    public static Tweener FadeInvisible(TweenCallback callback = null)
    {
        return _instance.fadeGroup.DOFade(0f, 0.5f).SetEase(Ease.OutQuad).OnComplete(callback);
    }
}
