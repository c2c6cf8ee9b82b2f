/*
 * Shows a reward the player picked up and grants it when claimed. Show(crazeItem, source) stores
 * the item and its source in fields, fills the image and quantity label, and calls UpdateTerms to
 * set the title and rarity text. ClaimPrize later reads the same fields to pay out currency or
 * start a chest opening, then clears the item. It fires OnClaimButton and ends the craze even when
 * no item was stored, so a claim without an earlier Show grants nothing but still closes the flow.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ClaimPopup : UIScreenManager.UIScreen
{
    public TransitionHelper transHelper;
    public Image ContentImage;
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Rarity;
    public TextMeshProUGUI Quantity;

    /// <summary>
    /// Set by Show and cleared by ClaimPrize, so a second claim without a new Show grants nothing.
    /// </summary>
    private CrazeSpawnItem CrazeSpawnItemToReward;
    private string sourceAward = string.Empty;
    public UnityEvent OnClaimButton;

    public ClaimPopup() : base()
    {
    }

    public void Show(CrazeSpawnItem crazeItem, string source)
    {
        Show();
        transHelper.SetToStart();
        // A null item leaves the popup shown with the image, labels and fields from the previous
        // call.
        if (crazeItem == null)
        {
            return;
        }
        CrazeSpawnItemToReward = crazeItem;
        sourceAward = source;
        ContentImage.sprite = CrazeSpawnItemToReward.ContentImage.sprite;
        int quantityToAward = CrazeSpawnItemToReward.QuantityToAward;
        // Example: a quantity of 3 shows "x3", while 1 or less leaves the label empty.
        if (quantityToAward > 1)
        {
            Quantity.text = "x" + quantityToAward.ToString();
        }
        else
        {
            Quantity.text = string.Empty;
        }
        UpdateTerms();
    }

    private void UpdateTerms()
    {
        // The three currency types take their title from the resource and the two chest types from
        // their chest size; any other item keeps the previous title text.
        if ((CrazeSpawnItemToReward.ResourceToAward == ResourceType.moongem) || (CrazeSpawnItemToReward.ResourceToAward == ResourceType.moonbit) || (CrazeSpawnItemToReward.ResourceToAward == ResourceType.goldenmoontoken))
        {
            Title.text = Localizer.GetLocalString(CrazeSpawnItemToReward.ResourceToAward);
        }
        else if (CrazeSpawnItemToReward.crazeItemType == CrazeSpawnItem.CrazeItemType.SmallMoonBitChest)
        {
            Title.text = Localizer.GetLocalString(ChestSize.Bit);
        }
        else if (CrazeSpawnItemToReward.crazeItemType == CrazeSpawnItem.CrazeItemType.SmallChestGround)
        {
            Title.text = Localizer.GetLocalString(ChestSize.Small);
        }
        Rarity.text = Localizer.GetLocalString(CrazeSpawnItemToReward.RarityOfAward);
    }

    public void ClaimPrize()
    {
        if (CrazeSpawnItemToReward != null)
        {
            // The currency grant and the chest switch below are separate checks, so each is
            // decided on its own field.
            if ((CrazeSpawnItemToReward.ResourceToAward == ResourceType.moongem) || (CrazeSpawnItemToReward.ResourceToAward == ResourceType.moonbit) || (CrazeSpawnItemToReward.ResourceToAward == ResourceType.goldenmoontoken))
            {
                CurrencyManager.Earn(CrazeSpawnItemToReward.ResourceToAward, CrazeSpawnItemToReward.QuantityToAward, sourceAward);
                ResourceGainPopup.ShowResourceGain(CrazeSpawnItemToReward.QuantityToAward, CrazeSpawnItemToReward.ResourceToAward, global::Rarity.common);
            }
            switch (CrazeSpawnItemToReward.crazeItemType)
            {
                case CrazeSpawnItem.CrazeItemType.SmallChestGround:
                    SingletonBehaviour<ChestDataController>.Instance.StartChestOpen(ChestSize.Small);
                    break;

                case CrazeSpawnItem.CrazeItemType.SmallMoonBitChest:
                    SingletonBehaviour<ChestDataController>.Instance.StartChestOpen(ChestSize.Bit);
                    break;
            }
            CrazeSpawnItemToReward = null;
        }
        // Runs whether or not anything was granted, so the listeners and the craze end always
        // follow a claim.
        OnClaimButton.Invoke();
        SingletonBehaviour<CrazeManager>.Instance.EndCoffeeCraze();
    }
}
