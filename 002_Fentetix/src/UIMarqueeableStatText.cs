/*
 * Shows a stat string. When the string fits the row it is centered; otherwise a mask is enabled
 * and the text scrolls left with a clone copy. SetupStatText must run first, because it measures
 * the width and picks the mode. Update then moves the text each frame while the marquee is on.
 * Calling SetupStatText again with short text turns the marquee off and hides the clone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIMarqueeableStatText : MonoBehaviour
{
    const float SCROLL_SPEED = 2.0f;

    public Image StatsMaskImage;
    public Mask StatsMask;
    public RectTransform StatRowRoot;
    public RectTransform StatTextRect;
    public RectTransform StatCloneTextRect;
    public TextMeshProUGUI StatText;
    public TextMeshProUGUI StatCloneText;

    /// <summary>
    /// Set only by SetupStatText; until it runs, Update moves nothing.
    /// </summary>
    bool MarqueeEnabled = false;

    // private vars
    float mWidth;
    float scrollPosition;
    Vector3 startPosition;

    public void SetupStatText(string statText)
    {
        StatText.text = statText;
        mWidth = StatText.preferredWidth;

        // Keeps a 10-unit margin: with a 200-wide row, text 195 wide (≥ 190) scrolls.
        if (mWidth >= StatRowRoot.rect.width - 10.0f) {

            // The tab leaves a gap before the clone's copy. The width is measured again with the
            // tab included, so one loop spans text plus gap.
            statText += "\t";
            
            StatText.text = statText;
            StatCloneText.text = statText;
            mWidth = StatText.preferredWidth;

            // Left pivot and left anchors make x = 0 the row's left edge, which the scroll offsets
            // count from.
            StatRowRoot.pivot = new Vector2(0.0f, 0.5f);
            StatRowRoot.anchorMin = new Vector2(0.0f, 1.0f);
            StatRowRoot.anchorMax = new Vector2(0.0f, 1.0f);
            StatRowRoot.anchoredPosition = new Vector2(0.0f, StatRowRoot.anchoredPosition.y);

            StatTextRect.pivot = new Vector2(0.0f, 0.5f);
            StatTextRect.anchoredPosition = new Vector2(0.0f, 0.0f);
            StatCloneTextRect.gameObject.SetActive(true);

            startPosition = StatTextRect.localPosition;
            scrollPosition = 0;

            MarqueeEnabled = true;

            StatsMask.enabled = true;
            StatsMaskImage.enabled = true;

        } else {
            MarqueeEnabled = false;

            StatRowRoot.pivot = new Vector2(0.5f, 0.5f);
            StatRowRoot.anchorMin = new Vector2(0.5f, 1.0f);
            StatRowRoot.anchorMax = new Vector2(0.5f, 1.0f);
            StatRowRoot.anchoredPosition = new Vector2(0.0f, StatRowRoot.anchoredPosition.y);

            StatTextRect.pivot = new Vector2(0.5f, 0.5f);
            StatTextRect.anchoredPosition = new Vector2(0.0f, 0.0f);

            StatCloneTextRect.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (gameObject.activeInHierarchy) {
            if (MarqueeEnabled) {
                // The modulo wraps the offset: with mWidth 300 and scrollPosition 310, x becomes
                // -10.
                StatTextRect.localPosition = new Vector3(-(scrollPosition % mWidth), startPosition.y, startPosition.z);
                // Advances 40 units per second, independent of frame rate.
                scrollPosition += SCROLL_SPEED * 20.0f * Time.deltaTime;
            }
        }
    }
}
