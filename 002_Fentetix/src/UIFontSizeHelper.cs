/*
 * Picks a font size, and optionally an alignment, for a TextMeshPro text from the length of its
 * string. The check runs once at Start and again each time SetText replaces the string. Text set
 * directly on textRef bypasses the check.
 */
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;

public class UIFontSizeHelper : MonoBehaviour {
    public TextMeshProUGUI textRef;

    [InfoBox("Min & Max are inclusive for fontSizeAdjustments")]
    public FontSizeAdjustmentRange[] fontSizeAdjustments;

    private void Reset()
    {
        if (null == textRef)
        {
            textRef = GetComponent<TextMeshProUGUI>();
        }
    }

    private void Start()
    {
        CheckForAdjustment();
    }

    public void SetText(string newText)
    {
        textRef.text = newText;
        CheckForAdjustment();
    }

    /// <summary>
    /// Every range is tested in array order and every match is applied, so a later match wins: with
    /// ranges 0–10 and 10–20, a 10-character string gets the second size. If nothing matches, the
    /// size stays as it was.
    /// </summary>
    private void CheckForAdjustment()
    {
        if (null != fontSizeAdjustments && fontSizeAdjustments.Length > 0)
        {
            int textStringLength = textRef.text.Length;

            foreach (var adj in fontSizeAdjustments)
            {
                if (textStringLength >= adj.stringLengthMin &&
                    textStringLength <= adj.stringLengthMax)
                {
                    textRef.fontSize = adj.fontSizeOverride;

                    if (adj.alignmentOverride)
                    {
                        textRef.alignment = adj.alignment;
                    }
                }
            }
        }
    }

    [System.Serializable]
    public struct FontSizeAdjustmentRange {
        public int stringLengthMin;
        public int stringLengthMax;
        public float fontSizeOverride;
        public bool alignmentOverride;
        public TMPro.TextAlignmentOptions alignment;
    }
}
