// Stand-in for UnityEngine.RectTransform: anchors, pivot and size of a UI rectangle (no layout pass).
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f);
        Vector2 anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f);
        Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform o)
        {
            base.CopyFrom(o);
            if (o is RectTransform r)
            {
                anchorMinValue = r.anchorMinValue; anchorMaxValue = r.anchorMaxValue;
                pivotValue = r.pivotValue; sizeDeltaValue = r.sizeDeltaValue;
            }
        }

        internal void CopyRect(RectTransform r)
        {
            anchorMinValue = r.anchorMinValue; anchorMaxValue = r.anchorMaxValue;
            pivotValue = r.pivotValue; sizeDeltaValue = r.sizeDeltaValue;
        }

        Rect ParentRect => parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        // the anchor reference point in the parent's local space
        Vector2 AnchorRef
        {
            get
            {
                var pr = ParentRect;
                return new Vector2(
                    pr.x + pr.width * (anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x),
                    pr.y + pr.height * (anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y));
            }
        }

        public Vector2 anchoredPosition
        {
            get { var a = AnchorRef; var l = localPosition; return new Vector2(l.x - a.x, l.y - a.y); }
            set { var a = AnchorRef; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = new Vector2(value.x, value.y); var l = localPosition; localPosition = new Vector3(l.x, l.y, value.z); }
        }

        public Vector2 anchorMin { get => anchorMinValue; set => Change(() => anchorMinValue = value); }
        public Vector2 anchorMax { get => anchorMaxValue; set => Change(() => anchorMaxValue = value); }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => Change(() => sizeDeltaValue = value); }
        public Vector2 pivot { get => pivotValue; set => Change(() => pivotValue = value); }

        void Change(Action set)
        {
            var ap = anchoredPosition;
            var before = rect;
            set();
            anchoredPosition = ap;
            var after = rect;
            if (before.width != after.width || before.height != after.height) DimensionsChanged();
        }

        /// <summary>
        /// The message goes only to this object, and only when one of its own anchor, pivot or size
        /// setters changes its width or height; children whose rect follows a resized parent get no
        /// message here, unlike Unity.
        /// </summary>
        void DimensionsChanged()
        {
            if (gameObject != null && gameObject.activeInHierarchy) Messages.SendToObject(gameObject, "OnRectTransformDimensionsChange", null);
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
                float h = pr.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { var a = anchoredPosition; return new Vector2(a.x - sizeDeltaValue.x * pivotValue.x, a.y - sizeDeltaValue.y * pivotValue.y); }
            set
            {
                var cur = offsetMin;
                float dx = value.x - cur.x, dy = value.y - cur.y;
                var a = anchoredPosition;
                sizeDelta = new Vector2(sizeDeltaValue.x - dx, sizeDeltaValue.y - dy);
                anchoredPosition = new Vector2(a.x + dx * (1f - pivotValue.x), a.y + dy * (1f - pivotValue.y));
            }
        }

        public Vector2 offsetMax
        {
            get { var a = anchoredPosition; return new Vector2(a.x + sizeDeltaValue.x * (1f - pivotValue.x), a.y + sizeDeltaValue.y * (1f - pivotValue.y)); }
            set
            {
                var cur = offsetMax;
                float dx = value.x - cur.x, dy = value.y - cur.y;
                var a = anchoredPosition;
                sizeDelta = new Vector2(sizeDeltaValue.x + dx, sizeDeltaValue.y + dy);
                anchoredPosition = new Vector2(a.x + dx * pivotValue.x, a.y + dy * pivotValue.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            var s = sizeDeltaValue;
            if (axis == Axis.Horizontal) s = new Vector2(size - pr.width * (anchorMaxValue.x - anchorMinValue.x), s.y);
            else s = new Vector2(s.x, size - pr.height * (anchorMaxValue.y - anchorMinValue.y));
            sizeDelta = s;
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++) corners[i] = TransformPoint(corners[i]);
        }

        public void GetLocalCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = new Vector3(r.x, r.y, 0f);
            corners[1] = new Vector3(r.x, r.y + r.height, 0f);
            corners[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            corners[3] = new Vector3(r.x + r.width, r.y, 0f);
        }
    }

    [Flags]
    public enum DrivenTransformProperties
    {
        None = 0, AnchoredPosition = 1, Anchors = 2, SizeDeltaX = 4, SizeDeltaY = 8, SizeDelta = SizeDeltaX | SizeDeltaY
    }

    /// <summary>
    /// Add and Clear do nothing in this stub, unlike Unity, which records the driven properties so
    /// the editor shows them as driven.
    /// </summary>
    public struct DrivenRectTransformTracker
    {
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
        public void Clear() { }
    }
}
