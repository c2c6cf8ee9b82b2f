/*
 * Fills one reward slot, an icon plus a count label, used both for single-drop reveals and for the
 * summary grid. DisplayData picks by resource type: blueprints take the wearable icon, captain
 * cards take the card sprite for the card's rarity, and other resources take the shared resource
 * sprite.
 */
using Fentetix;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChestAnimationItem : MonoBehaviour
{
    // INSPECTOR //
    public Image icon;
    public TextMeshProUGUI countText;
    public CanvasGroup fadeGroup;

    // PUBLIC METHODS
    public void DisplayData(ResourceType rt, int count, string prefix = "", string blueprintName = "")
    {
        if (rt == ResourceType.blueprint)
        {
            DisplayBlueprint(blueprintName, count, prefix);
        }
        else if (rt == ResourceType.captaincard)
        {
            // For captain cards blueprintName carries the card id, and the count always gets "+"
            // whatever prefix was passed.
            DisplayCaptainCard(blueprintName, count);
        }
        else
        {
            DisplayResource(rt, count, prefix);
        }
    }

    // PUBLIC METHODS //
    public void DisplayCaptainCard(string blueprintName, int count)
    {
        var data = CardManager.GetCardForId(blueprintName);

        icon.sprite = UICommonSprites.Instance.GetCardSpriteForRarity(data.rarity);
        countText.text = "+" + count;

    }

    public void DisplayResource(ResourceType rt, int count, string prefix = "")
    {
        icon.sprite = UICommonSprites.Instance[rt];
        // Resetting the colour to white keeps a tint left from a previous use off the icon.
        icon.color = Color.white;
        countText.text = prefix + count.ToString();
    }

    public void DisplayBlueprint(string blueprintName, int count, string prefix = "")
    {
        icon.sprite = SpriteDataMapping<WearableIcons>.Instance.GetIcon(blueprintName);
        icon.color = Color.white;
        countText.text = prefix + count.ToString();
    }
}
