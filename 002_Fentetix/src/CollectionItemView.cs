/*
 * One cell of the collection grid for a single wearable. SetData stores the wearable and calls
 * RefreshView. RefreshView picks one of three states (locked, order or upgrade) from the level,
 * pending delivery and blueprint count, then sets the cost, grayscale, upgrade arrows and equipped
 * marker. Clicking hands the view to the open CollectionPopup unless the item is still locked.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;
using Coffee.UIExtensions;

public class CollectionItemView : MonoBehaviour
{
    public GameObject container;
	public WearableData wData;

	[Header("Text")]
	public Localize itemNameLoc;
	public Localize OrderBtnLoc;
	public LocalizationParamsManager levelNumParam;
	public TextMeshProUGUI itemNameTxt;
	public TextMeshProUGUI itemLevelTxt;
	public TextMeshProUGUI itemStatsTxt;
	public TextMeshProUGUI OrderBtnTxt;
	public TextMeshProUGUI orderCostTxt;

	[Header("Images")]
	public Image itemIcon;
	public Image orderBtnImg;
	public UIEffect grayscaleResourcesEffect;
	public GameObject orderBtnRoot;
	public GameObject levelRoot;
	public GameObject lockedIcon;
	public GameObject upgradeArrowsRoot;

	[Header("Equipped")]
	public GameObject equippedDisplayRoot;

	[Header("Locked")]
	public UIEffect[] lockedGrayscaleEffects;

	public Color NotEnoughMoonbitsColor;
	public Color NotEnoughMatsColorGray;

	private static readonly string OrderLocTerm = "BOUTIQUE/ORDER";
	private static readonly string UpgradeLocTerm = "BOUTIQUE/UPGRADE";
	private static readonly string FreeLocTerm = "BOUTIQUE/FREE";


	public void SetData(WearableData data)
	{
		// Null data hides the cell and leaves the previous wData in place.
		container.SetActive(data != null);
		if (data != null)
		{
			wData = data;
			RefreshView();
		}
	}

	/// <summary>
	/// Needs wData to be set, since the row's RefreshCellView calls this on every item view.
	/// </summary>
	public void RefreshView()
	{
		itemNameLoc.SetTerm(wData.GetItemNameLoc());
		itemIcon.sprite = SpriteDataMapping<WearableIcons>.Instance.GetIcon(wData.name);
		itemNameTxt.color = ColorConstants.instance[wData.rarity];
		itemLevelTxt.color = ColorConstants.instance[wData.rarity];

		bool haveEnoughMats = CraftingController.HaveEnoughMaterials(wData);
		bool isPending = DeliveryController.IsPendingDelivery(wData.name);
		int level = WearableManager.GetWearableLevel(wData.name);

		// An unowned item with no pending delivery shows the order view if at least one blueprint
		// is held, otherwise the locked view; owned or pending items show the upgrade view.
		if (level < 1 && !isPending)
		{
			if (WearableManager.GetWearableBlueprintCount(wData.name) > 0)
			{
				EnableOrderView();
			}
			else
			{
				EnableLockedView();
			}
		}
		else
		{
			EnableUpgradeView();
		}

		int cost = wData.GetCurrentMaterialCost(ResourceType.moonbit);
		// A zero cost shows the localized free term instead of a number.
		orderCostTxt.text = cost > 0 ? cost.ToString() : ScriptLocalization.Get(FreeLocTerm);
		orderCostTxt.color = SaveData.Instance[ResourceType.moonbit] >= cost ? Color.white : NotEnoughMoonbitsColor;

		// The gray text color is set after the view methods above, so it replaces the yellow or
		// green they apply.
		bool canCraftOrUpgrade = haveEnoughMats && !isPending;
		grayscaleResourcesEffect.enabled = !canCraftOrUpgrade;
		if (!canCraftOrUpgrade)
		{
			OrderBtnTxt.color = NotEnoughMatsColorGray;
		}

		// Arrows appear only for items already at level 1 or more that can be upgraded now.
		upgradeArrowsRoot.SetActive(canCraftOrUpgrade && level >= 1);

		RefreshEquippedStatus();
	}

	public void EnableLockedView()
	{
		orderBtnRoot.SetActive(false);
		levelRoot.SetActive(false);
		lockedIcon.SetActive(true);
		ToggleGrayscale(true);
	}

	public void EnableOrderView()
	{
		// The order view always shows level 1.
		levelNumParam.SetParameterValue(Localizer.NUM_KEY, "1");
		OrderBtnLoc.SetTerm(OrderLocTerm);
		OrderBtnTxt.color = Color.yellow;

		lockedIcon.SetActive(false);
		levelRoot.SetActive(true);
		orderBtnRoot.SetActive(true);
		ToggleGrayscale(false);
	}

	public void EnableUpgradeView()
	{
		levelNumParam.SetParameterValue(Localizer.NUM_KEY, WearableManager.GetWearableLevel(wData.name).ToString());
		OrderBtnLoc.SetTerm(UpgradeLocTerm);
		OrderBtnTxt.color = Color.green;
		lockedIcon.SetActive(false);
		levelRoot.SetActive(true);
		orderBtnRoot.SetActive(true);
		ToggleGrayscale(false);
	}

	public void ToggleGrayscale(bool activate)
	{
		for (int i = 0; i < lockedGrayscaleEffects.Length; i++)
		{
			// A tone level of 1 fully applies each effect and 0 removes it.
			lockedGrayscaleEffects[i].toneLevel = activate ? 1 : 0;
		}
	}

	private void RefreshEquippedStatus()
	{
		bool isEquipped = PlayerOutfitManager.GetEquippedItemForEmployeeSlot(wData.slot) == wData.name;
		equippedDisplayRoot.SetActive(isEquipped);
	}

	public void OnSelect()
    {
        OnCraftUpgradeButtonClick();
	}

	public void OnCraftUpgradeButtonClick()
	{
		// Uses the same locked test as RefreshView, minus the pending-delivery check; locked items
		// play an error sound instead of opening crafting.
		if (WearableManager.GetWearableLevel(wData.name) < 1 && WearableManager.GetWearableBlueprintCount(wData.name) < 1)
		{
			AudioController.Play("error");
			return;
		}

		CollectionPopup cp = UIScreenManager.Instance.GetScreenComponent<CollectionPopup>();

		if (cp)
		{
			cp.SelectCollectionItem(this);
		}
	}
}
