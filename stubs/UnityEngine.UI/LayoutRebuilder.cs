// Stand-in for UnityEngine.UI LayoutRebuilder and LayoutUtility: runs the layout interfaces of a hierarchy and reads layout sizes.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        // There is no canvas pass to defer to: the rect's layout is rebuilt at once.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Unity first climbs to the topmost ancestor with a layout group and queues that one,
            // but this stub rebuilds from the given rect only.
            ForceRebuildLayoutImmediate(rect);
        }

        // Sizes are gathered children first, then set parents first, horizontal before vertical.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
                return;
            CalculateInputs(layoutRoot, true);
            SetLayouts(layoutRoot, true);
            CalculateInputs(layoutRoot, false);
            SetLayouts(layoutRoot, false);
        }

        static void CalculateInputs(Transform t, bool horizontal)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            for (int i = 0; i < t.childCount; i++)
                CalculateInputs(t.GetChild(i), horizontal);
            foreach (ILayoutElement e in Enabled<ILayoutElement>(t))
            {
                if (horizontal)
                    e.CalculateLayoutInputHorizontal();
                else
                    e.CalculateLayoutInputVertical();
            }
        }

        static void SetLayouts(Transform t, bool horizontal)
        {
            if (!t.gameObject.activeInHierarchy)
                return;
            // Controllers run in component order here, while Unity runs a transform's self
            // controllers before its other layout controllers.
            foreach (ILayoutController c in Enabled<ILayoutController>(t))
            {
                if (horizontal)
                    c.SetLayoutHorizontal();
                else
                    c.SetLayoutVertical();
            }
            for (int i = 0; i < t.childCount; i++)
                SetLayouts(t.GetChild(i), horizontal);
        }

        static List<T> Enabled<T>(Transform t)
        {
            List<T> list = new List<T>();
            foreach (T item in t.GetComponents<T>())
                if (!(item is Behaviour b) || b.enabled)
                    list.Add(item);
            return list;
        }
    }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0f)); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f)); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

        // The value of the highest-priority enabled element that sets one (>= 0); the largest among equals.
        public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null)
                return 0f;
            float result = defaultValue;
            int priority = int.MinValue;
            foreach (ILayoutElement e in rect.GetComponents<ILayoutElement>())
            {
                if (e is Behaviour b && !b.isActiveAndEnabled)
                    continue;
                float value = property(e);
                if (value < 0f)
                    continue;
                if (e.layoutPriority > priority)
                {
                    priority = e.layoutPriority;
                    result = value;
                }
                else if (e.layoutPriority == priority && value > result)
                {
                    result = value;
                }
            }
            return result;
        }
    }
}
