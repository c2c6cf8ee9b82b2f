/*
 * On iPhone X, as reported by Fentetix.iOS.IsiPhoneX, nudges a RectTransform by fixed amounts:
 * PositionOffsets moves its local position and ExpandOffsets moves its four edges. It runs once
 * from Awake, or from Start when only OnStart is set. CheckForAdjustment is public, and each
 * further call adds the same amounts again.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class UIPlatformRectAdjust : MonoBehaviour {
    public enum PlatformToAdjust {
        iPhoneX
    }

    [DisableIf("OnStart")]
    public bool OnAwake = true;

    [DisableIf("OnAwake")]
    public bool OnStart;

    public PlatformToAdjust Platform;

    public RectTransform RectToAdjust;

    [BoxGroup("PositionOffsets", false)]
    public bool PositionOffsets;
    [BoxGroup("PositionOffsets", false)]
    [ShowIf("PositionOffsets")]
    public float yPositionAdjustment;
    [BoxGroup("PositionOffsets", false)]
    [ShowIf("PositionOffsets")]
    public float xPositionAdjustment;

    [BoxGroup("ExpandOffsets", false)]
    public bool ExpandOffsets;
    [BoxGroup("ExpandOffsets", false)]
    [ShowIf("ExpandOffsets")]
    public float topOffset;
    [BoxGroup("ExpandOffsets", false)]
    [ShowIf("ExpandOffsets")]
    public float bottomOffset;
    [BoxGroup("ExpandOffsets", false)]
    [ShowIf("ExpandOffsets")]
    public float leftOffset;
    [BoxGroup("ExpandOffsets", false)]
    [ShowIf("ExpandOffsets")]
    public float rightOffset;

    private void Reset()
    {
        if (null == RectToAdjust)
        {
            RectToAdjust = GetComponent<RectTransform>();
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
        if (OnStart && !OnAwake)
        {
            CheckForAdjustment();
        }
    }

    public void CheckForAdjustment()
    {
        if (Platform == PlatformToAdjust.iPhoneX && Fentetix.iOS.IsiPhoneX())
        {
            if (PositionOffsets)
            {
                // Adds to the current position rather than replacing it, so x and y shift by the
                // adjustments and z is kept.
                RectToAdjust.localPosition = new Vector3(RectToAdjust.localPosition.x + xPositionAdjustment, RectToAdjust.localPosition.y + yPositionAdjustment, RectToAdjust.localPosition.z);
            }

            if (ExpandOffsets)
            {
                // Positive values move each edge inward: a topOffset of 40 lowers offsetMax.y by
                // 40, so the top edge drops 40 units, and a leftOffset of 10 raises offsetMin.x by
                // 10.
                RectToAdjust.offsetMax = new Vector2(RectToAdjust.offsetMax.x - rightOffset, RectToAdjust.offsetMax.y - topOffset);
                RectToAdjust.offsetMin = new Vector2(RectToAdjust.offsetMin.x + leftOffset, RectToAdjust.offsetMin.y + bottomOffset);
            }
        }
    }
}
