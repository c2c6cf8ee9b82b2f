// Stand-in for UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage and Text: renderers that keep what is set on them.
using Newtonsoft.Json;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField, JsonProperty("color")] protected Color m_Color = Color.white;
        protected Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField, JsonProperty("sprite")] Sprite m_Sprite;
        [SerializeField, JsonProperty("fillAmount")] float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField, JsonProperty("uvRect")] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
    }

    // Not used by the game; kept so the start's `look` can read legacy texts too.
    public class Text : MaskableGraphic
    {
        [SerializeField, JsonProperty("text")] protected string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
