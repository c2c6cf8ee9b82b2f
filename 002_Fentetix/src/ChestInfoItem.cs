/*
 * Shows a chest's reward count for one rarity, using either a cloth or a card icon, with the
 * count, colour and rarity name all driven by that rarity.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestInfoItem : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI countText;

    public TextMeshProUGUI rarityText;
    public Localize rarityLoc;
    
    public void ShowBlueprint(Rarity r, int count)
    {
        icon.sprite = UICommonSprites.Instance.GetClothSpriteForRarity(r);
        DisplayForRarity(r, count);
    }

    public void ShowCard(Rarity r, int count)
    {
        icon.sprite = UICommonSprites.Instance.GetCardSpriteForRarity(r);
        DisplayForRarity(r, count);
    }

    public void DisplayForRarity(Rarity r, int count)
    {
        // A zero or negative count hides the item, but the text, colour and rarity term below are
        // still written.
        if (count <= 0)
        {
            this.gameObject.SetActive(false);
        }
        countText.text = "x" + count;
        countText.color = ColorConstants.GetColorForRarity(r);
        rarityLoc.SetTerm("RARITY/" + r.ToString());
    }
}
