// Stand-in for UnityEngine.UI LayoutElement and AspectRatioFitter: keep the sizes and ratio set on them.
using Newtonsoft.Json;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField, JsonProperty("ignoreLayout")] bool m_IgnoreLayout;
        [SerializeField, JsonProperty("minWidth")] float m_MinWidth = -1f;
        [SerializeField, JsonProperty("minHeight")] float m_MinHeight = -1f;
        [SerializeField, JsonProperty("preferredWidth")] float m_PreferredWidth = -1f;
        [SerializeField, JsonProperty("preferredHeight")] float m_PreferredHeight = -1f;
        [SerializeField, JsonProperty("flexibleWidth")] float m_FlexibleWidth = -1f;
        [SerializeField, JsonProperty("flexibleHeight")] float m_FlexibleHeight = -1f;
        [SerializeField, JsonProperty("layoutPriority")] int m_LayoutPriority = 1;

        /// <summary>
        /// These setters only store the value, while Unity's LayoutElement setters also mark the
        /// layout for rebuild.
        /// </summary>
        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        /// <summary>
        /// The ratio is only stored: unlike Unity's fitter, this stub never resizes the rect from
        /// it.
        /// </summary>
        [SerializeField, JsonProperty("aspectRatio")] float m_AspectRatio = 1f;

        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
    }
}
