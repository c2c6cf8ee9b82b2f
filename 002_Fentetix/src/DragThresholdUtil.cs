/*
 * Scales the drag threshold by screen dpi over 160 and never lowers it, so a default of 10 becomes
 * 20 at 320 dpi.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragThresholdUtil : MonoBehaviour
{
    void Start()
    {
        int defaultThreshold = EventSystem.current.pixelDragThreshold;
        EventSystem.current.pixelDragThreshold = Mathf.Max(defaultThreshold, (int)(defaultThreshold * Screen.dpi / 160f));
    }

}
