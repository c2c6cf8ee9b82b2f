/*
 * On iPhone X, as reported by Fentetix.iOS.IsiPhoneX, moves the rect's top anchor to IPHONE_YMAX
 * while keeping its edge offsets. This runs in Awake, or in Start if only OnStart is set.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class UINotchRectAdjust : MonoBehaviour {
    private const float IPHONE_YMAX = 0.9630542f;

    public enum PlatformToAdjust {
        iPhoneX
    }

    [DisableIf("OnStart")]
    public bool OnAwake = true;

    [DisableIf("OnAwake")]
    public bool OnStart;

    public PlatformToAdjust Platform;

    public RectTransform RectToAdjust;

    private void Reset()
    {
        if (null == RectToAdjust)
        {
            RectToAdjust = this.gameObject.GetComponent<RectTransform>();
        }
    }

    private void Awake()
    {
        if (OnAwake)
        {
            CheckForAdjustment();
        }
    }

    private void Start()
    {
        // The !OnAwake check keeps the adjustment from running twice.
        if (OnStart && !OnAwake)
        {
            CheckForAdjustment();
        }
    }

    public void CheckForAdjustment()
    {
        if (Platform == PlatformToAdjust.iPhoneX && Fentetix.iOS.IsiPhoneX())
        {
            // Changing anchorMax alone would shift the edges, so the offsets are saved first and
            // written back against the new anchor.
            var oldOffsetMin = RectToAdjust.offsetMin;
            var oldOffsetMax = RectToAdjust.offsetMax;

            RectToAdjust.anchorMax = new Vector2(RectToAdjust.anchorMax.x, IPHONE_YMAX);

            RectToAdjust.offsetMin = oldOffsetMin;
            RectToAdjust.offsetMax = oldOffsetMax;
        }
    }
}
