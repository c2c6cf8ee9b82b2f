// Stand-in for TextMeshPro (TMPro): text components that hold their string and settings.
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Only TopLeft is declared here, while TextMeshPro's enum has many more alignment values.
    /// </summary>
    public enum TextAlignmentOptions { TopLeft }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField, JsonProperty("text")] protected string m_text = "";
        [SerializeField, JsonProperty("fontSize")] protected float m_fontSize = 36f;
        [SerializeField, JsonProperty("alignment")] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }

        // A rough width: half the font size per character, rich-text tags left out.
        public float preferredWidth { get { return VisibleLength(m_text) * m_fontSize * 0.5f; } }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        static int VisibleLength(string s)
        {
            int n = 0;
            bool inTag = false;
            foreach (char c in s)
            {
                if (c == '<') inTag = true;
                else if (c == '>' && inTag) inTag = false;
                else if (!inTag) n++;
            }
            return n;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
