using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Banner shown on the UI canvas when a captain's ability fires: captain name, ability name and
/// icon. It fades in, stays, fades out and destroys itself.
/// </summary>
public class AbilityBannerView : MonoBehaviour
{
    public Localize captainNameLoc;
    public Localize abilityNameLoc;
    public Image abilityIcon;
    public CanvasGroup fadeGroup;

    public float fadeSeconds = 0.25f;
    public float showSeconds = 2f;

    public void Init(string captainId, AbilityEnum ability)
    {
        if (null != captainNameLoc)
        {
            captainNameLoc.SetTerm("CAPTAINS/" + captainId + "_NAME");
        }
        if (null != abilityNameLoc)
        {
            abilityNameLoc.SetTerm(Localizer.GetTermKey(ability));
        }
        if (null != abilityIcon && null != SpriteDataMapping<AbilityIcons>.Instance)
        {
            abilityIcon.sprite = SpriteDataMapping<AbilityIcons>.Instance.GetIcon(ability);
        }

        if (null == fadeGroup)
        {
            Destroy(gameObject, showSeconds);
            return;
        }

        fadeGroup.alpha = 0f;
        fadeGroup.DOFade(1f, fadeSeconds);
        fadeGroup.DOFade(0f, fadeSeconds)
            .SetDelay(fadeSeconds + showSeconds)
            .OnComplete(() => Destroy(gameObject));
    }
}
