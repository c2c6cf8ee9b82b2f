/*
 * Applies the current shop skin to this object's Image or TextMeshPro text. It redraws when
 * enabled and whenever ShopSkinManager raises OnSkinChange, and it stops listening when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopSkinHelper : MonoBehaviour
{
    [SerializeField] ShopSkinTarget skinTarget;
    [SerializeField] bool hideIfUnskinned;

    private void OnEnable()
    {
        ShopSkinManager.OnSkinChange += OnSkinChange;
        UpdateSkin();
    }

    private void OnDisable()
    {
        ShopSkinManager.OnSkinChange -= OnSkinChange;
    }

    private void OnSkinChange(ShopSkinData data)
    {
        UpdateSkin();
    }

    public void UpdateSkin()
    {
        // With no current skin, the component keeps whatever look it already has.
        if (null == ShopSkinManager.currSkin)
        {
            return;
        }

        ShopSkinData data = ShopSkinManager.currSkin;

        Sprite skinSprite = data.GetSprite(skinTarget);
        // LaneNumberColor only tints the text, so the sprite looked up above is not applied on
        // this path.
        if (skinTarget == ShopSkinTarget.LaneNumberColor)
        {
            TextMeshProUGUI textUI = GetComponent<TextMeshProUGUI>();
            if (null == textUI)
            {
                return;
            }
            textUI.color = data.laneNumberTextColor;
        }
        else
        {
            Image uiImage = GetComponent<Image>();
            if (null == uiImage)
            {
                return;
            }

            // A missing sprite leaves the old sprite in place, unless hideIfUnskinned is set, in
            // which case the Image is hidden.
            if (null != skinSprite)
            {
                if (!uiImage.enabled)
                {
                    uiImage.enabled = true;
                }

                uiImage.sprite = skinSprite;
            }
            else if (hideIfUnskinned)
            {
                uiImage.enabled = false;
            }

            // LaneNumberHolder also takes the lane text colour, whether or not a sprite was found.
            if (skinTarget == ShopSkinTarget.LaneNumberHolder)
            {
                uiImage.color = data.laneNumberTextColor;
            }
        }
    }

}
