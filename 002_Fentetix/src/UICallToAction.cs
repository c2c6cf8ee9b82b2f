/*
 * Lists call-to-action kinds and a component that tags a UI object with one kind, a CanvasGroup
 * and a target object. Reset fills missing references from the same GameObject.
 */
using UnityEngine;

public enum CallToActionType
{
    None,
    ShowCaptainMaxLevelWidget, 
    ShowCaptainNotificationBannerWidget,
    MoonGemDrip,
    PFRedemption,
    SpecialOffer,
    DailyReward
}

public class UICallToAction : MonoBehaviour
{
    public CallToActionType callType = CallToActionType.None;

    public CanvasGroup canvasGroup;
    public GameObject targetObject;

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, so the defaults apply
    /// at authoring time.
    /// </summary>
    void Reset() {
        if (canvasGroup == null) {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (targetObject == null) {
            targetObject = this.gameObject;
        }
    }
}
