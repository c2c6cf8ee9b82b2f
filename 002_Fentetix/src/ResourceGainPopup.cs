using System.Collections;
using DG.Tweening;
using Fentetix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short "+count" notice with a resource icon. ShowResourceGain opens the screen and calls
/// DisplayGain, which resets the fade and transition, picks the sprite and starts a 2 s timer. The
/// timer then calls TransitionOut, which is guarded so the out transition starts only once, and
/// OnTransitionFinish removes the screen.
/// </summary>
public class ResourceGainPopup : UIScreenManager.UIScreen
{
    public CanvasGroup fadeGroup;
    public Image[] resourceIcons;
    public TextMeshProUGUI countText;
    public TransitionHelper transition;

    /// <summary>
    /// Set on the first TransitionOut and never reset, so later calls on this instance do nothing.
    /// </summary>
    private bool m_transitionOut;

    public static void ShowResourceGain(int count, ResourceType rt, Rarity rarity = Rarity.common)
    {
        ResourceGainPopup screenComponent = UIScreenManager.Instance.Show<ResourceGainPopup>("ResourceGainPopup");
        if (null != screenComponent)
        {
            screenComponent.DisplayGain(count, rt, rarity);
        }
    }

    public void DisplayGain(int count, ResourceType rt, Rarity rarity = Rarity.common)
    {
        fadeGroup.alpha = 0f;
        transition.SetToStart();
        countText.text = "+" + count;
        Sprite sprite = ScriptableSingleton<UICommonSprites>.Instance[rt];
        // Captain cards and blueprints replace the resource sprite with one picked by rarity;
        // every other type keeps the sprite for its resource type.
        if (rt == ResourceType.captaincard)
        {
            sprite = ScriptableSingleton<UICommonSprites>.Instance.GetCardSpriteForRarity(rarity);
        }
        if (rt == ResourceType.blueprint)
        {
            sprite = ScriptableSingleton<UICommonSprites>.Instance.GetClothSpriteForRarity(rarity);
        }
        // All icon images get the same sprite.
        for (int i = 0; i < resourceIcons.Length; i++)
        {
            resourceIcons[i].sprite = sprite;
        }
        transition.TransitionIn(true);
        StartCoroutine(WaitTransitionOut());
    }

    public void TransitionOut()
    {
        if (!m_transitionOut)
        {
            m_transitionOut = true;
            transition.TransitionOut();
        }
    }

    private IEnumerator WaitTransitionOut()
    {
        yield return new WaitForSeconds(2f);
        TransitionOut();
        yield break;
    }

    public void OnTransitionFinish()
    {
        RemoveSelf();
    }
}
